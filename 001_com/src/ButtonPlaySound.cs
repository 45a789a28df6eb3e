/*
 * On click, plays the sound named by m_SoundToPlay's enum text.
 */
using BelmeZa;
using UnityEngine;

public class ButtonPlaySound : MonoBehaviour
{
	public ESoundFX m_SoundToPlay = ESoundFX.TY_CHOMP_SOUND_1;

	public void OnClick()
	{
		MonoSingleton<AudioManager>.Instance.PlaySound(m_SoundToPlay.ToString());
	}
}
