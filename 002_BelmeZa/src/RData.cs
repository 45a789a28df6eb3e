using System;
using UnityEngine;

using Object = UnityEngine.Object;

namespace BelmeZa
{
	/// <summary>
	/// Reference to an asset in a Resources folder (its folder path, name and type), loaded on
	/// demand into target.
	/// </summary>
	[Serializable]
	public class RData
	{
		public string path;
		public string name;
		private Type m_Type;

		public RData(string aPath, string aName, Type aType)
		{
			path = aPath;
			name = aName;
			m_Type = aType;
		}

		public Object target { get; private set; }

		public static bool IsNullOrEmpty(RData aRData)
		{
			return aRData == null || string.IsNullOrEmpty(aRData.name);
		}

		/// <summary>
		/// Resources load at once here, so there is no coroutine to wait for.
		/// </summary>
		public Coroutine Load()
		{
			if (target == null)
			{
				target = Resources.Load(string.IsNullOrEmpty(path) ? name : path + "/" + name, m_Type ?? typeof(Object));
			}
			return null;
		}
	}
}
