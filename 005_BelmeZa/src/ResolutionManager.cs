/*
 * Picks and caches the resolution bucket for the current screen height, and the first lookup fixes
 * the result for the rest of the run.
 */
namespace BelmeZa
{
	public class ResolutionManager
	{
		private static ResolutionData m_BestResolution;

		public static ResolutionData BestResolution
		{
			get { return m_BestResolution ?? (m_BestResolution = FindBestCurrentResolution(AtlasIglooConfig.Instance)); }
		}

		public static int BestResolutionIndex
		{
			get { return BestResolution.m_ResolutionIndex; }
		}

		private static ResolutionData FindBestCurrentResolution(AtlasIglooConfig aConfig)
		{
			if( aConfig == null )
			{
				throw new System.Exception( string.Format( "{0}::FindBestCurrentResolution - Unable to select a resolution since AtlasIglooConfig isn't found.", typeof(ResolutionManager).Name ) );
			}

			int screenHeight = UnityEngine.Screen.height;

			ResolutionData retVal = null;

			foreach( ResolutionData data in aConfig.m_ResolutionData )
			{
				// Both bounds are inclusive and the first match wins. With buckets 0–720 and
				// 721–1440, a 1080-pixel screen picks the second, and no match falls back to the
				// first entry.
				if(screenHeight >= data.m_MinHeight && screenHeight <= data.m_MaxHeight)
				{
					retVal = data;
					break;
				}
			}

			if(retVal == null)
			{
				retVal = aConfig.m_ResolutionData[0];
			}

			return retVal;
		}


	}
}
