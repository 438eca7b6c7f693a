// Stand-in for the services SDK's core utilities (Wellezo.Core.Util, Wellezo.Core.UnityUtil): the preferences store,
// the main-thread dispatcher and its heartbeats, Snid and Result.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using UnityEngine;

namespace Wellezo.Core.Util
{
    public enum Snid
    {
        Facebook = 1,
    }

    public static class Result
    {
        // Raised for an error result that no caller checked.
        public static event EventHandler UncheckedError;
    }

    public interface IPreferences
    {
        string GetString(string key);
        void SetString(string key, string value);
    }

    public interface IHeartBeat { }

    public interface IThreadDispatcher { }
}

namespace Wellezo.Core.UnityUtil
{
    using Wellezo.Core.Util;

    // One store of key/value preferences, kept in memory.
    public class UnityPreferences : IPreferences
    {
        private readonly Dictionary<string, string> m_Values = new Dictionary<string, string>();

        public string GetString(string key) { return m_Values.TryGetValue(key, out string value) ? value : null; }
        public void SetString(string key, string value) { m_Values[key] = value; }
    }

    // Runs the actions handed to it from any thread on the main thread, at the next frame.
    public class UnityThreadDispatcher : IThreadDispatcher
    {
        private readonly ConcurrentQueue<Action> m_Actions = new ConcurrentQueue<Action>();

        public UnityThreadDispatcher()
        {
            new GameObject("UnityThreadDispatcher").AddComponent<Pump>().m_Dispatcher = this;
        }

        public void Invoke(Action action) { m_Actions.Enqueue(action); }

        public IHeartBeat GenerateHeartBeat() { return new HeartBeat(); }

        private sealed class HeartBeat : IHeartBeat { }

        private sealed class Pump : MonoBehaviour
        {
            internal UnityThreadDispatcher m_Dispatcher;

            private void Update()
            {
                while (m_Dispatcher.m_Actions.TryDequeue(out Action action))
                    action();
            }
        }
    }
}
