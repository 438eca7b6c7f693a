// Stand-in for the Unity engine's AudioSource and AudioClip.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length;

        public AudioClip() { }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    // Plays from Play until Stop, or until the clip's length has passed in
    // Time.realtimeSinceStartup (audio ignores the time scale). A clip of length 0 ends at once.
    public sealed class AudioSource : Behaviour
    {
        private bool m_playing;
        private float m_startTime;

        public AudioClip clip { get; set; }
        private float m_volume = 1f;

        public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
        public int playCount { get; private set; }

        public bool isPlaying
        {
            get
            {
                return m_playing && clip != null && Time.realtimeSinceStartup - m_startTime < clip.length;
            }
        }

        public void Play()
        {
            if (clip == null) return;
            m_playing = true;
            m_startTime = Time.realtimeSinceStartup;
            playCount++;
        }

        public void Stop() { m_playing = false; }
    }
}
