/*
 * Fills a scroll list with selectable items for one category. DisplayScrollList gathers the
 * category's item contents and the currently equipped name from the player profile.
 * CreateContentDatas turns each item into an ItemSelectionDataContent, marking it selected when
 * its name matches and optionally prepending a "no selection" entry. Every entry's click goes
 * through CallBackSelection to OnItemSelected, tagged with the current category. SelectModel moves
 * the highlight among the built models, and RefreshDisplay rebuilds the list for the last
 * category.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

using BelmeZa;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.content;
using com.garrarel.dinotrux.common;
using com.garrarel.dinotrux.decor;
using com.garrarel.dinotrux.character;

public class ItemSelectionScrollList : UIScreen
{

	public RData				m_Model;
	public UIScrollList			m_Scroll;
	public UIAnchor				m_TopLeftAnchor;

	private List<DataModelScroll> 	m_DataModelScroll;
	/// <summary>
	/// Passed to InitScrollList as the display quantity together with start index 0.
	/// </summary>
	public	int					m_QuantityDisplay = 10;
	private ItemSelectionScrollListType	m_CurrentType;

	/// <summary>
	/// The empty default lets callbacks fire when no listener is attached.
	/// </summary>
	public Action<ItemSelectionScrollListType, string, ItemSelectionDataContent> 	OnItemSelected = (aType, aUniqueName, aModel) => {};

	public void RefreshDisplay()
	{	
		// Rebuilding recreates every model, so the selection is taken again from the player
		// profile rather than from earlier SelectModel calls.
		m_Scroll.Clear();
		DisplayScrollList (m_CurrentType);
	}
	
	/// <summary>
	/// Matches by reference and goes through the IsSelected setter, so only entries whose state
	/// actually changes notify their cells. Passing null deselects every entry. DisplayScrollList
	/// must have run first to fill m_DataModelScroll.
	/// </summary>
	public void SelectModel (ItemSelectionDataContent aModel)
	{
		foreach (DataModelScroll lDataModel in m_DataModelScroll)
		{
			((ItemSelectionDataContent)lDataModel.m_InfoModel).IsSelected = ((ItemSelectionDataContent)lDataModel.m_InfoModel) == aModel;
		}
	}
	
	public void DisplayScrollList(ItemSelectionScrollListType aType)
	{
		m_CurrentType = aType;
		List<ItemContentData>	lListContent = null;
		string					lCompareName = string.Empty;
		bool					lHaveUnselectedOption = false;
		
		switch (m_CurrentType)
		{
			// The tutorial shows a single configured decor whose glow follows the tutorial flag.
			// It is compared against the left decor slot and has no empty option.
			case ItemSelectionScrollListType.TUTORIAL:
				
				TItemSelectionContent lTutorialDecorContent = TTutorialConfigHelper.GetDecorSelectionContent();
				TCommonItem lCmmonItem = (TCommonItem)TemplateManager.Instance.TemplateCache.Get(lTutorialDecorContent.commonItemId);
				ItemContentData lContentSelection = TItemSelectionContentHelper.CreateContent(lTutorialDecorContent, lCmmonItem);
				lContentSelection.activeGlow = MonoSingleton<TutorialManager>.Instance.m_TutorialItemSelection;
				lListContent = new List<ItemContentData>{lContentSelection};
				
				lHaveUnselectedOption = false;
				lCompareName = MonoSingleton<PlayerProfile>.Instance.GetCurrentDecorLeft();
				break;
			// DINOTRUX keeps lHaveUnselectedOption false, so no "no selection" entry is added.
			case ItemSelectionScrollListType.DINOTRUX:
				
				lListContent = TItemSelectionContentHelper.GetListItemContentByType(ETypeItem.DINOTRUX);
				lCompareName = MonoSingleton<PlayerProfile>.Instance.GetCurrentDino();
				
				break;
			case ItemSelectionScrollListType.REPTOOLS:
				
				lListContent = TItemSelectionContentHelper.GetListItemContentByType(ETypeItem.REPTOOL);
				lHaveUnselectedOption = true;
				lCompareName = MonoSingleton<PlayerProfile>.Instance.GetCurrentReptool();
				
				break;
			case ItemSelectionScrollListType.DECORS_LEFT:

				lListContent = TItemSelectionContentHelper.GetListItemContentByType(ETypeItem.DECOR);
				lHaveUnselectedOption = true;
				lCompareName = MonoSingleton<PlayerProfile>.Instance.GetCurrentDecorLeft();
				
				break;

			case ItemSelectionScrollListType.DECORS_RIGHT:
				
				lListContent = TItemSelectionContentHelper.GetListItemContentByType(ETypeItem.DECOR);
				lHaveUnselectedOption = true;
				lCompareName = MonoSingleton<PlayerProfile>.Instance.GetCurrentDecorRight();
				
				break;
			default:break;
		}

		List<DataModelScroll> lDataModels = CreateContentDatas(lListContent, lCompareName, lHaveUnselectedOption);
		
		m_DataModelScroll = lDataModels;
		m_Scroll.InitScrollList(0, m_QuantityDisplay, lDataModels);
	}

	/// <summary>
	/// Every item whose name matches is selected, and the empty entry is selected only when none
	/// match. For example, [A, B, C] compared with "B" and the option on gives [empty, A, B
	/// selected, C]; compared with "" it gives [empty selected, A, B, C].
	/// </summary>
	private List<DataModelScroll> CreateContentDatas(List<ItemContentData> aListContent, string aCompareName, bool aHaveUnselectedOption)
	{
		List<DataModelScroll> lListContentData = new List<DataModelScroll>();

		bool lNameCompared = false;

		for (int i = 0; i < aListContent.Count; i++)
		{
			ItemContentData lContentData = aListContent[i];

			TCommonItem lCommonItem = TCommonItemHelper.GetItemById(lContentData.commonItemId);

			bool lSelected = false;
			if (lCommonItem.Name == aCompareName)
			{
				lSelected = true;
				lNameCompared = true;
			}
				

			lListContentData.Add( CreateContentData(lContentData, lCommonItem, lSelected));
		}

		if (aHaveUnselectedOption)
		{
			lListContentData.Insert(0, CreateEmptyContentData(! lNameCompared));
		}
		
		return lListContentData;
	}

	/// <summary>
	/// Marked unlocked so its click passes the cell's check, and left without icon data so the cell
	/// skips loading.
	/// </summary>
	private DataModelScroll CreateEmptyContentData(bool aIsSelected)
	{
		ItemSelectionDataContent lContentData = new ItemSelectionDataContent();
		
		lContentData.m_UniqueName = string.Empty;
		lContentData.m_IsNoSelectionOption = true;
		lContentData.m_IsSelected = aIsSelected;
		lContentData.m_CallbackClick = CallBackSelection;
		lContentData.m_IsUnlocked = true;

		return new DataModelScroll(m_Model, lContentData);
	}

	private DataModelScroll CreateContentData(ItemContentData aContent, TCommonItem aCommonItem, bool aIsSelected)
	{
		ItemSelectionDataContent lContentData = new ItemSelectionDataContent();
		
		lContentData.m_IconRData = CreateIconRData(aCommonItem);
		
		lContentData.m_UniqueName = aCommonItem.Name;

		// The item counts as coming soon until its available date has passed.
		lContentData.m_IsComingSoon = !MonoSingleton<TimeProfile>.Instance.IsDatePassed(aContent.availableDate);
		
		lContentData.m_CallbackClick = CallBackSelection;
		
		lContentData.m_IsSelected = aIsSelected;
		// Relies on m_CurrentType, which DisplayScrollList sets before building.
		lContentData.m_IsUnlocked = CheckUnlocked(lContentData.m_UniqueName, m_CurrentType);

		lContentData.m_TypeItem = (ETypeItem)aCommonItem.typeItem;

		lContentData.m_ActiveGlow = aContent.activeGlow;
		
		return new DataModelScroll(m_Model, lContentData);
	}

	/// <summary>
	/// Decor items use their decor texture data. Dinotrux and reptool items resolve the character's
	/// default unlock actor and use its data info. Any other type returns null.
	/// </summary>
	private RData CreateIconRData(TCommonItem aCommonItem)
	{
		ETypeItem lTypItem = (ETypeItem)aCommonItem.typeItem;

		switch (lTypItem)
		{
			case ETypeItem.DECOR:

				return ResourcesPaths.GetDecorTextureRdata((TDecor)aCommonItem);
				
			case ETypeItem.DINOTRUX:
			case ETypeItem.REPTOOL:
				
				TActor lTActor = TActorHelper.GetActorById(((TCharacter)aCommonItem).defaultUnlockActor);
				return ResourcesPaths.GetCharacterDataInfoRdata(lTypItem, lTActor);
		}

		return null;
	}

	/// <summary>
	/// Every decor category, including the tutorial, checks prop unlocks; an unknown category
	/// counts as locked.
	/// </summary>
	private bool CheckUnlocked(string aUniqueName, ItemSelectionScrollListType aType)
	{
		switch (aType)
		{
			case ItemSelectionScrollListType.DINOTRUX:
				
				return BelmeZa.MonoSingleton<Unlocks>.Instance.IsDinoUnlocked(aUniqueName);
			case ItemSelectionScrollListType.REPTOOLS:
				
				return BelmeZa.MonoSingleton<Unlocks>.Instance.IsReptoolUnlocked(aUniqueName);

			case ItemSelectionScrollListType.TUTORIAL:
			case ItemSelectionScrollListType.DECORS_LEFT:
			case ItemSelectionScrollListType.DECORS_RIGHT:
				
				return BelmeZa.MonoSingleton<Unlocks>.Instance.IsPropUnlocked(aUniqueName);
		}
			
		return false;
	}

	/// <summary>
	/// Adds the current category to the cell's callback arguments before forwarding.
	/// </summary>
	private void CallBackSelection(string aUniqueName, ItemSelectionDataContent aModel)
	{
		OnItemSelected(m_CurrentType, aUniqueName,aModel);
	}
}
