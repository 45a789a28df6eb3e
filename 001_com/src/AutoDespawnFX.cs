using System.Collections;
using UnityEngine;
using BelmeZa;

/// <summary>
/// Effect that goes back to its pool m_LifeTime seconds after it is enabled: to the group it was
/// told (IPooledObject), else to the group of the ObjectSpawner it sits under; an effect of no
/// pool is destroyed.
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
		PoolGroup group = m_PoolGroup;
		ObjectSpawner spawner = GetComponentInParent<ObjectSpawner>();
		if (group == null && spawner != null)
		{
			group = MonoSingleton<PoolManager>.Instance.GetPoolGroup(spawner.m_PoolGroupName.ToString());
		}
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
