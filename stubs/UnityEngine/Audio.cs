// Stand-in for UnityEngine's AudioClip, AudioSource and AudioListener: no sound is made; a source
// remembers its clip, settings and whether it was told to play.

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal AudioClip()
		{
		}

		// Placeholder clips hold no samples.
		public float length { get { return 0F; } }
	}

	public sealed class AudioSource : Behaviour
	{
		AudioClip m_Clip;
		float m_Volume = 1F;
		bool m_Loop;
		bool m_Mute;
		float m_Time;
		bool m_IsPlaying;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool mute { get { return m_Mute; } set { m_Mute = value; } }
		public float time { get { return m_Time; } set { m_Time = value; } }

		// Stays true until Stop or Pause: no clip ever ends here.
		public bool isPlaying { get { return m_IsPlaying; } }

		public void Play()
		{
			m_IsPlaying = m_Clip != null;
		}

		public void Stop()
		{
			m_IsPlaying = false;
			m_Time = 0F;
		}

		public void Pause()
		{
			m_IsPlaying = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}
	}

	public sealed class AudioListener : Behaviour
	{
		static float s_Volume = 1F;
		static bool s_Pause;

		public static float volume { get { return s_Volume; } set { s_Volume = value; } }
		public static bool pause { get { return s_Pause; } set { s_Pause = value; } }
	}
}
