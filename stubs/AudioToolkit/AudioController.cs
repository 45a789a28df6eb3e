// Stand-in for ClockStone's AudioController: no sound; it knows the audio IDs of the loaded banks and what is playing.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A sound bank is an object with this component: when it wakes up, the items of its categories
/// become valid audio IDs, until it is destroyed. Play makes an AudioObject (with an AudioSource) that
/// counts as playing until it is stopped or its clip's length has passed (for ever when it loops).
/// A category's volume set here holds for the sounds played afterwards, whenever its bank is loaded.
/// </summary>
public class AudioController : MonoBehaviour
{
	public AudioCategory[] AudioCategories = new AudioCategory[0];

	private static readonly Dictionary<string, KeyValuePair<AudioItem, AudioCategory>> s_Items = new Dictionary<string, KeyValuePair<AudioItem, AudioCategory>>();
	private static readonly List<AudioObject> s_Playing = new List<AudioObject>();
	private static readonly Dictionary<string, float> s_CategoryVolumes = new Dictionary<string, float>();

	private void Awake()
	{
		foreach (AudioCategory category in AudioCategories)
			foreach (AudioItem item in category.AudioItems)
				s_Items[item.Name] = new KeyValuePair<AudioItem, AudioCategory>(item, category);
	}

	private void OnDestroy()
	{
		foreach (AudioCategory category in AudioCategories)
			foreach (AudioItem item in category.AudioItems)
			{
				KeyValuePair<AudioItem, AudioCategory> entry;
				if (s_Items.TryGetValue(item.Name, out entry) && entry.Key == item) s_Items.Remove(item.Name);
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

	/// <summary>Plays the item (null when the ID is unknown).</summary>
	public static AudioObject Play(string audioID, float volume = 1f, float delay = 0f, float startTime = 0f)
	{
		KeyValuePair<AudioItem, AudioCategory> entry;
		if (audioID == null || !s_Items.TryGetValue(audioID, out entry))
		{
			Debug.LogWarning("AudioController: unknown audio ID " + audioID);
			return null;
		}
		GameObject go = new GameObject("AudioObject " + audioID);
		DontDestroyOnLoad(go);
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = entry.Key.Clip;
		source.loop = entry.Key.Loop;
		float categoryVolume;
		if (entry.Value.Name == null || !s_CategoryVolumes.TryGetValue(entry.Value.Name, out categoryVolume)) categoryVolume = entry.Value.Volume;
		source.volume = volume * categoryVolume;
		AudioObject audioObject = go.AddComponent<AudioObject>();
		float length = entry.Key.Clip != null ? entry.Key.Clip.length - startTime : 0f;
		audioObject.Begin(audioID, source, Time.time + delay + length);
		s_Playing.Add(audioObject);
		return audioObject;
	}

	public static void Stop(string audioID)
	{
		foreach (AudioObject playing in s_Playing.ToArray())
			if (playing != null && playing.audioID == audioID) playing.Stop();
		s_Playing.RemoveAll(o => o == null || o.audioID == audioID);
	}

	public static void SetCategoryVolume(string name, float volume)
	{
		s_CategoryVolumes[name] = volume;
	}
}
