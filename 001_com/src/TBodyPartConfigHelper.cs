/*
 * Looks up body part configuration, icons, parts and stats. The config and the records come from
 * the template cache; the icon path comes from ResourcesPaths. GetBodyPartStatByCharacterLevel
 * chains the other lookups: it goes from character name to character level, then to that level's
 * body part ids, then to the part of the requested type, then to its stat entry for the level, and
 * finally to the stat record by id.
 */
using System.Collections.Generic;
using com
	.garrarel
		.dinotrux
			.character
				.bodypart;
using com
	.garrarel
		.dinotrux
			.config
				.bodypart;
using BelmeZa;
using com.garrarel.dinotrux.character.level;

public static class TBodyPartConfigHelper {

    /// <summary>
    /// Scans only the first TBodyPartConfig and compares the enum's int value with bodyPartType; it
    /// returns null when there is no config or no match.
    /// </summary>
    public static BodyPartConfigInfo GetInfoByType(EBodyPartType aType)
    {

        List<TBodyPartConfig> listConfigs = allalor.common.patterns.Singleton<com.garrarel.snowstorm.template.TemplateManager>.Instance.
            TemplateCache.GetByType<TBodyPartConfig>();

        if (listConfigs.Count < 1)
        {
            return null;
        }

        foreach (BodyPartConfigInfo bodyPart in listConfigs[0].bodyPartConfigInfos)
        {
			if (bodyPart.bodyPartType == (int)aType)
            {
                return bodyPart;
            }
        }

        return null;
    }

    /// <summary>
    /// Always asks for the icon with the ETypeItem.DINOTRUX item type.
    /// </summary>
    public static RData GetRDataIconByType(string aCharacterName, EBodyPartType aType)
    {
        return ResourcesPaths.GetCharacterBodyPartIconRdata(ETypeItem.DINOTRUX, aCharacterName, aType);
    }

    public static TBodyPartStat GetBodyPartStatById(string aBodyPartStatId)
    {
        return allalor.common.patterns.Singleton<com.garrarel.snowstorm.template.TemplateManager>.Instance.
            TemplateCache.Get<TBodyPartStat>(aBodyPartStatId);
    }

    public static TBodyPart GetBodyPartById(string aBodyPartId)
    {
        return allalor.common.patterns.Singleton<com.garrarel.snowstorm.template.TemplateManager>.Instance.
            TemplateCache.Get<TBodyPart>(aBodyPartId);
    }

    /// <summary>
    /// Ids that resolve to null are dropped, so the result keeps the input order but may be shorter
    /// than the input.
    /// </summary>
    public static List<TBodyPart> GetListBodyPartById(List<string> aListId)
    {
        List<TBodyPart> toReturn = new List<TBodyPart>();
        foreach (string id in aListId)
        {
            TBodyPart bodyPart = GetBodyPartById(id);
            if (bodyPart != null)
            {
                toReturn.Add(bodyPart);
            }
        }

        return toReturn;

    }

    /// <summary>
    /// Returns the first stat whose part type and level both match. It returns null when the
    /// character has no level record or when no part of that type lists the level. Example: a part
    /// of the requested type with level entries 1 and 2, asked for level 3, yields null.
    /// </summary>
    public static TBodyPartStat GetBodyPartStatByCharacterLevel(string aCharacter, EBodyPartType aBodyPartType, int aLevel)
    {
        TCharacterLevel characterLevel = TCharacterLevelHelper.GetCharacterLevelByCharacterName(aCharacter);
        if (characterLevel == null)
        {
            return null;
        }
        foreach (string bodyPartId in characterLevel.bodyParts)
        {
            TBodyPart bodyPart = GetBodyPartById(bodyPartId);
            if (bodyPart.bodyPartType == (int)aBodyPartType)
            {
                foreach (BodyPartLevelStat statStat in bodyPart.bodyPartLevelStats)
                {
                    if (statStat.level == aLevel)
                    {
                        return GetBodyPartStatById(statStat.bodyPartStat);
                    }
                }
            }
        }

        return null;
    }

}
