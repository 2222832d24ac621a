// Stand-in for the Unity engine (not Unity): audio sources, clips and the mixer. Nothing is heard; a
// source plays for its clip's length of game time.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		private float m_Length;

		public float length
		{
			get { return m_Length; }
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, m_Length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		public bool playOnAwake = true;
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public AudioMixerGroup outputAudioMixerGroup;

		private bool m_Playing;
		private float m_StartTime;

		public void Play()
		{
			PlayDelayed(0f);
		}

		/// <summary>
		/// The source counts as playing during the delay, with time 0.
		/// </summary>
		public void PlayDelayed(float delay)
		{
			m_Playing = clip != null;
			m_StartTime = Time.time + delay;
		}

		public bool isPlaying
		{
			get { return m_Playing && (loop || Time.time < m_StartTime + clip.length); }
		}

		public float time
		{
			get { return isPlaying ? Mathf.Clamp(Time.time - m_StartTime, 0f, clip.length) : 0f; }
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object
	{
	}

	/// <summary>
	/// Keeps each exposed parameter's value by name.
	/// </summary>
	public class AudioMixer : Object
	{
		private Dictionary<string, float> m_Values = new Dictionary<string, float>();

		public bool SetFloat(string name, float value)
		{
			m_Values[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value)
		{
			return m_Values.TryGetValue(name, out value);
		}
	}
}
