// Stand-in for the engine's sound and clip animation: AudioClip (a name and a length), AudioSource
// (playing until the clip's length has passed in real time, unless looping), AudioListener, and
// Animation with named AnimationStates whose time the frame advances.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }

		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute;
		public float pitch = 1f, volume = 1f;
		[NonSerialized] bool playing;
		[NonSerialized] float startedAt;

		public bool isPlaying
		{
			get
			{
				return playing && clip != null && (loop || Time.realtimeSinceStartup - startedAt < clip.length / Mathf.Abs(pitch));
			}
		}

		// A disabled source or one on an inactive object does not play.
		public void Play()
		{
			if (!enabled || !gameObject.activeFlag) return;
			playing = true;
			startedAt = Time.realtimeSinceStartup;
		}

		public void Stop()
		{
			playing = false;
		}
	}

	public class AudioListener : Behaviour { }

	public class AnimationClip : Object { }

	[Serializable]
	public class AnimationState
	{
		public string name;
		internal AnimationClip clip;
		public float time, length, speed = 1f, weight;
		public bool enabled;
	}

	public class Animation : Behaviour
	{
		List<AnimationState> states = new List<AnimationState>();

		// Host side: registers a placeholder clip of the given length; the first is the default.
		public void AddClip(string name, float length)
		{
			states.Add(new AnimationState { name = name, length = length, clip = new AnimationClip { name = name } });
		}

		// The default clip: the first one.
		public AnimationClip clip { get { return states.Count > 0 ? states[0].clip : null; } }

		public AnimationState this[string name]
		{
			get { return states.FirstOrDefault(s => s.name == name); }
		}

		public bool Play()
		{
			return states.Count > 0 && Play(states[0].name);
		}

		// Stops the others; a stopped state starts from 0, or from its end when it runs backwards.
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null) return false;
			foreach (AnimationState s in states)
				if (s != state) s.enabled = false;
			if (state.speed < 0 && state.time <= 0) state.time = state.length;
			state.enabled = true;
			state.weight = 1f;
			return true;
		}

		internal static void Step()
		{
			foreach (Animation a in Engine.objects.ToArray().Where(o => o.activeFlag).SelectMany(o => o.components).OfType<Animation>())
			{
				if (!a.enabled) continue;
				foreach (AnimationState s in a.states)
				{
					if (!s.enabled) continue;
					s.time += Time.deltaTime * s.speed;
					if (s.time > s.length || s.time < 0)
					{
						s.enabled = false;
						s.time = 0f;
					}
				}
			}
		}
	}
}
