// Stand-in for ClockStone's AudioController: no sound; it knows the audio IDs of the loaded banks and what is playing.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A sound bank is an object with this component: once it is awake, the items of its categories are
/// valid audio IDs, until it is destroyed. Play makes an AudioObject (with an AudioSource at the volume asked) that counts
/// as playing until it is stopped or the item's Length has passed (for ever when it loops).
/// </summary>
public class AudioController : MonoBehaviour
{
	public AudioCategory[] AudioCategories = new AudioCategory[0];

	private static readonly Dictionary<string, AudioItem> s_Items = new Dictionary<string, AudioItem>();
	private static readonly List<AudioObject> s_Playing = new List<AudioObject>();

	private void Awake()
	{
		foreach (AudioCategory category in AudioCategories)
			foreach (AudioItem item in category.AudioItems)
				s_Items[item.Name] = item;
	}

	private void OnDestroy()
	{
		foreach (AudioCategory category in AudioCategories)
			foreach (AudioItem item in category.AudioItems)
			{
				AudioItem registered;
				if (s_Items.TryGetValue(item.Name, out registered) && registered == item) s_Items.Remove(item.Name);
			}
	}

	public static bool IsValidAudioID(string audioID)
	{
		return audioID != null && s_Items.ContainsKey(audioID);
	}

	public static bool IsPlaying(string audioID)
	{
		s_Playing.RemoveAll(o => o == null || !o.IsPlaying());
		return s_Playing.Exists(o => o.audioID == audioID);
	}

	/// <summary>Plays the item, silently (null when the ID is unknown).</summary>
	public static AudioObject Play(string audioID, float volume = 1f, float delay = 0f, float startTime = 0f)
	{
		AudioItem item;
		if (audioID == null || !s_Items.TryGetValue(audioID, out item))
		{
			Debug.LogWarning("AudioController: unknown audio ID " + audioID);
			return null;
		}
		GameObject go = new GameObject("AudioObject " + audioID);
		DontDestroyOnLoad(go);
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = item.Clip;
		source.loop = item.Loop;
		source.volume = volume;
		AudioObject audioObject = go.AddComponent<AudioObject>();
		audioObject.Begin(audioID, source, Time.time + delay + item.Length - startTime);
		s_Playing.Add(audioObject);
		return audioObject;
	}

	public static void Stop(string audioID)
	{
		foreach (AudioObject playing in s_Playing.ToArray())
			if (playing != null && playing.audioID == audioID) playing.Stop();
		s_Playing.RemoveAll(o => o == null || o.audioID == audioID);
	}
}
