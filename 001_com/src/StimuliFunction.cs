/*
 * Lets behavior tree nodes look up a stimulus template by name and apply it to the current actor,
 * or through NeedSystem to every need system. An unknown name applies nothing and still returns
 * SUCCESS.
 */
using UnityEngine;

public class StimuliFunction : BehaviorFunctionBase 
{
	public StimuliFunction(BlackBoardProject aBlackBoard) : base(aBlackBoard) {}

	#region Function call by Behavior tree

	public EBehaviorStatus TriggerStimuli(string stimuliTemplateName)
	{
		com.garrarel.dinotrux.ai.TStimuli stimuli = TStimuliHelper.GetStimuliByName(stimuliTemplateName);
		if(stimuli != null)
		{
			CurrentActor.ApplyStimuli(stimuli);
		}
		return EBehaviorStatus.SUCCESS;
	}

	public EBehaviorStatus TriggerStimuliToAll(string stimuliTemplateName)
	{
		com.garrarel.dinotrux.ai.TStimuli stimuli = TStimuliHelper.GetStimuliByName(stimuliTemplateName);
		if(stimuli != null)
		{
			NeedSystem.ApplyStimulusToAllNeedSystem(stimuli);
		}

		return EBehaviorStatus.SUCCESS;
	}

	#endregion


}
