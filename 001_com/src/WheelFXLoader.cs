/*
 * Loads the wheel effect prefabs through the resource cache and gives one copy of each to every
 * WheelFXSpawner. Terrain effects come first, then the force-rotate effect, then the tread effect.
 * Each spawner's Init runs only after all of them are assigned and the cache is cleared.
 * Destroying the object mid-load stops the coroutine and cleans the cache.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using BelmeZa;

public class WheelFXLoader : MonoRdataCache 
{
	[Serializable]
	public class WheelTerrainFXRData
	{
		public ETerrainType m_TerrainType;
		public RData m_FXRData;
	}

	public List<WheelTerrainFXRData> m_FXRData;
	public RData m_TreadFXRData;
	public RData m_ForceRotateFXRData;

	public List<WheelFXSpawner> m_FXSpawner;

	private IEnumerator Start () 
	{
		foreach(var tFXData in m_FXRData)
		{
			ETerrainType tTerrainType = tFXData.m_TerrainType;
			RData tFXRdata = tFXData.m_FXRData;
			// Entries with terrain NONE or no resource are skipped, so those terrains get no
			// effect.
			if(tTerrainType == ETerrainType.NONE)
			{
				continue;
			}

			if(RData.IsNullOrEmpty(tFXRdata))
			{
				continue;
			}

			yield return LoadRdataWithCache(tFXRdata);
			foreach(var tFXSpawner in m_FXSpawner)
			{
				// One instance per spawner, placed at that spawner's position and rotation.
				GameObject tFXGO = GameObject.Instantiate(tFXRdata.target, tFXSpawner.transform.position, tFXSpawner.transform.rotation) as GameObject;
				tFXSpawner.SetFX(tTerrainType, tFXGO);
			}
		}

		if(!RData.IsNullOrEmpty(m_ForceRotateFXRData))
		{
			yield return LoadRdataWithCache(m_ForceRotateFXRData);
			foreach(var tFXSpawner in m_FXSpawner)
			{
				GameObject tFXGO = GameObject.Instantiate(m_ForceRotateFXRData.target, tFXSpawner.transform.position, tFXSpawner.transform.rotation) as GameObject;
				tFXSpawner.SetForceRotateFX(tFXGO);
			}
		}

		if(!RData.IsNullOrEmpty(m_TreadFXRData))
		{
			yield return LoadRdataWithCache(m_TreadFXRData);
			foreach(var tFXSpawner in m_FXSpawner)
			{
				// Tread effects are instantiated at the default position, not at the spawner.
				GameObject tTreadFXGO = GameObject.Instantiate(m_TreadFXRData.target) as GameObject;
				tFXSpawner.SetTreadFX(tTreadFXGO);
			}
		}
		// Cleared only after the last load, because every Instantiate above needs the loaded
		// target.
		CleanCache();

		foreach(var tFXSpawner in m_FXSpawner)
		{
			tFXSpawner.Init();
		}
	}

	void OnDestroy()
	{
		StopCoroutineAndCleanCache();
		StopAllCoroutines();
	}
}
