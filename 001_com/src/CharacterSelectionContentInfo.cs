/*
 * Holds one selectable character entry: its item data, the character, the actor (skin) shown, the
 * skin ids offered and a cached display state. SetCurrentState recomputes the state, and
 * ChangeActor calls it after swapping the actor. An availability date that has not yet passed
 * gives COMING_SOON before any lock check; otherwise the unlock check for the item type chooses
 * LOCKED or NORMAL.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.garrarel.dinotrux.character;
using com.garrarel.dinotrux.content;

public class CharacterSelectionContentInfo
{
	public ItemContentData m_ItemSelection;

	public TActor m_Actor = null;
	
	public CallbackDelegate OnCharacterClick = null;
	
	public TCharacter m_Character = null;
	
	public List<string> m_ListAvailableActors = null;
	
	public ContentCharacterState m_State;
	
	public void SetCurrentState()
	{
		m_State = CalculateState(m_Character, m_Actor, m_ItemSelection);
	}

	public void ChangeActor(TActor aActor)
	{
		m_Actor = aActor;
		SetCurrentState();
	}

	/// <summary>
	/// Item types other than DINOTRUX and REPTOOL are never locked by this check, so once their
	/// date has passed they come out NORMAL.
	/// </summary>
	private static ContentCharacterState CalculateState(TCharacter aCharacter, TActor aActor, ItemContentData aItemSelection)
	{
		DateTime lCurrentAvailableDate = FindDateAvailable(aActor, aItemSelection);
		if (!TimeProfile.Instance.IsDatePassed(lCurrentAvailableDate))
		{
			return ContentCharacterState.COMING_SOON;
		}
		
		bool lIsLocked = false;
		switch ((ETypeItem)aCharacter.typeItem)
		{
		case ETypeItem.DINOTRUX:
			lIsLocked = !Unlocks.Instance.IsDinoSkinUnlocked(aCharacter.Name, aActor.Name);
			break;
		case ETypeItem.REPTOOL:
			lIsLocked = !Unlocks.Instance.IsReptoolSkinUnlocked(aCharacter.Name, aActor.Name);
			break;
		default:
			break;
		}
		
		if (lIsLocked)
		{
			return ContentCharacterState.LOCKED;
		}
		return ContentCharacterState.NORMAL;
		
	}
	
	/// <summary>
	/// An entry in skinSpecialDate whose actor equals the actor's Id overrides the item's general
	/// availableDate, and the first match wins. A null list falls straight through to
	/// availableDate.
	/// </summary>
	private static DateTime FindDateAvailable(TActor aActor, ItemContentData aItemSelection)
	{
		if (aItemSelection.skinSpecialDate != null)
		for (int i = 0; i< aItemSelection.skinSpecialDate.Count; i++)
		{
			ActorSelectionContent lSkinInfo = aItemSelection.skinSpecialDate[i];
			if (lSkinInfo.actor == aActor.Id)
			{
				return lSkinInfo.availableDate;
			}
		}
		
		return aItemSelection.availableDate;
	}

	public delegate void CallbackDelegate(TCharacter aCharacter, TActor aActor, ContentCharacterState aState);
}
