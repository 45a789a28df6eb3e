using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Asset that maps the values of an enum to their data: one entry per value (the key by its name in the asset
	/// file); the indexer gives the data of a value.
	/// </summary>
	public class EnumMapper<TEnum, TValue> : ScriptableObject
	{
		[Serializable]
		public class Entry
		{
			public TEnum m_Key;
			public TValue m_Value;
		}

		public List<Entry> m_Entries = new List<Entry>();

		public TValue this[TEnum aKey]
		{
			get
			{
				foreach (Entry entry in m_Entries)
				{
					if (EqualityComparer<TEnum>.Default.Equals(entry.m_Key, aKey))
						return entry.m_Value;
				}
				throw new KeyNotFoundException(GetType().Name + " has no entry for " + aKey);
			}
		}
	}
}
