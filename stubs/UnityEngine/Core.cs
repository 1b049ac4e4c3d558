/*
 * Stand-in for the game engine (not the engine): objects, components and scripts, the engine's
 * messages found by name on each script, and coroutines. Engine is this stand-in's own loop state,
 * which the example host drives frame by frame; it is no engine API.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class GameObject
    {
        public string name;
        public readonly Transform transform;
        readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>Activating runs Awake (once) and OnEnable; deactivating runs OnDisable and stops coroutines.</summary>
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy)
            {
                foreach (GameObject g in Tree(false))
                {
                    if (value) Engine.Wake(g); else Engine.Disable(g);
                }
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        /// <summary>The object itself always, then its children depth first; as in the engine, inactive children only when asked.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Tree(true).Where(g => includeInactive || g == this || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        /// <summary>This object and its descendants; without inactive ones, only those whose own flags are all on.</summary>
        internal IEnumerable<GameObject> Tree(bool inactive)
        {
            yield return this;
            foreach (Transform c in transform.children.ToArray())
            {
                if (inactive || c.gameObject.active)
                {
                    foreach (GameObject g in c.gameObject.Tree(inactive)) yield return g;
                }
            }
        }

        internal MonoBehaviour[] Scripts()
        {
            return components.OfType<MonoBehaviour>().ToArray();
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string name { get { return gameObject.name; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new List<Transform>();

        public void SetParent(Transform p)
        {
            if (parent != null) parent.children.Remove(this);
            parent = p;
            if (p != null) p.children.Add(this);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }
    }

    public class AsyncOperation
    {
        internal volatile bool done;
        public bool isDone { get { return done; } }
    }

    public class WaitForSeconds
    {
        internal readonly float until;

        public WaitForSeconds(float seconds)
        {
            until = Engine.time + seconds;
        }
    }

    public static class Engine
    {
        /// <summary>The current scene's objects in creation order.</summary>
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        /// <summary>Game time in seconds, advanced by the host each frame.</summary>
        public static float time;
        /// <summary>Set by SceneManager.LoadScene; the host loads it at the end of the frame.</summary>
        public static string sceneToLoad;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public bool stopped;
        }

        static readonly List<Routine> routines = new List<Routine>();

        /// <summary>Drops the current scene's objects, coroutines and selection.</summary>
        public static void Clear()
        {
            objects.Clear();
            routines.Clear();
            EventSystem.current.SetSelectedGameObject(null);
        }

        /// <summary>After a scene is built: Awake then OnEnable for each active object, in creation order.</summary>
        public static void Wake()
        {
            foreach (GameObject g in objects.ToArray())
            {
                if (g.activeInHierarchy) Wake(g);
            }
        }

        internal static void Wake(GameObject g)
        {
            foreach (MonoBehaviour s in g.Scripts())
            {
                if (!s.awoken)
                {
                    s.awoken = true;
                    Call(s, "Awake");
                }
                Call(s, "OnEnable");
            }
        }

        /// <summary>A body taken out of the scene keeps no motion.</summary>
        internal static void Disable(GameObject g)
        {
            if (g.GetComponent<Rigidbody>() != null) g.GetComponent<Rigidbody>().Sleep();
            foreach (MonoBehaviour s in g.Scripts())
            {
                if (s.awoken) Call(s, "OnDisable");
            }
            foreach (Routine r in routines)
            {
                if (r.owner.gameObject == g) r.stopped = true;
            }
        }

        /// <summary>Sends a message to every script of the active objects; Start goes once to each script.</summary>
        public static void Send(string message)
        {
            foreach (GameObject g in objects.ToArray())
            {
                foreach (MonoBehaviour s in g.Scripts())
                {
                    if (!g.activeInHierarchy || s.started != (message != "Start")) continue;
                    s.started = true;
                    Call(s, message);
                }
            }
        }

        internal static void Send(GameObject g, string message, object arg)
        {
            foreach (MonoBehaviour s in g.Scripts()) Call(s, message, arg);
        }

        static void Call(MonoBehaviour s, string message, params object[] args)
        {
            MethodInfo m = s.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return;
            try
            {
                m.Invoke(s, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }

        /// <summary>The first step runs at once; later steps run once a frame when what was yielded is ready.</summary>
        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
        {
            Routine r = new Routine { owner = owner, steps = steps };
            routines.Add(r);
            Step(r);
        }

        public static void StepCoroutines()
        {
            foreach (Routine r in routines.ToArray())
            {
                object y = r.steps.Current;
                bool ready = y is AsyncOperation ? ((AsyncOperation)y).isDone
                    : y is WaitForSeconds ? time >= ((WaitForSeconds)y).until : true;
                if (!r.stopped && ready) Step(r);
            }
            routines.RemoveAll(r => r.stopped);
        }

        static void Step(Routine r)
        {
            try
            {
                if (!r.steps.MoveNext()) r.stopped = true;
            }
            catch (Exception e)
            {
                Debug.Log(e);
                r.stopped = true;
            }
        }
    }
}
