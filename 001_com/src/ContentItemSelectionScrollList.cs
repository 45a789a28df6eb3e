/*
 * Shows one pooled entry of the item selection list. When the cell comes out of the pool, OnUnPool
 * binds it to an ItemSelectionDataContent and subscribes to that model's selection toggle. It then
 * either shows the remove icon at once or loads the item's icon in a coroutine. After loading,
 * LoadingCompleted applies the texture and the locked or coming-soon overlays. OnPool unsubscribes
 * and hides the overlays so the cell can be reused for another model.
 */
using System.Collections;
using UnityEngine;
using BelmeZa;

public class ContentItemSelectionScrollList : ScrollableRenderer
{
	public GameObject			m_IconNotAvailableGO;
	public UITexture			m_Icon;
	public GameObject 			m_IconLoading;
	public GameObject			m_IconRemove;
	public GameObject 			m_FrameSelected;
	public GameObject 			m_IconLocked;
	public GameObject			m_Glow;
	private Texture2D			m_TextureDisplay;
	private ItemSelectionDataContent	m_Content;


	/// <summary>
	/// The subscription made here is undone in OnPool; without that, a reused cell would keep
	/// reacting to the previous model's toggles.
	/// </summary>
	public override void OnUnPool(object a_DataModel)
	{
		base.OnUnPool(a_DataModel);
		
		m_Content = (ItemSelectionDataContent)a_DataModel;

		m_Content.OnIsSelectedToggle += OnIsSelectedToggle;

		// The "no selection" entry has no icon data to load, so it finishes straight away with a
		// null texture.
		if (m_Content.m_IsNoSelectionOption)
		{
			m_IconRemove.SetActive(true);
			LoadingCompleted();
		}
		else
			StartAsynchLoading();

		m_FrameSelected.SetActive(m_Content.m_IsSelected);
	}

	private void OnIsSelectedToggle()
	{
		m_FrameSelected.SetActive(m_Content.IsSelected);
	}

	public override void OnPool()
	{
		base.OnPool();		
		
		m_Content.OnIsSelectedToggle -= OnIsSelectedToggle;
		
		m_Icon.mainTexture = null;
		
		m_IconNotAvailableGO.SetActive(false);
		m_IconLoading.SetActive(false);
		m_IconRemove.SetActive(false);
		m_FrameSelected.SetActive(false);
		m_IconLocked.SetActive(false);
		m_TextureDisplay = null;

		if (m_Glow != null)
		{
			m_Glow.SetActive(false);
			StopCoroutine(CheckGlow());
		}
	}

	private void StartAsynchLoading()
	{
		if (m_IconLoading != null)
			m_IconLoading.SetActive(true);
		
		StartCoroutine(LoadIcon());
	}

	private IEnumerator LoadIcon()
	{
		// The item's data asset is loaded first, because its target holds the reference to the
		// texture actually shown.
		yield return m_Content.m_IconRData.Load();
		
		RData lIconrData = null;
		
		// DINOTRUX and REPTOOL targets are read as ActorDataInfo and DECOR targets as
		// DecorDataInfoBase; any other type leaves lIconrData null, so no texture is shown.
		switch (m_Content.m_TypeItem)
		{
			case ETypeItem.DINOTRUX:
			case ETypeItem.REPTOOL:
				
				ActorDataInfo lDataActorInfo = (ActorDataInfo)m_Content.m_IconRData.target;
				lIconrData = lDataActorInfo.m_DataTexture.m_TextureCharacterSelectionPlayArea;
				
				break;
			case ETypeItem.DECOR:
				
				DecorDataInfoBase lDataDecorInfo = (DecorDataInfoBase)m_Content.m_IconRData.target;
				lIconrData = lDataDecorInfo.m_TextureSelection;
				
				break;
		}
		
		if (! RData.IsNullOrEmpty( lIconrData))
		{
			yield return lIconrData.Load();
			
			m_TextureDisplay = (Texture2D)lIconrData.target;
			
			lIconrData.Dispose();
		}
		
		// The data asset is disposed once the texture reference has been read from it.
		m_Content.m_IconRData.Dispose();

		if (m_Glow != null)
		{
			// The glow follows the model flag, and CheckGlow polls every frame to hide it once the
			// tutorial item-selection flag is cleared.
			m_Glow.SetActive(m_Content.m_ActiveGlow);

			if (m_Content.m_ActiveGlow)
			{
				StartCoroutine(CheckGlow());
			}
		}

		LoadingCompleted();
	}

	IEnumerator CheckGlow()
	{
		while(true)
		{
			if (m_Glow != null && !MonoSingleton<TutorialManager>.Instance.m_TutorialItemSelection)
			{
				m_Glow.SetActive(false);
				StopCoroutine(CheckGlow());
			}

			yield return null;
		}
	}

	/// <summary>
	/// A coming-soon item shows the not-available overlay and never the locked one, so the locked
	/// overlay appears only for available items.
	/// </summary>
	private void LoadingCompleted()
	{
		m_Icon.mainTexture = m_TextureDisplay;
		m_IconLoading.SetActive(false);

		m_IconNotAvailableGO.SetActive(m_Content.m_IsComingSoon);

		if (! m_Content.m_IsComingSoon)
			m_IconLocked.SetActive(! m_Content.m_IsUnlocked);
	}
	
	/// <summary>
	/// Clicks pass only for unlocked, available items that have a callback; clearing m_ActiveGlow
	/// on the model keeps a later rebuild of this cell from glowing again.
	/// </summary>
	public void OnItemSelected()
	{
		if (m_Content.m_IsUnlocked && ! m_Content.m_IsComingSoon&& m_Content.m_CallbackClick != null)
		{
			m_Content.m_ActiveGlow = false;

			if (m_Glow != null)
			{
				m_Glow.SetActive(false);
			}

			m_Content.m_CallbackClick(m_Content.m_UniqueName, m_Content);
		}

	}
	
}
