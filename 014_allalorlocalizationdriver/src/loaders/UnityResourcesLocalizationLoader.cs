using System;
using allalor.common.log;
using allalor.common.resources;
using UnityEngine;

namespace allalor.localization.driver.loaders
{
	using allalor.localization.driver.messaging;
	/// <summary>
	/// Provides a default loader implementation that loads the localization data from unity resources directly.
	/// </summary>
	public class UnityResourcesLocalizationLoader : LocalizationLoader
	{
		/// <summary>
		/// Loads the specified section (or file in case of multi-section localization files).
		/// </summary>
		/// <param name="driver">The driver.</param>
		/// <param name="sectionOrFileName">Name of the section.</param>
		/// <param name="onSectionLoaded">The action to invoke if section has been loaded successfully.</param>
		/// <param name="onLoadComplete">The action to invoke when loading has been completed.</param>
		protected override void Load(LocalizationDriver driver, string sectionOrFileName, Action<LocalizationSection> onSectionLoaded, Action<bool> onLoadComplete)
		{
			string load = BuildPath(driver, sectionOrFileName);
            bool isSuccess = false;
			try
			{
				// A missing asset returns null rather than throwing; the finally block still
				// reports failure.
				var textAssetFile = IglooResourceLoadingWrapper.Load<TextAsset>(load);
	            if (textAssetFile == null)
	            {
                    Log.Error("File not found at path '{0}'.", load);
	                return;
	            }

    			// Deserialization errors, including those from lazy casts, surface here and land
    			// in the catch.
    			foreach (var locSec in DeserializeLocalizationFile(textAssetFile.bytes))
                {
                    onSectionLoaded(locSec);
                }
                isSuccess = true;
			}
			catch (Exception e)
			{
				Log.Error("Caught exception when loading localization section '{0}' with path '{1}' : \n\t{2}", sectionOrFileName, load, e);
			}
            finally 
			{
                // Always invoked exactly once, whether loading succeeded, failed or the file was
                // missing.
                onLoadComplete(isSuccess);
			}
		}
	}
}
