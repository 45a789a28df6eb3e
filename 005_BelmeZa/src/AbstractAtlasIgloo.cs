/*
 * Maps each resolution key of type T to an RData entry for one atlas, kept as two parallel lists
 * because Unity cannot serialize the dictionary. The dictionary is rebuilt from the lists after
 * deserialization, or lazily by GetEntry. Pairs are matched by index, so 3 keys with 2 entries
 * give 2 pairs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Stores the atlas data (eg. texture page and the associated sprites from the sprite sheet).
	/// </summary>
	[Serializable]
	public abstract class AbstractAtlasIgloo<T> : ScriptableObject, IAtlasIgloo, ISerializationCallbackReceiver 
	{
		[SerializeField]
		public List<T> m_Resolutions = new List<T>();

		[SerializeField]
		public List<RData> m_AtlasDatas = new List<RData>();

		public Dictionary<T, RData> m_AtlasByRes;

        public RData this[T aKey]
        {
			// Reads the dictionary as it is and never rebuilds it, unlike GetEntry; a key that is
			// not in it throws.
			get { return m_AtlasByRes[aKey]; }
        }

		public RData GetEntry(int aEnumIndex)
		{
			if (m_AtlasByRes == null)
			{
				Rebuild();
			}

			// The int is boxed and unboxed as T, so T has to be int or an enum backed by int.
			return m_AtlasByRes == null ? null : m_AtlasByRes[(T)(object)aEnumIndex];
		}

		public AtlasData GetAtlasData(int aEnumIndex)
		{
			var data = GetEntry(aEnumIndex);
			return data == null ? null : (AtlasData)data.target;
		}
		
		public void OnAfterDeserialize()
		{
			var count = Mathf.Min(m_Resolutions.Count, m_AtlasDatas.Count);

			m_AtlasByRes = new Dictionary<T, RData>(count);

			for (int i = 0; i < count; i++)
			{
				// Dictionary.Add throws on a repeated key, so each resolution may appear only once
				// in m_Resolutions.
				m_AtlasByRes.Add(m_Resolutions[i], m_AtlasDatas[i]);
			}
		}

		public void Rebuild()
		{
			var count = Mathf.Min(m_Resolutions.Count, m_AtlasDatas.Count);

			m_AtlasByRes = new Dictionary<T, RData>(count);

			for (int i = 0; i < count; i++)
			{
				m_AtlasByRes.Add(m_Resolutions[i], m_AtlasDatas[i]);
			}
		}

		public void OnBeforeSerialize()
		{
		}


		string IAtlasIgloo.name
		{
			get { return this.name; }
		}
    }
}
