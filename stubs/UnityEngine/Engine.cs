// Stand-in for the Unity player loop: the host runs frames, and the lifecycle methods are called by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> Scene = new List<GameObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        static HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();

        public static bool QuitRequested { get; internal set; }

        /// <summary>Runs one frame of deltaTime seconds: Start, Update, coroutines, physics, audio, then destroys.</summary>
        public static void Frame(float deltaTime)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            // Unlike Unity, no maximumDeltaTime cap applies, so a long frame passes its full
            // length to Update, physics and WaitForSeconds.
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += deltaTime;
            keysUp = pendingKeys;
            pendingKeys = new HashSet<KeyCode>();

            var objects = Scene.ToArray();
            foreach (var behaviour in Running(objects).Where(b => !b.started && !Doomed(b)).ToArray())
            {
                behaviour.started = true;
                var result = CallLifecycle(behaviour, "Start");
                if (result is IEnumerator routine)
                    behaviour.StartCoroutine(routine);
            }
            foreach (var behaviour in Running(objects).Where(b => b.started).ToArray())
            {
                if (behaviour.isActiveAndEnabled && !behaviour.destroyed)
                    CallLifecycle(behaviour, "Update");
            }
            foreach (var coroutine in Coroutines.ToArray())
            {
                if (!coroutine.done && coroutine.frame != Time.frameCount)
                    Step(coroutine);
            }
            Coroutines.RemoveAll(c => c.done);
            // Frame calls no FixedUpdate or LateUpdate, and bodies move once per frame by the
            // scaled delta after Update and coroutines; Unity steps physics on its fixed timestep
            // before Update.
            foreach (var g in objects.Where(g => !g.destroyed && g.activeInHierarchy))
            {
                foreach (var body in g.components.OfType<Rigidbody2D>())
                    body.Simulate(Time.deltaTime);
                foreach (var source in g.components.OfType<AudioSource>())
                    source.Advance(deltaTime);
            }
            FlushDestroyed();
        }

        /// <summary>The key goes up in the next frame.</summary>
        public static void KeyUp(KeyCode key) { pendingKeys.Add(key); }

        internal static bool IsKeyUp(KeyCode key) { return keysUp.Contains(key); }

        /// <summary>A pointer click on the object, as the event system delivers it; false when the event system is off.</summary>
        public static bool Click(GameObject target)
        {
            // The click goes straight to the target with no raycast, so overlapping UI cannot
            // block it; in Unity a click needs a raycast hit and a press and release on the same
            // object.
            var eventSystem = EventSystem.current;
            if (eventSystem == null || !eventSystem.isActiveAndEnabled || target == null || !target.activeInHierarchy)
                return false;
            for (var t = target.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.components.OfType<IPointerClickHandler>()
                    .Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
                if (handlers.Length == 0)
                    continue;
                foreach (var handler in handlers)
                    Invoke(handler, () => handler.OnPointerClick(new PointerEventData(eventSystem)));
                return true;
            }
            return false;
        }

        /// <summary>Destroys every scene object and clears the frame state.</summary>
        public static void Reset()
        {
            foreach (var g in Scene.Where(g => g.transform.parent == null).ToArray())
                DestroyNow(g);
            Scene.Clear();
            Coroutines.Clear();
            destroyQueue.Clear();
            keysUp.Clear();
            pendingKeys.Clear();
            Time.time = Time.unscaledTime = 0;
            Time.frameCount = 0;
            Time.timeScale = 1;
            QuitRequested = false;
        }

        static IEnumerable<MonoBehaviour> Running(GameObject[] objects)
        {
            return objects.Where(g => !g.destroyed && g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>())
                .Where(b => b.awoken && b.enabled && !b.destroyed);
        }

        /// <summary>As in Unity, a behaviour destroyed before its first frame (in Awake, say) never starts.</summary>
        static bool Doomed(Component component)
        {
            for (var t = component.transform; t != null; t = t.parent)
                if (destroyQueue.Contains(t.gameObject))
                    return true;
            return destroyQueue.Contains(component);
        }

        internal static void Propagate(GameObject g, bool on, bool root = false)
        {
            if (g.isAsset || (!root && !g.active))
                return;
            foreach (var component in g.components.ToArray())
            {
                if (on)
                    Enable(component);
                else if (component is Behaviour behaviour && behaviour.awoken)
                {
                    if (behaviour is MonoBehaviour mono)
                        mono.StopAllCoroutines();
                    if (behaviour.enabled)
                        CallLifecycle(behaviour, "OnDisable");
                }
            }
            foreach (Transform child in g.transform)
                Propagate(child.gameObject, on);
        }

        internal static void Enable(Component component)
        {
            if (!(component is Behaviour behaviour) || component.destroyed || !component.gameObject.activeInHierarchy)
                return;
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                CallLifecycle(behaviour, "Awake");
            }
            if (behaviour.enabled && component.gameObject.activeInHierarchy)
                CallLifecycle(behaviour, "OnEnable");
        }

        internal static object CallLifecycle(Component component, string name)
        {
            var method = FindMethod(component.GetType(), name, 0);
            return method == null ? null : Invoke(component, method, null);
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            string key = type.FullName + "." + name + "/" + parameters;
            if (methods.TryGetValue(key, out var found))
                return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethod);
            }
            return methods[key] = found;
        }

        internal static object Invoke(object target, MethodInfo method, object[] args)
        {
            object result = null;
            Invoke(target, () => result = method.Invoke(target, args));
            return result;
        }

        static void Invoke(object target, Action call)
        {
            try
            {
                call();
            }
            catch (Exception e)
            {
                var inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Debug.LogError(inner + " (in " + target + ")");
            }
        }

        internal static void Step(Coroutine c)
        {
            if (c.owner.destroyed)
                c.done = true;
            if (c.done
                || (c.wait is WaitForSeconds && Time.time < c.resumeAt)
                || (c.wait is AsyncOperation operation && !operation.isDone)
                || (c.wait is Coroutine other && !other.done))
                return;
            c.wait = null;
            while (c.stack.Count > 0)
            {
                var top = c.stack.Peek();
                bool moved = false;
                Invoke(c.owner, () => moved = top.MoveNext());
                if (!moved)
                {
                    c.stack.Pop();
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                if (current is WaitForSeconds wait)
                    c.resumeAt = Time.time + wait.seconds;
                c.wait = current;
                c.frame = Time.frameCount;
                return;
            }
            c.done = true;
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null && !destroyQueue.Contains(obj) && !(obj is GameObject g && g.isAsset))
                destroyQueue.Add(obj);
        }

        static void FlushDestroyed()
        {
            var queue = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (var obj in queue)
                DestroyNow(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is Component component)
            {
                if (component.gameObject.activeInHierarchy && component is Behaviour b && b.awoken && b.enabled)
                    CallLifecycle(component, "OnDisable");
                Kill(component);
                component.gameObject.components.Remove(component);
                return;
            }
            var g = (GameObject)obj;
            if (g.activeInHierarchy)
                Propagate(g, false, true);
            g.transform.SetParentQuiet(null);
            KillTree(g);
        }

        static void KillTree(GameObject g)
        {
            foreach (Transform child in g.transform)
                KillTree(child.gameObject);
            foreach (var component in g.components.ToArray())
                Kill(component);
            g.destroyed = true;
            Scene.Remove(g);
        }

        static void Kill(Component component)
        {
            if (component is MonoBehaviour mono)
                mono.StopAllCoroutines();
            if (component is Behaviour b && b.awoken)
                CallLifecycle(component, "OnDestroy");
            component.destroyed = true;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    /// <summary>
    /// Only four keys exist here; Unity's KeyCode covers the whole keyboard, the mouse and
    /// joysticks.
    /// </summary>
    public enum KeyCode
    {
        None,
        Escape,
        Return,
        Space
    }

    public static class Input
    {
        public static bool GetKeyUp(KeyCode key) { return Engine.IsKeyUp(key); }
    }

    public static class Application
    {
        static string _persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");

        /// <summary>Exists whenever it is read, as Unity's does.</summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(_persistentDataPath); return _persistentDataPath; }
            // This is settable here; Unity's persistentDataPath is read-only.
            set { _persistentDataPath = value; }
        }

        /// <summary>
        /// This only sets QuitRequested and leaves stopping to the host, whereas Unity's player
        /// quits.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class Screen
    {
        /// <summary>
        /// These are settable here and start at 1920 by 1080; in Unity they are read-only and
        /// follow the window.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }

        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Scenes are not part of this build: the name is recorded.</summary>
        public static string LoadedScene { get; private set; }

        public static void LoadScene(string sceneName)
        {
            // Scene objects stay as they are; Unity's single-mode load would destroy every object
            // not marked DontDestroyOnLoad.
            LoadedScene = sceneName;
            Debug.Log("LoadScene " + sceneName);
        }
    }
}
