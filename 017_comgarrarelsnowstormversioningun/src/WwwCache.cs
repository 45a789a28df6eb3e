using System;
using System.IO;
using System.Reflection;
using System.Text;
using allalor.common.log;
using allalor.common.typeutils;
using UnityEngine;

namespace com.garrarel.snowstorm.versioning.unity {
  /// <summary>
  /// Cache file locally on device.
  /// </summary>
  public static class WwwCache {
    private const string IglooCloudBackupUtilClassName = "BelmeZa.CloudBackupUtil";
    private const string FileProtocol = "file:///";
    private const string CachingDirectoryName = "caching";
    
    /// <summary>
    /// Igloo function flagging the specified resource as not to be backuped on iCloud
    /// </summary>
    private static readonly MethodInfo SetNoBackupFlagMethod;

    /// <summary>
    /// Init this module, on platform where Igloo CloudBackupUtil is useable, try to find it and bind SetNoBackupFlagMethod on it 
    /// </summary>
    static WwwCache() {
      // Only iOS builds look for the no-backup hook; on other platforms SetNoBackupFlagMethod
      // stays null and WriteCache skips the flagging step.
      if (Application.platform == RuntimePlatform.IPhonePlayer) {
        // Find CloudBackUtil type using reflection so we know for sure that Igloo is present at runtime 
        // and Snowstorm doesn't have to carry the corresponding dependency
        Type iglooCloudBackupUtilType = TypeUtils.GetTypeFromClassName(IglooCloudBackupUtilClassName);
        if (iglooCloudBackupUtilType != null) {
          // GetMethod returns null if no public SetNoBackupFlag(string) exists, so flagging is
          // silently skipped instead of failing.
          SetNoBackupFlagMethod = iglooCloudBackupUtilType.GetMethod("SetNoBackupFlag", new[] {typeof (string)});
        } else {
          // We're in iOs build with Igloo but function flagging our files won't be accessible => can cause rejected AppStore submission.
          Log.Fatal("Application is running on iOs but we couldn't find the 'No iCloud backup' flagging function from Igloo. Your app will most likely be rejected by Apple. Contact the Snowstorm team ASAP.");
        }
      }
    }
    #region Module util

    /// <summary>
    /// UTF-8 then Base64, so for example "a/b" becomes "YS9i" and never contains a path separator.
    /// Base64 can still contain '/', which would then create a sub directory.
    /// </summary>
    private static string StrToBase64(string str) {
      byte[] strBytes = Encoding.UTF8.GetBytes(str);
      return Convert.ToBase64String(strBytes);
    }
    /// <summary>
    /// Each version gets its own directory, for example
    /// persistentDataPath/caching/3/&lt;Base64(fileName)&gt;, which lets one version's file be
    /// removed without touching other versions.
    /// </summary>
    private static string UrlToCachePath(string fileName, int version) {
      // cachePath/caching/version/Base64(fileName)
      // Base64(fileName) to escape file separator ('/' or '\') so we don't have to create any sub directory
      return string.Format("{0}/{1}/{2}/{3}", Application.persistentDataPath, CachingDirectoryName, version, StrToBase64(fileName));
    }
    /// <summary>
    /// Test if this file can be found locally
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="version"></param>
    /// <returns></returns>
    public static bool HasFileCached(string fileName, int version) {
      // The web player has no persistent file cache, so nothing is ever reported as cached there.
      if (Application.isWebPlayer) {
        return false;
      }
      string localPath = UrlToCachePath(fileName, version);
      return DoesFileExist(localPath);
    }
    /// <summary>
    /// Test if the specified file exist (on device native file system)
    /// </summary>
    /// <param name="localPath"></param>
    /// <returns></returns>
    private static bool DoesFileExist(string localPath) {
      return File.Exists(localPath);
    }
    /// <summary>
    /// Remove any previous version of the specified file, if any
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="currentVersion"></param>
    private static void RemoveCachedVersions(string fileName, int currentVersion) {
      // Try to find an cached version of this file
      int cachedVersion = 0;
      // Probes versions between 1 and currentVersion and stops at the first one whose file exists.
      // The current version is in range, so rewriting the same version also deletes its existing
      // file first.
      int min = 1;
      int max = currentVersion;
      while (min <= max) {
        int middle = max;
        string localPath = UrlToCachePath(fileName, middle);
        if (DoesFileExist(localPath)) {
          cachedVersion = middle;
          break;
        }
        max = middle - 1;
      }
      // Zero means no cached version was found. At most one older file is removed per call.
      if (cachedVersion != 0) {
        string localPath = UrlToCachePath(fileName, cachedVersion);
        try {
          // Delete that file          
          File.Delete(localPath);
          // Delete that empty dirctory
          string directoryPath = Path.GetDirectoryName(localPath);
          // The version directory is deleted only once it is empty, because other files may share
          // it.
          if (directoryPath != null) {
            string[] content = Directory.GetFileSystemEntries(directoryPath);
            if(content.Length == 0) Directory.Delete(directoryPath);
          }
        } catch (Exception e) {
          // A failed delete is logged but not rethrown, so the write of the new version still
          // proceeds.
          Log.Error("Caught exception when deleting cached content for '{0}' at version '{1}'. Exception = '{2}'.", fileName, cachedVersion, e);
        }
      }
    }
    #endregion
    #region Module APIs
    /// <summary>
    /// Write cache an on device file for conject 'fileName' at version 'version'
    ///
    /// Exceptions : Throws IOException - An I/O error, such as specified file is in use, occurred. 
    /// </summary>
    /// <param name="fileName">Name of the file on the server. This key will be used for its other sections.</param>
    /// <param name="version">Version of the file we're caching</param>
    /// <param name="fileContent">Content of the file as binary data</param>
    public static void WriteCache(string fileName, int version, byte[] fileContent) {
      if (Application.isWebPlayer) {
        // Platform doesn't support caching
        return;
      }
      // Old versions are removed before writing, so the device keeps at most one version per file
      // name in the normal case.
      RemoveCachedVersions(fileName, version);
      string localPath = UrlToCachePath(fileName, version);
      if (SetNoBackupFlagMethod != null) {
        // The flag is set on the path before the file exists, and the call receives only the path
        // string.
        SetNoBackupFlagMethod.Invoke(null, new object[] {localPath});
      }
      Log.Debug("Cached content for '{0}' at '{1}'.", fileName, localPath);
      try {
        // Ensure directory exist
        string directoryPath = Path.GetDirectoryName(localPath);
        // The directory for this version may not exist yet, because each version has its own
        // directory.
        if (directoryPath != null && !Directory.Exists(directoryPath)) Directory.CreateDirectory(directoryPath);
        // Create file
        using (FileStream fs = File.Create(localPath, fileContent.Length)) {
          fs.Write(fileContent, 0, fileContent.Length);
        }
      } catch (Exception e) {
        // Write failures are logged, any partly written file is removed so HasFileCached does not
        // report it as cached, and the exception is passed on to the caller.
        Log.Error("Caught exception when caching content for '{0}'. Exception = '{1}'.", fileName, e);
        try {
          if (File.Exists(localPath)) File.Delete(localPath);
        } catch (Exception) {
        }
        throw;
      }
    }
    /// <summary>
    ///  Get URL to a locally cached file.
    /// </summary>
    /// <param name="fileName">Name of the file on the server. This key will be used for its other sections.</param>
    /// <param name="version">Version of the file we're caching</param>
    /// <returns>A valid Unity URL</returns>
    public static string GetCachedUrl(string fileName, int version) {
      string localPath = UrlToCachePath(fileName, version);
      if (!DoesFileExist(localPath)) {
        // Should not happen 
        throw new InvalidOperationException(string.Format("No cached content for file '{0}' at version '{1}'.", fileName, version));
      }
      return FileProtocol + localPath;
    }
    #endregion
  }
}
