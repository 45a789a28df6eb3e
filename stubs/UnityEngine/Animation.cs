// Stand-in for UnityEngine's Animator, Animation, AudioSource and ParticleSystem: plain value holders, no animation, sound or particles.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		private readonly string m_Name;
		private readonly float m_NormalizedTime;

		internal AnimatorStateInfo(string name, float normalizedTime)
		{
			m_Name = name;
			m_NormalizedTime = normalizedTime;
		}

		public float normalizedTime { get { return m_NormalizedTime; } }
		public bool IsName(string name) { return m_Name != null && m_Name == name; }
	}

	public struct AnimatorTransitionInfo
	{
		private readonly float m_NormalizedTime;

		internal AnimatorTransitionInfo(float normalizedTime) { m_NormalizedTime = normalizedTime; }

		public float normalizedTime { get { return m_NormalizedTime; } }
	}

	/// <summary>
	/// No state machine: the state is "Idle" until Play(name) enters another; a trigger plays a one-shot state
	/// named after it that blends back to "Idle" over its last quarter. A state lasts <see cref="StateLength"/>
	/// seconds of game time (normalizedTime 0..1, and on past 1).
	/// </summary>
	public class Animator : Behaviour
	{
		public static float StateLength = 1f;

		private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		private readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
		private readonly HashSet<string> m_Triggers = new HashSet<string>();
		private string m_State = "Idle";
		private float m_StateStart;
		private bool m_OneShot;

		public float speed { get; set; } = 1f;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		private void Enter(string state, bool oneShot, float start)
		{
			m_State = state;
			m_OneShot = oneShot;
			m_StateStart = start;
		}

		// Normalized time in the current state (after a finished one-shot has gone back to Idle).
		private float Progress()
		{
			float t = (Time.time - m_StateStart) * speed / StateLength;
			if (m_OneShot && t >= 1f)
			{
				Enter("Idle", false, m_StateStart + StateLength / Math.Max(speed, 1e-3f));
				t = (Time.time - m_StateStart) * speed / StateLength;
			}
			return t;
		}

		public void Play(string stateName) { Enter(stateName, false, Time.time); }
		public void Play(int stateNameHash) { Enter(stateNameHash.ToString(), false, Time.time); }

		public void SetTrigger(string name)
		{
			m_Triggers.Add(name);
			Enter(name, true, Time.time);
		}

		public void ResetTrigger(string name) { m_Triggers.Remove(name); }
		public void SetBool(string name, bool value) { m_Bools[name] = value; }
		public void SetFloat(string name, float value) { m_Floats[name] = value; }

		public bool GetBool(string name)
		{
			bool v;
			return m_Bools.TryGetValue(name, out v) && v;
		}

		public float GetFloat(string name)
		{
			float v;
			return m_Floats.TryGetValue(name, out v) ? v : 0f;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			float t = Progress();
			return new AnimatorStateInfo(m_State, t);
		}

		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
		{
			float t = Progress();
			return m_OneShot && t >= 0.75f ? new AnimatorStateInfo("Idle", 0f) : default(AnimatorStateInfo);
		}

		public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex)
		{
			float t = Progress();
			return new AnimatorTransitionInfo(m_OneShot && t >= 0.75f ? (t - 0.75f) / 0.25f : 0f);
		}
	}

	public class Animation : Behaviour
	{
		public bool isPlaying { get; private set; }

		public bool Play()
		{
			isPlaying = true;
			return true;
		}

		public void Stop() { isPlaying = false; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public float pitch { get; set; } = 1f;
		public float volume { get; set; } = 1f;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }

		// Silence, or a microphone recording's steady level while it plays.
		public void GetOutputData(float[] samples, int channel)
		{
			float level = isPlaying && clip != null && clip.m_MicrophoneLevel != null ? clip.m_MicrophoneLevel() : 0f;
			for (int i = 0; i < samples.Length; i++)
				samples[i] = level;
		}
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission { get; set; } = true;

		public void Play() { }
		public void Pause() { }
		public void Stop() { }
		public void Clear() { }
	}
}
