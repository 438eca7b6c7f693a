// Stand-in for the Unity engine's Animation and AnimationClip.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        /// <summary>
        /// Unlike Unity, where an AnimationClip's length is read-only and comes from its curves,
        /// this length can be set directly.
        /// </summary>
        public float length { get; set; }

        public AnimationClip() { }
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }
    }

    // A clip plays from Play until Stop, or until its length has passed in game time (Time.time).
    public sealed class Animation : Behaviour
    {
        private readonly List<KeyValuePair<string, AnimationClip>> m_clips = new List<KeyValuePair<string, AnimationClip>>();
        private string m_lastPlayed;
        private bool m_playing;
        private float m_startTime;

        public AnimationClip clip { get; set; }

        // The name given to the last successful Play, kept after it ends or stops.
        public string playingClip { get { return m_lastPlayed; } }

        public void AddClip(AnimationClip clip, string newName)
        {
            RemoveClip(newName);
            m_clips.Add(new KeyValuePair<string, AnimationClip>(newName, clip));
            if (this.clip == null) this.clip = clip;
        }

        public void RemoveClip(string clipName)
        {
            m_clips.RemoveAll(c => c.Key == clipName);
        }

        public AnimationClip GetClip(string name)
        {
            foreach (var c in m_clips)
                if (c.Key == name) return c.Value;
            return null;
        }

        public bool Play()
        {
            foreach (var c in m_clips)
                if (c.Value == clip) return Play(c.Key);
            return m_clips.Count > 0 && Play(m_clips[0].Key);
        }

        public bool Play(string animation)
        {
            if (GetClip(animation) == null) return false;
            m_lastPlayed = animation;
            m_playing = true;
            m_startTime = Time.time;
            return true;
        }

        public void Stop() { m_playing = false; }

        public bool isPlaying { get { return IsPlaying(m_lastPlayed); } }

        public bool IsPlaying(string name)
        {
            AnimationClip playing = m_playing && name == m_lastPlayed ? GetClip(name) : null;
            return playing != null && (playing.length <= 0f || Time.time - m_startTime < playing.length);
        }
    }
}
