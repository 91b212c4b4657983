// Stand-in for Unity's audio (nothing is heard): AudioSource logs what it plays, AudioListener.pause, AudioClip, and UnityEngine.Audio's AudioMixer (named float parameters) and AudioMixerGroup.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }

    public static class AudioListener
    {
        public static bool pause { get; set; }
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField]
        private AudioClip m_Clip;

        [SerializeField]
        private AudioMixerGroup m_OutputAudioMixerGroup;

        private bool m_Playing;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public AudioMixerGroup outputAudioMixerGroup
        {
            get { return m_OutputAudioMixerGroup; }
            set { m_OutputAudioMixerGroup = value; }
        }

        // Nothing is heard, so a clip started with Play keeps playing.
        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public void Play()
        {
            m_Playing = m_Clip != null;
            Debug.Write("AudioSource " + gameObject.name + " plays " + (m_Clip == null ? "nothing" : m_Clip.name));
        }

        public void PlayOneShot(AudioClip clip)
        {
            Debug.Write("AudioSource " + gameObject.name + " plays " + (clip == null ? "nothing" : clip.name));
        }
    }
}

namespace UnityEngine.Audio
{
    public sealed class AudioMixer : Object
    {
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        /// <summary>
        /// This takes any name and returns true, whereas Unity returns false for a name the mixer
        /// does not expose.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            m_Floats[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return m_Floats.TryGetValue(name, out value);
        }
    }

    public sealed class AudioMixerGroup : Object
    {
        /// <summary>
        /// Each group makes its own mixer, whereas in Unity groups belong to a shared mixer asset.
        /// </summary>
        private readonly AudioMixer m_AudioMixer = new AudioMixer();

        public AudioMixer audioMixer
        {
            get { return m_AudioMixer; }
        }
    }
}
