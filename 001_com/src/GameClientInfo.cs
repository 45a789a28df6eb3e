/*
 * Process-wide static store for the client version, the template version and the asset bundle
 * location. Values start unset, as empty strings or -1, and readers get these defaults until the
 * Set methods fill them in.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class GameClientInfo
{
    const string REGEX_ASSET_BUNDLE_VERSION = "/V(?<Version>[[0-9]*)/";

    static string m_ClientVersion = string.Empty;
    static int m_TemplateVersion = -1;

    static string m_AssetBundlePath = string.Empty;
    static string m_AssetBundleFileName = string.Empty;
    static int m_AssetBundleVersion = -1;

    static bool m_IsTemplateSet = false;

    public static void SetClientVersion(string aVersion)
    {
        m_ClientVersion = aVersion;
    }

    public static string ClientVersion
    {
        get
        {
            // A missing or empty version is replaced by "0.0.0" and stored, so later reads return
            // it too.
            if (string.IsNullOrEmpty(m_ClientVersion) == true)
            {
                m_ClientVersion = "0.0.0";
            }
            return m_ClientVersion;
        }
    }

    public static string AssetBundlePath
    {
        get
        {
            return m_AssetBundlePath;
        }
    }

    public static string AssetBundleFileName
    {
        get
        {
            return m_AssetBundleFileName;
        }
    }

    public static int AssetBundleVersion
    {
        get
        {
            return m_AssetBundleVersion;
        }
    }

    public static void SetAssetBundleFullPath(string aAssetBundlePath)
    {
        int indexOfLastSlash = aAssetBundlePath.LastIndexOf('/');
        // Input with no slash, or with only a leading one, leaves all three asset bundle fields
        // unchanged. Example: "a/b/V12/bundle" splits into path "a/b/V12/" with the slash kept and
        // file name "bundle", and the /V12/ segment gives version 12.
        if (indexOfLastSlash > 0)
        {
            m_AssetBundlePath = aAssetBundlePath.Substring(0, indexOfLastSlash + 1);
            m_AssetBundleFileName = aAssetBundlePath.Substring(indexOfLastSlash + 1);

            //Fetch asset bundle version
            var regexMatch = Regex.Match(aAssetBundlePath, REGEX_ASSET_BUNDLE_VERSION);
            string sVersion = regexMatch.Groups["Version"].Value;
            // When no /V<digits>/ segment is found, the version falls back to -1.
            int parsedVersion;
            m_AssetBundleVersion = int.TryParse(sVersion, out parsedVersion) ? parsedVersion : -1;
        }
    }

    public static int TemplateVersion
    {
        get
        {
            return m_TemplateVersion;
        }
    }

    public static void SetTemplateVersion(int aVersion)
    {
        // Set once only
        if (m_IsTemplateSet == false)
        {
            // Later calls are ignored even when they pass a different value, and nothing resets
            // the flag.
            m_TemplateVersion = aVersion;
            m_IsTemplateSet = true;
        }
    }
}
