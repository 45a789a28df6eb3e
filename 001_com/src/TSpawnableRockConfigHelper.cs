using System.Collections.Generic;
using allalor.common.patterns;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.config.spawnable;

/// <summary>
/// Getters over the first TSpawnableRockConfig template: the rock settings and its crack stages.
/// </summary>
public static class TSpawnableRockConfigHelper
{
    /// <summary>
    /// Returns null when no rock config is loaded.
    /// </summary>
    public static TSpawnableRockConfig GetConfig()
    {
        List<TSpawnableRockConfig> configs = Singleton<TemplateManager>.Instance.TemplateCache.GetByType<TSpawnableRockConfig>();
        if (configs.Count < 1)
        { return null; }
        return configs[0];
    }

    /// <summary>
    /// The crack stage reached at this health ratio: of the stages at or above it, the one with the
    /// lowest health. Null when the rock is above every stage or no config is loaded.
    /// </summary>
    public static RockCrack GetRockCrackByPercentage(float aPercentageHealth)
    {
        TSpawnableRockConfig config = GetConfig();
        if (config == null || config.rockCracks == null)
        { return null; }

        RockCrack found = null;
        foreach (RockCrack crack in config.rockCracks)
        {
            if (crack.percentageHealth >= aPercentageHealth && (found == null || crack.percentageHealth < found.percentageHealth))
            { found = crack; }
        }
        return found;
    }
}
