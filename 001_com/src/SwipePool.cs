/*
 * Delays removal of a trail effect: TryDispose waits m_WaitingTimeToDispose seconds, then releases
 * the GameObject to the named pool group, or destroys it when no such group is found.
 */
using System.Collections;
using BelmeZa;
using UnityEngine;

public class SwipePool : MonoBehaviour
{
	public TrailRenderer m_Trail;

	[Tooltip("Facultative. If the pool is found, FX will be released into the pool, otherwise it will be destroyed.Also, can be set programmatically.")]
	public string m_PoolGroupName;

	public float m_WaitingTimeToDispose;

	/// <summary>
	/// Each call starts its own timer, so two calls schedule two removals.
	/// </summary>
	public void TryDispose()
	{
		StartCoroutine(WaitToDispose());
	}

	private IEnumerator WaitToDispose()
	{
		yield return new WaitForSeconds(m_WaitingTimeToDispose);
		RemoveFX();
	}

	private void RemoveFX()
	{
		PoolGroup poolGroup = MonoSingleton<PoolManager>.Instance.GetPoolGroup(m_PoolGroupName);
		if (poolGroup != null)
		{
			poolGroup.ReleaseInstance(base.gameObject);
		}
		else
		{
			Object.Destroy(base.gameObject);
		}
	}
}
