using UnityEngine;
using System.Collections.Generic;
using allalor.common.patterns;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.character.level;

/// <summary>
/// Experience rules of the first TExperienceConfig template: the XP of a rock hit and the bonus of
/// each satisfaction level.
/// </summary>
public static class TExperienceConfigHelper
{
    private static TExperienceConfig GetConfig()
    {
        List<TExperienceConfig> configs = Singleton<TemplateManager>.Instance.TemplateCache.GetByType<TExperienceConfig>();
        if (configs.Count < 1)
        { return null; }
        return configs[0];
    }

    /// <summary>
    /// The XP of a rock hit with the bonus of the satisfaction level; 0 with no config.
    /// </summary>
    public static int GetExperienceDinoHitRock(ESatisfactionLevel aLevel)
    {
        TExperienceConfig config = GetConfig();
        if (config == null)
        { return 0; }
        return ProcessBonusExperiece(config.dinoHitRockExperience, aLevel);
    }

    /// <summary>
    /// Applies the bonus of the satisfaction level: a multiplier scales the XP (rounded), otherwise
    /// the bonus is added. A level with no bonus entry, or no config, keeps the XP as it is.
    /// </summary>
    public static int ProcessBonusExperiece(int aExperience, ESatisfactionLevel aLevel)
    {
        TExperienceConfig config = GetConfig();
        if (config == null || config.satisfactionLevelBonus == null)
        { return aExperience; }

        foreach (SatisfactionLevelBonus bonus in config.satisfactionLevelBonus)
        {
            if (bonus.satisfactionLevel == (int)aLevel)
            {
                if (bonus.isMultiplier)
                { return Mathf.RoundToInt(aExperience * bonus.bonusExperience); }
                return aExperience + Mathf.RoundToInt(bonus.bonusExperience);
            }
        }
        return aExperience;
    }
}
