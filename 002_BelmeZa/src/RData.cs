using System;
using System.Collections;
using UnityEngine;

using Object = UnityEngine.Object;

namespace BelmeZa
{
	/// <summary>
	/// Serializable reference to a resource: by GUID (the <see cref="RDataGuids"/> table turns it into a resource
	/// path) or by folder path, name and type. <see cref="Load"/> loads it (yield on it), <see cref="target"/> gives
	/// it (loading it then if need be) and <see cref="Dispose"/> lets it go. Two RData naming the same resource are
	/// equal, so RData can key a dictionary. A level is an RData too: its name is the scene name.
	/// </summary>
	[Serializable]
	public class RData : IDisposable
	{
		[SerializeField] private string m_GUID;
		[SerializeField] private string m_Path;
		[SerializeField] private string m_Name;
		[NonSerialized] private Type m_Type = typeof(Object);
		[NonSerialized] private Object m_Target;
		[NonSerialized] private string m_ResourcePath;

		public RData()
		{
		}

		public RData(string aGUID)
		{
			m_GUID = aGUID;
		}

		public RData(string aPath, string aName, Type aType)
		{
			m_Path = aPath;
			m_Name = aName;
			m_Type = aType;
		}

		/// <summary>
		/// The GUID given, else the table's for the path, else the resource path itself (an id all the same).
		/// </summary>
		public string GUID
		{
			get
			{
				if (!string.IsNullOrEmpty(m_GUID))
					return m_GUID;
				string guid = RDataGuids.GuidOf(ResourcePath);
				return string.IsNullOrEmpty(guid) ? ResourcePath ?? string.Empty : guid;
			}
		}

		/// <summary>
		/// The folder of the resource in Resources (empty at the top).
		/// </summary>
		public string path
		{
			get
			{
				if (!string.IsNullOrEmpty(m_Name))
					return m_Path;
				string full = ResourcePath;
				return full == null || full.LastIndexOf('/') < 0 ? string.Empty : full.Substring(0, full.LastIndexOf('/'));
			}
		}

		public string name
		{
			get
			{
				if (!string.IsNullOrEmpty(m_Name))
					return m_Name;
				string full = ResourcePath;
				return full == null ? null : full.Substring(full.LastIndexOf('/') + 1);
			}
		}

		/// <summary>
		/// The loaded resource; null when it does not exist.
		/// </summary>
		public Object target
		{
			get
			{
				if (m_Target == null && ResourcePath != null)
					m_Target = Resources.Load(ResourcePath, m_Type);
				return m_Target;
			}
		}

		// "folder/name", or the path the GUID table gives; null when neither names a resource.
		private string ResourcePath
		{
			get
			{
				if (m_ResourcePath == null)
				{
					if (!string.IsNullOrEmpty(m_Name))
						m_ResourcePath = string.IsNullOrEmpty(m_Path) ? m_Name : m_Path + "/" + m_Name;
					else if (!string.IsNullOrEmpty(m_GUID))
						m_ResourcePath = RDataGuids.PathOf(m_GUID);
				}
				return m_ResourcePath;
			}
		}

		/// <summary>
		/// Loads the resource; the coroutine to yield on ends once <see cref="target"/> is there.
		/// </summary>
		public Coroutine Load()
		{
			return ResourcesLoader.Instance.StartCoroutine(LoadTarget());
		}

		private IEnumerator LoadTarget()
		{
			if (target == null)
				UnityEngine.Debug.LogWarning("RData: no resource at " + (ResourcePath ?? "GUID " + m_GUID));
			yield break;
		}

		/// <summary>
		/// Lets the loaded resource go; a later Load or target loads it again.
		/// </summary>
		public void Dispose()
		{
			m_Target = null;
		}

		/// <summary>
		/// True for null, and for an RData that names no resource there is (nothing, an unknown GUID, a missing
		/// path); it loads the resource to know.
		/// </summary>
		public static bool IsNullOrEmpty(RData aData)
		{
			return aData == null || aData.target == null;
		}

		private string Key
		{
			get { return ResourcePath ?? m_GUID ?? string.Empty; }
		}

		public override bool Equals(object aOther)
		{
			RData other = aOther as RData;
			return other != null && other.Key == Key;
		}

		public override int GetHashCode()
		{
			return Key.GetHashCode();
		}
	}
}
