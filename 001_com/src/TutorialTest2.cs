/*
 * Can start only when the garage interior interaction screen and its Tyrux interaction anchor are
 * both registered.
 */
using BelmeZa;
using UnityEngine;

public class TutorialTest2 : Tutorial 
{
	public override bool CanStart()
	{
		bool lCanStart;
		bool lGarage = TutorialManager.Instance.GetScreen(ETutorialScreenId.GARAGE_INTERIOR_INTERACTION) != null;
		bool lAnchor = TutorialManager.Instance.GetAnchor(ETutorialAnchorId.GARAGE_INTERIOR_TYRUX_INTERACTION_ANCHOR) != null;
		lCanStart = lGarage && lAnchor;
		return lCanStart;
	}
}
