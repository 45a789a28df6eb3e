/*
 * Builds and drives the character selection carousel. Init wraps each item in a
 * CharacterSelectionContentInfo inside a DataModelScroll using the dinotrux or reptool model,
 * gives the list to m_Scroll and subscribes to its update and center-change events. Whenever the
 * centered child changes, it becomes m_CurrentSelectedItem, which the skin buttons, the name
 * label, the more-info screen and the real shop menu all read. m_IsLoading blocks clicks while the
 * real shop screen is opening. Dispose unsubscribes from the scroll and clears it, and OnDestroy
 * calls it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using com.garrarel.dinotrux.character;
using com.garrarel.dinotrux.content;
using com.garrarel.dinotrux.marketing;

public class CharacterSelectionScreen : UIScreen
{
	public Action OnOptionClick = delegate() { };
	
	public Action OnCloseClick = delegate() { };
	
	public Action<TCharacter, TActor, ContentCharacterState> OnCharacterSelected = delegate(TCharacter a, TActor b, ContentCharacterState c) { };
	
	public RData m_ModelDinotrux;

	public RData m_ModelReptool;
	
	public ResizingUIScroll m_Scroll;

	public List<GameObject> m_SkinButtons;

	public UILabel m_CharacterNameLabel;
	
	public GameObject m_HudCamera;
	
	public GameObject m_Background;
	
	public GameObject m_NameBackground;

	public List<UIWidget> m_ColorBg;

	public GameObject m_MoreInfoButton;

	public RData m_MoreInfoScreen;

	public int m_QuantityToDisplay = 5;
	
	/// <summary>
	/// Set through SetShowSkinButtons. When false, the skin buttons stay disabled and the name
	/// label and its background are hidden, even for characters with several skins.
	/// </summary>
	private bool m_ShowSkinButtonsAndName = true;
	
	/// <summary>
	/// True only while ShowRealShopMenu is opening the real shop screen; close, option, character,
	/// video and image clicks are ignored during that time.
	/// </summary>
	private bool m_IsLoading = false;

	/// <summary>
	/// Read only by Init; if still null there, it is filled with every character from
	/// TItemSelectionContentHelper.
	/// </summary>
	private List<ItemContentData> m_ListCharacter = null;
	
	/// <summary>
	/// Model of the child last centered in the scroll; null before the first SelectItem and after
	/// Dispose. Most button handlers dereference it without a check, so they depend on Init having
	/// completed.
	/// </summary>
	private ContentCharacterSelectionScroll m_CurrentSelectedItem = null;

    protected override void OnDestroy()
    {
		// Dispose also stops coroutines and removes any more-info screen before the scroll is
		// cleared.
		Dispose();
		StopAllCoroutines();
        
        // Done here so we don't need to add the dependency to the real shop menu to the character selection
        ScreenManager.Instance.HideScreen(EScreenMap.Value[EScreen.RealShop].m_Screen);

        base.OnDestroy();
    }
	
	/// <summary>
	/// Only takes effect if called before Init, which is the only reader of the list.
	/// </summary>
	public void SetListCharacter(List<ItemContentData> aCharacters)
	{
		m_ListCharacter = aCharacters;
	}
	
	public void SetShowSkinButtons(bool aShowSkinButton)
	{
		m_ShowSkinButtonsAndName = aShowSkinButton;
	}
	
	/// <summary>
	/// Returns the coroutine that finishes once the scroll reports it is initialised and the center
	/// item has been selected, so callers can yield on it. The start index follows the marketing
	/// character when the marketing object is a TMarketingCharacter, otherwise the item whose Name
	/// equals aSelectedCharacterName; with no match it stays 0.
	/// </summary>
	public Coroutine Init(string aSelectedCharacterName)
	{
		EnableMoreInfoButton(false);
		
		if (m_ListCharacter == null)
		{
			m_ListCharacter = TItemSelectionContentHelper.GetAllCharacter();
		}
		
		List<DataModelScroll> lList = new List<DataModelScroll>();
		int lCharacterIndex = 0;

		TMarketingBase lMarketing = MarketingInfo.Marketing;
		
		for (int i = 0; i < m_ListCharacter.Count; i++)
		{
			CharacterSelectionContentInfo lInfo = CreateCharacterInfo(m_ListCharacter[i]);
			
			// With character marketing active, aSelectedCharacterName is ignored; if several items
			// match, the last one wins.
			if (lMarketing != null && lMarketing is TMarketingCharacter)
			{
				if ((lMarketing as TMarketingCharacter).character == lInfo.m_Character.Id)
				{
					lCharacterIndex = i;
				}
			}
			else if (lInfo.m_Character.Name == aSelectedCharacterName)
			{
				lCharacterIndex = i;
			}
			
			// Items whose type is neither DINOTRUX nor REPTOOL get no scroll entry.
			if (lInfo.m_Character.typeItem == (int)ETypeItem.DINOTRUX)
			{
				lList.Add(new DataModelScroll(m_ModelDinotrux, lInfo));
			}
			else if (lInfo.m_Character.typeItem == (int)ETypeItem.REPTOOL)
			{
				lList.Add(new DataModelScroll(m_ModelReptool, lInfo));
			}
		}

		// Video marketing opens the real shop menu with video content right away, before the
		// scroll is set up.
		if (lMarketing != null && lMarketing is TMarketingVideo)
		{
			OnVideoButtonClick();
		}

		m_Scroll.InitScrollList(lCharacterIndex, m_QuantityToDisplay, lList);
		// Subscribed after InitScrollList; Dispose removes exactly these two handlers.
		m_Scroll.OnUpdateScrollItem += OnUpdateScrollList;
		m_Scroll.OnCenterIndexChanged += OnScrollListCenterIndexChanged;

		return StartCoroutine(WaitInitScrollList());
	}
	
	/// <summary>
	/// Tints every background widget from the actor colours of the first two scroll items. With one
	/// item, its own colour is used. With two, the blend factor is scale0 - scale1 + 0.5: equal
	/// scales give 0.5, an even mix, and scales 0.9 and 0.6 give 0.8, mostly the first item's
	/// colour. Color.Lerp clamps the factor to 0..1.
	/// </summary>
	private void OnUpdateScrollList(List<ResizingUIScrollItem> aListItems)
	{
		if (aListItems.Count < 1)
		{
			return;
		}
		
		ContentCharacterSelectionScroll lChild = (ContentCharacterSelectionScroll)aListItems[0].m_Child.m_Model;
		Color lCurrentColor = lChild.Actor.characterSelectionBgColor.ToColor();
		if (aListItems.Count >= 2)
		{
			ContentCharacterSelectionScroll lNextChild = (ContentCharacterSelectionScroll)aListItems[1].m_Child.m_Model;
			Color lNextColor = lNextChild.Actor.characterSelectionBgColor.ToColor();
			float lScale = aListItems[0].m_Scale - aListItems[1].m_Scale + .5f;
			lCurrentColor = Color.Lerp(lNextColor, lCurrentColor, lScale);
		}
		
		foreach (UIWidget lWidget in m_ColorBg)
		{
			lWidget.color = lCurrentColor;
		}
	}

	private IEnumerator WaitInitScrollList()
	{
		// Polls once per frame until the scroll is ready, then selects the center item. Forcing
		// makes the skin buttons move into place even if their enabled state already matches.
		while (!m_Scroll.IsInited)
		{
			yield return 0;
		}

		OnScrollListCenterIndexChanged(m_Scroll.IndexCenter);
		UpdateSkinButtonDisplay(true);
	}

	private CharacterSelectionContentInfo CreateCharacterInfo(ItemContentData aItemSelection)
	{
		CharacterSelectionContentInfo lCharacterInfo = new CharacterSelectionContentInfo();
		lCharacterInfo.m_Character = TCommonItemHelper.GetItemById(aItemSelection.commonItemId) as TCharacter;
		lCharacterInfo.m_ListAvailableActors = CreateListAvailableActor(aItemSelection);
		// The actor must be set before SetCurrentState, because the state depends on it.
		// OnCharacterClick is this screen's handler, so clicks on a scroll item are routed to it.
		lCharacterInfo.m_Actor = GetActorCharacter(lCharacterInfo.m_Character);
		lCharacterInfo.OnCharacterClick = OnCharacterClick;
		lCharacterInfo.m_ItemSelection = aItemSelection;
		lCharacterInfo.SetCurrentState();

		return lCharacterInfo;
	}

	/// <summary>
	/// Only actors with an entry in skinSpecialDate become skins to cycle through, and their order
	/// here is the order the next and back buttons follow.
	/// </summary>
	private List<string> CreateListAvailableActor(ItemContentData aItemSelection)
	{
		List<string> lListActor = new List<string>();
		foreach (ActorSelectionContent lSkinData in aItemSelection.skinSpecialDate)
		{
			lListActor.Add(lSkinData.actor);
		}
		return lListActor;
	}

	/// <summary>
	/// An unlocked dino shows the skin stored in its character profile; otherwise the character's
	/// default unlock actor is shown.
	/// </summary>
	private TActor GetActorCharacter(TCharacter aCharacter)
	{
		if (MonoSingleton<Unlocks>.Instance.IsDinoUnlocked(aCharacter.Name))
		{
			return TActorHelper.GetCharaterActorByName(
				aCharacter, 
				MonoSingleton<CharacterProfiles>.Instance.GetCharacterSkin(aCharacter.Name));
		}
		else
		{
			return TActorHelper.GetActorById(aCharacter.defaultUnlockActor);
		}
	}
	
	/// <summary>
	/// Reports analytics, then forwards the click to OnCharacterSelected. For a NORMAL state, it
	/// first freezes scroll dragging and disables every item's colliders, so no other character can
	/// be picked; locked and coming-soon clicks are forwarded without freezing.
	/// </summary>
	private void OnCharacterClick(TCharacter aCharacter,TActor aActor, ContentCharacterState aState)
	{
		if (!m_IsLoading)
		{
			if(aCharacter.defaultUnlockActor == aActor.Id)
			{
				AnalyticsUtils.ReportSelectCharacterDefaultSkin(aCharacter.Name);
			}
			else
			{
				AnalyticsUtils.ReportSelectCharacter(aCharacter.Name,aActor.Name);
			}
			if (aState == ContentCharacterState.NORMAL)
			{
				m_Scroll.FreezeDrag = true;
				DisableAllCharacterContentColliders();
			}
			OnCharacterSelected.Invoke(aCharacter,aActor,aState);
		}
	}

	private void DisableAllCharacterContentColliders()
	{
		List<UIScrollList.ChildData> lListChildren = m_Scroll.Children;
		foreach(UIScrollList.ChildData lChildData in lListChildren)
		{
			ContentCharacterSelectionScroll lContentChara = lChildData.m_Model as ContentCharacterSelectionScroll;
			if(lContentChara != null)
			{
				List<GameObject> lTriggers = lContentChara.m_ColliderTriggerGO;
				foreach(GameObject lTrigger in lTriggers)
				{
					Collider lCol = lTrigger.GetComponent<Collider>();
					if(lCol != null)
					{
						lCol.enabled = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// aIndex indexes m_Scroll.Children.
	/// </summary>
	private void OnScrollListCenterIndexChanged(int aIndex)
	{
		SelectItem(m_Scroll.Children[aIndex]);
	}

	/// <summary>
	/// Reselecting the same model does nothing. Otherwise the previous item stops being listened to
	/// and hides its character, and the new one starts loading. The more-info button stays disabled
	/// until the new item raises OnCharacterLoaded.
	/// </summary>
	private void SelectItem(UIScrollList.ChildData aChildData)
	{
		ContentCharacterSelectionScroll lCharacterSelection = (ContentCharacterSelectionScroll)aChildData.m_Model; 
		if (m_CurrentSelectedItem == lCharacterSelection)
		{
			return;
		}
		EnableMoreInfoButton(false);

		if (m_CurrentSelectedItem != null)
		{
			m_CurrentSelectedItem.OnCharacterLoaded -= OnCharacterLoaded;
			m_CurrentSelectedItem.DeactivateSelection();
		}
		
		m_CurrentSelectedItem = lCharacterSelection;
		m_CurrentSelectedItem.ActivateSelection();
		m_CurrentSelectedItem.OnCharacterLoaded += OnCharacterLoaded;

		UpdateSkinButtonDisplay();
	}
	
	private void OnCharacterLoaded()
	{
		EnableMoreInfoButton(true);
	}

	private void EnableMoreInfoButton(bool aIsEnable)
	{
		UIButton[] lButtons = m_MoreInfoButton.GetComponentsInChildren<UIButton>();
		foreach(UIButton lButton in lButtons)
		{
			lButton.isEnabled = aIsEnable;
		}
	}
	
	/// <summary>
	/// Also called from OnDestroy; the null check on m_Scroll lets it run after the scroll is
	/// already gone.
	/// </summary>
	public void Dispose()
	{
		StopAllCoroutines();
		RemoveScreen();
		m_CurrentSelectedItem = null;
		if(m_Scroll != null)
		{
			m_Scroll.OnUpdateScrollItem -= OnUpdateScrollList;
			m_Scroll.OnCenterIndexChanged -= OnScrollListCenterIndexChanged;
			m_Scroll.Clear();
		}
	}

	public void OnCloseButtonClick()
	{
		if (!m_IsLoading)
		{
			OnCloseClick.Invoke();
		}
	}
	
	public void OnOptionButtonClick()
	{
		if (!m_IsLoading)
		{
			OnOptionClick.Invoke();
		}
	}
	
	/// <summary>
	/// Without a connection, a popup is shown whose retry callback calls this method again on
	/// success. The connection check comes before the m_IsLoading check.
	/// </summary>
	public void OnVideoButtonClick()
	{
		// Verify if internet connection is available
		if (!MonoSingleton<DSPManager>.Instance.CheckForInternetConnection())
		{
			MonoSingleton<PopupManager>.Instance.ShowInternetConnectionNotAvailablePopup(InternetConnectionRestablishVideoButtonClick);
			return;
		}
		
		if(!m_IsLoading)
		{
			StartCoroutine(ShowRealShopMenu(ERealShopContentType.VIDEO_STREAMING));
		}
	}
	
	/// <summary>
	/// The internet connection presence verify  retry callback for the VIDEO_STREAMING button
	/// </summary>
	private void InternetConnectionRestablishVideoButtonClick(bool aSuccess, object[] aParam)
	{
		if (aSuccess)
		{
			OnVideoButtonClick();
		}
	}
	
	public void OnImageButtonClick()
	{
		// Verify if internet connection is available
		if (!MonoSingleton<DSPManager>.Instance.CheckForInternetConnection())
		{
			MonoSingleton<PopupManager>.Instance.ShowInternetConnectionNotAvailablePopup(InternetConnectionRestablishImageButtonClick);
			return;
		}
		
		if(!m_IsLoading)
		{
			StartCoroutine(ShowRealShopMenu(ERealShopContentType.IMAGE));
		}
	}
	
	/// <summary>
	/// The internet connection presence verify  retry callback for IMAGE button
	/// </summary>
	private void InternetConnectionRestablishImageButtonClick(bool aSuccess, object[] aParam)
	{
		if (aSuccess)
		{
			OnImageButtonClick();
		}
	}

	/// <summary>
	/// Keeps m_IsLoading set until the real shop screen has loaded and been initialised with the
	/// selected character's filters. HideRealShop, hooked to the shop's close event, unhooks itself
	/// and hides the screen.
	/// </summary>
	private IEnumerator ShowRealShopMenu(ERealShopContentType aContentType)
	{
		m_IsLoading = true;

		Coroutine<UIScreen> uiScreenLoader = ScreenManager.Instance.ShowAndGetScreen(EScreenMap.Value[EScreen.RealShop].m_Screen, EScreenMap.Value[EScreen.RealShop].m_Layer);
        yield return uiScreenLoader.coroutine;

        RealShopScreen realShopScreen = (RealShopScreen)uiScreenLoader.Value;
        realShopScreen.Init(aContentType, m_CurrentSelectedItem.Character.dinotruxFilters);

		realShopScreen.OnCloseClick += HideRealShop;

		m_IsLoading = false;
	}

	private void HideRealShop()
	{
		RealShopScreen lRealShopScreen = (RealShopScreen)ScreenManager.Instance.GetScreen(EScreenMap.Value[EScreen.RealShop].m_Screen);
		lRealShopScreen.OnCloseClick -= HideRealShop;

		ScreenManager.Instance.HideScreen(lRealShopScreen);
	}
	
	public void OnMoreInfoButtonClick()
	{
		StartCoroutine(ShowMoreInfoScreen());
	}
	
	/// <summary>
	/// Hides the HUD and overlays, moves the selected item into more-info mode and passes that
	/// item's ActorBundleLoader to the more-info screen's Init. OnCloseMoreInfo is hooked only
	/// after Init finishes.
	/// </summary>
	private IEnumerator ShowMoreInfoScreen()
	{
		ToggleUIDisplay(false);

		ActorBundleLoader lActorBundleLoader = EnableMoreInfoModeChild(true);

		Coroutine<UIScreen> lScreen = ScreenManager.Instance.ShowAndGetScreen(m_MoreInfoScreen);
		yield return lScreen.coroutine;
		CharacterMoreInfoScreen lScreenTyped = (CharacterMoreInfoScreen)lScreen.Value;

		yield return lScreenTyped.Init(m_CurrentSelectedItem.Character, m_CurrentSelectedItem.Actor, lActorBundleLoader);

		lScreenTyped.OnCloseClick += OnCloseMoreInfo;
	}

	/// <summary>
	/// Every child with a model receives the mode change: only the selected one moves its
	/// container, while the others hide their texture. Returns the selected child's bundle loader,
	/// or null if no child matches.
	/// </summary>
	private ActorBundleLoader EnableMoreInfoModeChild(bool aEnableMode)
	{
		ActorBundleLoader lCurrentActorBundleLoader = null;
		if(m_Scroll != null)
		{
			foreach(UIScrollList.ChildData lChild in m_Scroll.Children)
			{
				if(lChild.m_Model != null)
				{
					ContentCharacterSelectionScroll lContentChara = (ContentCharacterSelectionScroll)lChild.m_Model;

					lContentChara.EnableMoreInfoMode(aEnableMode,(lChild.m_Model == m_CurrentSelectedItem));

					if(lChild.m_Model == m_CurrentSelectedItem)
					{
						lCurrentActorBundleLoader = lContentChara.m_ActorBundleLoader;
					}
				}
			}
		}

		return lCurrentActorBundleLoader;
	}

	private void OnCloseMoreInfo()
	{
		EnableMoreInfoModeChild(false);
		RemoveScreen();

		ToggleUIDisplay(true);
	}

	/// <summary>
	/// Also run by Dispose, so tearing down this screen also disposes and hides an open more-info
	/// screen.
	/// </summary>
	private void RemoveScreen()
	{
		CharacterMoreInfoScreen lScreenTyped = (CharacterMoreInfoScreen)ScreenManager.Instance.GetScreen(m_MoreInfoScreen);
		if (lScreenTyped != null)
		{
			lScreenTyped.OnCloseClick -= OnCloseMoreInfo;
			lScreenTyped.Dispose();
			ScreenManager.Instance.HideScreen(lScreenTyped);
		}
	}

	private void UpdateCharacterName()
	{
		m_NameBackground.gameObject.SetActive(m_ShowSkinButtonsAndName);
		m_CharacterNameLabel.gameObject.SetActive(m_ShowSkinButtonsAndName);
		m_CharacterNameLabel.text = Localizer.GetString(LocalizationSection.dino_characters, m_CurrentSelectedItem.Actor.displayNameLoc);
	}
	
	/// <summary>
	/// Changes the current item's actor, then refreshes the label from the new actor's localized
	/// name.
	/// </summary>
	public void OnNextSkinButtonClick()
	{
		m_CurrentSelectedItem.NextSkin();
		UpdateCharacterName();
	}

	public void OnBackSkinButtonClick()
	{
		m_CurrentSelectedItem.PreviousSkin();
		UpdateCharacterName();
	}
	
	/// <summary>
	/// Skin buttons are enabled only when the current character has more than one skin and skin
	/// buttons are shown. Without aForceChange, buttons whose enabled state already matches are
	/// left alone, so their MoveAnchorUI does not replay the move.
	/// </summary>
	private void UpdateSkinButtonDisplay(bool aForceChange = false)
	{
		bool lSkinButtonsNeeded = m_CurrentSelectedItem.ListActors.Count > 1;
		bool lSkinButtonsDisplayed = lSkinButtonsNeeded && m_ShowSkinButtonsAndName;
		foreach (GameObject lButton in m_SkinButtons)
		{
			UIButton lButtonCollider = lButton.GetComponent<UIButton>();
			if (lButtonCollider != null)
			{
				if (aForceChange || lButtonCollider.isEnabled != lSkinButtonsDisplayed)
				{
					lButtonCollider.isEnabled = lSkinButtonsDisplayed;
					MoveAnchorUI lMoveAnchor = lButton.GetComponent<MoveAnchorUI>();
					if (lMoveAnchor != null)
					{
						if (lSkinButtonsDisplayed)
						{
							lMoveAnchor.MoveStartToTarget();
						}
						else
						{
							lMoveAnchor.MoveTargetToStart();
						}
					}
				}
			}
		}
		
		UpdateCharacterName();
	}
	
	/// <summary>
	/// Shows or hides the HUD camera and the selected item's lock and coming-soon overlays
	/// together. When showing, SetState then hides whichever overlay does not match the current
	/// state.
	/// </summary>
	private void ToggleUIDisplay(bool aActivate)
	{
		m_HudCamera.SetActive(aActivate);
		if (m_CurrentSelectedItem != null)
		{
			m_CurrentSelectedItem.m_ComingSoonGO.SetActive(aActivate);
			m_CurrentSelectedItem.m_LockGO.SetActive(aActivate);
		}
		if (aActivate)
		{
			UpdateSkinButtonDisplay(false);
			m_CurrentSelectedItem.SetState();
		}
	}
	
	/// <summary>
	/// Toggles the HUD and background off while screenshot mode is on, and hides the selected
	/// item's track texture.
	/// </summary>
	public void DebugScreenshot(bool aIsActivated)
	{
		ToggleUIDisplay(!aIsActivated);
		m_CurrentSelectedItem.DebugScreenshot();
		m_Background.SetActive(!aIsActivated);
		m_CurrentSelectedItem.DebugScreenshot(aIsActivated);
	}
	
	/// <summary>
	/// Disables every UIButton under this screen, including the skin and more-info buttons.
	/// </summary>
	public void DisableMainMenuButton()
	{
		UIButton[] lButtons = GetComponentsInChildren<UIButton>();
		foreach(UIButton lButton in lButtons)
		{
			lButton.isEnabled = false;
		}
	}
}
