#!/bin/sh
# Starts the CDN stand-in (python's http.server serving cdn/ on the address that the CDN entry of
# 001_com/Resources/Configs/ServerConnections.json names), then the game; the CDN stops with the game.
cd "$(dirname "$0")/.."
PORT=$(python3 -c "import json,re; s=json.load(open('001_com/Resources/Configs/ServerConnections.json'))['fields']['m_Servers'][0]['m_Server']['m_CensusInfo'][0]['m_CDNTemplate']; print(re.match(r'http://127\.0\.0\.1:(\d+)/', s).group(1))")
python3 -m http.server "$PORT" --bind 127.0.0.1 --directory "${CDN_DIR:-cdn}" >/dev/null 2>&1 &
CDN=$!
trap 'kill $CDN' EXIT
dotnet run --project host "$@"
