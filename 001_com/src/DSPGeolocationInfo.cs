/*
 * Serializable location record with string fields; ToString prints them one per line, with
 * latitude and longitude as a pair, for logging.
 */
using System;

[Serializable]
public class DSPGeolocationInfo
{
	/// <summary>
	/// Fields start as empty strings rather than null.
	/// </summary>
	public string country_name = string.Empty;
	public string country_code = string.Empty;
	public string city = string.Empty;
	public string ip = string.Empty;
	public string lat = string.Empty;
	public string lng = string.Empty;

	public override string ToString()
	{
		return string.Format("country_name = {0},\ncountry_code = {1},\ncity={2},\nip={3},\n[lat, lng] = [{4}, {5}]", country_name, country_code, city, ip, lat, lng);
	}
}
