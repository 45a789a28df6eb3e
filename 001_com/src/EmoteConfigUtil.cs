/*
 * Looks up TEmote templates in the shared TemplateManager cache by animator state name. Each call
 * fetches the full TEmote list again and returns the first match in list order, or null when
 * nothing matches.
 */
using System.Collections.Generic;
using com.garrarel.dinotrux.emote;
using com.garrarel.snowstorm.template;
using UnityEngine;

public class EmoteConfigUtil {
	/**
     * Find Emote Info
     * */
	public static TEmote GetEmoteInfo(string aCharacterUniqueName, string aState)
	{
		var l_templateCache = allalor.common.patterns.Singleton<TemplateManager>.Instance.TemplateCache;
		List<TEmote> l_emoteObjects = l_templateCache.GetByType<TEmote>();
		return l_emoteObjects.Find(x => x.stateName == aState);
	}

    /**
     * Find Emote Info for CurrentAnimatorState
     */
    public static TEmote GetEmoteInfoForCurrentAnimatorStateInfo(string aCharacterUniqueName, AnimatorStateInfo aAnimatorStateInfo)
    {
        var l_templateCache = allalor.common.patterns.Singleton<TemplateManager>.Instance.TemplateCache;
        List<TEmote> l_emoteObjects = l_templateCache.GetByType<TEmote>();
        foreach (TEmote lb_emote in l_emoteObjects)
        {
            // IsName tests the animator state against the template's stateName, so the first
            // template whose name the state reports wins.
            if (aAnimatorStateInfo.IsName(lb_emote.stateName))
            {
                return lb_emote;
            }
        }
        return null;
    }
}
