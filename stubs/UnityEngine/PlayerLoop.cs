// Stand-in of the Unity engine: the frame loop that the engine runs, here called by the host (the example).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float time { get; internal set; }
    }

    /// <summary>
    /// 60 frames a second. Each frame: a pending scene load, Start of behaviours not started yet, the
    /// FixedUpdate steps each followed by a physics step, due Invokes, Update, LateUpdate, then the
    /// objects destroyed during the frame leave the scene.
    /// </summary>
    public static class PlayerLoop
    {
        public const float FrameTime = 1f / 60f;

        internal class Pending
        {
            public MonoBehaviour target;
            public string method;
            public float due;
        }

        internal static readonly List<Pending> invokes = new List<Pending>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly HashSet<Component> awoken = new HashSet<Component>();
        static readonly HashSet<Component> started = new HashSet<Component>();
        static float fixedTime;

        /// <summary>
        /// Runs frames for that many seconds of game time.
        /// </summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++) RunFrame();
        }

        public static void RunFrame()
        {
            SceneManagement.SceneManager.LoadPending();
            // deltaTime is always 1/60 s times timeScale here, unlike Unity, where it follows the
            // real length of the last frame.
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;

            StartAll();
            while (fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                fixedTime += Time.fixedDeltaTime;
                float frameDelta = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Call("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Time.deltaTime = frameDelta;
            }
            foreach (Pending p in invokes.Where(p => p.due <= Time.time).OrderBy(p => p.due).ToList())
            {
                if (invokes.Remove(p) && p.target.gameObject.inScene) Run(p.target, p.method);
            }
            Call("Update");
            Call("LateUpdate");
            Input.EndFrame();
            DestroyQueued();
        }

        /// <summary>
        /// The scene is emptied: every object, pending Invoke and lifecycle record goes.
        /// </summary>
        internal static void Clear()
        {
            foreach (GameObject g in GameObject.scene) g.inScene = false;
            GameObject.scene.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            awoken.Clear();
            started.Clear();
        }

        internal static void Awake(Component c)
        {
            if (GameObject.buildingScene > 0 || !c.gameObject.activeInHierarchy || !awoken.Add(c)) return;
            // Unity calls OnEnable right after Awake on an enabled script; this stub never calls
            // OnEnable.
            Run(c, "Awake");
        }

        static bool Live(Component c)
        {
            return c.gameObject.inScene && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
        }

        static void StartAll()
        {
            List<Component> due;
            while ((due = Components().Where(c => Live(c) && awoken.Contains(c) && !started.Contains(c)).ToList()).Count > 0)
            {
                foreach (Component c in due)
                {
                    if (Live(c) && started.Add(c)) Run(c, "Start");
                }
            }
        }

        static IEnumerable<Component> Components()
        {
            return GameObject.scene.ToList().SelectMany(g => g.components.ToList()).Where(c => c is MonoBehaviour);
        }

        static void Call(string method)
        {
            foreach (Component c in Components())
            {
                if (Live(c) && started.Contains(c)) Run(c, method);
            }
        }

        /// <summary>
        /// A script's exception is logged and the frame goes on, as in Unity.
        /// </summary>
        static void Run(Component c, string method)
        {
            MethodInfo m = Find(c.GetType(), method);
            if (m == null) return;
            try
            {
                // A Start declared as an IEnumerator only returns its enumerator here, and that
                // enumerator is dropped, so its body never runs; Unity runs such a Start as a
                // coroutine.
                m.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        static MethodInfo Find(Type type, string method)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) return m;
            }
            return null;
        }

        /// <summary>
        /// Destroyed objects leave the scene without any OnDestroy call, unlike Unity, which calls
        /// OnDestroy on the scripts it destroys.
        /// </summary>
        static void DestroyQueued()
        {
            foreach (Object o in destroyQueue.ToList())
            {
                if (o is GameObject go)
                {
                    foreach (GameObject g in go.Hierarchy().ToList())
                    {
                        g.inScene = false;
                        GameObject.scene.Remove(g);
                    }
                    go.transform.parent?.children.Remove(go.transform);
                }
                else if (o is Component c)
                {
                    c.gameObject.components.Remove(c);
                }
            }
            destroyQueue.Clear();
        }
    }
}
