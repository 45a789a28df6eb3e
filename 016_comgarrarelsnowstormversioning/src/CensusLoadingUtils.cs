using System;
using com.garrarel.snowstorm.versioning.census;
using com.garrarel.snowstorm.versioning.loaders;
using allalor.common.json;
using allalor.common.log;
using allalor.common.patterns;


namespace com.garrarel.snowstorm.versioning
{
	/// <summary>
	/// Utility class for loading the census
	/// </summary>
	public static class CensusLoadingUtils
	{
		/// <summary>
		/// Loads the census file at the given path, deserializing census items into <see cref="CensusCache"/>.
		/// </summary>
		/// <param name="censusFilePath">Census file path.</param>
		/// <param name="version">Version.</param>
		/// <param name="loader">Loader.</param>
		/// <param name="completionCallback">Completion callback. Invoked with <code>true</code> if the census was loaded and deserialised successfully, <code>false</code> otherwise.</param>
		public static void Load(string censusFilePath, int version, JSONLoader loader, Action<bool> completionCallback)
		{
			// An empty path is rejected here as null, so callers always see ArgumentNullException
			// for both cases.
			if (string.IsNullOrEmpty(censusFilePath))
				throw new ArgumentNullException("censusFilePath");
			if (loader == null)
				throw new ArgumentNullException("loader");
			if (completionCallback == null)
				throw new ArgumentNullException("completionCallback");

			loader.Load(censusFilePath, version, (json) =>
			{
				// Set on both paths so the callback runs exactly once, whether parsing succeeds or
				// throws.
				bool success;
				try
				{
					Census loadedCensus = JSON.FromJson<Census>(json);

					// Upsert merges into the shared cache; items loaded earlier with other ids
					// stay in place.
					Singleton<CensusCache>.Instance.Upsert(loadedCensus.Elements);
					success = true;
				}
				catch (Exception ex)
				{
					// The raw JSON is logged in full, which can be large for a big census.
					Log.Fatal("Failed to parse loaded census JSON ('{0}').", json);
					Log.Fatal("Raised exception = {0}.", ex);
					success = false;
				}

				// Runs outside the try, so an exception thrown by the callback is not caught here.
				completionCallback(success);
			});
		}
	}
}
