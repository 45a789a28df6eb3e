/*
 * Tutorial step that waits two seconds, passes a garage anchor to SetRevvitAnchor, then shows and
 * voices an introduction before hiding the message and reporting done. StopStep cancels the
 * coroutine, hides the message, removes Revvit and clears the anchor.
 */
using System.Collections;
using BelmeZa;
using UnityEngine;

public class TutorialTest2Step1 : TutorialStep
{
	private GameObject m_RevvitAnchor;
    
    public override bool CanStart()
	{
	    // Reports ready unconditionally, yet StartStep dereferences the garage anchor directly, so
	    // it must be registered.
	    return true;
	}
	
    public override void StartStep()
	{
		base.StartStep();
		m_RevvitAnchor = TutorialManager.Instance.GetAnchor(ETutorialAnchorId.GARAGE_INTERIOR_TYRUX_INTERACTION_ANCHOR).gameObject;
		
		StartCoroutine(DoStep());
	}

    private IEnumerator DoStep()
    {
        yield return new WaitForSeconds(2);
        TutorialManager.Instance.SetRevvitAnchor(m_RevvitAnchor);
        TutorialManager.Instance.ShowMessageLeft("TUTORIAL PLACEHOLDER\nThis is my friend, Tyrux!");
        yield return TutorialManager.Instance.RevvitSay(EVoiceOver.DStructs103_MODIFIED.ToString());
        TutorialManager.Instance.HideMessage();
		
		StepDone();
    }

    public override void StopStep()
	{
		base.StopStep();
		StopAllCoroutines();
		TutorialManager.Instance.HideMessage();
		TutorialManager.Instance.RemoveRevvit();
		TutorialManager.Instance.SetRevvitAnchor(null);
	}
	
	protected override void UpdateStep()
	{
		
	}
}
