// Stand-in for the Unity engine's core (UnityEngine): audio sources, clips and the listener; nothing is heard, play state follows the calls and the clip length.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; set; }
        public int samples { get; set; }
        public int channels { get; set; } = 2;
        public int frequency { get; set; } = 44100;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
        public static bool pause { get; set; }
    }

    public sealed class AudioSource : Behaviour
    {
        float m_start = -1;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public int priority { get; set; } = 128;
        public float time { get { return m_start < 0 ? 0 : Time.time - m_start; } set { m_start = Time.time - value; } }
        public bool isPlaying
        {
            get { return m_start >= 0 && clip != null && (loop || Time.time - m_start < clip.length); }
        }
        public void Play() { m_start = Time.time; }
        public void Play(ulong delay) { Play(); }
        public void Stop() { m_start = -1; }
        /// <summary>
        /// Works like Stop here, so time drops to 0 and UnPause cannot resume, unlike Unity, where
        /// Pause keeps the position for UnPause.
        /// </summary>
        public void Pause() { m_start = -1; }
        public void UnPause() { }
    }
}
