using System.Collections;
using UnityEngine;
using BelmeZa;

/// <summary>
/// Effect that goes back to its pool m_LifeTime seconds after it is enabled: to the group that
/// spawned it, else to the FX group, else it is destroyed.
/// </summary>
public class AutoDespawnFX : MonoBehaviour, IPooledObject
{
	public ParticleSystem m_ParticleSys;
	public float m_LifeTime = 2f;

	private PoolGroup m_PoolGroup;

	public void SetPoolGroup(PoolGroup aGroup)
	{
		m_PoolGroup = aGroup;
	}

	void OnEnable()
	{
		StartCoroutine(DespawnAfterLifeTime());
	}

	private IEnumerator DespawnAfterLifeTime()
	{
		yield return new WaitForSeconds(m_LifeTime);
		PoolGroup group = m_PoolGroup != null ? m_PoolGroup : MonoSingleton<PoolManager>.Instance.GetPoolGroup(PoolGroupName.FX.ToString());
		if (group != null)
		{
			group.ReleaseInstance(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
