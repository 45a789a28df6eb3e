/*
 * Runs the outdoor garage play area as a scene singleton. Start waits for the first loading
 * transition, hooks decor events and launches concurrent coroutines for the HUD, dino, reptool,
 * decor and emote screen. It starts the time pass outside the tutorial, records the rival spawner
 * pose, switches music, finishes the transition and arms the automatic rival spawn. A rival load
 * plays the volcano, throws ores and loads the rival; its despawn restores music and rearms the
 * auto spawn.
 */
using System.Collections;
using System.Collections.Generic;
using com.garrarel.dinotrux.character;
using com.garrarel.snowstorm.template;
using BelmeZa;
using allalor.common.patterns;
using UnityEngine;

public class GaragePlayAreaLevelController : MonoSingleton<GaragePlayAreaLevelController>
{
	/// <summary>
	/// Ore i is placed 0.5 m times i along the throw direction, capped at 30 m: ore 4 sits 2 m out,
	/// and every ore from index 60 on sits at 30 m.
	/// </summary>
	private const float ORE_SPAWN_OFFSET                        = 0.5f; // meter
	private const float ORE_SPAWN_MAX_OFFSET                    = 30f; // meter

    // hud
    public RData m_HudFlow;

    public ActorLogic m_DinoSpawner;
    public ActorLogic m_ReptoolSpawner;
    public ActorLogic m_RivalSpawner;
    public ObjectSpawner m_RockSpawner;
    public ObjectSpawner m_RivalOreSpawner;
    public DecorLogic m_DecorSpawner;
    public TimePassHandler m_TimePassHandler;

    public Transform m_ReptoolPausePosition;
    public Transform m_DinotruxPausePosition;
    public Transform m_RivalPausePosition;
    public GameObject m_VolcanoGameObject;
    
    /// <summary>
    /// Captured once in Start; ResetRivalTransform puts it back before each rival load.
    /// </summary>
    Vector3 m_DefaultRivalSpawnerPos;
    Quaternion m_DefaultRivalSpawnerRot;

    private GarageOutsideHudFlow m_UiFlow;
    private UIScreen m_EmoteScreen;
    /// <summary>
    /// LoadCurrentReptool reads this so a reptool that finishes loading while the menu is open is
    /// moved and frozen like the other actors.
    /// </summary>
    private bool m_IsChangeMenuOpen;
    /// <summary>
    /// Covers the time between OnSpawnRival and the end of LoadRival, before the spawner reports
    /// IsInit, so a second request cannot start another load.
    /// </summary>
    private bool m_IsLoadingRival;

    /// <summary>
    /// Chosen by the spawn-rival cheat and consumed by LoadRival, which clears it after every load.
    /// </summary>
    private TCharacter m_CheatRivalToSpawn;

    // Cheats added by this scene, removed again when it is destroyed.
    private List<AbstractCheat> m_XpCheats = new List<AbstractCheat>();
	
	private IEnumerator Start()
    {
        yield return LoadingTransitionManager.Instance.HideLoadingTransitionPart1();
        
        // Decor default
        m_DecorSpawner.OnDecorSelected += OnDecorClick;
        m_DecorSpawner.OnDecorSelfDestroy += OnDecorSelfDestroy;

        StartCoroutine(CreateHudFlow());
        StartCoroutine(LoadCurrentDino());
        // Started by name so UnloadReptool can stop a load in progress. None of these coroutines
        // is awaited, so they finish in any order.
        StartCoroutine("LoadCurrentReptool");
        StartCoroutine(LoadCurrentDecor());

        StartCoroutine(LoadEmoteScreen());

        m_TimePassHandler.Init();

        if (!TutorialManager.Instance.IsTutorialActive())
        {
            m_TimePassHandler.StartTimePass();
        }

        // Store the default spawner position
        m_DefaultRivalSpawnerPos = m_RivalSpawner.transform.position;
        m_DefaultRivalSpawnerRot = m_RivalSpawner.transform.rotation;

        AudioManager.Instance.StopMusic();

        AudioManager.Instance.PlayMusic(EMusic.Music_General_Terrain.ToString(), 1f, 0f, 0f);

        yield return LoadingTransitionManager.Instance.HideLoadingTransitionPart2();
        CheckStartAutoSpawnRival();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        m_DecorSpawner.OnDecorSelected -= OnDecorClick;
        m_DecorSpawner.OnDecorSelfDestroy -= OnDecorSelfDestroy;

        UnregisterEvents();
        m_DecorSpawner.Unload();

        if (m_TimePassHandler != null)
        {
            m_TimePassHandler.StopTimePass();
        }

        // The emote screen is hidden only while the screen manager still exists during teardown.
        if (m_EmoteScreen != null && ScreenManager.IsInstantiated)
        {
            ScreenManager.Instance.HideScreen(m_EmoteScreen);
        }

        if (m_XpCheats.Count > 0)
        {
            foreach (AbstractCheat lCheat in m_XpCheats)
            {
                MonoSingleton<CheatModule>.Instance.RemoveCheat(lCheat);
            }
        }
    }

    /// <summary>
    /// Runs after the dino loads. It adds four XP cheats and one spawn cheat per TRival template,
    /// keeping each handle so OnDestroy can remove it. Nothing is added without a cheat module.
    /// </summary>
    private void InitializedCheat()
    {
        CheatModule lCheatManager = MonoSingleton<CheatModule>.Instance;
        if (lCheatManager != null)
        {
            m_XpCheats.Add(lCheatManager.AddCheat(ECheatSection.Miscellaneous, CheatCallback.Create("Add 5 Xp", OnAdd5XpCheat)));
            m_XpCheats.Add(lCheatManager.AddCheat(ECheatSection.Miscellaneous, CheatCallback.Create("Add 25 Xp", OnAdd25XpCheat)));
            m_XpCheats.Add(lCheatManager.AddCheat(ECheatSection.Miscellaneous, CheatCallback.Create("Add 100 Xp", OnAdd100XpCheat)));
            m_XpCheats.Add(lCheatManager.AddCheat(ECheatSection.Miscellaneous, CheatCallback.Create("Add 500 Xp", OnAdd500XpCheat)));

            // spawn rival into the garage.
            List<TRival> rivalItemList = Singleton<TemplateManager>.Instance.TemplateCache.GetByType<TRival>();

            foreach (TRival lRival in rivalItemList)
            {
                m_XpCheats.Add(lCheatManager.AddCheat(ECheatSection.Miscellaneous, CheatCallbackObject.Create("Spawn " + lRival.Name, OnSpawnRivalCheat, lRival)));
            }
        }
    }

    private void OnSpawnRivalCheat(object aObject)
    {
        if(aObject != null)
        {
            // A non-TCharacter object casts to null, and LoadRival then picks a random rival. If
            // OnSpawnRival returns early, the choice stays stored for the next load.
            m_CheatRivalToSpawn = aObject as TCharacter;
            OnSpawnRival();
        }
    }

    private void OnAdd5XpCheat()
    {
        AddXpCheat(5);
    } 

    private void OnAdd25XpCheat()
    {
        AddXpCheat(25);
    }

    private void OnAdd100XpCheat()
    {
        AddXpCheat(100);
    }

    private void OnAdd500XpCheat()
    {
        AddXpCheat(500);
    }

    private void AddXpCheat(int aXp)
    { 
        string lCurrentDino = MonoSingleton<PlayerProfile>.Instance.GetCurrentDino();

        MonoSingleton<CharacterLevelManager>.Instance.AddXp(lCurrentDino, aXp);
    }

    /// <summary>
    /// Releases the load handle before instantiating a copy under this object. Events are
    /// registered only afterwards, so HUD input cannot reach the handlers earlier.
    /// </summary>
    private IEnumerator CreateHudFlow()
    {
        yield return m_HudFlow.Load();
        GameObject loadTarget = (GameObject)m_HudFlow.target;
        m_HudFlow.Dispose();

        GameObject newGO = (GameObject)Instantiate(loadTarget);
        newGO.transform.SetParent(transform);

        m_UiFlow = newGO.GetComponent<GarageOutsideHudFlow>();

        RegisterEvents();
    }
	
    private void RegisterEvents()
    {
        m_UiFlow.OnSpawnRock                    += OnSpawnRockClick;
        m_UiFlow.OnOpenDecorMenu                += OnDecorMenuOpen;
        m_UiFlow.OnCloseDecorMenu               += OnCloseDecorMenu;
        m_UiFlow.OnDecorLeftChanged             += OnDecorChanged;
        m_UiFlow.OnReptoolChanged               += OnReptoolChanged;
        m_UiFlow.OnSpawnRival                   += OnSpawnRival;
        m_UiFlow.OnGarageInsideClick            += OnGarageInsideClick;
    }

    private void UnregisterEvents()
    {
        if (m_UiFlow == null) return;

        m_UiFlow.OnSpawnRock                    -= OnSpawnRockClick;
        m_UiFlow.OnOpenDecorMenu                -= OnDecorMenuOpen;
        m_UiFlow.OnCloseDecorMenu               -= OnCloseDecorMenu;
        m_UiFlow.OnDecorLeftChanged             -= OnDecorChanged;
        m_UiFlow.OnReptoolChanged               -= OnReptoolChanged;
        m_UiFlow.OnSpawnRival                   -= OnSpawnRival;
        m_UiFlow.OnGarageInsideClick            -= OnGarageInsideClick;
    }
	
    private void OnDecorMenuOpen()
    {
        // in case we are opening this screen before the dino is loaded
        if (!m_DinoSpawner.IsActorLoaded) return;

        // Because of the early return above, the flag stays false if the menu opens before the
        // dino has loaded, and no actor is stopped.
        m_IsChangeMenuOpen = true;

        // All three actors receive the open stimulus and lose player interaction, including a
        // rival that may not be loaded.
        m_DinoSpawner.GetComponent<NeedSystem>().CurrentBlackBoard.Add(EBlackboardInformation.DONT_STOP_NAV_MESH, true);
        m_DinoSpawner.ApplyStimuli("STIMULI-OPEN_ITEM_SELECTION");
        m_ReptoolSpawner.ApplyStimuli("STIMULI-OPEN_ITEM_SELECTION");
        m_RivalSpawner.ApplyStimuli("STIMULI-OPEN_ITEM_SELECTION");

        DisablePlayerInteraction(m_DinoSpawner);
        DisablePlayerInteraction(m_ReptoolSpawner);
        DisablePlayerInteraction(m_RivalSpawner);
    }

    private void OnCloseDecorMenu()
    {
        // Closing has no loaded check and restores stimuli and interaction on all three actors.
        m_IsChangeMenuOpen = false;

        m_DinoSpawner.ApplyStimuli("STIMULI-CLOSE_ITEM_SELECTION");
        m_ReptoolSpawner.ApplyStimuli("STIMULI-CLOSE_ITEM_SELECTION");
        m_RivalSpawner.ApplyStimuli("STIMULI-CLOSE_ITEM_SELECTION");

        EnablePlayerInteraction(m_DinoSpawner);
        EnablePlayerInteraction(m_ReptoolSpawner);
        EnablePlayerInteraction(m_RivalSpawner);
    }

    public void EnablePlayerInteraction(ActorLogic aActorLogic)
    {
        ActorPlayerInteraction actorInteraction = aActorLogic.GetComponent<ActorPlayerInteraction>();
        if(actorInteraction != null)
        {
            actorInteraction.EnableInteraction();
        }
    }

    public void DisablePlayerInteraction(ActorLogic aActorLogic)
    {
        ActorPlayerInteraction actorInteraction = aActorLogic.GetComponent<ActorPlayerInteraction>();
        if (actorInteraction != null)
        {
            actorInteraction.DisableInteraction();
        }
    }

    private void OnSpawnRockClick()
    {
        if(m_RockSpawner != null)
        {
            m_RockSpawner.SpawnRandom();
        }
    }

    private void OnSpawnRival()
    {
		if((m_RivalSpawner.IsInit == true) || (m_IsLoadingRival == true))
		{
			return;
		}

        AudioManager.Instance.StopMusic();

        AudioManager.Instance.PlayMusic(EMusic.Music_General_Dstrucks.ToString(), 1f, 0f, 0f);
        AudioManager.Instance.PlaySound(ESoundFX.SFX_Terrain_BadGuy_Siren.ToString(), 1f, 0f, 0f);

        // Music, siren and button change before the null check, so without a rival ore spawner no
        // rival loads and m_IsLoadingRival stays false.
        m_UiFlow.EnableRivalButton(true);

        if (m_RivalOreSpawner != null)
        {
            ResetRivalTransform();

            m_IsLoadingRival = true;
            StartCoroutine(LoadRival());
        }
    }

    private void OnGarageInsideClick()
    {
        OutroBehavior lDinoOutroBehavior = m_DinoSpawner.GetComponent<OutroBehavior>();
        if (lDinoOutroBehavior != null)
        {
           lDinoOutroBehavior.PlayOutro();
        }
    }

    private void ResetRivalTransform()
    {
        m_RivalSpawner.transform.position = m_DefaultRivalSpawnerPos;
        m_RivalSpawner.transform.rotation = m_DefaultRivalSpawnerRot;
    }

    private void SpawnRivalOre()
    {
        GameObject lSpawnedGO;

        TGlobalConfigHelper.RivalOreConfig lOreConfig = TGlobalConfigHelper.GetRivalOreConfig();
        int lNbOreToSpawn = TGlobalConfigHelper.GetNbOreToSpawnWithRival();

        // The throw direction drifts. Each ore is placed along the current direction, the
        // direction is then turned by a random yaw and pitch, and the ore is thrown along the new
        // one, so later ores spread further.
        Vector3 lSpawnForward = m_RivalOreSpawner.transform.forward;

        // iterate the ore to spawn
        for (int i = 0; i < lNbOreToSpawn; ++i)
        {
            Vector3 lOffsetPos = lSpawnForward * Mathf.Min(ORE_SPAWN_OFFSET * i, ORE_SPAWN_MAX_OFFSET);

            lSpawnedGO = m_RivalOreSpawner.SpawnRandom(m_RivalOreSpawner.transform.position + lOffsetPos);

            // Apply randomized angle offset to current spawn facing direction
            Quaternion lYawOffset   = Quaternion.AngleAxis((UnityEngine.Random.value - 0.5f) / 0.5f * lOreConfig.RandomYaw, Vector3.up);
            // (value - 0.5) / 0.5 maps Random.value from 0..1 to -1..1, so each turn stays within
            // ±RandomYaw and ±RandomPitch degrees. A value of 0.75 with RandomYaw 20 turns 10
            // degrees.
            Quaternion lPitchOffset = Quaternion.AngleAxis((UnityEngine.Random.value - 0.5f) / 0.5f * lOreConfig.RandomPitch, Vector3.right);

            // Apply to point forward vector
            lSpawnForward = lYawOffset * lSpawnForward;
            lSpawnForward = lPitchOffset * lSpawnForward;

            // VelocityChange applies the random speed directly, ignoring the ore's mass.
            lSpawnedGO.rigidbody.AddForce(lSpawnForward * UnityEngine.Random.Range(lOreConfig.MinSpawnForce, lOreConfig.MaxSpawnForce), ForceMode.VelocityChange);
            lSpawnedGO.GetComponentInChildren<Ore>().IsRivalFaceoffOre = true;
        }

        // set random the ore to eat
        OreManager.Instance.SelectRandomOreForFaceoff();
    }

    public void RemoveCurrentDecor()
    {
        m_DecorSpawner.Unload();
    }

    private IEnumerator LoadCurrentDecor()
    {
        string lCurrentLeft = MonoSingleton<PlayerProfile>.Instance.GetCurrentDecorLeft();
        yield return m_DecorSpawner.InitDecor(lCurrentLeft);
    }

    private void OnDecorChanged(string aDecorName)
    {
        // aDecorName is not read; LoadCurrentDecor reloads whatever left decor the profile now
        // holds.
        m_DecorSpawner.Unload();
        StartCoroutine(LoadCurrentDecor());
    }

    private void OnDecorClick()
    {
        m_UiFlow.ShowDecorSelectionLeft();
    }

    private void OnDecorSelfDestroy()
    {
        // The profile entry is cleared first, so the reload below initializes the decor with an
        // empty name.
        MonoSingleton<PlayerProfile>.Instance.SetCurrentDecorLeft(string.Empty);

        OnDecorChanged(string.Empty);

        m_UiFlow.RefreshScrollList();
    }

    private IEnumerator LoadCurrentDino()
    {
        string lCurrentDino = MonoSingleton<PlayerProfile>.Instance.GetCurrentDino();
        string lDinoSkinName = MonoSingleton<CharacterProfiles>.Instance.GetCharacterSkin(lCurrentDino);

        yield return m_DinoSpawner.Init(lCurrentDino, lDinoSkinName, ELevelType.GARAGE_PLAY_AREA);
        m_DinoSpawner.DisableInteractions();

        InitializedCheat();
    }

    private void OnReptoolChanged(string aReptoolName)
    {
        UnloadReptool();
        StartCoroutine("LoadCurrentReptool");
    }

    private void UnloadReptool()
    {
        // Stopping the named coroutine first keeps a load still in progress from initializing the
        // reptool after it has been unloaded.
        StopCoroutine("LoadCurrentReptool");
        m_ReptoolSpawner.UnloadActor();
    }

    private IEnumerator LoadCurrentReptool()
    {
        string lCurrentReptool = MonoSingleton<PlayerProfile>.Instance.GetCurrentReptool();
        if (lCurrentReptool != string.Empty)
        {
            string lReptoolSkinName = MonoSingleton<CharacterProfiles>.Instance.GetCharacterSkin(lCurrentReptool);

            yield return m_ReptoolSpawner.Init(lCurrentReptool, lReptoolSkinName, ELevelType.GARAGE_PLAY_AREA);
            m_ReptoolSpawner.DisableInteractions();

            if (m_IsChangeMenuOpen)
            {
                // Waits one frame after init, then gives the reptool the open stimulus, sends it
                // to the pause position and disables its interaction.
                yield return 0;
                m_ReptoolSpawner.ApplyStimuli("STIMULI-OPEN_ITEM_SELECTION");
                m_ReptoolSpawner.GotoPosition(m_ReptoolPausePosition.position);

                DisablePlayerInteraction(m_ReptoolSpawner);
            }
        }
    }

    private void CheckStartAutoSpawnRival()
    {
        // A pending auto spawn is cancelled first, so calls from Start and OnRivalDespawned leave
        // at most one timer. A new one starts only with the profile's auto option on and no
        // tutorial.
        StopCoroutine("AutoSpawnRival");

        if (MonoSingleton<PlayerProfile>.Instance.GetAutoDStruct() && (!TutorialManager.Instance.IsTutorialActive()))
        {
            StartCoroutine("AutoSpawnRival");
        }
    }

    private IEnumerator AutoSpawnRival()
    {
        float lRandomTime = TAiConfigHelper.GetAutoRivalSpawnRandomTime();
        // A negative configured time turns the automatic spawn off.
        if(lRandomTime < 0)
        {
            yield break;
        }

        yield return new WaitForSeconds(lRandomTime);

        // Polls once per second until the HUD is on its main screen, then spawns only if no rival
        // is present.
        while(!m_UiFlow.IsInMainScreen)
        {
            yield return new WaitForSeconds(1f);
        }
       
        if(m_RivalSpawner.IsInit == false)
        {
            OnSpawnRival();
        }
    }

    private IEnumerator LoadRival()
    {
        m_VolcanoGameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        SpawnRivalOre();

        // A rival is now coming, so any pending auto spawn is cancelled.
        StopCoroutine("AutoSpawnRival");

        List<string> lRivalToSpawn = TGlobalConfigHelper.GetRivalToSpawnId();
        TCharacter lCharToSpawn = null;

        if (TutorialManager.Instance.IsTutorialActive())
        {
            // In the tutorial the rival is the listed id named DStructs; the loop does not stop,
            // so the last match wins. Otherwise a cheat choice beats a random pick, whose integer
            // Random.Range yields any index from 0 to Count-1.
            foreach (string lId in lRivalToSpawn)
            {
                TCharacter lRival = TCommonItemHelper.GetItemById(lId) as TCharacter;
                if (lRival.Name == "DStructs")
                {
                    lCharToSpawn = lRival;
                }
            }
        }
        else if(m_CheatRivalToSpawn != null)
        {
            lCharToSpawn = m_CheatRivalToSpawn;
        }
        else
        {
            lCharToSpawn = TCommonItemHelper.GetItemById(lRivalToSpawn[UnityEngine.Random.Range(0, lRivalToSpawn.Count)]) as TCharacter;
        }
       
        // The actor comes from the character's default unlock actor, and its name goes to Init
        // where the dino and reptool pass a skin name.
        TActor lActor = TActorHelper.GetActorById(lCharToSpawn.defaultUnlockActor);

        yield return m_RivalSpawner.Init(lCharToSpawn.Name, lActor.Name, ELevelType.GARAGE_PLAY_AREA);
        // Subscribed once per load and removed in OnRivalDespawned, so the handler runs once per
        // rival.
        m_RivalSpawner.OnActorDespawned += OnRivalDespawned;
        m_RivalSpawner.DisableInteractions();
        m_IsLoadingRival = false;
        m_CheatRivalToSpawn = null;
    }

    private void OnRivalDespawned(string aCharacterUniqueName)
    {
        // The voice line plays only for DStructs outside the tutorial; every despawn restores
        // music, disables the rival button and rearms the auto spawn.
        if (aCharacterUniqueName == "DStructs")
        {
            if (!TutorialManager.Instance.IsTutorialActive())
            {
                VoiceOverPlayer.Instance.PlayVO(EVoiceOver.VO_Quotes_Dstructs_02.ToString());
            }
        }

        AudioManager.Instance.StopMusic();
        
        AudioManager.Instance.PlayMusic(EMusic.Music_General_Terrain.ToString(), 1f, 0f, 0f);

        m_RivalSpawner.OnActorDespawned -= OnRivalDespawned;
        m_UiFlow.EnableRivalButton(false);
        CheckStartAutoSpawnRival();
    }

    private IEnumerator LoadEmoteScreen()
    {
        Coroutine<UIScreen> lScreen = ScreenManager.Instance.ShowAndGetScreen(EScreenMap.Value[EScreen.Emotes].m_Screen, EScreenMap.Value[EScreen.Emotes].m_Layer);
        yield return lScreen;
        m_EmoteScreen = lScreen.Value;
    }
	
	protected override void Init (){}
}
