/*
 * Marker component that adds itself to the tutorial manager's anchors on Start and removes itself
 * when destroyed, carrying an id and a bubble anchor object.
 */
using UnityEngine;
using BelmeZa;

public class TutorialAnchor : MonoBehaviour
{
	public ETutorialAnchorId m_Id;
	public GameObject m_BubbleAnchor;

	void Start()
	{
		TutorialManager.Instance.RegisterAnchor(this);
	}
	
	void OnDestroy()
	{
		// The singleton is checked first so removal happens only while a manager instance exists.
		if(MonoSingleton<TutorialManager>.IsInstantiated)
			TutorialManager.Instance.UnregisterAnchor(this);
	}
}
