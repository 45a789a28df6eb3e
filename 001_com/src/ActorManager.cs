/*
 * Keeps a registry of Actor instances and turns player interactions with them into named stimuli,
 * which are broadcast through NeedSystem.ApplyStimulusToAllNeedSystem. An actor's role (dino,
 * rival or reptool) comes from looking up its character data by unique name and comparing
 * typeItem, and the first registered match wins. The pick-up, release and tap handlers work out
 * each role again on every call, so an actor only triggers a stimulus once it has been registered.
 * Rival size is decided by comparing the unique name with SKRAPIT_NAME.
 */
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class ActorManager : MonoSingleton<ActorManager>
{
    private const string STIMULI_HOLD_DINO = "STIMULI_HOLD_DINO";
    private const string STIMULI_HOLD_REPTOOL = "STIMULI_HOLD_REPTOOL";
    private const string STIMULI_HOLD_RIVAL = "STIMULI_HOLD_RIVAL";
    private const string STIMULI_RELEASE_DINO = "STIMULI_RELEASE_DINO";
    private const string STIMULI_RELEASE_REPTOOL = "STIMULI_RELEASE_REPTOOL";
    private const string STIMULI_RELEASE_RIVAL = "STIMULI_RELEASE_RIVAL";
    private const string STIMULI_TAP_BY_PLAYER = "STIMULI_TAP_BY_PLAYER";
    private const string STIMULI_POKE_REPTOOL = "STIMULI_POKE_REPTOOL";
    private const string STIMULI_POKE_BIG = "STIMULI_POKE_BIG";
    private const string STIMULI_POKE_SMALL = "STIMULI_POKE_SMALL";
    private const string STIMULI_AFRAID_SMALL = "STIMULI_AFRAID_SMALL";
    private const string STIMULI_AFRAID = "STIMULI-AFRAID";
    private const string STIMULI_RELIEF_SMALL = "STIMULI_RELIEF_SMALL";
    private const string STIMULI_RELIEF = "STIMULI-RELIEF";
    private const string SKRAPIT_NAME = "Skrapit";

    /// <summary>
    /// Registered actors in registration order. The order matters because GetActorOfType returns
    /// the first actor of a type.
    /// </summary>
    private List<Actor> m_Actor = new List<Actor>();

    protected override void Init()
    {
    }

    /// <summary>
    /// Scans the registry in order and returns the first actor whose character data has the
    /// requested typeItem. Returns null when the registry is empty, when no actor matches, or when
    /// an actor's character data cannot be found.
    /// </summary>
    public Actor GetActorOfType( ETypeItem aType )
    {
        foreach( Actor tCurrentActor in m_Actor )
        {
            com.garrarel.dinotrux.character.TCharacter tCharacterData = TCommonItemHelper.GetCharacterByName( tCurrentActor.CharacterUniqueName );
            if ((tCharacterData != null) && (tCharacterData.typeItem == (int)aType))
            {
                return tCurrentActor;
            }
        }
        return null;
    }

    public Actor GetReptoolActor()
    {
        return GetActorOfType(ETypeItem.REPTOOL);;
    }

    public Actor GetRivalActor()
    {
        return GetActorOfType( ETypeItem.RIVAL );
    }

    public Actor GetDinoActor()
    {
        return GetActorOfType(ETypeItem.DINOTRUX);
    }

    public void RegisterActor(Actor aActor)
    {
        // Keeps each actor in the list at most once. Because List.Remove drops only the first
        // equal entry, this lets a single UnregisterActor call remove the actor completely.
        if( !m_Actor.Contains( aActor )) // FIX : bug lors de la sortie de l'éditeur
        {
            m_Actor.Add( aActor );
        }
    }

    public void UnregisterActor(Actor aActor)
    {
        m_Actor.Remove( aActor );
    }

    /// <summary>
    /// Passes the key to every registered actor's blackboard. Does nothing when no actor is
    /// registered.
    /// </summary>
    public void AddActionKeyToAllBlackBoard(string aActionKey)
    {
        foreach( Actor tCurActor in m_Actor )
        {
            tCurActor.AddActionKeyToBlackBoard(aActionKey);
        }
    }

    /// <summary>
    /// Checks dino, then rival, then reptool. An actor that is not the first registered actor of
    /// its type matches none of them and produces no stimulus.
    /// </summary>
    public void ApplyStimuliActorPickedUp( Actor aActor )
    {
        if( aActor == null )
        {
            return;
        }

        if( aActor == GetDinoActor() )
        {
            NeedSystem.ApplyStimulusToAllNeedSystem( STIMULI_HOLD_DINO );
        }
        else if( aActor == GetRivalActor() )
        {
            NeedSystem.ApplyStimulusToAllNeedSystem( STIMULI_HOLD_RIVAL );
        }
        else if( aActor == GetReptoolActor() )
        {
            NeedSystem.ApplyStimulusToAllNeedSystem( STIMULI_HOLD_REPTOOL );
        }
    }

    /// <summary>
    /// Mirrors ApplyStimuliActorPickedUp with the release stimuli, in the same role order.
    /// </summary>
    public void ApplyStimuliActorReleased( Actor aActor )
    {
        if( aActor == null )
        {
            return;
        }

        if( aActor == GetDinoActor() )
        {

            NeedSystem.ApplyStimulusToAllNeedSystem( STIMULI_RELEASE_DINO );
        }
        else if( aActor == GetRivalActor() )
        {
            NeedSystem.ApplyStimulusToAllNeedSystem( STIMULI_RELEASE_RIVAL );
        }
        else if( aActor == GetReptoolActor() )
        {
            NeedSystem.ApplyStimulusToAllNeedSystem( STIMULI_RELEASE_REPTOOL );
        }
    }

    /// <summary>
    /// The dino gets the generic tap stimulus, and the reptool and rival get poke stimuli. For the
    /// rival, the small or big variant is chosen by IsSkrapIt.
    /// </summary>
    public void ApplyStimuliActorTapByPlayer( Actor aActor )
    {
        if( aActor == null )
        {
            return;
        }

        if( aActor == GetDinoActor() )
        {
            NeedSystem.ApplyStimulusToAllNeedSystem( STIMULI_TAP_BY_PLAYER );
        }
        else if( aActor == GetReptoolActor() )
        {
            NeedSystem.ApplyStimulusToAllNeedSystem( STIMULI_POKE_REPTOOL );
        }
        else if( aActor == GetRivalActor() )
        {
            // since size of rival can be Skrapit or Big rival, we chose other needsystem stimuli if it is the case
            if( IsSkrapIt( aActor ) )
            {
                NeedSystem.ApplyStimulusToAllNeedSystem( STIMULI_POKE_SMALL );
            }
            else
            {
                NeedSystem.ApplyStimulusToAllNeedSystem( STIMULI_POKE_BIG );
            }
        }
    }

    /// <summary>
    /// Chooses the stimulus by name alone, without a registry lookup, so it also fires for
    /// unregistered actors. The actor's name is read directly, so aActor must not be null.
    /// </summary>
    public void ApplyStimuliRivalEnter( Actor aActor )
    {
        if( aActor.CharacterUniqueName == SKRAPIT_NAME )
        {
            NeedSystem.ApplyStimulusToAllNeedSystem( STIMULI_AFRAID_SMALL );
        }
        else
        {
            NeedSystem.ApplyStimulusToAllNeedSystem( STIMULI_AFRAID );
        }
    }

    /// <summary>
    /// Counterpart of ApplyStimuliRivalEnter, with the same name-only choice between the small and
    /// normal relief stimuli.
    /// </summary>
    public void ApplyStimuliRivalLeave( Actor aActor )
    {
        if( aActor.CharacterUniqueName == SKRAPIT_NAME )
        {
            NeedSystem.ApplyStimulusToAllNeedSystem( STIMULI_RELIEF_SMALL );
        }
        else
        {
            NeedSystem.ApplyStimulusToAllNeedSystem( STIMULI_RELIEF );
        }
    }

    /// <summary>
    /// Exact, case-sensitive comparison of the unique name with SKRAPIT_NAME.
    /// </summary>
    public bool IsSkrapIt( Actor aActor )
    {
        return (aActor.CharacterUniqueName == SKRAPIT_NAME);
    }
}
