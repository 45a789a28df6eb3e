using UnityEngine;

/// <summary>
/// NGUI button of a tab bar: the tab shown is the disabled one, so it cannot be clicked again, and it shows
/// m_SelectedView (the look of the tab shown) while disabled.
/// </summary>
public class UIButtonTab : UIButton
{
	public GameObject m_SelectedView;

	public override bool isEnabled
	{
		get { return base.isEnabled; }
		set
		{
			base.isEnabled = value;
			if (m_SelectedView != null)
				m_SelectedView.SetActive(!value);
		}
	}
}
