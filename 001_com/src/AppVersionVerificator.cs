/*
 * Keeps one static version configuration parsed from JSON, taken from a string or from a file in
 * the persistent data folder, and answers questions about it. It reports whether the running app
 * is at least the latest released version, gives version strings and gives template version
 * numbers. The loading methods set the shared field m_AppVersionConfig and every query reads it,
 * so before a load succeeds most queries return null, -1 or true. The running version is parsed
 * from the bundle version string, looked up in the androidVersions list, and compared field by
 * field: major, then minor, then revision.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

using allalor.common.json;

using com.garrarel.dinotrux.config.version;

public class AppVersionVerificator  
{
    /// <summary>
    /// Returns true when no latest entry is found, so missing data never marks the app as outdated;
    /// otherwise the current version must be higher than or equal to the latest. Example: current
    /// 1.3.0 against latest 1.2.5 is higher, so true; 1.2.0 against 1.2.5 gives false.
    /// </summary>
    public static bool IsAppVersionUpToDate() {
        VersionInfo latestVInfo = LatestVersionInfo;

        if ( latestVInfo == null ) {
            return true;
        }

        VersionInfo currentVInfo = CurrentVersionInfo;
        bool isCurrentVersionHigher = IsVersionHigher(currentVInfo, latestVInfo);
        if ( isCurrentVersionHigher ) {
            return true;
        }

        return IsVersionEqual(currentVInfo, latestVInfo);
    }

    /// <summary>
    /// Finds the androidVersions entry whose three numbers all match exactly; returns null when no
    /// config is loaded, when appVersions is missing, or when no entry matches.
    /// </summary>
    static VersionInfo GetVersionInfo( int major, int minor, int revision ) {

        if ( m_AppVersionConfig == null ) {
            return null;
        }

        AppVersion appVersion = m_AppVersionConfig.appVersions;

        if ( appVersion == null ) {
            return null;
        }


        List<VersionInfo> versions = appVersion.androidVersions;

        return versions.Find(x => x.major == major && x.minor == minor && x.revision == revision);
    }

    /// <summary>
    /// Returns null when no config is loaded or appVersions is missing. Example: entries [1.0.0
    /// released, 1.2.0 unreleased, 1.1.0 released] start with 1.0.0, skip 1.2.0 as unreleased, then
    /// take 1.1.0, which is released and higher.
    /// </summary>
    public static VersionInfo LatestVersionInfo {
        get {
            if ( m_AppVersionConfig == null ) {
                return null;
            }

            AppVersion appVersion = m_AppVersionConfig.appVersions;

            if ( appVersion == null ) {
                return null;
            }

            List<VersionInfo> versions = appVersion.androidVersions;

            VersionInfo latestVersion = null;

            foreach( VersionInfo version in versions) {
                // The first entry is taken as a start, even if unreleased; a released entry replaces
                // an unreleased one, and otherwise only released entries that compare higher replace
                // it. So with no released entry the first entry is returned.
                if ( latestVersion == null || ( version.released && ( !latestVersion.released || IsVersionHigher( version, latestVersion ) ) ) ) {
                    latestVersion = version;
                }
            }          

            return latestVersion;
        }
    }

    /// <summary>
    /// The first field that differs decides, so 2.0.0 against 1.9.9 is true on major alone; equal
    /// versions and a null argument both give false.
    /// </summary>
    public static bool IsVersionHigher( VersionInfo firstVersion, VersionInfo secondVersion ) {
        if ( firstVersion == null || secondVersion == null ) {
            return false;
        }

        if ( firstVersion.major != secondVersion.major ) {
            return firstVersion.major > secondVersion.major;
        }

        if ( firstVersion.minor != secondVersion.minor ) {
            return firstVersion.minor > secondVersion.minor;
        }

        return firstVersion.revision > secondVersion.revision;
    }

    /// <summary>
    /// Only the three numbers are compared; fields such as released are ignored.
    /// </summary>
    public static bool IsVersionEqual( VersionInfo firstVersion, VersionInfo secondVersion ) {
        return firstVersion.major == secondVersion.major && firstVersion.minor == secondVersion.minor && firstVersion.revision == secondVersion.revision;
    }

    /// <summary>
    /// The bundle version is split on '.', so "1.4" becomes 1.4.0 and "1.4.2" becomes 1.4.2, and
    /// any parts after the third are ignored. int.Parse throws on a part that is not a number.
    /// </summary>
    public static VersionInfo CurrentVersionInfo {
        get { 
            string bundleVersionString = NativeFunctions.GetBundleVersion();
            string[] versionParts = bundleVersionString.Split('.');


            int major = 0;
            int minor = 0;
            int revision = 0;

            if ( versionParts.Length > 2 ) {
                revision = int.Parse(versionParts[2]);
                minor = int.Parse(versionParts[1]);
            }
            else if ( versionParts.Length > 1 ) {
                minor = int.Parse(versionParts[1]);
            }                

            major = int.Parse(versionParts[0]);

            VersionInfo vInfo = GetVersionInfo(major, minor, revision);

            // A running version with no entry in the config gets a new VersionInfo with
            // lastTemplateCompatibleVersion -1, which
            // LastTemplateCompatibleVersionForCurrentAppVersion treats as a cue to fall back to
            // the config's latest template version.
            if ( vInfo == null ) {
                vInfo = new VersionInfo();
                vInfo.major = major;
                vInfo.minor = minor;
                vInfo.revision = revision;
                vInfo.lastTemplateCompatibleVersion = -1;
            }

            return vInfo; 
        }
    }

    /// <summary>
    /// Only major and minor are shown, so 1.4.2 appears as "1.4".
    /// </summary>
    public static string CurrentVersionString {
        get { 
            VersionInfo vInfo = CurrentVersionInfo;
            return vInfo.major + "." + vInfo.minor;
        }
    }

    /// <summary>
    /// Formatted the same way as CurrentVersionString, but from LatestVersionInfo.
    /// </summary>
    public static string LatestVersionString {
        get { 
            VersionInfo vInfo = LatestVersionInfo;
            return vInfo.major +"."+ vInfo.minor;
        }
    }

    public static void OpenAppUrl() {
        Application.OpenURL("market://details?id=com.ixlevia.dinotrux");        
    }

    /// <summary>
    /// A stored value of zero or less is replaced by latestTemplateVersion when a config is loaded;
    /// with no config the stored value, for example -1, is returned as is.
    /// </summary>
    public static int LastTemplateCompatibleVersionForCurrentAppVersion {
        get {
            VersionInfo vInfo = CurrentVersionInfo;

            if ( vInfo.lastTemplateCompatibleVersion <= 0 && m_AppVersionConfig != null ) {
                return m_AppVersionConfig.latestTemplateVersion;
            }
            return vInfo.lastTemplateCompatibleVersion;
        }
    }

    /// <summary>
    /// File name under Application.persistentDataPath, shared by the local loader and the saver.
    /// </summary>
    public const string VERSION_FILE_NAME = "versions.json";

    /// <summary>
    /// Shared by all the static members and replaced on each load that completes.
    /// </summary>
    static AppVersionConfig m_AppVersionConfig;

    /// <summary>
    /// Returns true only when the file exists and is read and parsed without an exception; a
    /// missing file or an exception returns false and leaves the previous config in place.
    /// </summary>
    public static bool LoadAppVersionJsonLocal() {
        string filePath = Application.persistentDataPath + "/" + VERSION_FILE_NAME;

        try {
            if ( File.Exists(filePath) ) {
                string json = File.ReadAllText(filePath);          
                AppVersionConfig cfg = JSON.FromJson<AppVersionConfig>(json);
                m_AppVersionConfig = cfg;
                return true;
            }
        }
        catch (Exception ex) {
            return false;
        }

        return false;
    }

    /// <summary>
    /// Works like the local loader but parses the given string; an exception returns false and
    /// keeps the previous config.
    /// </summary>
    public static bool LoadAppVersionJson( string json ) {
        try {                        
            AppVersionConfig cfg = JSON.FromJson<AppVersionConfig>(json);
            m_AppVersionConfig = cfg;
            return true;
        }
        catch (Exception ex) {
            return false;
        }
    }

    /// <summary>
    /// Writes the loaded config to the file that LoadAppVersionJsonLocal reads; returns false when
    /// nothing is loaded or the write throws.
    /// </summary>
    public static bool SaveAppVersionJsonOnDisk( ) {

        if ( m_AppVersionConfig == null ) {
            return false;
        }

        string json = JSON.ToJson(m_AppVersionConfig, false, true);
        string filePath = Application.persistentDataPath + "/" + VERSION_FILE_NAME;

        try {            
            File.WriteAllText(filePath, json);           
            return true;
        }
        catch (Exception ex) {
            return false;
        }
    }

    /// <summary>
    /// -1 means no config is loaded.
    /// </summary>
    public static int LatestTemplateVersion() {
        if ( m_AppVersionConfig == null ) {
            return -1;
        }

        return m_AppVersionConfig.latestTemplateVersion;
    }
}
