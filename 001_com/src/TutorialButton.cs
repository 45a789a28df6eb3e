/*
 * Tagged button that adds itself to the tutorial manager on Start and removes itself on destroy,
 * exposing its UIButton, UISprite and glow object.
 */
using UnityEngine;
using BelmeZa;

public class TutorialButton : MonoBehaviour
{
	public ETutorialButtonId m_Id;
	public GameObject m_Glow;
	
	public UIButton Button
	{
		get { return GetComponent<UIButton>(); }
	}
	
	public UISprite Sprite
	{
		get { return GetComponent<UISprite>(); }
	}

	public GameObject Glow
	{
		get { return m_Glow; }
	}

	public bool isEnabled
	{
		set
		{
			// Every UIButton on the object is set, so none stays clickable.
			UIButton[] l_Buttons = GetComponents<UIButton>();
			for(int l_iIdx = 0; l_iIdx < l_Buttons.Length; ++l_iIdx)
			{
				l_Buttons[l_iIdx].isEnabled = value;
			}
		}
	}
	
	void Start()
	{
		TutorialManager.Instance.RegisterButton(this);
	}
	
	void OnDestroy()
	{
		if(MonoSingleton<TutorialManager>.IsInstantiated)
			TutorialManager.Instance.UnregisterButton(this);
	}
}
