// Stand-in for the Unity engine's Animator.
using System.Collections.Generic;

namespace UnityEngine
{
    // Keeps what it is told: fired triggers and bool parameters, by their ids.
    public class Animator : Behaviour
    {
        private readonly List<int> m_firedTriggers = new List<int>();
        private readonly Dictionary<int, bool> m_bools = new Dictionary<int, bool>();

        // The id of every trigger fired, in order.
        public IList<int> firedTriggers { get { return m_firedTriggers; } }

        // FNV-1a of the name: the same name always gives the same id.
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name ?? "")
            {
                hash = (hash ^ c) * 16777619;
            }
            return unchecked((int)hash);
        }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }

        public void SetTrigger(int id) { m_firedTriggers.Add(id); }

        // The state it plays is not kept: nothing reads it.
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { m_bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { bool v; return m_bools.TryGetValue(id, out v) && v; }
    }
}
