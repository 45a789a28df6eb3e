#!/usr/bin/env bash
# Starts the CDN stand-in, python's http.server serving cdn/ (or the folder CDN_DIR names) on the address that the
# CDN entry (m_CDNTemplate) of 001_com/Resources/Configs/ServerConnections.json names, and the account (DSP) service
# stand-in, stubs/DspServer, on the address and with the client id and secret of its m_DSPInfo, then the game; the
# CDN's request log shows with "[cdn]" in front, the account service's with "[dsp]", and both stop with the game.
cd "$(dirname "$0")/.."
PORT=$(python3 -c "import json, re; s = json.load(open('001_com/Resources/Configs/ServerConnections.json'))['fields']['m_Servers'][0]['m_Server']['m_CensusInfo'][0]['m_CDNTemplate']; print(re.match(r'http://127\.0\.0\.1:(\d+)/', s).group(1))")
python3 -u -m http.server "$PORT" --bind 127.0.0.1 --directory "${CDN_DIR:-cdn}" 2> >(sed -u 's/^/[cdn] /' >&2) >/dev/null &
CDN=$!
DSP_ARGS=$(python3 -c "import json, re; d = json.load(open('001_com/Resources/Configs/ServerConnections.json'))['fields']['m_Servers'][0]['m_DSPInfo']; print(re.match(r'http://127\.0\.0\.1:(\d+)$', d['m_UatUrl']).group(1), d['m_ClientId'], d['m_ClientSecret'])")
dotnet run --project stubs/DspServer -- $DSP_ARGS &
DSP=$!
trap 'kill $CDN $DSP 2>/dev/null' EXIT
dotnet run --project host
