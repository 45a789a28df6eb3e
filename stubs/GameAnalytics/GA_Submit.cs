// Stand-in for the GameAnalytics SDK's GA_Submit: keeps the keys it is set up with.
using UnityEngine;

public class GA_Submit
{
	public string GameKey { get; private set; }
	public string SecretKey { get; private set; }

	public void SetupKeys(string gameKey, string secretKey)
	{
		GameKey = gameKey;
		SecretKey = secretKey;
		Debug.Log("GA keys set up: " + gameKey);
	}
}
