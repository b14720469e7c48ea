// Stands in for the Unity engine, which these machines lack: a plain stand-in of just the members
// the game's scripts call (objects, components, the frame loop, coroutines and Invoke, time, keys,
// scene reload and quit). Members that Unity lacks are marked "host:"; the example calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        private readonly List<MonoBehaviour> components = new List<MonoBehaviour>();

        public string name;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform(this);
            scene.Add(this);
        }

        public static GameObject Find(string name) => scene.Find(o => o.name == name);

        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>This object's components and those of every object below it.</summary>
        public T[] GetComponentsInChildren<T>() =>
            scene.Where(o => o.IsBelow(this)).SelectMany(o => o.components.OfType<T>()).ToArray();

        private bool IsBelow(GameObject root)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (t.gameObject == root) return true;
            }
            return false;
        }

        internal static List<MonoBehaviour> Behaviours() => scene.SelectMany(o => o.components).ToList();
    }

    public class Transform
    {
        public GameObject gameObject { get; }
        public Transform parent { get; private set; }

        internal Transform(GameObject gameObject) => this.gameObject = gameObject;

        public void SetParent(Transform parent) => this.parent = parent;
    }

    public class MonoBehaviour
    {
        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float due;
            public bool invoke;
        }

        private static readonly List<Routine> routines = new List<Routine>();

        public GameObject gameObject { get; internal set; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>Runs the routine up to its first yield now; the rest when its wait is over.</summary>
        public void StartCoroutine(IEnumerator routine) => Begin(routine, false);

        public void StopAllCoroutines() => routines.RemoveAll(r => r.owner == this && !r.invoke);

        /// <summary>Calls the named method of this behaviour, private too, after that much game time.</summary>
        public void Invoke(string methodName, float time) => Begin(Delayed(methodName, time), true);

        private IEnumerator Delayed(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Call(methodName);
        }

        private void Begin(IEnumerator body, bool invoke)
        {
            Routine routine = new Routine { owner = this, body = body, invoke = invoke };
            routines.Add(routine);
            Step(routine);
        }

        private static void Step(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            routine.due = Time.time + ((routine.body.Current as WaitForSeconds)?.seconds ?? 0f);
        }

        internal static void RunDue()
        {
            foreach (Routine routine in routines.ToArray())
            {
                if (routines.Contains(routine) && routine.due <= Time.time) Step(routine);
            }
        }

        internal static void DropAll() => routines.Clear();

        internal void Call(string methodName) =>
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>A named blank placeholder: the game ships no image files.</summary>
    public class Texture
    {
        public string name;
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }

        internal static void Advance(float delta)
        {
            deltaTime = delta;
            time += delta;
        }
    }

    public enum KeyCode { Return, KeypadEnter }

    public static class Input
    {
        private static HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        /// <summary>host: the key is down in the next frame only.</summary>
        public static void Press(KeyCode key) => pressed.Add(key);

        internal static void NextFrame()
        {
            down = pressed;
            pressed = new HashSet<KeyCode>();
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Application
    {
        /// <summary>host: set once the game has called Quit; the host's loop ends on it.</summary>
        public static bool quitRequested { get; private set; }

        public static void Quit() => quitRequested = true;

        /// <summary>host: one frame: time moves on, Update on every behaviour, then the coroutines and
        /// invokes that are due, then a scene load asked for in it.</summary>
        public static void RunFrame(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.NextFrame();
            foreach (MonoBehaviour behaviour in GameObject.Behaviours()) behaviour.Call("Update");
            MonoBehaviour.RunDue();
            SceneManagement.SceneManager.LoadPending();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        private static int? pending;

        /// <summary>host: the builder that creates a scene's objects and sets their fields.</summary>
        public static void Register(int sceneBuildIndex, Action build) => builders[sceneBuildIndex] = build;

        /// <summary>The scene is loaded at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

        internal static void LoadPending()
        {
            if (pending == null) return;
            Action build = builders[pending.Value];
            pending = null;
            GameObject.scene.Clear();
            MonoBehaviour.DropAll();
            build();
            List<MonoBehaviour> behaviours = GameObject.Behaviours();
            foreach (MonoBehaviour behaviour in behaviours) behaviour.Call("Awake");
            foreach (MonoBehaviour behaviour in behaviours) behaviour.Call("Start");
        }
    }
}
