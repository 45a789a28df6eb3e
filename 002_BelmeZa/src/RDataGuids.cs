using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// The table that turns an RData GUID into a resource path: the asset Resources/RDataGuids, one entry per GUID.
	/// </summary>
	public class RDataGuids : ScriptableObject
	{
		[Serializable]
		public class Entry
		{
			public string m_GUID;
			public string m_Path;
		}

		public List<Entry> m_Entries = new List<Entry>();

		internal static string PathOf(string aGUID)
		{
			Entry entry = Find(e => e.m_GUID == aGUID);
			return entry == null ? null : entry.m_Path;
		}

		internal static string GuidOf(string aPath)
		{
			Entry entry = aPath == null ? null : Find(e => e.m_Path == aPath);
			return entry == null ? string.Empty : entry.m_GUID;
		}

		private static Entry Find(Predicate<Entry> aMatch)
		{
			RDataGuids table = Resources.Load<RDataGuids>("RDataGuids");
			return table == null ? null : table.m_Entries.Find(aMatch);
		}
	}
}
