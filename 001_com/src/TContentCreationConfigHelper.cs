/*
 * Applies the first TContentCreationConfig in the template cache to the player's unlocks and
 * profile. One set of unlock methods runs on every launch and another for logged-in players. Each
 * unlocks the item or skin ids listed in the config and reports to analytics only the entries
 * whose unlock call returned true. GiveDefaultItems and SelectDefaultItems add the starting ore
 * and set the default selections for a new profile. The unlock and query methods dispatch on the
 * item's type value to the matching Unlocks.Instance call, and return false or skip any type they
 * do not handle.
 */
using System.Collections.Generic;
using BelmeZa;
using com
	.garrarel
		.dinotrux
			.common;
using com
	.garrarel
		.dinotrux
			.config
				.content;
using com
	.garrarel
		.dinotrux
			.character;
using com
	.garrarel
		.dinotrux
			.decor;

public static class TContentCreationConfigHelper {

    public static List<string> SpecialActorUnlockedsLogged
    {
        get { return GetConfig().specialActorUnlockedsLogged; }
    }

    /// <summary>
    /// Returns the first config in the cache, or null when none is loaded; each public entry point
    /// below returns early on null.
    /// </summary>
    private static TContentCreationConfig GetConfig()
    {
        List<TContentCreationConfig> configs = allalor.common.patterns.Singleton<com.garrarel.snowstorm.template.TemplateManager>.Instance.
            TemplateCache.GetByType<TContentCreationConfig>();

        if (configs.Count < 1)
        {
            return null;
        }

        return configs[0];
    }

    public static void UnlockItems()
    {
        TContentCreationConfig config = GetConfig();

        if (config == null)
        {
            return;
        }

        // Characters are reported with the skin label "DefaultSkin" and the default flag true,
        // decor items by name; other item types are unlocked but not reported.
        List<TCommonItem> itemsUnlocked = UnlockItems(config.commonItemUnlockeds);

        foreach (TCommonItem item in itemsUnlocked)
        {
            if (item is TCharacter)
            {
                AnalyticsUtils.ReportUnlockCharacterAccountCreation(item.Name, "DefaultSkin", true);
            }
            else if (item is TDecor)
            {
                AnalyticsUtils.ReportUnlockDecorAccountCreation(item.Name);
            }
        }
    }

    public static void UnlockLoggedItems()
    {
        TContentCreationConfig config = GetConfig();

        if (config == null)
        {
            return;
        }

        List<TCommonItem> itemsUnlocked = UnlockItems(config.commonItemUnlockedsLogged);

        foreach (TCommonItem item in itemsUnlocked)
        {
            if (item is TCharacter)
            {
                AnalyticsUtils.ReportUnlockCharacterDSPLogin(item.Name, "DefaultSkin", true);
            }
            else if (item is TDecor)
            {
                AnalyticsUtils.ReportUnlockDecorDSPLogin(item.Name);
            }
        }
    }

    public static void UnlockSkins()
    {
        TContentCreationConfig config = GetConfig();

        if (config == null)
        {
            return;
        }

        // UnlockSkins returns null only for a null id list.
        List<TActor> actors = UnlockSkins(config.specialActorUnlockeds);

        if (actors == null)
        {
            return;
        }

        foreach (TActor actor in actors)
        {
            TCharacter character = TActorHelper.GetCharaterByActorId(actor.Id);

            if (character != null)
            {
                // True only when the unlocked actor is the character's default unlock actor.
                bool isDefault = string.IsNullOrEmpty(character.defaultUnlockActor) == false && character.defaultUnlockActor == actor.Id;

                AnalyticsUtils.ReportUnlockCharacterAccountCreation(character.Name, actor.Name, isDefault);
            }
        }
    }
   
    public static void UnlockLoggedSkins()
    {
        TContentCreationConfig config = GetConfig();

        if (config == null)
        {
            return;
        }

        List<TActor> actors = UnlockSkins(config.specialActorUnlockedsLogged);

        if (actors == null)
        {
            return;
        }

        foreach (TActor actor in actors)
        {
            TCharacter character = TActorHelper.GetCharaterByActorId(actor.Id);

            if (character != null)
            {
                bool isDefault = string.IsNullOrEmpty(character.defaultUnlockActor) == false && character.defaultUnlockActor == actor.Id;

                AnalyticsUtils.ReportUnlockCharacterDSPLogin(character.Name, actor.Name, isDefault);
            }
        }
    }

    public static void SelectDefaultItems()
    {
        TContentCreationConfig config = GetConfig();

        if (config == null)
        {
            return;
        }

        SetSelectedDinotrux(config.defaultSelectedDinotrux);
        // The reptool selection is cleared to empty unless it is enabled and an id is given.
        SetSelectedReptool(config.enableSelectedReptool, config.defaultSelectedReptool);
        SetSelectedDecorLeft(config.defaultSelectedDecorLeft);
        SetSelectedDecorRight(config.defaultSelectedDecorRight);

    }

    public static void GiveDefaultItems()
    {
        TContentCreationConfig config = GetConfig();

        if (config == null)
        {
            return;
        }

        // The quantity is added to the existing ore, not set as the total.
        GiveDefaultOre(config.startingOreQuantity);
    }

    #region PrivateMethod

    private static void GiveDefaultOre(int aQuantity)
    {
        PlayerProfile.Instance.AddOre(aQuantity);
    }

    private static void SetSelectedDinotrux(string aItemId)
    {
        // A null or empty id leaves the current selection as it is.
        if (aItemId != null && aItemId != string.Empty)
        {
            TCommonItem itemSelected = TCommonItemHelper.GetItemById(aItemId);
            PlayerProfile.Instance.SetCurrentDino(itemSelected.Name);
        }
    }

    private static void SetSelectedReptool(bool aEnableSelectedReptool, string aItemId)
    {
        if (aEnableSelectedReptool && aItemId != null && aItemId != string.Empty)
        {
            TCommonItem itemSelected = TCommonItemHelper.GetItemById(aItemId);
            PlayerProfile.Instance.SetCurrentReptool(itemSelected.Name);
        }
        else
        {
            PlayerProfile.Instance.SetCurrentReptool(string.Empty);
        }
    }

    private static void SetSelectedDecorLeft(string aItemId)
    {
        if (aItemId != null && aItemId != string.Empty)
        {
            TCommonItem itemSelected = TCommonItemHelper.GetItemById(aItemId);
            PlayerProfile.Instance.SetCurrentDecorLeft(itemSelected.Name);
        }
    }

    private static void SetSelectedDecorRight(string aItemId)
    {
        if (aItemId != null && aItemId != string.Empty)
        {
            TCommonItem itemSelected = TCommonItemHelper.GetItemById(aItemId);
            PlayerProfile.Instance.SetCurrentDecorRight(itemSelected.Name);
        }
    }

    #endregion

    public static bool IsSkinUnlocked(string aActorId)
    {
        // Both the actor and its character are resolved from the same actor id.
        TActor actor = TActorHelper.GetActorById(aActorId);
        TCharacter character = TActorHelper.GetCharaterByActorId(aActorId);

        return IsSkinUnlocked(character, actor);
    }

    private static bool IsSkinUnlocked(TCharacter aCharacter,
        TActor aActor)
    {
        // False when the character is not found or its type is not DINOTRUX, REPTOOL or RIVAL.
        if (aCharacter != null)
        {
            switch ((ETypeItem)aCharacter.typeItem)
            {
                case ETypeItem.DINOTRUX:
                    return Unlocks.Instance.IsDinoSkinUnlocked(aCharacter.Name, aActor.Name);
                case ETypeItem.REPTOOL:
                    return Unlocks.Instance.IsReptoolSkinUnlocked(aCharacter.Name, aActor.Name);
                case ETypeItem.RIVAL:
                    return Unlocks.Instance.IsBadGuySkinUnlocked(aCharacter.Name, aActor.Name);
            }
        }

        return false;
    }

    /// <summary>
    /// Only actors whose unlock call returned true are collected, so ids that were not unlocked are
    /// absent from the result.
    /// </summary>
    public static List<TActor> UnlockSkins(List<string> aSkinIds)
    {
        if (aSkinIds == null)
        {
            return null;
        }

        List<TActor> actorUnlockeds = new List<TActor>();

        foreach (string skinId in aSkinIds)
        {
            TActor actor = TActorHelper.GetActorById(skinId);
            TCharacter character = TActorHelper.GetCharaterByActorId(skinId);

            if (UnlockSkin(character, actor))
            {
                actorUnlockeds.Add(actor);
            }
        }

        return actorUnlockeds;
    }

    private static bool UnlockSkin(TCharacter aCharacter,
                                 TActor aActor)
    {
        if (aCharacter != null)
        {
            switch ((ETypeItem)aCharacter.typeItem)
            {
                case ETypeItem.DINOTRUX:
                    return Unlocks.Instance.UnlockDinoSkin(aCharacter.Name, aActor.Name);
                case ETypeItem.REPTOOL:
                    return Unlocks.Instance.UnlockReptoolSkin(aCharacter.Name, aActor.Name);
                case ETypeItem.RIVAL:
                    return Unlocks.Instance.UnlockBadguySkin(aCharacter.Name, aActor.Name);
            }
        }

        return false;
    }

    /// <summary>
    /// False for an unknown id or for a type outside the four handled below.
    /// </summary>
    public static bool IsItemUnlocked(string commonItemId)
    {
        TCommonItem commonItem = TCommonItemHelper.GetItemById(commonItemId);

        if (commonItem != null)
        {
            switch (commonItem.typeItem)
            {
                case (int)ETypeItem.DINOTRUX:
                    return Unlocks.Instance.IsDinoUnlocked(commonItem.Name);
                case (int)ETypeItem.REPTOOL:
                    return Unlocks.Instance.IsReptoolUnlocked(commonItem.Name);
                case (int)ETypeItem.DECOR:
                    return Unlocks.Instance.IsPropUnlocked(commonItem.Name);
                case (int)ETypeItem.RIVAL:
                    return Unlocks.Instance.IsBadGuyUnlocked(commonItem.Name);
            }
        }
        return false;
    }

    /// <summary>
    /// A null list gives an empty list. For DINOTRUX and REPTOOL items, the result is the result of
    /// the default skin unlock, so a character without a default unlock actor is unlocked but left
    /// out of the returned list.
    /// </summary>
    public static List<TCommonItem> UnlockItems(List<string> aItemIds)
    {
        List<TCommonItem> toReturn = new List<TCommonItem>();

        if (aItemIds != null)
        {
            foreach (string itemId in aItemIds)
            {
                bool result = false;

                TCommonItem commonItem = TCommonItemHelper.GetItemById(itemId);

                switch (commonItem.typeItem)
                {
                    case (int)ETypeItem.DINOTRUX:
                        result = UnlockDinotrux((TCharacter)commonItem);
                        break;
                    case (int)ETypeItem.REPTOOL:
                        result = UnlockReptool((TCharacter)commonItem);
                        break;
                    case (int)ETypeItem.DECOR:
                        result = Unlocks.Instance.UnlockProp(commonItem.Name);
                        break;
                    case (int)ETypeItem.RIVAL:
                        result = Unlocks.Instance.UnlockBadGuy(commonItem.Name);
                        break;
                }

                if (result == true)
                {
                    toReturn.Add(commonItem);
                }
            }
        }

        return toReturn;
    }

    /// <summary>
    /// The character is unlocked first. If it has a default actor id, that skin is unlocked and set
    /// as the character's current skin, even when UnlockSkin returns false. Without a default
    /// actor, the method returns false.
    /// </summary>
    public static bool UnlockDinotrux(TCharacter aCharacter)
    {
        bool toReturn = false;
        Unlocks.Instance.UnlockDino(aCharacter.Name);
        if (aCharacter.defaultUnlockActor != null && aCharacter.defaultUnlockActor != string.Empty)
        {
            TActor defaultActor = TActorHelper.GetActorById(aCharacter.defaultUnlockActor);
            toReturn = UnlockSkin(aCharacter, defaultActor);
            CharacterProfiles.Instance.SetCharacterSkin(aCharacter.Name, defaultActor.Name);
        }

        return toReturn;
    }

    /// <summary>
    /// Same order as UnlockDinotrux: unlock the reptool, then unlock and apply its default skin,
    /// returning the skin unlock result.
    /// </summary>
    public static bool UnlockReptool(TCharacter aCharacter)
    {
        bool toReturn = false;

        Unlocks.Instance.UnlockReptool(aCharacter.Name);

        if (aCharacter.defaultUnlockActor != null && aCharacter.defaultUnlockActor != string.Empty)
        {
            TActor defaultActor = TActorHelper.GetActorById(aCharacter.defaultUnlockActor);
            toReturn = UnlockSkin(aCharacter, defaultActor);
            CharacterProfiles.Instance.SetCharacterSkin(aCharacter.Name, defaultActor.Name);
        }

        return toReturn;
    }
}
