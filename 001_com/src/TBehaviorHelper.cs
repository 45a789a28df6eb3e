/*
 * Finds behavior templates in the TemplateManager cache by id, as the full list, or by the
 * character they belong to. The character path first turns a character name into its id through
 * TCommonItemHelper, then picks the behavior whose character field holds that id.
 */
using allalor.common.patterns;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.ai;
using com.garrarel.dinotrux.character;
using System.Collections.Generic;

public static class TBehaviorHelper
{
    public static TBehavior GetBehaviorById(string aId)
    {
        return (TBehavior)Singleton<TemplateManager>.Instance.TemplateCache.Get(aId);
    }

    public static List<TBehavior> GetAllBehavior()
    {
        return Singleton<TemplateManager>.Instance.TemplateCache.GetByType<TBehavior>();
    }
    public static TBehavior GetBehaviorByCharacter(string aCharacterUniqueName)
    {
        TCharacter character = TCommonItemHelper.GetCharacterByName(aCharacterUniqueName);

        if (character == null)
        { return null; }

        string characterId = character.Id;

        List<TBehavior> behaviorList = Singleton<TemplateManager>.Instance.TemplateCache.GetByType<TBehavior>();
        if (behaviorList != null)
        {
            // List.Find returns the first behavior in cache order whose character equals the id,
            // or null when none does.
            return behaviorList.Find(delegate(TBehavior x)
            {
                return x.character == characterId;

            }); 
        }
        return null;
    }
}
