// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour (scripts, their lifecycle state and coroutines).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName, object value = null) { m_GameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        /// <summary>On an active object, enabling a script calls its OnEnable and disabling it its OnDisable.</summary>
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && m_GameObject.m_WasActive)
                {
                    // Disabling a script here goes through EngineLoop.Deactivate, which stops all
                    // of the script's coroutines. In Unity, setting enabled to false leaves a
                    // script's coroutines running, and they stop only when its object is
                    // deactivated or destroyed.
                    if (value)
                        EngineLoop.Activate(mb);
                    else
                        EngineLoop.Deactivate(mb);
                }
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && !m_Destroyed && m_GameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_OnEnableCalled, m_Started;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        /// <summary>Runs the routine to its first yield at once; null when the object is inactive, as Unity refuses then.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!m_GameObject.activeInHierarchy || m_Destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            m_Coroutines.Add(co);
            EngineLoop.Register(co);
            co.Advance();
            return co;
        }

        public void StopAllCoroutines()
        {
            Coroutine[] running = m_Coroutines.ToArray();
            foreach (Coroutine co in running)
                co.m_Done = true;
            foreach (Coroutine co in running)
                co.Stop();
            m_Coroutines.Clear();
        }
    }
}
