// Stand-in for the Unity engine: audio (clips, sources, listener) that hold their values and play nothing.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; internal set; }
		public int samples { get { return 0; } }
		public int channels { get { return 1; } }
		public int frequency { get { return 44100; } }
	}

	public class AudioSource : Behaviour
	{
		float m_PlayEndTime = -1f;

		public AudioSource()
		{
			volume = 1f;
			pitch = 1f;
			playOnAwake = true;
		}

		public AudioClip clip { get; set; }
		public float volume { get; set; }
		public float pitch { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; }
		public float time { get; set; }
		public float spatialBlend { get; set; }
		public int priority { get; set; }

		// a clip of no length: playing lasts until stopped only when looping
		public bool isPlaying { get { return m_PlayEndTime >= 0f && (loop || Time.time < m_PlayEndTime); } }

		public void Play() { m_PlayEndTime = Time.time + (clip != null ? clip.length : 0f); }
		public void Play(ulong delay) { Play(); }
		/// <summary>
		/// Starts at once, ignoring the delay that Unity waits before playing.
		/// </summary>
		public void PlayDelayed(float delay) { Play(); }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { m_PlayEndTime = -1f; }
		/// <summary>
		/// Pause forgets the playback, so UnPause cannot resume it as Unity does.
		/// </summary>
		public void Pause() { m_PlayEndTime = -1f; }
		public void UnPause() { }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; }
		public static bool pause { get; set; }
	}
}
