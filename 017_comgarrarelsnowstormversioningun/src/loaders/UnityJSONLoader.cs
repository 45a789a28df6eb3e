using System;
using System.Text.RegularExpressions;
using com.garrarel.snowstorm.versioning.loaders;
using com.garrarel.snowstorm.versioning.unity.loaders.scripts;
using UnityEngine;
using Object = UnityEngine.Object;


namespace  com.garrarel.snowstorm.versioning.unity.loaders {
  public class UnityJSONLoader<TLoaderScriptType> : JSONLoader, IDisposable where TLoaderScriptType : JSONLoadingScript{
    /// <summary>
    /// Loading script we attach to GameObject
    /// </summary>
    protected TLoaderScriptType loadingScript;
    /// <summary>
    /// Class constructor
    /// </summary>
    /// <param name="basePath">Base file path section that's prepend to all urls (ie is useful to construct an HTTP server adress, etc.)</param>
    /// <param name="scriptAttachPoint">GameObject we attach our loading script to</param>
    /// <param name="retryCount">How many attempt to do to load a json within a same call</param>
    /// <param name="retryDelay">How many seconds to wait beetween two successive attempt</param>
    public UnityJSONLoader(string basePath, GameObject scriptAttachPoint, ushort retryCount = 0, float retryDelay = 0.25f) : base(basePath) {
      // Zero or negative delays are rejected so retries always wait between attempts. retryCount 0
      // means a single attempt.
      if (retryDelay <= 0f) throw new ArgumentOutOfRangeException("retryDelay", retryDelay, "Should be > 0");
      // The script's Update loop runs all loads on the main thread, and its lifetime is tied to
      // this loader through Dispose.
      loadingScript = scriptAttachPoint.AddComponent<TLoaderScriptType>();
      loadingScript.RetryCount = retryCount;
      loadingScript.RetryDelay = retryDelay;
    }
    /// <summary>
    /// Destroys the attached loading script, if any.
    /// </summary>
    public void Dispose() {
      if (loadingScript != null) {
        Object.Destroy(loadingScript);
        // The reference is cleared so a second Dispose does not destroy the script again.
        loadingScript = default(TLoaderScriptType);
      }
    }
    /// <inheritdoc cref="JSONLoader"/>
    protected override void LoadImpl(string path, int version, Action<string> completionCallback) {
      if(string.IsNullOrEmpty(path)) throw new ArgumentNullException("path");
      if(completionCallback == null) throw new ArgumentNullException("completionCallback");
      
      // Local paths are loaded as bundled resources, which take no extension and forward slashes.
      // Web paths keep their form and the version is used for caching.
      if (IsLocalPath(path)) {
        // remove eventual extension and convert path delimiter (which might be different if using Editor embeded inside Unity HP)
        path = Regex.Replace(path, @"\.[a-zA-Z]*$", string.Empty);
        path = path.Replace('\\', '/');
        loadingScript.LocalLoad(path, completionCallback);
      } else {
        loadingScript.WebLoad(path, version, completionCallback);
      }
    }
  }
}
