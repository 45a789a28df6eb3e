// Stand-in for UnityEngine's Animator with its RuntimeAnimatorController, Animation, AudioSource and ParticleSystem: no
// poses, sound or particles. An Animator plays its controller's states in time and sends their clips' events; a legacy
// Animation plays its clip for the clip's length.
//
// A controller is an asset file that Resources reads (Resources.cs), with only what the code reads of each clip:
//   { "type": "RuntimeAnimatorController", "fields": { "defaultState": "Idle", "states": [
//     { "name": "Eat", "trigger": "EatTrigger", "length": 1, "exit": true,
//       "events": [ { "time": 0.5, "functionName": "AnimationTrigger", "stringParameter": "EatTrigger" } ] } ] } }
// A state is on "layer" 0 unless it names another. Play(name) enters it; so does its "trigger" (used up on entering),
// and its "bool" when that is on while the layer rests: a layer rests in a bool's state or in its default state (layer
// 0's "defaultState"; other layers rest in none), and leaves a bool's state when the bool goes off. A "loop" state
// plays on (its events again each round), an "exit" state goes back to rest at its end (its last quarter is the
// transition), any other holds its last frame; normalizedTime is the time over "length" (seconds). The transitions
// are taken and the time moves on in the engine's frame step, after Update and the coroutines, as in Unity; an event
// whose time is passed goes, as SendMessage does, to the scripts of the Animator's object with a method of that name
// taking nothing or a string.
// A legacy Animation's clip is an AnimationClip asset: { "type": "AnimationClip", "fields": { "length": 1 } }.
using System;
using System.Collections.Generic;
using System.Reflection;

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

	/// <summary>What a clip sends at a time of its state: a method's name and its string.</summary>
	[Serializable]
	public class AnimationEvent
	{
		public float time;
		public string functionName = string.Empty;
		public string stringParameter = string.Empty;
	}

	/// <summary>An animator controller: its states and the default one (see the top of this file).</summary>
	public class RuntimeAnimatorController : Object
	{
		[Serializable]
		public class State
		{
			public string name;
			public int layer;
			public string trigger;
			public string @bool;
			public float length = 1f;
			public bool loop;
			public bool exit;
			public List<AnimationEvent> events = new List<AnimationEvent>();

			internal float Length { get { return Math.Max(length, 0.01f); } }
		}

		public string defaultState;
		public List<State> states = new List<State>();
	}

	public class Animator : Behaviour
	{
		// A layer's state and the time in it.
		private struct Playing
		{
			public RuntimeAnimatorController.State m_State;
			public float m_Time;
		}

		private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		private readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
		private readonly List<string> m_Triggers = new List<string>();
		private readonly Dictionary<int, Playing> m_Layers = new Dictionary<int, Playing>();
		private RuntimeAnimatorController m_Controller;

		public float speed { get; set; } = 1f;

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_Controller; }
			set
			{
				m_Controller = value;
				m_Layers.Clear();
			}
		}

		// A layer not played yet rests in its default state.
		private Playing Layer(int aLayer)
		{
			Playing playing;
			if (!m_Layers.TryGetValue(aLayer, out playing))
				m_Layers[aLayer] = playing = new Playing { m_State = m_Controller != null ? Default(aLayer) : null };
			return playing;
		}

		private RuntimeAnimatorController.State Find(Predicate<RuntimeAnimatorController.State> aMatch)
		{
			return m_Controller != null ? m_Controller.states.Find(aMatch) : null;
		}

		private RuntimeAnimatorController.State Default(int aLayer)
		{
			return aLayer == 0 ? Find(aState => aState.layer == 0 && aState.name == m_Controller.defaultState) : null;
		}

		// Where a layer rests: the state of a bool that is on, else its default state.
		private RuntimeAnimatorController.State Rest(int aLayer)
		{
			return Find(aState => aState.layer == aLayer && !string.IsNullOrEmpty(aState.@bool) && GetBool(aState.@bool)) ?? Default(aLayer);
		}

		public void Play(string stateName)
		{
			RuntimeAnimatorController.State state = Find(aState => aState.name == stateName);
			if (state == null)
				Debug.LogWarning("Animator.Play: the state " + stateName + " could not be found");
			else
				m_Layers[state.layer] = new Playing { m_State = state };
		}

		public void Play(int stateNameHash) { Play(stateNameHash.ToString()); }

		public void SetTrigger(string name)
		{
			if (!m_Triggers.Contains(name))
				m_Triggers.Add(name);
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
			Playing playing = Layer(layerIndex);
			return playing.m_State == null ? default(AnimatorStateInfo) : new AnimatorStateInfo(playing.m_State.name, playing.m_Time / playing.m_State.Length);
		}

		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
		{
			RuntimeAnimatorController.State next = Leaving(layerIndex) >= 0f ? Rest(layerIndex) : null;
			return next == null ? default(AnimatorStateInfo) : new AnimatorStateInfo(next.name, 0f);
		}

		public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex)
		{
			return new AnimatorTransitionInfo(Math.Max(Leaving(layerIndex), 0f));
		}

		// How far an exit state is through its last quarter, the transition back to rest; -1 outside it.
		private float Leaving(int aLayer)
		{
			Playing playing = Layer(aLayer);
			float t = playing.m_State != null && playing.m_State.exit ? playing.m_Time / playing.m_State.Length : 0f;
			return t >= 0.75f ? Math.Min((t - 0.75f) / 0.25f, 1f) : -1f;
		}

		// One frame: each layer takes its transition, its time moves on, then the events it passed are sent.
		internal void Step(float aDeltaTime)
		{
			if (m_Controller == null)
				return;
			List<AnimationEvent> passed = new List<AnimationEvent>();
			int layers = 0;
			foreach (RuntimeAnimatorController.State state in m_Controller.states)
				layers = Math.Max(layers, state.layer);
			for (int layer = 0; layer <= layers; layer++)
			{
				Playing playing = Layer(layer);
				RuntimeAnimatorController.State current = playing.m_State;
				RuntimeAnimatorController.State next = Find(aState => aState.layer == layer && !string.IsNullOrEmpty(aState.trigger) && m_Triggers.Contains(aState.trigger));
				if (next != null)
					m_Triggers.Remove(next.trigger);
				else if (current == null || current == Default(layer) || !string.IsNullOrEmpty(current.@bool))
					next = Rest(layer);
				if (next != null && next != current)
					playing = new Playing { m_State = next };
				if (playing.m_State == null)
					continue;
				float from = playing.m_Time;
				playing.m_Time += aDeltaTime * speed;
				bool ending = playing.m_State.exit && playing.m_Time >= playing.m_State.Length;
				Passed(playing.m_State, from, playing.m_Time, ending, passed);
				m_Layers[layer] = ending ? new Playing { m_State = Rest(layer) } : playing;
			}
			foreach (AnimationEvent e in passed)
				if (!m_Destroyed)
					Send(e);
		}

		// The events of a state's clip that its time passes from aFrom to aTo (each round when it loops).
		private static void Passed(RuntimeAnimatorController.State aState, float aFrom, float aTo, bool aEnding, List<AnimationEvent> aInto)
		{
			float length = aState.Length;
			foreach (AnimationEvent e in aState.events)
			{
				float at = e.time;
				if (aState.loop && aFrom > at)
					at += (float)Math.Floor((aFrom - at) / length) * length;
				for (; at < aTo || (aEnding && at <= length); at += length)
				{
					if (at >= aFrom)
						aInto.Add(e);
					if (!aState.loop)
						break;
				}
			}
		}

		// As SendMessage: every script of the object with the method, whatever its visibility; an error if none has it.
		private void Send(AnimationEvent aEvent)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			bool received = false;
			foreach (Component c in gameObject.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				for (Type t = mb == null || mb.m_Destroyed ? null : mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					MethodInfo m = t.GetMethod(aEvent.functionName, flags, null, new[] { typeof(string) }, null) ?? t.GetMethod(aEvent.functionName, flags, null, Type.EmptyTypes, null);
					if (m == null)
						continue;
					received = true;
					try
					{
						m.Invoke(mb, m.GetParameters().Length == 0 ? null : new object[] { aEvent.stringParameter });
					}
					catch (Exception e)
					{
						StandInEngine.Report(e);
					}
					break;
				}
			}
			if (!received)
				Debug.LogError("AnimationEvent '" + aEvent.functionName + "' on " + name + " has no receiver!");
		}
	}

	/// <summary>The legacy Animation: Play plays its clip, which stops after its length.</summary>
	public class Animation : Behaviour
	{
		private float m_Time;

		public AnimationClip clip { get; set; }
		public bool isPlaying { get; private set; }

		public bool Play()
		{
			isPlaying = clip != null;
			m_Time = 0f;
			return isPlaying;
		}

		public void Stop() { isPlaying = false; }

		internal void Step(float aDeltaTime)
		{
			m_Time += aDeltaTime;
			if (isPlaying && m_Time >= clip.length)
				isPlaying = false;
		}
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

		// Silence, or a microphone recording's steady level while it plays and is not muted.
		public void GetOutputData(float[] samples, int channel)
		{
			float level = isPlaying && !mute && clip != null && clip.m_MicrophoneLevel != null ? clip.m_MicrophoneLevel() : 0f;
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
