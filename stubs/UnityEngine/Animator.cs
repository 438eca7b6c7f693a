// Stand-in for the Unity engine's Animator.
using System.Collections.Generic;

namespace UnityEngine
{
    // Keeps what it is told: fired triggers, the state last played, bool parameters.
    public class Animator : Behaviour
    {
        private static readonly Dictionary<int, string> s_names = new Dictionary<int, string>();
        private readonly List<string> m_firedTriggers = new List<string>();
        private readonly Dictionary<int, bool> m_bools = new Dictionary<int, bool>();

        // Every trigger fired, in order, by name (the hash as text when the name is unknown).
        public IList<string> firedTriggers { get { return m_firedTriggers; } }

        // The state given to the last Play, with its layer and normalized time.
        public string currentStateName { get; private set; }
        public int currentStateLayer { get; private set; }
        public float currentStateNormalizedTime { get; private set; }

        // FNV-1a of the name: the same name always gives the same id.
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name ?? "")
            {
                hash = (hash ^ c) * 16777619;
            }
            int id = unchecked((int)hash);
            lock (s_names) s_names[id] = name;
            return id;
        }

        public static string HashToName(int id)
        {
            string name;
            lock (s_names) return s_names.TryGetValue(id, out name) ? name : null;
        }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }

        public void SetTrigger(int id)
        {
            m_firedTriggers.Add(HashToName(id) ?? id.ToString());
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            currentStateName = stateName;
            currentStateLayer = layer;
            currentStateNormalizedTime = normalizedTime;
        }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { m_bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { bool v; return m_bools.TryGetValue(id, out v) && v; }
    }
}
