/*
 * Base popup: InitInfos shows a string argument in m_TextLabel, and OnClickClose hides the popup
 * through the screen manager.
 */
using BelmeZa;
using UnityEngine;

public class PopupScreen : UIScreen
{
	public UILabel m_TextLabel;

	public override void InitInfos(object a_Text)
	{
		this.m_TextLabel.text = (string)a_Text;

		base.InitInfos(a_Text);
	}

	protected void OnClickClose()
	{
		ScreenManager.Instance.HideScreen(this);
	}
}
