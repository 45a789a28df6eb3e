/*
 * Reads tutorial settings from a single TTutorialConfig template and turns its id fields into the
 * templates they point to. Every public getter calls GetConfig first and returns null when no
 * config exists. The actor, Tyrux selection content and Tyrux character getters also return null
 * for a null or empty id. The head interaction and decor getters pass their id on without that
 * check.
 */
using UnityEngine;
using allalor.common.patterns;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.tutorial;
using System.Collections.Generic;
using com.garrarel.dinotrux.character;
using com.garrarel.dinotrux.content;
using com.garrarel.dinotrux.character.interaction;

public class TTutorialConfigHelper
{
    /// <summary>
    /// Only the first TTutorialConfig in the cache is used and any others are ignored; an empty
    /// list gives null.
    /// </summary>
    private static TTutorialConfig GetConfig()
    {
        List<TTutorialConfig> configs = Singleton<TemplateManager>.Instance.TemplateCache.GetByType<TTutorialConfig>();
        if (configs.Count < 1)
        { return null; }
        return configs[0];
    }

    public static TActor GetRevvitTutorialActorTemplate()
    {
        TTutorialConfig config = GetConfig();
        if (config != null && !string.IsNullOrEmpty(config.revvitTutorialActor))
        {
            // Delegates to TActorHelper, which casts the cached object to TActor.
            return TActorHelper.GetActorById(config.revvitTutorialActor);
        }
        else
        { return null; }

    }

    public static TItemSelectionContent GetTyruxItemSelectionContentTemplate()
    {
        TTutorialConfig config = GetConfig();
        if (config != null && !string.IsNullOrEmpty(config.tyruxSelectionContent))
        {
            // Reference cast: an object of another type under this id throws rather than giving
            // null.
            return (TItemSelectionContent)Singleton<TemplateManager>.Instance.TemplateCache.Get(config.tyruxSelectionContent);
        }
        else
        { return null; }
    }

    public static TCharacter GetTyruxCharacterTemplate()
    {
        TTutorialConfig config = GetConfig();
        if (config != null && !string.IsNullOrEmpty(config.tyruxCharacter))
        {
            return (TCharacter)Singleton<TemplateManager>.Instance.TemplateCache.Get(config.tyruxCharacter);
        }
        else
        { return null; }
    }

    public static TInteractionBaseInfo GetTyruxHeadInteractionTemplate()
    {
        TTutorialConfig config = GetConfig();
        if (config != null)
        {
            // Turning the interaction id into a template is left entirely to
            // TInteractionBaseHelper.
            return TInteractionBaseHelper.GetInteractionById(config.tyruxHeadInteraction);
        }
        else
        { return null; }
    }

    /// <summary>
    /// Return decor selection content
    /// </summary>
    public static TItemSelectionContent GetDecorSelectionContent()
    {
        TTutorialConfig config = GetConfig();
        if (config != null)
        {
            // The id is not checked for null or empty here, unlike the Tyrux content getter; a
            // result of another type throws on the cast.
            return (TItemSelectionContent)Singleton<TemplateManager>.Instance.TemplateCache.Get(config.decorSelectionContent);
        }
        else
        { return null; }

    }
}
