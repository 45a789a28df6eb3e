using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Behaviour that loads RData through its own cache: CleanCache disposes every RData it loaded, and
	/// StopCoroutineAndCleanCache first stops its loads under way.
	/// </summary>
	public class MonoRdataCache : MonoBehaviour
	{
		private readonly List<RData> m_Cache = new List<RData>();

		protected Coroutine LoadRdataWithCache(RData aData)
		{
			return LoadRdataWithCache(new List<RData> { aData });
		}

		protected Coroutine LoadRdataWithCache(List<RData> aDatas)
		{
			return StartCoroutine(LoadAll(aDatas));
		}

		private IEnumerator LoadAll(List<RData> aDatas)
		{
			foreach (RData data in aDatas)
			{
				if (!m_Cache.Exists(cached => ReferenceEquals(cached, data)))
					m_Cache.Add(data);
				yield return data.Load();
			}
		}

		protected void CleanCache()
		{
			foreach (RData data in m_Cache)
				data.Dispose();
			m_Cache.Clear();
		}

		protected void StopCoroutineAndCleanCache()
		{
			StopAllCoroutines();
			CleanCache();
		}
	}
}
