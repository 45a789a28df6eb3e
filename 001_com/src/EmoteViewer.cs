/*
 * Shows one emote at a time through the scene's EmoteDisplay, anchored on this character, and
 * hides it on request, on expiry or on destroy. The public ShowEmote wraps an emote and duration
 * into an EmoteTimeInfo, which the private overload stamps with a real-time start and keeps as the
 * current emote; Update then compares the elapsed real time against the duration. Init must run
 * first or Update does nothing.
 */
using UnityEngine;
using com.garrarel.dinotrux.emote;

// Shows current emote in character anchor
public class EmoteViewer : MonoBehaviour {

	public Transform m_EmoteAnchor;
	public Transform m_EmoteAnchorOffset;

	private string m_CharacterUniqueName;
	private Animator m_Animator;
	private EmoteUI m_Emote;

	private EmoteTimeInfo m_CurrentEmote;

	private bool m_IsInit;

	public void Init(string aCharacterUniqueName, Animator aAnimator) {
		m_CharacterUniqueName = aCharacterUniqueName;
		m_Animator = aAnimator;

		m_IsInit = true;
	}

	// Update is called once per frame
	private void Update() {
		if (!m_IsInit) {
			return;
		}

		// check if the current timed emote time has passed
		if (m_CurrentEmote != null && m_CurrentEmote.m_IsTimed) {
			// Uses unscaled real time, so time scale does not stretch the display; e.g. started at
			// 10.0 with 3 s to show, it hides once the clock reaches 13.0.
			if (Time.realtimeSinceStartup - m_CurrentEmote.m_StartShowTime >= m_CurrentEmote.m_TimeToShow) {
				HideEmote();
			}
		}
	}

	private void ShowEmote(EmoteTimeInfo aEmoteTimeInfo, GameObject aTarget) {

		EmoteDisplay lEmoteDisplay = (EmoteDisplay) FindObjectOfType(typeof(EmoteDisplay));
		if (lEmoteDisplay == null) {
			return;
		}

		// A null emote clears the display but leaves the current emote as it was.
		if (aEmoteTimeInfo.m_Emote == null) {
			lEmoteDisplay.Hide();
			return;
		}

		m_CurrentEmote = aEmoteTimeInfo;
		aEmoteTimeInfo.m_StartShowTime = Time.realtimeSinceStartup;

		lEmoteDisplay.SetEmote(aEmoteTimeInfo.m_Emote.spriteName);
		lEmoteDisplay.Show(aTarget);
	}

	public void ShowEmote(TEmote aEmote, float aTimeSeconds = 0) {
		EmoteTimeInfo lEmote = new EmoteTimeInfo();
		lEmote.m_Emote = aEmote;
		// A duration of zero means the emote stays until it is hidden explicitly.
		lEmote.m_IsTimed = (aTimeSeconds != 0.0f);
		lEmote.m_TimeToShow = aTimeSeconds;

		ShowEmote(lEmote, m_EmoteAnchor.gameObject);
	}

	public void HideEmote(TEmote aEmote) {
		// Hides only when the shown emote has the same Id, so asking to hide a different emote
		// leaves the current one on screen.
		if (m_CurrentEmote != null && m_CurrentEmote.m_Emote.Id == aEmote.Id) {
			HideEmote();
		}
	}

	public void HideEmote() {
		EmoteDisplay lEmoteDisplay = (EmoteDisplay) FindObjectOfType(typeof(EmoteDisplay));
		if(lEmoteDisplay != null) {
			lEmoteDisplay.Hide();
		}
		m_CurrentEmote = null;
	}

	private void OnDestroy() {
		EmoteDisplay lEmoteDisplay = (EmoteDisplay) FindObjectOfType(typeof(EmoteDisplay));
		if(lEmoteDisplay != null) {
			lEmoteDisplay.Hide();
		}

		if (EmoteScreen.m_EmoteScreen != null && m_Emote != null) {
			EmoteScreen.m_EmoteScreen.RemoveEmote(m_Emote);
			m_Emote = null;
		}
	}

	private class EmoteTimeInfo {
		public TEmote m_Emote;			// emote
		public bool m_IsTimed;			// is this a timed emote
		public float m_TimeToShow;		// the time in seconds that this emote will show
		public float m_StartShowTime;	// start time in real world seconds
	}
}
