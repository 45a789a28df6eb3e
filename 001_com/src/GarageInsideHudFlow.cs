/*
 * Drives the HUD inside the garage. It keeps one current screen at a time (character selection,
 * interaction or status) shown through ScreenManager, with an optional option menu on top. Each
 * show coroutine hides the previous screen, waits for the new one to load, subscribes to its
 * events and clears m_IsShowing; the matching hide helper removes those subscriptions before
 * ScreenManager hides the screen. Button events are relayed through this class's public actions,
 * and character choices are saved to the player and character profiles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.garrarel.dinotrux.character;
using BelmeZa;
using AllalorTools;
using UnityEngine;

public class GarageInsideHudFlow : MonoBehaviour
{

    public RData m_GaragePlayAreaLevel;
    public RData m_TitleScreenLevel;

    /// <summary>
    /// Keys into EScreenMap; HideScreenInternal compares m_CurrentScreen against these to pick
    /// which handlers to remove.
    /// </summary>
    public EScreen m_GarageInsideMain;
    public EScreen m_GarageInsideInteract;
    public EScreen m_GarageOutsideStatus;
    public EScreen m_OptionMenu;

    /// <summary>
    /// The public actions default to empty delegates, so they can be invoked without a listener.
    /// </summary>
    public System.Action<TCharacter, TActor , ContentCharacterState> OnCharacterSelected = delegate { };
    public System.Action OnInteractionBack = delegate { };
    public System.Action OnWashClick = delegate { };
    public System.Action OnRepairClick = delegate { };
    public System.Action OnFeedClick = delegate { };
    public System.Action OnTalkClick = delegate { };
    public System.Action OnPlayAreaClick = delegate { };

    /// <summary>
    /// Set when the option menu is requested and cleared by HideOptionMenu; while set, further
    /// requests are ignored.
    /// </summary>
    private bool m_DisplayingOption;

    /// <summary>
    /// Set by ShowScreenInternal and cleared by HideScreenInternal. This flag, not m_CurrentScreen,
    /// says whether a screen must be hidden, because m_CurrentScreen keeps its last value after
    /// hiding.
    /// </summary>
    private bool m_HaveCurrentScreen;
    private Coroutine<UIScreen> m_CurrentScreenDisplay;
    private EScreen m_CurrentScreen;

    private OptionMenu m_OptionMenuInstance;

    /// <summary>
    /// Once set, this is the name the selection screen opens on.
    /// </summary>
    private string m_SelectedCharacterName = string.Empty;

    // The level asks for the repair button while the character loads, before its panel is shown; the panel gets it then.
    private bool m_ShowRepairButton = true;

    /// <summary>
    /// Set by the Open and Show entry points and cleared at the end of each show coroutine; while
    /// set, those entry points ignore calls.
    /// </summary>
    public bool m_IsShowing;
    public bool CanClickCharacter
    {
        // Characters can be clicked only when no screen is loading and the selection screen was
        // the last one shown.
        get { return !m_IsShowing && m_CurrentScreen == m_GarageInsideMain; }
    }

    private void Start()
    {
    }

    /// <summary>
    /// When aStartWithCharacterSelected is true, the profile's current dino and its saved skin are
    /// raised as a NORMAL selection and no screen is shown here. Otherwise the selection screen
    /// opens.
    /// </summary>
    public void Init(bool aStartWithCharacterSelected)
    {
        m_DisplayingOption = false;
        m_HaveCurrentScreen = false;
        if (aStartWithCharacterSelected)
        {
            TCharacter characterSelected = TCommonItemHelper.GetCharacterByName(MonoSingleton<PlayerProfile>.Instance.GetCurrentDino());
            TActor acotrSelected = TActorHelper.GetCharaterActorByName(characterSelected.Name, MonoSingleton<CharacterProfiles>.Instance.GetCharacterSkin(characterSelected.Name));
            OnCharacterSelected(characterSelected, acotrSelected,ContentCharacterState.NORMAL);
        }
        else
        {
            ShowMainMenu();
        }

    }

    private void OnDestroy()
    {
        // Hiding on destroy removes this object's handlers from screens that can outlive it.
        HideScreenInternal();
    }

    public void OpenStatusScreen()
    {
        if (m_IsShowing == false)
        {
            m_IsShowing = true;
            StartCoroutine(ShowStatusScreen());
        }
    }

    public void OpenDinotruxMenu()
    {
        if (m_IsShowing == false)
        {
            m_IsShowing = true;
            StartCoroutine(ShowInteractionScreen(CharacterTypeDisplay.DINOTRUX));
        }
    }

    public void OpenReptoolMenu()
    {
        if (m_IsShowing == false)
        {
            m_IsShowing = true;
            StartCoroutine(ShowInteractionScreen(CharacterTypeDisplay.REPTOOL));
        }
    }

    public void ShowMainMenu()
    {
        if (m_IsShowing == false)
        {
            m_IsShowing = true;
            StartCoroutine(ShowScreenMain());
        }
    }

    /// <summary>
    /// Callers must yield m_CurrentScreenDisplay.coroutine before reading Value, because the screen
    /// loads asynchronously.
    /// </summary>
    private void ShowScreenInternal(EScreen aScreenToShow)
    {
        // The option menu and the previous screen are torn down first, so only one screen is
        // tracked at a time.
        HideScreenInternal();
        Coroutine<UIScreen> screen = ScreenManager.Instance.ShowAndGetScreen(EScreenMap.Value[aScreenToShow].m_Screen);
        m_CurrentScreen = aScreenToShow;
        m_CurrentScreenDisplay = screen;
        m_HaveCurrentScreen = true;
 
    }

    private void HideScreenInternal()
    {
        HideOptionMenu();
        // The hide helper that runs depends on the recorded screen; each one unsubscribes the
        // handlers its show coroutine added.
        if(m_HaveCurrentScreen == true)
        {
            if (m_CurrentScreen == m_GarageInsideMain)
            {
                HideMainScreen();
            }
            else if (m_CurrentScreen == m_GarageInsideInteract)
            {
                HideInteractionScreen();
            }
            else if (m_CurrentScreen == m_GarageOutsideStatus)
            {
                HideStatusScreen();
            }
            ScreenManager.Instance.HideScreen(EScreenMap.Value[m_CurrentScreen].m_Screen);

            m_HaveCurrentScreen = false;
            // Clearing the display makes the type-checked helpers below find no screen.
            m_CurrentScreenDisplay = null;
        }

    }

    private void ChangeLevel(RData aLevelToLoad)
    {
        // Screens are hidden before the transition, so their handlers are removed before the scene
        // changes.
        HideScreenInternal();
        MonoSingleton<LoadingTransitionManager>.Instance.ChangeScene(aLevelToLoad);
    }

    private void OnOptionClick()
    {
        ShowOptionMenu();
    }
    private void ShowOptionMenu()
    {
        if (m_DisplayingOption == false)
        {
            m_DisplayingOption = true;
            StartCoroutine(ShowOptionMenuCoroutine());
        }
    }

    /// <summary>
    /// The close event is subscribed only once the menu has loaded; closing from the menu reaches
    /// HideOptionMenu through OnOptionClosed.
    /// </summary>
    private IEnumerator ShowOptionMenuCoroutine()
    {
        Coroutine<UIScreen> uiScreen = ScreenManager.Instance.ShowAndGetScreen(EScreenMap.Value[m_OptionMenu].m_Screen);
        yield return uiScreen.coroutine;
        m_OptionMenuInstance = (OptionMenu)uiScreen.Value;
        m_OptionMenuInstance.OnOptionClosed += OnOptionClosed;
    }

    private void OnOptionClosed()
    {
        HideOptionMenu();
    }

    /// <summary>
    /// The two checks are separate because the menu can be requested but not yet loaded, which
    /// leaves the flag set with no instance to unsubscribe.
    /// </summary>
    private void HideOptionMenu()
    {
        if (m_DisplayingOption == true)
        {
            ScreenManager.Instance.HideScreen(EScreenMap.Value[m_OptionMenu].m_Screen);
            m_DisplayingOption = false;
        }

        if (m_OptionMenuInstance != null)
        {
            m_OptionMenuInstance.OnOptionClosed -= OnOptionClosed;
            m_OptionMenuInstance = null;
        }
    }

    private IEnumerator ShowScreenMain()
    {
        ShowScreenInternal(m_GarageInsideMain);
        yield return m_CurrentScreenDisplay.coroutine;
        CharacterSelectionScreen screenTyped = (CharacterSelectionScreen)m_CurrentScreenDisplay.Value;
        screenTyped.OnCloseClick += OnCloseClick;
        screenTyped.OnCharacterSelected += OnCharacterSelectedInternal;
        screenTyped.OnOptionClick += OnOptionClick;
        // The profile's current dino is used only until a name has been stored.
        if (string.IsNullOrEmpty(m_SelectedCharacterName))
        {
            m_SelectedCharacterName = MonoSingleton<PlayerProfile>.Instance.GetCurrentDino();
        }
        yield return screenTyped.Init(m_SelectedCharacterName);

        // The flag clears only after the screen's Init finishes, so entry points stay blocked
        // while it loads.
        m_IsShowing = false;
    }

    private void HideMainScreen()
    {
        CharacterSelectionScreen screenTyped = (CharacterSelectionScreen)m_CurrentScreenDisplay.Value;
        screenTyped.OnCloseClick -= OnCloseClick;
        screenTyped.OnCharacterSelected -= OnCharacterSelectedInternal;
        screenTyped.OnOptionClick -= OnOptionClick;
    }

    private void OnCharacterSelectedInternal(TCharacter aCharacter, TActor aActor, ContentCharacterState aState)
    {
        // NORMAL is forwarded; COMING_SOON and LOCKED only show a popup, and any other state does
        // nothing.
        switch (aState)
        {
            case ContentCharacterState.NORMAL:
                OnCharacterSelected(aCharacter, aActor , aState);
                break;
            case ContentCharacterState.COMING_SOON :
                MonoSingleton<PopupManager>.Instance.ShowDefaultMessagePopup(Localizer.GetString(LocalizationContent_UI.UI_CHARACTER_NOT_AVAILABLE_YET_TITLE),
                    Localizer.GetString(LocalizationContent_UI.UI_CHARACTER_NOT_AVAILABLE_YET_TEXT),
                    Localizer.GetString(LocalizationContent_UI.UI_CHARACTER_NOT_AVAILABLE_YET_BUTTON)
                    );
                break;
            case ContentCharacterState.LOCKED:
                List<String> listUnlocked = TContentCreationConfigHelper.SpecialActorUnlockedsLogged;
                // A locked actor whose id is in the logged unlocked list gets the skin message; a
                // null, empty or non-matching list gets the not-unlocked message.
                if (listUnlocked == null || listUnlocked.Count == 0 || listUnlocked.Contains(aActor.Id) == false)
                {
                    MonoSingleton<PopupManager>.Instance.ShowDefaultMessagePopup(Localizer.GetString(LocalizationContent_UI.UI_CHARACTER_NOT_UNLOCKED_TITLE),
                   Localizer.GetString(LocalizationContent_UI.UI_CHARACTER_NOT_UNLOCKED_TEXT),
                   Localizer.GetString(LocalizationContent_UI.UI_CHARACTER_NOT_UNLOCKED_BUTTON)
                   );
                }
                else
                {
                    MonoSingleton<PopupManager>.Instance.ShowDefaultMessagePopup(Localizer.GetString(LocalizationContent_UI.UI_CHARACTER_NOT_UNLOCKED_TITLE),
                   Localizer.GetString(LocalizationContent_UI.UI_SKIN_NOT_UNLOCKED_GO_DSP_TEXT),
                   Localizer.GetString(LocalizationContent_UI.UI_CHARACTER_NOT_UNLOCKED_BUTTON)
                   );
                }
                break;
            default:
                break;
        }
    }

    public void DisableMainMenuButton()
    {
        // The type check makes this do nothing when another screen, or no screen, is current.
        if (m_CurrentScreenDisplay != null && m_CurrentScreenDisplay.Value is CharacterSelectionScreen)
        {
            CharacterSelectionScreen screenTyped = (CharacterSelectionScreen)m_CurrentScreenDisplay.Value;
            if (screenTyped != null)
            {
                screenTyped.DisableMainMenuButton();
            }
        }
    }

    private void OnCloseClick()
    {
        ChangeLevel(m_TitleScreenLevel);
    }

    private IEnumerator ShowInteractionScreen(CharacterTypeDisplay aTypeDisplay)
    {
        ShowScreenInternal(m_GarageInsideInteract);
        yield return m_CurrentScreenDisplay.coroutine;
        GarageInsideInteraction screenTyped = (GarageInsideInteraction)m_CurrentScreenDisplay.Value;
        screenTyped.OnBackClick += OnInteractionBackClick;
        screenTyped.OnFeedClick += OnInteractionFeedClick;
        screenTyped.OnRepairClick += OnInteractionRepairClick;
        screenTyped.OnTalkClick += OnInteractionTalkClick;
        screenTyped.OnWashClick += OnInteractionWashClick;
        screenTyped.OnPlayAreaClick += OnPlayAreaClickInternal;
        screenTyped.OnStatusClick += OnStatusClick;
        // The repair flag is applied after Init, and only for Dinotrux.
        yield return screenTyped.Init(aTypeDisplay);
        if (aTypeDisplay == CharacterTypeDisplay.DINOTRUX)
            screenTyped.ShowRepairButton(m_ShowRepairButton);
        m_IsShowing = false;
    }

    private void HideInteractionScreen()
    {
        GarageInsideInteraction screenTyped = (GarageInsideInteraction)m_CurrentScreenDisplay.Value;
        screenTyped.OnBackClick -= OnInteractionBackClick;
        screenTyped.OnFeedClick -= OnInteractionFeedClick;
        screenTyped.OnRepairClick -= OnInteractionRepairClick;
        screenTyped.OnTalkClick -= OnInteractionTalkClick;
        screenTyped.OnWashClick -= OnInteractionWashClick;
        screenTyped.OnPlayAreaClick -= OnPlayAreaClickInternal;
        screenTyped.OnStatusClick -= OnStatusClick;
        screenTyped.Hide();
    }

    private void OnPlayAreaClickInternal()
    {
        OnPlayAreaClick();
    }

    public void ChangeLevelToPlayArea()
    {
        ChangeLevel(m_GaragePlayAreaLevel);
    }

    private void OnInteractionBackClick()
    {
        // This sets the flag without checking it, and raises OnInteractionBack right after
        // starting the switch, before the main screen has loaded.
        m_IsShowing = true;
        StartCoroutine(ShowScreenMain());
        OnInteractionBack();
    }

    private void OnInteractionFeedClick()
    {
        OnFeedClick();
    }

    private void OnInteractionRepairClick()
    {
        OnRepairClick();
    }

    private void OnInteractionTalkClick()
    {
        OnTalkClick();
    }

    private void OnInteractionWashClick()
    {
        OnWashClick();
    }

    private void OnStatusClick()
    {
        // This also switches screens without checking m_IsShowing.
        m_IsShowing = true;
        StartCoroutine(ShowStatusScreen());
    }

    private IEnumerator ShowStatusScreen()
    {
        ShowScreenInternal(m_GarageOutsideStatus);
        yield return m_CurrentScreenDisplay.coroutine;
        GarageOutsideStatus screenTyped = (GarageOutsideStatus)m_CurrentScreenDisplay.Value;
        screenTyped.OnBackClick += OnStatusBackClick;
        screenTyped.Init();
        m_IsShowing = false;
    }

    private void HideStatusScreen()
    {
        StopCoroutine("ShowStatusScreen");
        GarageOutsideStatus screenTyped = (GarageOutsideStatus)m_CurrentScreenDisplay.Value;
        screenTyped.Hide();
        screenTyped.OnBackClick -= OnStatusBackClick;
    }

    private void OnStatusBackClick()
    {
        // Back from status reopens the Dinotrux interaction screen; the call is ignored while
        // another screen is loading.
        OpenDinotruxMenu();
    }

    public void SetTalkActive(bool aIsEnable)
    {
        // Expects the interaction screen to be current; unlike EnableInteractionButton, the cast
        // is not type-checked here.
        GarageInsideInteraction screenTyped = (GarageInsideInteraction)m_CurrentScreenDisplay.Value;
        if (screenTyped != null)
        {
            screenTyped.SetTalkActive(aIsEnable);
        }
    }
    
    public void SaveCharacterSelection(TCharacter aCharacter, TActor aActor)
    {
        // typeItem picks which current-character slot is written; other item types store only the
        // skin.
        ETypeItem playerType = (ETypeItem)aCharacter.typeItem;
        switch(playerType)
        {
            case ETypeItem.DINOTRUX:
                MonoSingleton<PlayerProfile>.Instance.SetCurrentDino(aCharacter.Name);
                break;
            case ETypeItem.REPTOOL:
                MonoSingleton<PlayerProfile>.Instance.SetCurrentReptool(aCharacter.Name);
                break;
        }

        MonoSingleton<PlayerProfile>.Instance.SaveAll();
        MonoSingleton<CharacterProfiles>.Instance.SetCharacterSkin(aCharacter.Name, aActor.Name);
        MonoSingleton<CharacterProfiles>.Instance.SaveAll();
        // Remembered so the next main-screen show opens on this character.
        m_SelectedCharacterName = aCharacter.Name;
    }

    public void EnableInteractionButton(bool aEnable)
    {
        if (m_CurrentScreenDisplay != null && m_CurrentScreenDisplay.Value is GarageInsideInteraction)
        {
            GarageInsideInteraction screenTyped = (GarageInsideInteraction)m_CurrentScreenDisplay.Value;
            if (screenTyped != null)
            {
                screenTyped.EnableInteractionButton(aEnable);
            }
        }
    }

    public void ShowRepairButton(bool aShow)
    {
        // The value is stored even when the interaction screen is not shown, so
        // ShowInteractionScreen can apply it later.
        m_ShowRepairButton = aShow;
        if (m_CurrentScreenDisplay != null && m_CurrentScreenDisplay.Value is GarageInsideInteraction)
        {
            GarageInsideInteraction screenTyped = (GarageInsideInteraction)m_CurrentScreenDisplay.Value;
            if (screenTyped != null)
            {
                screenTyped.ShowRepairButton(aShow);
            }
        }
    }

}
