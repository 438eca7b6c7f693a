// Stand-in for the Unity engine's player loop and Time: the host steps frames; each frame calls Start, Update,
// resumes coroutines, calls LateUpdate and carries out the destroys that are due.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class EngineLoop
    {
        public const float DefaultDeltaTime = 1f / 60f;

        static readonly List<GameObject> ms_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> ms_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> ms_Coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> ms_PendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo> ms_Methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>What the scripts threw: Unity logs such an exception and goes on, and so does this loop.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>One frame: time moves on by deltaTime (scaled by Time.timeScale for game time).</summary>
        public static void Step(float deltaTime = DefaultDeltaTime)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            Time.unscaledTime += deltaTime;
            Time.realtimeSinceStartup += deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (MonoBehaviour mb in ms_Behaviours.ToArray())
                if (!mb.m_Started && mb.isActiveAndEnabled)
                {
                    mb.m_Started = true;
                    Call(mb, "Start");
                }
            foreach (MonoBehaviour mb in ms_Behaviours.ToArray())
                if (mb.m_Started && mb.isActiveAndEnabled)
                    Call(mb, "Update");
            foreach (Coroutine co in ms_Coroutines.ToArray())
                if (co.ready)
                    co.Advance();
            ms_Coroutines.RemoveAll(co => co.m_Done);
            foreach (MonoBehaviour mb in ms_Behaviours.ToArray())
                if (mb.m_Started && mb.isActiveAndEnabled)
                    Call(mb, "LateUpdate");

            foreach (var pending in ms_PendingDestroys.ToArray())
                if (Time.time >= pending.Value)
                {
                    ms_PendingDestroys.Remove(pending);
                    DestroyNow(pending.Key);
                }
            Input.ms_Down.Clear();
        }

        public static void RunFrames(int frames, float deltaTime = DefaultDeltaTime)
        {
            for (int i = 0; i < frames; i++)
                Step(deltaTime);
        }

        /// <summary>Steps frames until the given seconds of unscaled time have passed.</summary>
        public static void Run(float seconds, float deltaTime = DefaultDeltaTime)
        {
            float end = Time.unscaledTime + seconds - deltaTime * 0.5f;
            while (Time.unscaledTime < end)
                Step(deltaTime);
        }

        /// <summary>Steps frames until the condition holds; false when it still does not after maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 10000, float deltaTime = DefaultDeltaTime)
        {
            for (int i = 0; i < maxFrames && !condition(); i++)
                Step(deltaTime);
            return condition();
        }

        /// <summary>Sends an engine message such as OnApplicationPause to every active script.</summary>
        public static void Broadcast(string message, object value = null)
        {
            foreach (MonoBehaviour mb in ms_Behaviours.ToArray())
                if (mb.isActiveAndEnabled)
                    Call(mb, message, value);
        }

        /// <summary>Presses the key: Input.GetKeyDown sees it during the next Step (Android's back button is Escape).</summary>
        public static void PressKey(KeyCode key) { Input.ms_Down.Add(key); }

        /// <summary>Makes an object that stands for a prefab asset: its scripts run only in its instances.</summary>
        public static GameObject NewPrefab(string name) { return new GameObject(name, true); }

        /// <summary>Empties the scene and sets the clock back: a new run of the game.</summary>
        public static void Reset()
        {
            // What an OnDestroy builds during the reset goes too.
            for (int pass = 0; pass < 3 && ms_Objects.Count > 0; pass++)
                foreach (GameObject go in ms_Objects.ToArray())
                    if (go.transform.parent == null)
                        DestroyNow(go);
            foreach (GameObject go in ms_Objects)
                go.m_Destroyed = true;
            ms_Objects.Clear();
            ms_Behaviours.Clear();
            ms_Coroutines.Clear();
            ms_PendingDestroys.Clear();
            Exceptions.Clear();
            Input.ms_Down.Clear();
            Resources.UnloadAll();
            Time.time = Time.deltaTime = Time.unscaledTime = Time.unscaledDeltaTime = Time.realtimeSinceStartup = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
        }

        internal static IEnumerable<GameObject> SceneObjects() { return ms_Objects.Where(go => !go.m_IsAsset && !go.m_Destroyed); }

        internal static void Register(GameObject go) { ms_Objects.Add(go); }
        internal static void Register(MonoBehaviour mb) { ms_Behaviours.Add(mb); }
        internal static void Register(Coroutine co) { ms_Coroutines.Add(co); }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Console.Error.WriteLine(e);
        }

        /// <summary>Calls a script's message method (private ones too, as Unity does); a returned IEnumerator runs as a coroutine.</summary>
        internal static void Call(MonoBehaviour mb, string name, object value = null)
        {
            MethodInfo method = Find(mb.GetType(), name);
            if (method == null)
                return;
            try
            {
                object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
                if (method.Invoke(mb, args) is IEnumerator routine)
                    mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        static MethodInfo Find(Type type, string name)
        {
            if (ms_Methods.TryGetValue((type, name), out MethodInfo found))
                return found;
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return ms_Methods[(type, name)] = found;
        }

        /// <summary>Brings each script of the hierarchy in line with whether its object is now active: Awake and
        /// OnEnable on the way in, OnDisable on the way out.</summary>
        internal static void Refresh(GameObject go)
        {
            bool active = go.activeInHierarchy;
            if (active != go.m_WasActive)
            {
                go.m_WasActive = active;
                foreach (MonoBehaviour mb in go.m_Components.OfType<MonoBehaviour>().ToArray())
                    if (active)
                        Activate(mb);
                    else
                        Deactivate(mb);
            }
            foreach (Transform child in go.transform)
                Refresh(child.gameObject);
        }

        internal static void Activate(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Call(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_OnEnableCalled && !mb.m_Destroyed && mb.gameObject.m_WasActive)
            {
                mb.m_OnEnableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        internal static void Deactivate(MonoBehaviour mb)
        {
            mb.StopAllCoroutines();
            if (mb.m_OnEnableCalled)
            {
                mb.m_OnEnableCalled = false;
                Call(mb, "OnDisable");
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj)
                ms_PendingDestroys.Add(new KeyValuePair<Object, float>(obj, delay > 0f ? Time.time + delay : float.NegativeInfinity));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
                return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform)
                    DestroyNow(child.gameObject);
                foreach (Component c in go.m_Components.ToArray().Reverse())
                    DestroyComponent(c);
                go.transform.Attach(null);
                ms_Objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform)
                    return;
                DestroyComponent(c);
                c.m_GameObject.m_Components.Remove(c);
            }
            obj.m_Destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Deactivate(mb);
                if (mb.m_Awoken)
                    Call(mb, "OnDestroy");
                ms_Behaviours.Remove(mb);
            }
            c.m_Destroyed = true;
        }
    }
}
