// Stand-in for the services SDK's coroutine runner (Wellezo.Core.CustomCoroutines) on Unity's coroutines.
using System.Collections;
using UnityEngine;
using Wellezo.Core.Util;

namespace Wellezo.Core.CustomCoroutines
{
    // The object whose coroutines the SDK runs.
    public class UnityCoroutines : MonoBehaviour
    {
        public static UnityCoroutines CreateAdapter() { return new GameObject("UnityCoroutines").AddComponent<UnityCoroutines>(); }
    }

    public class Coroutines
    {
        private readonly UnityCoroutines m_Adapter;

        public Coroutines(UnityCoroutines adapter) { m_Adapter = adapter; }

        public void Begin(IEnumerator coroutine) { m_Adapter.StartCoroutine(coroutine); }
    }

    public class CoroutinesPackage
    {
        public CoroutinesPackage(IThreadDispatcher dispatcher, UnityCoroutines coroutineAdapter)
        {
            Coroutines = new Coroutines(coroutineAdapter);
        }

        public Coroutines Coroutines { get; private set; }
    }
}
