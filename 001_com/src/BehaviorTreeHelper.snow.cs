/*
 * Fetches stimulus templates from the shared template cache, by id or by exact name, and returns
 * the stimulus entries of a template for callers to apply.
 */
using UnityEngine;
using System.Collections.Generic;
using com.garrarel.dinotrux.common;
using com.garrarel.snowstorm.template;

public static class TStimuliHelper {

	#region Methods

	public static com.garrarel.dinotrux.ai.TStimuli GetStimuliById(string aStimuliId){
		return TemplateManager.Instance.TemplateCache.Get<com.garrarel.dinotrux.ai.TStimuli>(aStimuliId);		
	}

	public static com.garrarel.dinotrux.ai.TStimuli GetStimuliByName(string aStimuliName) {

		List<com.garrarel.dinotrux.ai.TStimuli> stimulis = TemplateManager.Instance.TemplateCache.GetByType<com.garrarel.dinotrux.ai.TStimuli>();

		if(stimulis != null) {
			// The first exact Name match wins, and no match gives null.
			return stimulis.Find(x => x.Name == aStimuliName);
		}

		return null;
	}

	public static List<com.garrarel.dinotrux.ai.Stimulus> GetStimulusToApply(com.garrarel.dinotrux.ai.TStimuli aStimuli) {

		List<com.garrarel.dinotrux.ai.Stimulus> retVal = new List<com.garrarel.dinotrux.ai.Stimulus>();

		if(aStimuli == null) {
			return retVal;
		}

		// Returns the template's own list, not a copy, so edits to it change the cached template;
		// a null template instead gets a fresh empty list.
		return aStimuli.stimulus;
	}

	#endregion

}
