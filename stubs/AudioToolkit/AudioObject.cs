// Stand-in for ClockStone's AudioObject: the object of one played audio ID, with its AudioSource; it makes no sound.
using UnityEngine;

public class AudioObject : MonoBehaviour
{
	private AudioSource m_Source;
	private float m_EndTime;
	private bool m_Stopped;

	public string audioID { get; private set; }

	internal void Begin(string id, AudioSource source, float endTime)
	{
		audioID = id;
		m_Source = source;
		m_EndTime = endTime;
		source.Play();
	}

	/// <summary>Until stopped, or its clip's length has passed; for ever when its source loops.</summary>
	internal bool IsPlaying()
	{
		if (m_Stopped || this == null) return false;
		return (m_Source != null && m_Source.loop) || Time.time < m_EndTime;
	}

	internal void Stop()
	{
		if (m_Stopped) return;
		m_Stopped = true;
		if (m_Source != null) m_Source.Stop();
		Destroy(gameObject);
	}

	private void Update()
	{
		if (!IsPlaying()) Stop();
	}
}
