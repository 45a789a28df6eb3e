/*
 * Loads a dino and a reptool actor, picked by the skins assigned in the inspector, into two bundle
 * loaders and plays the tail bump animation on both. Update compares each assigned skin with the
 * last one handled, unloads the old actor and starts a coroutine for the character whose default
 * actor template has the skin's name. Once both loaders report loaded, OnGUI offers start and stop
 * buttons that set an animator bool on both actors. While started, the reptool is placed on the
 * dino's tail-bump anchor every frame.
 */
using UnityEngine;
using System.Collections;
using BelmeZa;
using allalor.common.patterns;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.character;
using System.Collections.Generic;

public class TailBumpLogicDebug : MonoBehaviour
{
    public ActorDataInfo m_DinoSkin;
    public ActorDataInfo m_ReptoolSkin;
    public ActorBundleLoader m_DinoLoader;
    public ActorBundleLoader m_ReptoolLoader;

    /// <summary>
    /// Record the skin last handled; both begin null, so the first Update differs from any assigned
    /// skin and starts the initial loads.
    /// </summary>
    private ActorDataInfo m_LoadedDinoSkin;
    private ActorDataInfo m_LoadedReptoolSkin;

    private bool m_IsReady = false;
    private bool m_IsStarted = false;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Copies the anchor's position and rotation every frame so the reptool follows the dino
        // while the animation plays.
        if (m_IsStarted)
        {
            GameObject anchor = m_DinoLoader.DataMesh.m_TailBumpAnchor;
            m_ReptoolLoader.transform.position = anchor.transform.position;
            m_ReptoolLoader.transform.rotation = anchor.transform.rotation;
        }
        if (m_LoadedDinoSkin != m_DinoSkin)
        {
            // Recorded before the search, so a skin with no matching character is not searched for
            // again on later frames.
            m_LoadedDinoSkin = m_DinoSkin;
            m_DinoLoader.UnloadActor();

            List<TCharacter> dinoList = TCommonItemHelper.GetAllDinotrux();
            foreach (TCharacter dino in dinoList)
            {
                // A template that is not a TActor becomes null and is skipped by the check below.
                TActor actor = Singleton<TemplateManager>.Instance.GetTemplate(dino.defaultUnlockActor) as TActor;
                if (actor != null && actor.Name == m_DinoSkin.name)
                {
                    // Stops at the first character whose default actor name equals the skin's
                    // name.
                    StartCoroutine(StartLoadingActor(dino.Name, actor.Name, ELevelType.GARAGE_PLAY_AREA, m_DinoLoader));
                    break;
                }
            }
        }
        if (m_LoadedReptoolSkin != m_ReptoolSkin)
        {
            m_LoadedReptoolSkin = m_ReptoolSkin;
            m_ReptoolLoader.UnloadActor();

            List<TCharacter> reptoolList = TCommonItemHelper.GetAllReptools();
            foreach (TCharacter reptool in reptoolList)
            {
                TActor actor = Singleton<TemplateManager>.Instance.GetTemplate(reptool.defaultUnlockActor) as TActor;
                if (actor != null && actor.Name == m_ReptoolSkin.name)
                {
                    StartCoroutine(StartLoadingActor(reptool.Name, actor.Name, ELevelType.GARAGE_PLAY_AREA, m_ReptoolLoader));
                    break;
                }
            }
        }
    }

    void OnGUI()
    {
        // Both buttons appear only while both actors are loaded, since they use each loader's mesh
        // data and animator.
        if (m_DinoLoader.IsLoaded && m_ReptoolLoader.IsLoaded)
        {
            
            if (GUI.Button(new Rect(0, 100, 200, 30), "Start Tail Bump"))
            {
                m_IsStarted = true;
                // Bring the reptool into position 
                GameObject anchor = m_DinoLoader.DataMesh.m_TailBumpAnchor;                
                // Snaps the reptool onto the anchor at once, before Update starts following it on
                // later frames.
                m_ReptoolLoader.transform.position = anchor.transform.position;
                m_ReptoolLoader.transform.rotation = anchor.transform.rotation;

                // Sets the same animator parameter on both actors so their animations start
                // together; Stop clears it on both.
                m_DinoLoader.CurrentAnimator.SetBool("IsTailBumping", true);
                m_ReptoolLoader.CurrentAnimator.SetBool("IsTailBumping", true);
            }
            if (GUI.Button(new Rect(0, 150, 200, 30), "Stop Tail Bump"))
            {
                m_IsStarted = false;                

                m_DinoLoader.CurrentAnimator.SetBool("IsTailBumping", false);
                m_ReptoolLoader.CurrentAnimator.SetBool("IsTailBumping", false);
            }
        }
    }

    IEnumerator StartLoadingActor(string aCharacterName, string aActorName, ELevelType aLevelType, ActorBundleLoader aLoader)
    {
        // Looks the character and its actor up again by name, then waits in the coroutine until
        // the loader's LoadActor finishes.
        TCharacter character = TCommonItemHelper.GetCharacterByName(aCharacterName);
        TActor actor = TActorHelper.GetCharaterActorByName(character, aActorName);
        yield return aLoader.LoadActor((ETypeItem)character.typeItem, actor, aLevelType);
    }
}
