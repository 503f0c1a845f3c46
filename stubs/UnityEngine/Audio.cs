// Stand-in for UnityEngine.AudioClip, AudioSource and AudioListener: no sound output; a playing source's state
// follows Time like a real one (a clip stops after its length unless looping).
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
        /// <summary>
        /// The stream argument is ignored in this stub; in Unity it marks a clip whose data is
        /// streamed.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_clip;
        float m_start = -1f, m_paused_at = -1f;

        public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }

        float Elapsed { get { return m_paused_at >= 0f ? m_paused_at : (Time.time - m_start) * Math.Abs(pitch); } }
        /// Playing from Play until the clip's length has passed in Time (for ever when looping).
        public bool isPlaying
        {
            get
            {
                if (m_start < 0f || m_paused_at >= 0f || m_clip == null) return false;
                if (!loop && Elapsed >= m_clip.length) { m_start = -1f; return false; }
                return true;
            }
        }
        public float time
        {
            get { if (m_start < 0f || m_clip == null || m_clip.length <= 0f) return 0f; float e = Elapsed; return loop ? e % m_clip.length : Math.Min(e, m_clip.length); }
            // Unlike Unity, which seeks, setting time while paused has no effect in this stub,
            // since Elapsed then returns the paused position.
            set { if (m_start >= 0f) m_start = Time.time - value; }
        }

        public void Play() { m_start = Time.time; m_paused_at = -1f; }
        public void Stop() { m_start = -1f; m_paused_at = -1f; }
        public void Pause() { if (isPlaying) m_paused_at = Elapsed; }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
