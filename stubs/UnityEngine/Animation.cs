// Stand-in for the Unity engine: legacy Animation, Animator and ParticleSystem that hold their state and animate nothing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public enum QueueMode
	{
		CompleteOthers = 0,
		PlayNow = 2
	}

	public enum AnimationBlendMode
	{
		Blend = 0,
		Additive = 1
	}

	public class AnimationClip : Object
	{
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
		public float frameRate { get; set; }
		public bool legacy { get; set; }
	}

	public class AnimationState
	{
		internal Animation m_Owner;

		public AnimationState()
		{
			speed = 1f;
			weight = 1f;
		}

		public string name { get; set; }
		public AnimationClip clip { get; set; }
		public bool enabled { get; set; }
		public float time { get; set; }
		public float normalizedTime { get; set; }
		public float speed { get; set; }
		public float weight { get; set; }
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationBlendMode blendMode { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }

		public void AddMixingTransform(Transform mix) { }
		public void AddMixingTransform(Transform mix, bool recursive) { }
		public void RemoveMixingTransform(Transform mix) { }
	}

	// Clips are blank (no length): a played clip ends at once unless it loops.
	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_States = new List<AnimationState>();
		string m_Playing;

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; }
		public WrapMode wrapMode { get; set; }
		public bool animatePhysics { get; set; }

		/// <summary>
		/// An unknown name gets a new state with a blank clip, which is then kept, while Unity
		/// returns null for a name with no state.
		/// </summary>
		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in m_States)
					if (s.name == name)
						return s;
				AnimationState state = new AnimationState();
				state.name = name;
				state.m_Owner = this;
				state.wrapMode = wrapMode;
				AnimationClip c = new AnimationClip();
				c.m_Name = name;
				state.clip = c;
				m_States.Add(state);
				return state;
			}
		}

		public bool isPlaying
		{
			get { return m_Playing != null && this[m_Playing].wrapMode == WrapMode.Loop; }
		}

		public bool IsPlaying(string name)
		{
			return m_Playing == name && this[name].wrapMode == WrapMode.Loop;
		}

		public bool Play() { return Play(clip != null ? clip.name : null); }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation) { if (animation == null) return false; m_Playing = animation; AnimationState s = this[animation]; s.enabled = true; s.time = 0f; return true; }
		public bool Play(string animation, PlayMode mode) { return Play(animation); }
		/// <summary>
		/// The clip starts at once with no fade, whereas Unity fades it in over fadeLength and
		/// fades the others out.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }
		/// <summary>
		/// The clip plays at once instead of after the current one finishes, as Unity's queue would
		/// do.
		/// </summary>
		public AnimationState PlayQueued(string animation) { Play(animation); return this[animation]; }
		public AnimationState PlayQueued(string animation, QueueMode queue) { Play(animation); return this[animation]; }
		public AnimationState CrossFadeQueued(string animation) { Play(animation); return this[animation]; }
		/// <summary>
		/// Does nothing here, whereas Unity fades the state's weight toward targetWeight.
		/// </summary>
		public void Blend(string animation) { }
		public void Blend(string animation, float targetWeight) { }
		public void Blend(string animation, float targetWeight, float fadeLength) { }
		public void Stop() { m_Playing = null; }
		public void Stop(string name) { if (m_Playing == name) m_Playing = null; }
		public void Sample() { }
		public void Rewind() { }
		public void Rewind(string name) { this[name].time = 0f; }
		public int GetClipCount() { return m_States.Count; }
		public AnimationClip GetClip(string name) { return this[name].clip; }

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = this[newName];
			s.clip = clip;
		}

		public void RemoveClip(string clipName)
		{
			m_States.RemoveAll(delegate (AnimationState s) { return s.name == clipName; });
		}

		public IEnumerator GetEnumerator()
		{
			return m_States.ToArray().GetEnumerator();
		}
	}

	// src only switches it on and off
	public class Animator : Behaviour
	{
	}

	public class ParticleSystem : Component
	{
		bool m_Playing;

		public ParticleSystem()
		{
			startSize = 1f;
			startSpeed = 5f;
			startLifetime = 5f;
			startColor = Color.white;
			playbackSpeed = 1f;
			main = new MainModule(this);
		}

		public struct MainModule
		{
			ParticleSystem m_System;

			internal MainModule(ParticleSystem system) { m_System = system; }

			public float duration { get { return m_System.duration; } set { m_System.duration = value; } }
			public bool loop { get { return m_System.loop; } set { m_System.loop = value; } }
			public float startSize { get { return m_System.startSize; } set { m_System.startSize = value; } }
			public float startLifetime { get { return m_System.startLifetime; } set { m_System.startLifetime = value; } }
			public Color startColor { get { return m_System.startColor; } set { m_System.startColor = value; } }
			public float simulationSpeed { get { return m_System.playbackSpeed; } set { m_System.playbackSpeed = value; } }
		}

		public MainModule main { get; private set; }
		public float duration { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; }
		public float startSize { get; set; }
		public float startSpeed { get; set; }
		public float startLifetime { get; set; }
		public float startDelay { get; set; }
		public Color startColor { get; set; }
		public float startRotation { get; set; }
		public float playbackSpeed { get; set; }
		public float emissionRate { get; set; }
		public bool enableEmission { get; set; }
		public float time { get; set; }
		/// <summary>
		/// Fixed at zero, and Emit and Simulate make no particles, while Unity counts the live
		/// ones.
		/// </summary>
		public int particleCount { get { return 0; } }
		/// <summary>
		/// A system that does not loop never reports playing here, while in Unity it plays until
		/// its duration ends and its particles die.
		/// </summary>
		public bool isPlaying { get { return m_Playing && loop; } }
		public bool isStopped { get { return !isPlaying; } }
		public bool isPaused { get { return false; } }

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			m_Playing = true;
			if (withChildren)
				foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
					if (ps != this) ps.m_Playing = true;
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			m_Playing = false;
			if (withChildren)
				foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
					ps.m_Playing = false;
		}
		public void Pause() { m_Playing = false; }
		public void Pause(bool withChildren) { Stop(withChildren); }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Simulate(float t) { }
		public void Emit(int count) { }
		public bool IsAlive() { return isPlaying; }
		public bool IsAlive(bool withChildren) { return isPlaying; }
	}
}
