// Stand-in for the Unity engine's AudioSource and AudioClip.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; set; }

        public AudioClip() { }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    // Plays from Play until Stop, or, when not looping, until the clip's length has passed in
    // Time.realtimeSinceStartup (audio ignores the time scale). A clip of length 0 plays until Stop.
    public sealed class AudioSource : Behaviour
    {
        private bool m_playing;
        private float m_startTime;
        private float m_time;

        public AudioClip clip { get; set; }
        private float m_volume = 1f;

        public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
        public bool loop { get; set; }
        public int playCount { get; private set; }

        public bool isPlaying
        {
            get
            {
                if (!m_playing || clip == null) return false;
                return loop || clip.length <= 0f || Time.realtimeSinceStartup - m_startTime < clip.length;
            }
        }

        // The play position in seconds.
        public float time
        {
            get
            {
                if (!isPlaying) return m_time;
                float t = Time.realtimeSinceStartup - m_startTime;
                return loop && clip.length > 0f ? t % clip.length : t;
            }
            set
            {
                m_time = value;
                m_startTime = Time.realtimeSinceStartup - value;
            }
        }

        public void Play()
        {
            if (clip == null) return;
            m_playing = true;
            m_startTime = Time.realtimeSinceStartup;
            m_time = 0f;
            playCount++;
        }

        public void Stop()
        {
            m_playing = false;
            m_time = 0f;
        }
    }
}
