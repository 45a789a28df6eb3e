/*
 * Asset storing app version data and the latest template version number.
 */
using System;
using UnityEngine;
using com.garrarel.dinotrux.config.version;

[Serializable]
public class AppVersionConfig : ScriptableObject
{
    public AppVersion appVersions;
    public int latestTemplateVersion;
}
