using System;
using UnityEngine;

using Object = UnityEngine.Object;

namespace BelmeZa
{
	/// <summary>
	/// Reference to an asset in a Resources folder (its folder path, name and type), loaded on
	/// demand into target and released once every Load is disposed of. Two references to the
	/// same asset are equal, so one can stand for the other as a dictionary key.
	/// </summary>
	[Serializable]
	public class RData
	{
		public string path;
		public string name;
		private Type m_Type;

		/// <summary>
		/// Loads not yet disposed of.
		/// </summary>
		[NonSerialized]
		private int m_LoadCount;

		public RData(string aPath, string aName, Type aType)
		{
			path = aPath;
			name = aName;
			m_Type = aType;
		}

		public Object target { get; private set; }

		/// <summary>
		/// The asset's unique id: its path in the Resources folders.
		/// </summary>
		public string GUID
		{
			get { return string.IsNullOrEmpty(path) ? name : path + "/" + name; }
		}

		public static bool IsNullOrEmpty(RData aRData)
		{
			return aRData == null || string.IsNullOrEmpty(aRData.name);
		}

		/// <summary>
		/// Resources load at once here, so there is no coroutine to wait for.
		/// </summary>
		public Coroutine Load()
		{
			m_LoadCount++;
			if (target == null)
			{
				target = Resources.Load(GUID, m_Type ?? typeof(Object));
			}
			return null;
		}

		/// <summary>
		/// Ends one Load; the asset is released when the last one ends.
		/// </summary>
		public void Dispose()
		{
			m_LoadCount = Math.Max(0, m_LoadCount - 1);
			if (m_LoadCount == 0)
			{
				target = null;
			}
		}

		public override bool Equals(object aOther)
		{
			var other = aOther as RData;
			return other != null && other.GUID == GUID;
		}

		public override int GetHashCode()
		{
			return GUID.GetHashCode();
		}

		public override string ToString()
		{
			return GUID;
		}
	}
}
