// Stand-in for the Unity engine's ParticleSystem.
namespace UnityEngine
{
    // Plays from Play until Stop, or, when not looping, until duration has passed in Time.time.
    // Child systems are not played along with it.
    public sealed class ParticleSystem : Component
    {
        private bool m_playing;
        private float m_startTime;

        public bool loop { get; set; } = true;
        public float duration { get; set; } = 5f;
        public int playCount { get; private set; }

        public bool isPlaying
        {
            get { return m_playing && (loop || Time.time - m_startTime < duration); }
        }

        public void Play()
        {
            m_playing = true;
            m_startTime = Time.time;
            playCount++;
        }

        public void Stop() { m_playing = false; }
    }
}
