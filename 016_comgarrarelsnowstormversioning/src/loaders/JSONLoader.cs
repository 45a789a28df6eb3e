using System;
using System.Text.RegularExpressions;


namespace com.garrarel.snowstorm.versioning.loaders
{
	/// <summary>
	/// Abstract base class for loading JSON.
	/// </summary>
	public abstract class JSONLoader
	{
		/// <summary>
		/// Base path to load from.
		/// </summary>
		public string BasePath
		{
			get;
			protected set;
		}


		protected abstract void LoadImpl(string path, int version, Action<string> completionCallback);


		protected JSONLoader() : this(string.Empty)
		{
		}

		protected JSONLoader(string basePath)
		{
			SetBasepath(basePath);
		}


		/// <summary>
		/// Sets and resolves the basepath.
		/// Defaults to empty <see cref="String"/> (root directory).
		/// </summary>
		public void SetBasepath(string basePath)
		{
			// A null base path becomes empty, so Load's concatenation never adds a "null" prefix.
			this.BasePath = basePath ?? string.Empty;
		}

		/// <summary>
		/// Determines whether the given path is a local path.
		/// </summary>
		/// <exception cref="ArgumentNullException">Thrown if path is <code>null</code> or empty.</exception>
		protected virtual bool IsLocalPath(string path)
		{
			if (string.IsNullOrEmpty(path))
				throw new ArgumentNullException("path");
			
			// Any path starting with http or https, in any case, is treated as remote; everything
			// else is local.
			return !Regex.IsMatch(path, @"^https?", RegexOptions.IgnoreCase);
		}

		/// <summary>
		/// Loads the JSON given a path and a version. Relative to the <see cref="BasePath"/>.
		/// </summary>
		/// <exception cref="ArgumentNullException">Thrown if path is <code>null</code> or empty.</exception>
		public void Load(string path, int version, Action<string> completionCallback)
		{
			if (string.IsNullOrEmpty(path))
				throw new ArgumentNullException("path");

			// The base path is joined by plain concatenation; it must carry its own trailing
			// separator. For example "data/" plus "a.json" gives "data/a.json".
			LoadImpl(BasePath + path, version, completionCallback);
		}
	}
}
