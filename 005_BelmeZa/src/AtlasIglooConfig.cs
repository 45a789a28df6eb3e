using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Resolution config data for iGloo System.
	/// </summary>
	public class AtlasIglooConfig : ScriptableObject
	{
		private static AtlasIglooConfig s_Instance;
		
		/// <summary>
		/// Currently selected Resolution.
		/// </summary>
		/// <remarks>NOTE: This is accessible only in editor, since the game can NOT switch resolution at runtime.</remarks>
		public int m_CurrentResolution;
		
		/// <summary>
		/// Resolution settings.
		/// </summary>
		public List<ResolutionData> m_ResolutionData;

		public static AtlasIglooConfig Instance
		{
			get
			{
				// Unity's overloaded bool test also treats a destroyed asset as missing, so it
				// gets loaded again.
				if (!s_Instance)
				{
					s_Instance = Resources.Load<AtlasIglooConfig>("Configs/iGloo/Atlas/AtlasIglooConfig");

					if (s_Instance)
					{
						// Runs once per load, so any list used later has at least one entry.
						s_Instance.ValidateResolutions();
					}
				}

				return s_Instance;
			}
		}

		public static int CurrentResolution
		{
			get
			{
				// In the editor outside play mode index 0 is always used; players always use the
				// screen-height bucket.
				return Application.isEditor 
					? (Application.isPlaying ? Instance.m_CurrentResolution : 0)
					: ResolutionManager.BestResolutionIndex;
			}
		}

		public static List<ResolutionData> ResolutionData
		{
			get { return Instance.m_ResolutionData; }
		}

		public static ResolutionData CurrentResolutionData
		{
			// The resolution index is used as a list position here, so entries need to be stored
			// in index order.
			get { return Instance.m_ResolutionData[CurrentResolution]; }
		}

		public void ClearResolutions()
		{
			if (m_ResolutionData != null)
			{
				m_ResolutionData.Clear();
			}
		}

		private void ValidateResolutions()
		{
			m_ResolutionData = m_ResolutionData ?? new List<ResolutionData>();

			// create a resolution if it doesn't exist just so the iGloo can at least find something
			if (m_ResolutionData.Count == 0)
			{
				m_ResolutionData.Add(new ResolutionData());
			}

			// Falls back to index 0 when no entry carries the selected index.
			if (!m_ResolutionData.Exists(aData => aData.m_ResolutionIndex == m_CurrentResolution))
			{
				m_CurrentResolution = 0;
			}
		}
	}

	/// <summary>
	/// Data config for the iGloo resolutions.
	/// Mainly the min and max height that can be supported and the reference height.
	/// </summary>
	[Serializable]
	public class ResolutionData
	{
		/// <summary>
		/// Identifier for the resolution setting. Used for solving for the best resolution config on runtime.
		/// </summary>
		public int m_ResolutionIndex = -1;

		/// <summary>
		/// Maximum height resolution this resolution setting can accomodate. This should be applicable for landscape and portrait
		/// since this is a resolution setting bucket. Max is inclusive.
		/// </summary>
		public int m_MaxHeight;

		/// <summary>
		/// Minimum height resolution this resolution setting can accomodate. This should be applicable for landscape and portrait
		/// since this is a resolution setting bucket. Min is inclusive.
		/// </summary>
		public int m_MinHeight;

		/// <summary>
		/// Height resolution this resolution setting is based on.
		/// </summary>
		public int m_ReferenceHeight;

		
		public override string ToString()
		{
			return string.Format("ResolutionData(index={0}, MinHeight={1}, MaxHeight={2}, ReferenceHeight={3})", 
				m_ResolutionIndex, m_MinHeight, m_MaxHeight, m_ReferenceHeight);
		}
	}
}
