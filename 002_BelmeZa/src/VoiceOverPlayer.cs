using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

/// <summary>
/// Plays the voice-overs, one line at a time, through the AudioManager, and loads their sound banks there (in the
/// VO category): a bank stays loaded while one of its loaders has not unloaded it.
/// </summary>
public class VoiceOverPlayer : MonoSingleton<VoiceOverPlayer>
{
	private const string VO_CATEGORY = "VO";

	private readonly Dictionary<RData, int> m_BankLoads = new Dictionary<RData, int>();
	private string m_PlayingVO;

	/// <summary>
	/// Plays the line, stopping the one playing; the coroutine ends with the line.
	/// </summary>
	public Coroutine PlayVO(string aVOName)
	{
		if (m_PlayingVO != null)
			StopPlaying(m_PlayingVO);
		m_PlayingVO = aVOName;
		MonoSingleton<AudioManager>.Instance.PlaySound(aVOName);
		return StartCoroutine(WaitEnd(aVOName));
	}

	private IEnumerator WaitEnd(string aVOName)
	{
		while (IsVoPlaying(aVOName))
			yield return null;
	}

	public bool IsVoPlaying(string aVOName)
	{
		return AudioController.IsPlaying(aVOName);
	}

	public void StopPlaying(string aVOName)
	{
		MonoSingleton<AudioManager>.Instance.StopSound(aVOName);
	}

	public Coroutine LoadSoundBank(DataVOContent aContent)
	{
		return LoadSoundBankByRdata(aContent == null ? null : aContent.m_RData);
	}

	public void UnLoadSoundBank(DataVOContent aContent)
	{
		if (aContent != null)
			UnloadSoundBankByRdata(aContent.m_RData);
	}

	/// <summary>
	/// Loads the bank (null when there is none to load).
	/// </summary>
	public Coroutine LoadSoundBankByRdata(RData aBank)
	{
		if (RData.IsNullOrEmpty(aBank))
			return null;
		int loads;
		m_BankLoads.TryGetValue(aBank, out loads);
		m_BankLoads[aBank] = loads + 1;
		return MonoSingleton<AudioManager>.Instance.LoadSoundBanks(new List<SoundBankInfo> { new SoundBankInfo { m_Category = VO_CATEGORY, m_RData = aBank } });
	}

	public void UnloadSoundBankByRdata(RData aBank)
	{
		int loads;
		if (aBank == null || !m_BankLoads.TryGetValue(aBank, out loads))
			return;
		if (loads > 1)
		{
			m_BankLoads[aBank] = loads - 1;
			return;
		}
		m_BankLoads.Remove(aBank);
		MonoSingleton<AudioManager>.Instance.UnloadSoundBank(aBank);
	}

	public void ForceUnLoadAllSoundBank()
	{
		foreach (RData bank in m_BankLoads.Keys)
			MonoSingleton<AudioManager>.Instance.UnloadSoundBank(bank);
		m_BankLoads.Clear();
	}
}
