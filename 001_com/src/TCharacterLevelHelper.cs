/*
 * Finds the TCharacterLevel template for a character by scanning all level templates in the
 * TemplateManager cache. The match is made either on the character id directly or on the name of
 * the item that id resolves to.
 */
using UnityEngine;
using System.Collections.Generic;
using com.garrarel.dinotrux.character.level;
using com.garrarel.snowstorm.template;
using allalor.common.patterns;
using com.garrarel.dinotrux.common;

public class TCharacterLevelHelper
{
    public static TCharacterLevel GetListItemContent(string aCharacterId)
    {
        List<TCharacterLevel> listItemContents = Singleton<TemplateManager>.Instance.TemplateCache.GetByType<TCharacterLevel>();

        // Linear scan: the first template whose characterId matches is returned, and null if none
        // matches.
        foreach (TCharacterLevel content in listItemContents)
        {
            if (content.characterId == aCharacterId)
            {
                return content;
            }
        }
        return null;
    }

    public static TCharacterLevel GetCharacterLevelByCharacterName(string aCharacterName)
    {
        List<TCharacterLevel> listItemContents = Singleton<TemplateManager>.Instance.TemplateCache.GetByType<TCharacterLevel>();

        foreach (TCharacterLevel content in listItemContents)
        {
            // Each template's characterId is resolved through TCommonItemHelper, so this lookup
            // costs one item fetch per template until the first name match.
            TCommonItem characterItem = TCommonItemHelper.GetItemById(content.characterId);
            if (characterItem.Name == aCharacterName)
            {
                return content;
            }
        }

        return null;
    }
}
