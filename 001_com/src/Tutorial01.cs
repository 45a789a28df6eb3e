/*
 * Tutorial step that can start only once the tutorial manager returns a main screen.
 */
using UnityEngine;

public class Tutorial01 : Tutorial 
{
	public Tutorial01()
		: base()
	{
	}
	
	public override bool CanStart()
	{	
		return TutorialManager.Instance.GetScreen(ETutorialScreenId.MAIN_SCREEN) != null;
	}
}
