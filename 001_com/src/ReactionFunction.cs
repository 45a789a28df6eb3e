/*
 * Behavior-tree functions that make the current actor react to newly appeared items and fill idle
 * time with occasional passing-time animations. Each detection tick snapshots the decor and
 * reptool items, compares the result with last tick's snapshot, and looks up a reaction animation
 * for the first new item. Both reactions and passing time set STATE and clear ANIM_END.
 */
using UnityEngine;
using System.Collections.Generic;
using com.garrarel.dinotrux.ai;
using com.garrarel.dinotrux.common;
using com.garrarel.dinotrux.ai.reaction;
using allalor.common.patterns;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.character;

public class ReactionFunction : BehaviorFunctionBase
{	
	public ReactionFunction(BlackBoardProject aBlackBoard) : base(aBlackBoard){}
	
	public class ItemInfo
	{
		public TCommonItem m_Template;		
		public Vector3 m_Position;
	}
	
	public EBehaviorStatus DetectAndReactToItemChange() 
	{		
		
		// The first tick only records a baseline, so items present at the start never trigger a
		// reaction.
		if (!m_BlackBoard.ContainsKey(EBlackboardInformation.ITEMS_IN_SCENE))
		{	
			m_BlackBoard.Add(EBlackboardInformation.ITEMS_IN_SCENE, GetItemsInScene());
		}
		else
		{
			List<ItemInfo> lItemsBefore = (List<ItemInfo>)m_BlackBoard.GetValue(EBlackboardInformation.ITEMS_IN_SCENE);
			List<ItemInfo> lItemsNow = GetItemsInScene();
			
			// The snapshot is replaced before comparing, so each appearance is reported on one
			// tick only.
			m_BlackBoard.Add(EBlackboardInformation.ITEMS_IN_SCENE, lItemsNow);
			
			List<ItemInfo> lItemsChanged = GetChange(lItemsBefore, lItemsNow);
			if (lItemsChanged.Count > 0)
			{
				// Only the first new item gets a reaction; any others that appear on the same tick
				// are skipped.
				ItemInfo lItemInfo = lItemsChanged[0];
				
				TBehavior lCurrentActorBehavior = CurrentActor.BehaviorTemplate;
				
				TReactionToItem lReactionTemplate = (TReactionToItem)Singleton<TemplateManager>.Instance.TemplateCache.Get(lCurrentActorBehavior.reactionToItem);
				if (lReactionTemplate != null)
				{
					ReactionToItem lReaction = lReactionTemplate.reactions.Find(x => x.item == lItemInfo.m_Template.Id);
					if (lReaction != null)
					{						
						TAnimationBool lAnimationTemplate = (TAnimationBool)Singleton<TemplateManager>.Instance.TemplateCache.Get(lReaction.reactionAnimation);
						if (lAnimationTemplate != null)
						{	
							m_BlackBoard.Add(EBlackboardInformation.STATE, lAnimationTemplate.valueName);
							// Clearing ANIM_END keeps WaitEndReaction running until the animation
							// end is signalled again.
							m_BlackBoard.RemoveKey(EBlackboardInformation.ANIM_END);
							
							return EBehaviorStatus.SUCCESS;
						}
					}					
				}
				
			}
		}
		
		return EBehaviorStatus.FAILURE;
		
	}
	
	public EBehaviorStatus WaitEndReaction()
	{
		if (m_BlackBoard.ContainsKey(EBlackboardInformation.ANIM_END))
		{
			return EBehaviorStatus.SUCCESS;
		}
		
		return EBehaviorStatus.RUNNING;		
	
	}
	
	/// <summary>
	/// Returns the current items whose template is absent from the previous snapshot and ignores
	/// removals: before [A, B] and now [A, C] gives [C].
	/// </summary>
	private List<ItemInfo> GetChange(List<ItemInfo> aPrevious, List<ItemInfo> aNow)
	{
		List<ItemInfo> lChange = new List<ItemInfo>();
		
		foreach (ItemInfo lItem in aNow)
		{
			if (aPrevious.Find(x => x.m_Template == lItem.m_Template) == null)
			{
				lChange.Add(lItem);
			}
		}
		
		return lChange;
	}
	
	private List<ItemInfo> GetItemsInScene()
	{
		List<ItemInfo> lItems = new List<ItemInfo>();
		
		foreach (GameObject lObject in DecorsManager.Instance.ListDecors)
		{
			if (lObject == null)
			{
				continue;
			}
			
			DecorBundleLoaderBase lLoader = lObject.GetComponent<DecorBundleLoaderBase>();
			if (lLoader != null)
			{
				ItemInfo lItemInfo = new ItemInfo();
				lItemInfo.m_Template = lLoader.DecorTemplate;
				lItemInfo.m_Position = lLoader.transform.position;
				
				lItems.Add(lItemInfo);
			}
		}
		
		Actor lReptool = ActorManager.Instance.GetActorOfType(ETypeItem.REPTOOL);
		if (lReptool != null)
		{	
			TCharacter lCharacter = TCommonItemHelper.GetCharacterByName(lReptool.CharacterUniqueName);
			if (lCharacter != null)
			{
				ItemInfo lItemInfo = new ItemInfo();
				lItemInfo.m_Template = lCharacter;
				lItemInfo.m_Position = lReptool.transform.position;
				
				lItems.Add(lItemInfo);
			}
		}
		
		
		return lItems;
	}
	
	public EBehaviorStatus Idle()
	{		
		// A finished passing-time animation drops back to idle first.
		if (m_BlackBoard.ContainsKey (EBlackboardInformation.STATE) && (string)m_BlackBoard.GetValue (EBlackboardInformation.STATE) == CurrentActor.BTAnimController.PassingTimeBool && m_BlackBoard.ContainsKey(EBlackboardInformation.ANIM_END))
		{
			m_BlackBoard.Add (EBlackboardInformation.STATE, CurrentActor.BTAnimController.m_IdleBool);
		}
		
		// When passing time isn't allowed, the call succeeds without starting the timer.
		if (!CurrentActor.BTAnimController.CanPassTime())
		{
			return EBehaviorStatus.SUCCESS;
		}
		
		if (!m_BlackBoard.ContainsKey(EBlackboardInformation.IDLE_START_TIME))
		{				
			m_BlackBoard.Add(EBlackboardInformation.IDLE_START_TIME, Time.realtimeSinceStartup);
		}
		
		float lStartTime = (float)m_BlackBoard.GetValue(EBlackboardInformation.IDLE_START_TIME);
		float lWaitTime = CurrentActor.BTAnimController.IdleWaitTime; 
		
		// After the wait the timer key is removed so a new wait begins, and a random roll at or
		// below the probability starts passing time: with a probability of 0.3, a roll of 0.25
		// plays it and a roll of 0.4 stays idle.
		if ((Time.realtimeSinceStartup - lStartTime) >= lWaitTime)
		{
			m_BlackBoard.RemoveKey(EBlackboardInformation.IDLE_START_TIME);
			
			float lRandomProbility = Random.Range(0.0f, 1.0f);	
			float lProbability = CurrentActor.BTAnimController.PassingTimeProbability;
			if (lRandomProbility <= lProbability)
			{
				m_BlackBoard.Add(EBlackboardInformation.STATE, CurrentActor.BTAnimController.PassingTimeBool);
				m_BlackBoard.RemoveKey (EBlackboardInformation.ANIM_END);
			}
		}
		
		return EBehaviorStatus.SUCCESS;
	}
}
