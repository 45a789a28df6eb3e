using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Sound front end over the audio toolkit. A sound bank is a prefab with an AudioController: loading it puts an
	/// instance under the manager, which registers its audio IDs, each in the category of its bank. A sound plays at
	/// its volume times its category's volume (a category's new volume reaches the sounds playing); one music plays at
	/// a time. It is kept across levels.
	/// </summary>
	public class AudioManager : MonoSingleton<AudioManager>
	{
		private readonly Dictionary<RData, GameObject> m_Banks = new Dictionary<RData, GameObject>();
		private readonly Dictionary<string, string> m_ItemCategories = new Dictionary<string, string>();
		private readonly Dictionary<string, float> m_CategoryVolumes = new Dictionary<string, float>();
		private readonly List<KeyValuePair<AudioObject, float>> m_Playing = new List<KeyValuePair<AudioObject, float>>();
		private AudioObject m_Music;

		protected override void Init()
		{
			DontDestroyOnLoad(gameObject);
		}

		public Coroutine LoadSoundBanks(List<SoundBankInfo> aBanks)
		{
			return StartCoroutine(LoadBanks(aBanks));
		}

		private IEnumerator LoadBanks(List<SoundBankInfo> aBanks)
		{
			foreach (SoundBankInfo info in aBanks)
			{
				if (m_Banks.ContainsKey(info.m_RData))
					continue;
				yield return info.m_RData.Load();
				GameObject prefab = info.m_RData.target as GameObject;
				if (prefab == null)
				{
					UnityEngine.Debug.LogError("AudioManager: no sound bank at " + info.m_RData.path + "/" + info.m_RData.name);
					continue;
				}
				GameObject bank = (GameObject)Instantiate(prefab);
				bank.transform.SetParent(transform, false);
				m_Banks[info.m_RData] = bank;
				foreach (AudioController controller in bank.GetComponentsInChildren<AudioController>())
					foreach (AudioCategory category in controller.AudioCategories)
						foreach (AudioItem item in category.AudioItems)
							m_ItemCategories[item.Name] = info.m_Category;
			}
		}

		/// <summary>
		/// Takes a loaded bank away; its audio IDs go with it.
		/// </summary>
		internal void UnloadSoundBank(RData aBank)
		{
			GameObject bank;
			if (m_Banks.TryGetValue(aBank, out bank))
			{
				m_Banks.Remove(aBank);
				Destroy(bank);
			}
		}

		/// <summary>
		/// Plays the audio ID; null when no loaded bank has it.
		/// </summary>
		public AudioObject PlaySound(string aAudioID, float aVolume = 1f, float aDelay = 0f, float aStartTime = 0f)
		{
			AudioObject played = AudioController.Play(aAudioID, aVolume * CategoryVolume(aAudioID), aDelay, aStartTime);
			m_Playing.RemoveAll(p => p.Key == null);
			if (played != null)
				m_Playing.Add(new KeyValuePair<AudioObject, float>(played, aVolume));
			return played;
		}

		private float CategoryVolume(string aAudioID)
		{
			string category;
			float categoryVolume;
			return m_ItemCategories.TryGetValue(aAudioID ?? string.Empty, out category) && m_CategoryVolumes.TryGetValue(category, out categoryVolume) ? categoryVolume : 1f;
		}

		public void StopSound(string aAudioID)
		{
			AudioController.Stop(aAudioID);
		}

		/// <summary>
		/// Plays the music, in place of the one playing.
		/// </summary>
		public void PlayMusic(string aAudioID, float aVolume = 1f, float aDelay = 0f, float aStartTime = 0f)
		{
			StopMusic();
			m_Music = PlaySound(aAudioID, aVolume, aDelay, aStartTime);
		}

		/// <summary>
		/// Stops the music playing, at once or after the fade-out time.
		/// </summary>
		public void StopMusic(float aFadeOut = 0f)
		{
			if (m_Music != null)
				StartCoroutine(StopAfter(m_Music, aFadeOut));
			m_Music = null;
		}

		private IEnumerator StopAfter(AudioObject aMusic, float aDelay)
		{
			if (aDelay > 0f)
				yield return new WaitForSeconds(aDelay);
			if (aMusic != null)
				Destroy(aMusic.gameObject);
		}

		public void SetCategoryVolume(string aCategory, float aVolume)
		{
			m_CategoryVolumes[aCategory] = aVolume;
			m_Playing.RemoveAll(p => p.Key == null);
			foreach (KeyValuePair<AudioObject, float> played in m_Playing)
			{
				string category;
				if (m_ItemCategories.TryGetValue(played.Key.audioID, out category) && category == aCategory)
					played.Key.GetComponent<AudioSource>().volume = played.Value * aVolume;
			}
		}
	}
}
