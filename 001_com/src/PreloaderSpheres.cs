/*
 * Preload step that creates the MAIN_POOLS pool group with a pool of 60 sphere instances, but only
 * if that group does not exist yet, and then waits for the group to load.
 */
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class PreloaderSpheres : PreloaderData
{
	public RData m_Sphere;
	public int m_Amount = 50;

	public override Coroutine PreLoad()
	{
		return this.StartCoroutineAdvanced(this.PreLoad_Internal());
	}
	protected override IEnumerator PreLoad_Internal()
	{
		// The base step runs first and is waited on before the pool is set up.
		yield return this.StartCoroutineAdvanced(base.PreLoad_Internal());

		// This check stops a second preload from adding the sphere pool again.
		if (MonoSingleton<PoolManager>.Instance.HasPoolGroup("MAIN_POOLS") == false)
		{
			var vPools = MonoSingleton<PoolManager>.Instance.GetPoolGroup("MAIN_POOLS");
			vPools.AddPool(m_Sphere, 60, EPoolType.DefaultPool.PoolOption);
			yield return vPools.Load();
		}
	}
	
	public override Coroutine UnLoad()
	{
		return this.StartCoroutineAdvanced(this.UnLoad_Internal());
	}
	protected override IEnumerator UnLoad_Internal()
	{
		// Unloading only runs the base step.
		yield return this.StartCoroutineAdvanced(base.UnLoad_Internal());
	}
}
