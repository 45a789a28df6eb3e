/*
 * Each frame, copies a character's wash need into the actor loader's dirt percentage. The need
 * comes either from a given NeedSystem or, by unique name, from CharacterStateManager, and each
 * Init overload picks one source by clearing the other.
 */
using UnityEngine;
using BelmeZa;
using com.garrarel.dinotrux.ai;
using com.garrarel.dinotrux.character;

public class DirtinessHandler : MonoBehaviour 
{ 
	private NeedSystem m_NeedSystem = null; 
	private string m_CharUniqueName = null; 

	private ActorBundleLoader m_ActorLoader = null; 


	public void Init(NeedSystem aNeedSys, ActorBundleLoader aLoader)
	{
		m_NeedSystem = aNeedSys; 
		m_ActorLoader = aLoader; 
		m_CharUniqueName = null; 
	}

	public void Init(string aCharUniqueName, ActorBundleLoader aLoader)
	{
		m_CharUniqueName = aCharUniqueName; 
		m_ActorLoader = aLoader; 
		m_NeedSystem = null; 
	}

	protected void Update () { 
		if(m_ActorLoader == null)
			return; 
		TNeeds lWashNeed = null; 

		if (m_NeedSystem == null)
		{
			if (!CharacterStateManager.IsInstantiated)
				return; 
			lWashNeed = CharacterStateManager.Instance.GetCharacterNeed( m_CharUniqueName, ENeedType.WASH ); 
		}
		else 
			lWashNeed = m_NeedSystem.NeedsList.Find(x => x.need == (int)ENeedType.WASH); 

		if (lWashNeed != null)
		{
			// A float division clamped to 0..1: currentValue 30 of maxValue 120 gives 0.25.
			float lPercent = Mathf.Clamp01((float)lWashNeed.currentValue / (float)lWashNeed.maxValue); 
			m_ActorLoader.SetDirtPercent(lPercent); 
		}
	}
}
