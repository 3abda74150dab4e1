// Stand-in for the Unity engine (UnityEngine): the player loop (Engine.Frame), life cycle by reflection, Time, scenes, Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.05f;

        public static TextWriter Output = Console.Out;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static int building;
        static List<Action> later = new List<Action>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        internal static string pendingScene;
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

        // ---- public extension API ----

        public static void Frame()
        {
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += FrameTime;
            Time.realtimeSinceStartup += FrameTime;
            Time.frameCount++;

            List<Action> now = later;
            later = new List<Action>();
            foreach (Action a in now)
                Guard(a);

            Component[] all = components.ToArray();
            foreach (Component c in all)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.onEnabled && !mb.started && Live(mb))
                {
                    mb.started = true;
                    IEnumerator e = CallMethod(mb, "Start", null) as IEnumerator;
                    if (e != null && Live(mb))
                        mb.StartCoroutine(e);
                }
            }
            all = components.ToArray();
            CallAll(all, "FixedUpdate");
            CallAll(all, "Update");
            foreach (Component c in all)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && Running(mb))
                    ResumeCoroutines(mb, false);
            }
            CallAll(all, "LateUpdate");
            // Each camera "renders": its object's scripts get OnPreRender and OnPostRender.
            Component[] cameraScripts = Array.FindAll(all, c => c.GetComponent<Camera>() != null);
            CallAll(cameraScripts, "OnPreRender");
            CallAll(cameraScripts, "OnPostRender");
            Physics.CheckTriggers();
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && Running(mb))
                    ResumeCoroutines(mb, true);
            }

            List<KeyValuePair<Object, float>> due = destroys.FindAll(p => p.Value <= Time.time + 0.0001f);
            destroys.RemoveAll(p => p.Value <= Time.time + 0.0001f);
            foreach (KeyValuePair<Object, float> p in due)
                DestroyNow(p.Key);

            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadSceneNow(scene);
            }
            components.RemoveAll(c => c.destroyed);
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 0.0001);
            for (int i = 0; i < frames; i++)
                Frame();
        }

        public static void Later(Action a)
        {
            later.Add(a);
        }

        public static GameObject NewPrefab(string name)
        {
            GameObject go = new GameObject(name);
            go.prefabRoot = true;
            return go;
        }

        public static void Reset()
        {
            foreach (GameObject go in objects)
                go.destroyed = true;
            foreach (Component c in components)
                c.destroyed = true;
            objects.Clear();
            components.Clear();
            later.Clear();
            destroys.Clear();
            scenes.Clear();
            pendingScene = null;
            building = 0;
            SceneManager.activeScene = "";
            Resources.registry.Clear();
            Physics.Clear();
            Time.ResetTime();
            PlayerPrefs.Drop();
        }

        // ---- life cycle ----

        static bool Live(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabledValue && mb.gameObject.activeInHierarchy && !mb.gameObject.InPrefab;
        }

        // Coroutines go on while the object is active, even with the behaviour disabled (as Unity).
        static bool Running(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.gameObject.activeInHierarchy && !mb.gameObject.InPrefab;
        }

        static void CallAll(Component[] all, string method)
        {
            foreach (Component c in all)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.started && mb.onEnabled && Live(mb))
                    CallMethod(mb, method, null);
            }
        }

        // Brings one component's Awake/OnEnable/OnDisable state in line with its object's activity.
        internal static void Sync(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || building > 0 || mb.destroyed || c.gameObject.InPrefab)
                return;
            if (!mb.awoken && mb.gameObject.activeInHierarchy)
            {
                mb.awoken = true;
                CallMethod(mb, "Awake", null);
            }
            bool want = !mb.destroyed && mb.enabledValue && mb.gameObject.activeInHierarchy;
            if (want && !mb.onEnabled)
            {
                mb.onEnabled = true;
                CallMethod(mb, "OnEnable", null);
            }
            else if (!want && mb.onEnabled)
            {
                mb.onEnabled = false;
                CallMethod(mb, "OnDisable", null);
            }
            if (!mb.gameObject.activeInHierarchy)
                StopCoroutines(mb);
        }

        internal static void SyncHierarchy(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                Sync(c);
            Transform t = go.transform;
            for (int i = 0; i < t.childCount; i++)
                SyncHierarchy(t.GetChild(i).gameObject);
        }

        internal static void SyncAll()
        {
            if (building > 0)
                return;
            foreach (Component c in components.ToArray())
                Sync(c);
        }

        static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in mb.coroutines)
                co.done = true;
            mb.coroutines.Clear();
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj, float at)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, at));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
                return;
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (comp is Transform)
                go = comp.gameObject;
            if (go != null)
            {
                List<GameObject> tree = new List<GameObject>();
                Gather(go.transform, tree);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray())
                        Disable(c);
                }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray())
                        Kill(c);
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.Detach();
                Physics.Forget(go);
                return;
            }
            if (comp != null)
            {
                Disable(comp);
                Kill(comp);
                comp.gameObject.components.Remove(comp);
                return;
            }
            obj.destroyed = true;
        }

        static void Gather(Transform t, List<GameObject> tree)
        {
            tree.Add(t.gameObject);
            for (int i = 0; i < t.childCount; i++)
                Gather(t.GetChild(i), tree);
        }

        static void Disable(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.destroyed)
                return;
            if (mb.onEnabled)
            {
                mb.onEnabled = false;
                CallMethod(mb, "OnDisable", null);
            }
            StopCoroutines(mb);
        }

        static void Kill(Component c)
        {
            if (c.destroyed)
                return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && mb.awoken)
                CallMethod(mb, "OnDestroy", null);
            if (mb != null)
                StopCoroutines(mb);
            c.destroyed = true;
        }

        // ---- reflection calls ----

        // The named instance method (private too, base classes too): with one parameter when an argument is given, else none;
        // the other kind when that is all there is.
        static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            string key = type.FullName + ":" + name + ":" + withArg;
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found))
                return found;
            MethodInfo other = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethod)
                        continue;
                    int n = m.GetParameters().Length;
                    if (n == (withArg ? 1 : 0))
                    {
                        found = m;
                        break;
                    }
                    if (n <= 1 && other == null)
                        other = m;
                }
            }
            found = found ?? other;
            methodCache[key] = found;
            return found;
        }

        // Calls target's method by name (private too); with one argument when the method takes one. Null when absent.
        internal static object CallMethod(Object target, string name, object arg)
        {
            bool found;
            return Invoke(target, name, arg, out found);
        }

        internal static bool CallMessage(Object target, string name, object arg)
        {
            bool found;
            Invoke(target, name, arg, out found);
            return found;
        }

        static object Invoke(Object target, string name, object arg, out bool found)
        {
            MethodInfo m = FindMethod(target.GetType(), name, arg != null);
            found = m != null;
            if (m == null)
                return null;
            object[] args;
            if (m.GetParameters().Length == 1)
            {
                Type pt = m.GetParameters()[0].ParameterType;
                if (arg == null && pt.IsValueType)
                    arg = Activator.CreateInstance(pt);
                args = new object[] { arg };
            }
            else
            {
                args = new object[0];
            }
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            catch (ArgumentException e)
            {
                Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": " + e.Message);
                return null;
            }
        }

        static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // ---- coroutines ----

        static void ResumeCoroutines(MonoBehaviour mb, bool endOfFrame)
        {
            foreach (Coroutine co in mb.coroutines.ToArray())
            {
                if (co.done || (co.waitFor is WaitForEndOfFrame) != endOfFrame)
                    continue;
                if (!endOfFrame && co.resumeAt > Time.time + 0.0001f)
                    continue;
                if (co.resumeFrame > Time.frameCount)
                    continue;
                Coroutine inner = co.waitFor as Coroutine;
                if (inner != null && !inner.done)
                    continue;
                Step(co);
            }
            mb.coroutines.RemoveAll(c => c.done);
        }

        // Runs a coroutine up to its next yield and records what it waits for.
        internal static void Step(Coroutine co)
        {
            co.waitFor = null;
            co.resumeAt = 0f;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    break;
                }
                if (co.done)
                    break;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                        co.done = true;
                    continue;
                }
                object y = top.Current;
                co.resumeFrame = Time.frameCount + 1;
                if (y is IEnumerator)
                {
                    co.stack.Push((IEnumerator)y);
                    continue;
                }
                co.waitFor = y;
                if (y is WaitForSeconds)
                    co.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
                else if (y is WaitForEndOfFrame)
                    co.resumeFrame = Time.frameCount;
                return;
            }
            co.owner.coroutines.Remove(co);
        }

        // ---- scenes ----

        static void LoadSceneNow(string name)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.prefabRoot)
                    DestroyNow(go);
            }
            Action builder;
            if (!scenes.TryGetValue(name, out builder))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            SceneManager.activeScene = name;
            building++;
            try
            {
                builder();
            }
            finally
            {
                building--;
            }
            SyncAll();
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void ResetTime()
        {
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            time = 0f;
            unscaledTime = 0f;
            realtimeSinceStartup = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();

        public static void Register(string path, Object obj)
        {
            registry[path] = obj;
        }

        public static Object Load(string path)
        {
            Object obj;
            if (registry.TryGetValue(path, out obj) && obj != null)
                return obj;
            return null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string sceneName;

        public string name
        {
            get { return sceneName; }
        }
    }

    public static class SceneManager
    {
        internal static string activeScene = "";

        public static void RegisterScene(string name, System.Action builder)
        {
            Engine.scenes[name] = builder;
        }

        public static void LoadScene(string sceneName)
        {
            Engine.pendingScene = sceneName;
        }

        public static Scene GetActiveScene()
        {
            Scene s = new Scene();
            s.sceneName = activeScene;
            return s;
        }
    }
}
