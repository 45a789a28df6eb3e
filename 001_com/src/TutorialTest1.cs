/*
 * Can start only when the main screen and the main menu option button are both registered with the
 * manager.
 */
using BelmeZa;
using UnityEngine;

public class TutorialTest1 : Tutorial
{
	public override bool CanStart()
	{
		bool lCanStart;
		bool lMainMenu = TutorialManager.Instance.GetScreen(ETutorialScreenId.MAIN_SCREEN) != null;
		bool lButton = TutorialManager.Instance.GetButton(ETutorialButtonId.MAIN_MENU_OPTION) != null;
		lCanStart = lMainMenu && lButton;
		return lCanStart;
	}
}
