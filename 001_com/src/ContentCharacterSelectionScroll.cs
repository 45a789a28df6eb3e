/*
 * A pooled scroll item that shows one character. When unpooled, it takes a
 * CharacterSelectionContentInfo and loads a flat selection texture and a track background. When
 * selected, it loads the 3D actor through m_ActorBundleLoader and fades the texture out over it;
 * deselection fades the texture back in and unloads the actor. Skin changes swap the info's actor,
 * refresh the overlays and reload both the actor and the textures. Running coroutines are kept in
 * fields so DeactivateSelection, OnPool and a new skin change can stop them.
 */
using UnityEngine;
using BelmeZa;
using System;
using System.Collections;
using System.Collections.Generic;


using com.garrarel.dinotrux.character;

public class ContentCharacterSelectionScroll : ScrollableRenderer
{
	/// <summary>
	/// Layer that SetLayerRecursively assigns to the loaded actor and all of its children, inactive
	/// ones included.
	/// </summary>
	private const int UI_LAYER = 19;

	/// <summary>
	/// Used by Update: track alpha = (scale.x - 0.75) * 4, so scale 0.75 gives alpha 0 and scale
	/// 1.0 gives alpha 1.
	/// </summary>
	private const float TRACK_ALPHA_PERCENTAGE = 0.75f;

	private const float TRACK_ALPHA_PERCENTAGE_MULTIPLIER = 4.0f;

	public Action OnCharacterLoaded = delegate() { };

	public UITexture m_TextureField;
	
	public ActorBundleLoader m_ActorBundleLoader;
	
	public GameObject m_ComingSoonGO;
	
	public GameObject m_LockGO;
	
	public GameObject m_LoadingIcon;
	
	public List<GameObject> m_ColliderTriggerGO;
	
	public UITexture m_TrackUITexture;
	
	public Color m_ColorApply;

	public float m_ColorApplyMultiplier;

	/// <summary>
	/// Seconds DisplayCharacter waits after selection before starting the actor load.
	/// </summary>
	public float m_WaitDisplay = 1.0f;
	
	/// <summary>
	/// Alpha change per frame; at 0.05 the fade-out takes about 20 frames, and at 0.1 the hide fade
	/// about 10.
	/// </summary>
	public float m_TextureShowAlphaSpeed = .05f;
	
	public float m_TextureHideAlphaSpeed = .1f;

	public Transform m_ContainerToMove;

	public Transform m_BasePosition;

	public Transform m_MoreInfoPosition;

	private IEnumerator m_ChangeSkinCoroutine;
	
	private bool m_CharacterDisplayed = false;

	private CharacterSelectionContentInfo m_Info;

	private bool m_IsLoading = false;

	private IEnumerator m_DisplayCoroutine;

	private IEnumerator m_SelectionVOCoroutine;

	private IEnumerator m_HideCoroutine;

	public List<string> ListActors
	{
		get
		{
			return m_Info.m_ListAvailableActors;
		}
	}
	
	public TActor Actor
	{
		get
		{
			return m_Info.m_Actor;
		}
	}
	
	public TCharacter Character
	{
		get
		{
			return m_Info.m_Character;
		}
	}

	/// <summary>
	/// Each reuse takes a new info and starts loading that character's textures.
	/// </summary>
	public override void OnUnPool(object a_DataModel)
	{
		base.OnUnPool(a_DataModel);

		m_Info = (CharacterSelectionContentInfo)a_DataModel;

		StartCoroutine(LoadTexture());
	}

	/// <summary>
	/// Resets alpha to 1 and unloads the actor before the base pool call, then drops both textures
	/// and the info and stops any skin change in progress.
	/// </summary>
	public override void OnPool()
	{
		m_TextureField.alpha = 1.0f;
		m_ActorBundleLoader.UnloadActor();

		base.OnPool();
		
		m_TextureField.mainTexture = null;
		m_TrackUITexture.mainTexture = null;
		m_Info = null;
		
		if (m_ChangeSkinCoroutine != null)
		{
			StopCoroutine(m_ChangeSkinCoroutine);
			m_ChangeSkinCoroutine = null;
		}
	}
	
	/// <summary>
	/// Until the actor is displayed, the flat texture is tinted by scale: factor = scale * m + (1 -
	/// m). For example, with m = 2 and scale 0.75 the factor is 0.5, a half tint toward
	/// m_ColorApply, and at scale 1 the factor is 1, so the texture is white.
	/// </summary>
	void Update()
	{
		m_TrackUITexture.alpha = (this.transform.localScale.x - TRACK_ALPHA_PERCENTAGE) * TRACK_ALPHA_PERCENTAGE_MULTIPLIER;
		if (!m_CharacterDisplayed)
		{
			float lScaleFactor = this.transform.localScale.x * m_ColorApplyMultiplier + (1 - m_ColorApplyMultiplier);
			m_TextureField.color = Color.Lerp(m_ColorApply, Color.white, lScaleFactor);
		}
	}
	
	public void SetState()
	{
		m_ComingSoonGO.SetActive(m_Info.m_State == ContentCharacterState.COMING_SOON);
		m_LockGO.SetActive(m_Info.m_State == ContentCharacterState.LOCKED);
	}

	/// <summary>
	/// Scale, position and yaw of the actor holder are set from the item data and actor before any
	/// asset loads. Each texture's RData is disposed right after its texture is assigned, and the
	/// data info last.
	/// </summary>
	private IEnumerator LoadTexture()
	{
		m_IsLoading = true;
		m_LoadingIcon.SetActive(true);

		SetState();
		RData lDataInfo = ResourcesPaths.GetCharacterDataInfoRdata(
			(ETypeItem)m_Info.m_Character.typeItem, 
			this.Actor);

		Transform lMyTransform = m_ActorBundleLoader.transform;
		lMyTransform.localScale = new Vector3(
			m_Info.m_ItemSelection.displayScale,
			m_Info.m_ItemSelection.displayScale,
			m_Info.m_ItemSelection.displayScale);

		lMyTransform.localPosition = new Vector3(
			m_Info.m_ItemSelection.displayPositionX,
			m_Info.m_ItemSelection.displayPositionY,
			m_ActorBundleLoader.transform.localPosition.z);

		lMyTransform.localRotation = Quaternion.Euler(lMyTransform.localRotation.eulerAngles.x, this.Actor.characterSelectionAngle.x, lMyTransform.localRotation.eulerAngles.z);

		yield return lDataInfo.Load();
		ActorDataInfo lActorInfo = (ActorDataInfo)lDataInfo.target;

		yield return lActorInfo.m_DataTexture.m_TextureCharacterSelectionBackground.Load();
		m_TrackUITexture.mainTexture = (Texture2D)lActorInfo.m_DataTexture.m_TextureCharacterSelectionBackground.target;
		lActorInfo.m_DataTexture.m_TextureCharacterSelectionBackground.Dispose();

		yield return lActorInfo.m_DataTexture.m_TextureCharacterSelection.Load();
		m_TextureField.mainTexture = (Texture2D)lActorInfo.m_DataTexture.m_TextureCharacterSelection.target;
		lActorInfo.m_DataTexture.m_TextureCharacterSelection.Dispose();

		lDataInfo.Dispose();

		m_LoadingIcon.SetActive(false);
		m_IsLoading = false;

	}

	public void OnCharacterClick()
	{
		if(m_Info.OnCharacterClick != null)
		{
			m_Info.OnCharacterClick.Invoke(
				m_Info.m_Character, 
				this.Actor, 
				m_Info.m_State);

			// The selection voice line plays only for NORMAL characters whose animator is loaded;
			// any voice line already running is stopped first.
			if (m_Info.m_State == ContentCharacterState.NORMAL && m_ActorBundleLoader != null && m_ActorBundleLoader.CurrentAnimator != null)
			{
				StopTrackedCoroutine(ref m_SelectionVOCoroutine);
				m_SelectionVOCoroutine = PlaySelectionVO();
				StartCoroutine(m_SelectionVOCoroutine);
			}
		}
	}

	/// <summary>
	/// Keeps the IsTalking animator flag set for as long as the audio reports it is playing; an
	/// empty or invalid audio id does nothing.
	/// </summary>
	private IEnumerator PlaySelectionVO()
	{
		if (!string.IsNullOrEmpty(Character.onCharacterSelectionVOName) && AudioController.IsValidAudioID(Character.onCharacterSelectionVOName))
		{
			m_ActorBundleLoader.CurrentAnimator.SetBool("IsTalking",true);
			AudioController.Play(Character.onCharacterSelectionVOName);
			while (AudioController.IsPlaying(Character.onCharacterSelectionVOName))
			{
				yield return 0;
			}
			m_ActorBundleLoader.CurrentAnimator.SetBool("IsTalking",false);
		}
	}
	
	public void ActivateSelection()
	{
		m_DisplayCoroutine = DisplayCharacter();
		StartCoroutine(m_DisplayCoroutine);
	}

	private void StopTrackedCoroutine(ref IEnumerator aCoroutine)
	{
		if (aCoroutine != null)
		{
			StopCoroutine(aCoroutine);
			aCoroutine = null;
		}
	}

	/// <summary>
	/// Waits m_WaitDisplay, loads the actor, moves it to the UI layer, then fades the flat texture
	/// out. OnCharacterLoaded fires only after the fade, which is when the screen enables the
	/// more-info button.
	/// </summary>
	private IEnumerator DisplayCharacter()
	{
		yield return new WaitForSeconds(m_WaitDisplay);
		yield return m_ActorBundleLoader.LoadActor(
			(ETypeItem)m_Info.m_Character.typeItem, 
			this.Actor, 
			ELevelType.GARAGE_CHARACTER_SELECTION
		);
		
		SetLayerRecursively(m_ActorBundleLoader.gameObject);

		m_TextureField.color = Color.white;
		m_CharacterDisplayed = true;

		while(m_TextureField.alpha > 0.0f)
		{
			m_TextureField.alpha -= m_TextureShowAlphaSpeed;
			yield return 0;
		}
		
		// The loop can leave alpha slightly below 0, so it is set to exactly 0.
		m_TextureField.alpha = 0f;
		m_LoadingIcon.SetActive(false);
		m_IsLoading = false;
		OnCharacterLoaded();
	}

	public static void SetLayerRecursively(GameObject aGameObject)
	{
		Transform[] lTransforms = aGameObject.GetComponentsInChildren<Transform>(true);
		foreach(Transform lTransform in lTransforms)
		{
			lTransform.gameObject.layer = UI_LAYER;
		}
	}

	/// <summary>
	/// Stops all four tracked coroutines. An inactive object cannot start a coroutine, so in that
	/// case the character is hidden immediately instead of faded.
	/// </summary>
	public void DeactivateSelection()
	{
		StopTrackedCoroutine(ref m_DisplayCoroutine);
		StopTrackedCoroutine(ref m_ChangeSkinCoroutine);
		StopTrackedCoroutine(ref m_SelectionVOCoroutine);
		StopTrackedCoroutine(ref m_HideCoroutine);

		if (this.gameObject.activeInHierarchy)
		{
			m_HideCoroutine = HideCharacter();
			StartCoroutine(m_HideCoroutine);
		}
		else
		{
			EndHideCharacter();
		}
	}

	private IEnumerator HideCharacter()
	{
		while(m_TextureField.alpha < 1.0f)
		{
			m_TextureField.alpha += m_TextureHideAlphaSpeed;
			yield return 0;
		}
		
		EndHideCharacter();
	}

	private void EndHideCharacter()
	{
		m_TextureField.alpha = 1f;
		m_CharacterDisplayed = false;
		m_ActorBundleLoader.UnloadActor();
	}

	/// <summary>
	/// Only the selected item moves between its base and more-info positions; the others hide their
	/// texture and show the loading icon only while still loading and leaving the mode. Triggers
	/// are switched off in the mode for every item.
	/// </summary>
	public void EnableMoreInfoMode(bool aIsEnableMode, bool aIsSelected)
	{
		if(aIsSelected)
		{
			if(aIsEnableMode)
			{
				m_ContainerToMove.localPosition = m_MoreInfoPosition.localPosition;
			}
			else
			{
				m_ContainerToMove.localPosition = m_BasePosition.localPosition;
			}
		}
		else
		{
			m_LoadingIcon.SetActive(m_IsLoading && !aIsEnableMode);
			m_TextureField.gameObject.SetActive(!aIsEnableMode);
		}

		foreach(GameObject lTrigger in m_ColliderTriggerGO)
		{
			lTrigger.SetActive(!aIsEnableMode);
		}
	}

	/// <summary>
	/// Returns 0 when the actor Id is not in the list, so Next moves to index 1 and Previous to the
	/// last entry.
	/// </summary>
	private int GetCurrentSkinIndex()
	{
		for (int i = 0; i < ListActors.Count; i ++)
		{
			if (ListActors[i] == Actor.Id)
			{
				return i;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Wraps around: with 3 skins at index 2, Next goes to 0; with 1 skin, it stays at 0.
	/// </summary>
	public void NextSkin()
	{
		int lNextSkinIndex = GetCurrentSkinIndex() + 1;

		if (lNextSkinIndex > ListActors.Count - 1)
		{
			lNextSkinIndex = 0;
		}

		ChangeSkin(lNextSkinIndex);
	}

	public void PreviousSkin()
	{
		int lPreviousSkinIndex = GetCurrentSkinIndex() - 1;

		if (lPreviousSkinIndex < 0)
		{
			lPreviousSkinIndex = ListActors.Count - 1;
		}
		
		ChangeSkin(lPreviousSkinIndex);
	}
	
	/// <summary>
	/// Stops any running skin change, so only the latest request finishes.
	/// </summary>
	private Coroutine ChangeSkin(int aSkinIndex)
	{
		if (m_ChangeSkinCoroutine != null)
		{
			StopCoroutine(m_ChangeSkinCoroutine);
		}
		
		m_ChangeSkinCoroutine = DisplayNewSkin(aSkinIndex);
		return StartCoroutine(m_ChangeSkinCoroutine);
	}
	
	/// <summary>
	/// The info's actor changes first, so state, Actor and the name label reflect the new skin
	/// right away. It waits for any actor load in progress before asking the loader to swap skins,
	/// then reloads both textures for the new actor.
	/// </summary>
	private IEnumerator DisplayNewSkin(int aSkinIndex)
	{
		m_Info.ChangeActor(TActorHelper.GetActorById(ListActors[aSkinIndex]));
		
		SetState();
		
		while(m_ActorBundleLoader.IsLoading)
		{
			yield return 0;
		}
		
		yield return m_ActorBundleLoader.ChangeSkin(
			(ETypeItem)m_Info.m_Character.typeItem, 
			this.Actor, 
			ELevelType.GARAGE_CHARACTER_SELECTION
		);

		RData lDataInfo = ResourcesPaths.GetCharacterDataInfoRdata(
			(ETypeItem)m_Info.m_Character.typeItem, 
			this.Actor);

		yield return lDataInfo.Load();

		ActorDataInfo lActorInfo = (ActorDataInfo)lDataInfo.target;

		yield return lActorInfo.m_DataTexture.m_TextureCharacterSelectionBackground.Load();
		m_TrackUITexture.mainTexture = (Texture2D)lActorInfo.m_DataTexture.m_TextureCharacterSelectionBackground.target;
		lActorInfo.m_DataTexture.m_TextureCharacterSelectionBackground.Dispose();

		yield return lActorInfo.m_DataTexture.m_TextureCharacterSelection.Load();
		m_TextureField.mainTexture = (Texture2D)lActorInfo.m_DataTexture.m_TextureCharacterSelection.target;
		lActorInfo.m_DataTexture.m_TextureCharacterSelection.Dispose();

		lDataInfo.Dispose();
	}

	public void DebugScreenshot()
	{
		m_ActorBundleLoader.DebugScreenshot();
	}
	
	internal void DebugScreenshot(bool aIsActivated)
	{
		m_TrackUITexture.gameObject.SetActive(!aIsActivated);
	}
}
