/*
 * Serializable token record; ToString lists every field except the scope array as "name = value",
 * one per line.
 */
using System;

[Serializable]
public class DSPToken
{
// Parameters
	public string id = string.Empty;
	public string accessToken = string.Empty;
	public string tokenType = string.Empty;
	public string clientId = string.Empty;
	public string username = string.Empty;
	public string idProvider = string.Empty;
	public string[] scope;
	public string userId = string.Empty;
	public long expiration;
	public long createdDate;
	public long modifiedDate;
	public long refreshExpiration;

// Methods
	public DSPToken() { }

	public override string ToString()
	{
		// Placeholders 0 to 10 map, in order, to the eleven fields in the argument list.
		return string.Format("DSPTOKEN:\nid = {0},\naccessToken = {1},\ntokenType = {2},\nclientId = {3},\nusername = {4},\nidProvider = {5},\nuserId = {6},\nexpiration = {7},\ncreatedDate = {8},\nmodifiedDate = {9},\nrefreshExpiration = {10}",
			id, accessToken, tokenType, clientId, username, idProvider, userId, expiration, createdDate, modifiedDate, refreshExpiration);
	}
}
