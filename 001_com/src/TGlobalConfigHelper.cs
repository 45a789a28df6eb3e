/*
 * Every getter calls GetConfig afresh, so nothing is cached and a template loaded later is seen on
 * the next call. The fallbacks differ by kind: zero for counts and delays, a new empty list for id
 * lists, null for URLs and templates, and an empty string for the language. Only the server
 * timeout and the tap-or-grab delay fall back to nonzero constants. The list getters hand back the
 * template's own list object when it exists.
 */
using UnityEngine;
using BelmeZa;
using System.Collections.Generic;
using allalor.common.patterns;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.ai;
using com.garrarel.dinotrux.character;
using com.garrarel.dinotrux.config.@global;

/// <summary>
/// Typed getters over the first TGlobalConfig template. Each getter gives its fallback when no
/// global config is loaded.
/// </summary>
public static class TGlobalConfigHelper
{
    /// <summary>
    /// GetServerTimeoutDelay returns this when no config is loaded, so an unloaded config gives 10
    /// rather than 0.
    /// </summary>
    private const float FALLBACK_SERVER_TIMEOUT = 10F;
    /// <summary>
    /// GetTapOrGrabDelay returns this when no config is loaded, so the delay is 0.2 rather than 0.
    /// </summary>
    private const float FALLBACK_TAP_OR_GRAB_DELAY = 0.2F;

    /// <summary>
    /// Launch and tap settings of the ore that spawns with a rival.
    /// </summary>
    public struct RivalOreConfig
    {
        public float RandomPitch;
        public float RandomYaw;
        public float MinSpawnForce;
        public float MaxSpawnForce;
        public float TapVelocity;
        public float PosXLimit;
    }

    /// <summary>
    /// Asks the template cache for every TGlobalConfig and uses only index 0, so any further ones
    /// are ignored; an empty list gives null, which every getter checks.
    /// </summary>
    private static TGlobalConfig GetConfig()
    {
        List<TGlobalConfig> configs = Singleton<TemplateManager>.Instance.TemplateCache.GetByType<TGlobalConfig>();
        if (configs.Count < 1)
        { return null; }
        return configs[0];
    }

    public static string GetDefaultLanguage()
    {
        TGlobalConfig config = GetConfig();
        // Without a config this gives an empty string rather than null.
        return config == null ? string.Empty : config.defaultUnknowLanguage;
    }

    /// <summary>
    /// The global VO sound banks, one resource path each ("Folder/Name").
    /// </summary>
    public static List<RData> GetListGlobalVO()
    {
        List<RData> list = new List<RData>();
        TGlobalConfig config = GetConfig();
        // A missing config or a null path list both give an empty list. Each path is turned into
        // an RData of type GameObject.
        if (config != null && config.globalDataVOPath != null)
        {
            foreach (string path in config.globalDataVOPath)
            {
                list.Add(ResourcesPaths.CreateRdataFromPath(path, typeof(GameObject)));
            }
        }
        return list;
    }

    public static TStimuli GetTimePassStimuli()
    {
        TGlobalConfig config = GetConfig();
        // An empty or missing stimulus id returns null without a lookup in TStimuliHelper.
        if (config == null || string.IsNullOrEmpty(config.stimuliTimePass))
        { return null; }
        return TStimuliHelper.GetStimuliById(config.stimuliTimePass);
    }

    public static float GetTimePassStimuliDelay()
    {
        TGlobalConfig config = GetConfig();
        return config == null ? 0F : config.waitStimuliTime;
    }

    public static List<string> GetRivalToSpawnId()
    {
        TGlobalConfig config = GetConfig();
        // The template's own list is returned, not a copy, so adding to it changes the config. The
        // fallback is a fresh empty list on each call, so changes to it are lost.
        return config == null || config.spawnedRivalId == null ? new List<string>() : config.spawnedRivalId;
    }

    public static int GetMaxRockSpawn()
    {
        TGlobalConfig config = GetConfig();
        return config == null ? 0 : config.maxiumRockSpawn;
    }

    public static List<string> GetListRockSpawnablePlayArea()
    {
        TGlobalConfig config = GetConfig();
        return config == null || config.rockSpawnableInPlayArea == null ? new List<string>() : config.rockSpawnableInPlayArea;
    }

    public static List<string> GetListOreSpawnablePlayAreaRival()
    {
        TGlobalConfig config = GetConfig();
        return config == null || config.oreSpawnableInPlayAreaRival == null ? new List<string>() : config.oreSpawnableInPlayAreaRival;
    }

    public static int GetNbOreToSpawnWithRival()
    {
        TGlobalConfig config = GetConfig();
        return config == null ? 0 : config.nbOreSpawnedWithRival;
    }

    public static float GetServerTimeoutDelay()
    {
        TGlobalConfig config = GetConfig();
        // For example, with no template this gives FALLBACK_SERVER_TIMEOUT, which is 10. With a
        // template it gives serverTimeoutDelay as it stands, even when that is 0.
        return config == null ? FALLBACK_SERVER_TIMEOUT : config.serverTimeoutDelay;
    }

    public static int GetDirtRemovedPerWash()
    {
        TGlobalConfig config = GetConfig();
        return config == null ? 0 : config.dirtRemovedPerWash;
    }

    public static int GetFixDonePerRepair()
    {
        TGlobalConfig config = GetConfig();
        return config == null ? 0 : config.fixDonePerRepair;
    }

    public static int GetHungerRemovedPerFeed()
    {
        TGlobalConfig config = GetConfig();
        return config == null ? 0 : config.hungerRemovePerFeed;
    }

    public static float GetTapOrGrabDelay()
    {
        TGlobalConfig config = GetConfig();
        return config == null ? FALLBACK_TAP_OR_GRAB_DELAY : config.tapOrGrabDelay;
    }

    /// <summary>
    /// An empty actor id counts as not configured and gives null.
    /// </summary>
    public static TActor GetRevvitTutorialActorTemplate()
    {
        TGlobalConfig config = GetConfig();
        if (config == null || string.IsNullOrEmpty(config.revvitTutorialActor))
        { return null; }
        return TActorHelper.GetActorById(config.revvitTutorialActor);
    }

    public static float GetTimeBeforeGlow()
    {
        TGlobalConfig config = GetConfig();
        return config == null ? 0F : config.timeBeforeRandomPartGlow;
    }

    public static string GetTermOfUsePath()
    {
        TGlobalConfig config = GetConfig();
        // Gives null, not an empty string, when no config is loaded, so a caller must check before
        // it uses the path; GetPrivacyPath works the same way.
        return config == null ? null : config.termOfUseUrl;
    }

    public static string GetPrivacyPath()
    {
        TGlobalConfig config = GetConfig();
        return config == null ? null : config.privacyUrl;
    }

    /// <summary>
    /// With no config every value is zero: the ore spawns straight ahead and taps never push it.
    /// </summary>
    public static RivalOreConfig GetRivalOreConfig()
    {
        // The struct starts with every field at zero, and the fields are only overwritten when a
        // config exists.
        RivalOreConfig ore = new RivalOreConfig();
        TGlobalConfig config = GetConfig();
        if (config != null)
        {
            ore.RandomPitch = config.rivalOreRandomPitchAtSpawn;
            ore.RandomYaw = config.rivalOreRandomYawAtSpawn;
            ore.MinSpawnForce = config.rivalOreMinForceAppliedAtSpawn;
            ore.MaxSpawnForce = config.rivalOreMaxForceAppliedAtSpawn;
            ore.TapVelocity = config.rivalOreVelocityAppliedOnTap;
            ore.PosXLimit = config.rivalOreXTapLimit;
        }
        return ore;
    }
}
