/*
 * Looks up actor and character templates in the shared template cache held by the TemplateManager
 * singleton. Character lookups walk every character returned by TCommonItemHelper and scan each
 * one's list of actor ids, returning the first match or null. Name-based actor lookups fetch each
 * id as a TActor before comparing names, so they cost one cache fetch per actor id.
 */
using UnityEngine;
using com.garrarel.dinotrux.character;
using allalor.common.patterns;
using com.garrarel.snowstorm.template;
using System.Collections.Generic;

public static class TActorHelper
{
    public static TActor GetActorById(string aId)
    {
        // This is a plain reference cast, so a cached template of another type under this id
        // throws instead of giving null.
        return (TActor)Singleton<TemplateManager>.Instance.TemplateCache.Get(aId);
    }

    public static TCharacter GetCharaterByActorName(string aUniqueActorName)
    {
        // Characters are checked in list order, so when two characters hold an actor with the same
        // name, the first one is returned.
        List<TCharacter> characterList = TCommonItemHelper.GetAllCharacters();
        foreach (TCharacter character in characterList)
        {
            TActor actorFound = GetCharaterActorByName(character, aUniqueActorName);
            if(actorFound != null)
            { 
                return character; 
            }
        }
        return null;
    }

    public static TCharacter GetCharaterByActorId(string aId)
    {
        List<TCharacter> characterList = TCommonItemHelper.GetAllCharacters();
        foreach (TCharacter character in characterList)
        {
            // Only raw ids are compared here, so no actor template is fetched.
            foreach (string actorId in character.actors)
            {
                if (actorId == aId)
                { return character; }
            }
        }
        return null;
    }

    
    /// <summary>
    /// Null comes back both when no character has this name and when that character has no actor
    /// with this name.
    /// </summary>
    public static TActor GetCharaterActorByName(string aCharacterName, string aUniqueActorName)
    {
        TCharacter character = TCommonItemHelper.GetCharacterByName(aCharacterName);
        if (character != null)
        {
            return GetCharaterActorByName(character, aUniqueActorName);
        }
        return null;
    }

    public static TActor GetCharaterActorByName(TCharacter aCharacter, string aUniqueActorName)
    {
        foreach (string actorId in aCharacter.actors)
        {
            TActor actor = GetActorById(actorId);
            // Names are compared with string ==, so the match is exact and case-sensitive.
            if (actor.Name == aUniqueActorName)
            { return actor; }
        }
        return null;
    }
}
