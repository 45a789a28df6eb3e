using System.Collections;
using UnityEngine;
using BelmeZa;

/// <summary>
/// Extra-XP effect: its particles play, freeze after m_TimeToPause seconds, and the XP then goes to
/// the character.
/// </summary>
public class FXEtraXPBehavior : MonoBehaviour
{
	public ParticleSystem m_ParticleSystem;
	public float m_TimeToPause;

	public void Init(string aCharacterUniqueName, int aXp)
	{
		StartCoroutine(PlayAndGiveXp(aCharacterUniqueName, aXp));
	}

	private IEnumerator PlayAndGiveXp(string aCharacterUniqueName, int aXp)
	{
		if (m_ParticleSystem != null)
		{
			m_ParticleSystem.Play();
		}
		yield return new WaitForSeconds(m_TimeToPause);
		if (m_ParticleSystem != null)
		{
			m_ParticleSystem.Pause();
		}
		MonoSingleton<CharacterLevelManager>.Instance.AddXp(aCharacterUniqueName, aXp);
	}
}
