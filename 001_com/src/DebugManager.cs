/*
 * Waits for the server connection list to finish initializing, then records the app bundle version
 * as the client version.
 */
using BelmeZa;
using System.Collections;
using Debug = UnityEngine.Debug;

public class DebugManager : MonoSingleton<DebugManager>
{
	protected override void Init()
	{
		StartCoroutine(WaitInitialization());
	}

	private IEnumerator WaitInitialization()
	{
		yield return StartCoroutine(ServerConnectionsAcess.Instance.Init());
		GameClientInfo.SetClientVersion(NativeFunctions.GetBundleVersion());
	}
}
