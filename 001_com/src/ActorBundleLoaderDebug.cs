/*
 * Debug scene for trying out character actors. Init collects every actor of the Dinotrux, Reptools
 * and Rivals characters, and OnGUI draws one button per actor. A click loads that actor through
 * ActorBundleLoader in a coroutine. Once the actor is loaded, the screen switches to controls for
 * unloading it, a voice-over test, a dirt amount, and the trigger and bool parameters of its
 * animator. m_IsReady and m_ActorLoaded decide which group is drawn. A cursor shared by all
 * drawing code lays out the buttons: ResetPosition starts it each OnGUI call, and CreateGuiButton
 * advances it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.garrarel.dinotrux.character;

public class ActorBundleLoaderDebug : SceneStarterBase
{
    /// <summary>
    /// Layout grid in pixels. Buttons are WIDTH x HEIGHT and stack BETWEEN_Y apart from START_Y.
    /// Once y passes MAX_Y they wrap into a new column BETWEEN_X to the right. Passing MAX_X only
    /// logs an error.
    /// </summary>
    private const int START_X = 10;
    private const int START_Y = 200;
    private const int BETWEEN_X = 250;
    private const int BETWEEN_Y = 55;
    private const int MAX_X = 800;
    private const int MAX_Y = 600;
    private const int WIDTH = 245;
    private const int HEIGHT = 50;
    //-------------------------------

    private List<ActorBundleLoaderDebugInfo> m_ListCharacter = null;
    //-------------------------------
    public ActorBundleLoader m_ActorBundleLoader = null;
    /// <summary>
    /// Voice-over id that the Play VO Test button passes unchanged to VoiceOverPlayer.PlayVO.
    /// </summary>
    public string m_TestDebugVO;
    //Animators
    public List<ActorBundleLoaderDebugButton> m_ListAnimInterior = null;
    public List<ActorBundleLoaderDebugButton> m_ListAnimPlayArea = null;
    //-
    private int m_PositionX;
    private int m_PositionY;
    /// <summary>
    /// Chosen animator context. It is read when a load starts and passed to LoadActor, and it also
    /// selects the parameter list. Changing it does not reload an actor that is already loaded.
    /// </summary>
    private ELevelType m_LevelType;
    /// <summary>
    /// m_IsReady shows the actor list. It goes false when a load starts and returns true only on
    /// unload, so the list stays hidden while an actor is loaded.
    /// </summary>
    private bool m_IsReady = false;
    private bool m_ActorLoaded = false;
    /// <summary>
    /// Dirt amount, kept within 0 to 1 and moved in steps of 0.05. It is sent to the loader only
    /// when a step button is clicked, and it is not reset on unload or a new load.
    /// </summary>
    private float m_DirtyValue = 0f;

	protected override void Init ()
    {
        m_ListCharacter = new List<ActorBundleLoaderDebugInfo>();

        AddListCharacters(TCommonItemHelper.GetAllDinotrux());
        AddListCharacters(TCommonItemHelper.GetAllReptools());
        AddListCharacters(TCommonItemHelper.GetAllRivals());

        m_IsReady = true;
	}

    /// <summary>
    /// Adds one entry per actor id of each character, pairing the character name with the actor's
    /// display name. A character whose actors list is null adds nothing. StartLoadingActor later
    /// resolves both names back to objects.
    /// </summary>
    private void AddListCharacters(List<TCharacter> aCharacters)
    {
        foreach (var _char in aCharacters)
        {
            if (_char.actors != null)
            {
                foreach (var _actor in _char.actors)
                {
                    ActorBundleLoaderDebugInfo _info = new ActorBundleLoaderDebugInfo();
                    _info.m_CharacterName = _char.Name;

                    TActor _debugActor = TActorHelper.GetActorById(_actor);
                    _info.m_ActorName = _debugActor.Name;

                    m_ListCharacter.Add(_info);
                }
            }
        }
    }

    void OnGUI()
    {
        // OnGUI runs once per GUI event, often several times a frame. The cursor must restart on
        // each call so that every button lands in the same rectangle and its click registers.
        ResetPosition();

        if (m_IsReady)
        {
            // Change Anim Garage
            switch (m_LevelType)
            {
                // The label names the current animator, and a click switches to the other one. If
                // m_LevelType is neither value, no toggle is drawn, but SetNextPosition still
                // skips a row.
                case ELevelType.GARAGE_INTERIOR:
                    if (CreateGuiButton("Animator = Garage Interior"))
                    {
                        m_LevelType = ELevelType.GARAGE_PLAY_AREA;
                    }
                    break;
                case ELevelType.GARAGE_PLAY_AREA:
                    if (CreateGuiButton("Animator = Play Area"))
                    {
                        m_LevelType = ELevelType.GARAGE_INTERIOR;
                    }
                    break;
                default:
                    break;
            }
            SetNextPosition();

            foreach (var _char in m_ListCharacter)
            {
                if (CreateGuiButton(_char.m_ActorName))
                {
                    // Starts the load as a coroutine, using the level type in effect at the moment
                    // of the click.
                    StartCoroutine(StartLoadingActor(_char.m_CharacterName, _char.m_ActorName, m_LevelType));
                }
            }
        }

        if (m_ActorLoaded)
        {
            if (CreateGuiButton("UnLoad Actor"))
            {
                UnloadActor();
            }

            // CreateGuiButton has already advanced the cursor, so this call leaves an empty row
            // before Play VO Test.
            SetNextPosition();
            if (CreateGuiButton("Play VO Test"))
            {
                BelmeZa.MonoSingleton<VoiceOverPlayer>.Instance.PlayVO(m_TestDebugVO);
            }

            // Dirt Value
            if (GUI.Button(new Rect(m_PositionX, m_PositionY, 50, HEIGHT), "-"))
            {
                m_DirtyValue -= 0.05f;
                if (m_DirtyValue < 0f)
                {
                    m_DirtyValue = 0f;
                }
                m_ActorBundleLoader.SetDirtPercent(m_DirtyValue);
            }
            GUI.Label(new Rect(m_PositionX + 75, m_PositionY, 100, HEIGHT), m_DirtyValue.ToString());
            if (GUI.Button(new Rect(m_PositionX + START_Y, m_PositionY, 50, HEIGHT), "+"))
            {
                // Example: 0.95 plus 0.05 gives about 1.0, and any overshoot from float rounding
                // is clamped to 1. Repeated float steps can leave extra digits in the label text.
                m_DirtyValue += 0.05f;
                if (m_DirtyValue > 1f)
                {
                    m_DirtyValue = 1f;
                }
                m_ActorBundleLoader.SetDirtPercent(m_DirtyValue);
            }
            SetNextPosition();
            //-
            switch (m_LevelType)
            {
                case ELevelType.GARAGE_INTERIOR:
                    DisplayAnimButtons(m_ListAnimInterior);
                    break;
                case ELevelType.GARAGE_PLAY_AREA:
                    DisplayAnimButtons(m_ListAnimPlayArea);
                    break;
                default:
                    break;
            }
        }
    }

    private void DisplayAnimButtons(List<ActorBundleLoaderDebugButton> aListAnim)
    {
        foreach (var _anim in aListAnim)
        {
            switch (_anim.m_Type)
            {
                case ActorBundleLoaderDebugButtonType.TRIGGER:
                    if (CreateGuiButton("Trigger - " + _anim.m_TriggerName))
                    {
                        m_ActorBundleLoader.CurrentAnimator.SetTrigger(_anim.m_TriggerName);
                    }
                    break;
                case ActorBundleLoaderDebugButtonType.BOOL:
                    // The tint shows the locally tracked value (green for true, red for false),
                    // not a value read back from the animator. It is reset to white afterwards so
                    // later controls are not tinted.
                    if (_anim.m_BoolValue)
                    {
                        GUI.color = Color.green;
                    }
                    else
                    {
                        GUI.color = Color.red;
                    }
                    if (CreateGuiButton("Toggle - " + _anim.m_TriggerName))
                    {
                        // The stored value is flipped before it is sent, so the tint and the
                        // animator parameter stay in step while only these buttons change it.
                        _anim.m_BoolValue = !_anim.m_BoolValue;
                        m_ActorBundleLoader.CurrentAnimator.SetBool(_anim.m_TriggerName, _anim.m_BoolValue);
                    }
                    GUI.color = Color.white;
                    break;
                default:
                    break;
            }
        }
    }

    private void UnloadActor()
    {
        m_ActorBundleLoader.UnloadActor();
        m_ActorLoaded = false;
        // Brings back the actor list so another actor can be chosen.
        m_IsReady = true;
    }

    IEnumerator StartLoadingActor(string aCharacterName, string aActorName, ELevelType aLevelType)
    {
        // The code before the first yield runs at once, so the list is gone from the next OnGUI
        // call. Further clicks cannot start another load while this one runs.
        m_IsReady = false;

        TCharacter _character = TCommonItemHelper.GetCharacterByName(aCharacterName);
        TActor _actor = TActorHelper.GetCharaterActorByName(_character, aActorName);

        // m_ActorLoaded turns true only after LoadActor finishes. Until then, neither the list nor
        // the actor controls are drawn.
        yield return m_ActorBundleLoader.LoadActor((ETypeItem)_character.typeItem, _actor, aLevelType);

        m_ActorLoaded = true;
    }

    //-------------------------------------

    //GUI

    private void ResetPosition()
    {
        m_PositionX = START_X;
        m_PositionY = START_Y;
    }

    private void SetNextPosition()
    {
        // Worked example: rows fall at y 200, 255 and so on up to 585. The next step gives 640,
        // which is over 600, so a new column starts 250 px right, back at y 200. That gives eight
        // buttons per column, in columns at x 10, 260, 510 and 760. A fifth column at 1010 logs
        // the error on every further step, but drawing continues.
        m_PositionY += BETWEEN_Y;

        if (m_PositionY > MAX_Y)
        {
            m_PositionX += BETWEEN_X;
            m_PositionY = START_Y;
        }

        if (m_PositionX > MAX_X)
        {
            Debug.LogError("Debug Error MAX X!");
        }
    }

    private bool CreateGuiButton(string aText)
    {
        // The cursor advances on every call, clicked or not, so each button always takes one slot.
        bool _return = GUI.Button(new Rect(m_PositionX, m_PositionY, WIDTH, HEIGHT), aText);
        SetNextPosition();
        return _return;
    }
}
