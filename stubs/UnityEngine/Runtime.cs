// Stand-in for the Unity player loop: it keeps the live objects, sends the lifecycle messages
// (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationPause),
// runs coroutines and Invoke, steps physics, destroys objects and loads scenes. The host drives it
// frame by frame; the settings (data folder, Resources path, network address) are read here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Runtime
    {
        private class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float time;
        }

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        private static readonly Dictionary<string, int> sceneIndices = new Dictionary<string, int>();
        private static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        private static readonly List<Action> nextFrame = new List<Action>();
        private static long order;
        private static string pendingScene;
        internal static bool loading;
        internal static bool inFixedUpdate;

        public static TextWriter Out = Console.Out;

        // Settings: GAME_DATA_DIR (PlayerPrefs), GAME_ASSETS_DIR (Application.dataPath), GAME_NETWORK_URL (where WWW goes).
        public static string DataFolder = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.GetFullPath("data");
        public static string AssetsFolder = Environment.GetEnvironmentVariable("GAME_ASSETS_DIR") ?? FindAssets();
        public static string NetworkUrl = Environment.GetEnvironmentVariable("GAME_NETWORK_URL") ?? "http://127.0.0.1:9";

        public static Scene ActiveScene { get; private set; }

        // The clock's reading when the game started: UnbiasedTime counts on from it with the game's time.
        public static DateTime StartedAt { get; private set; } = DateTime.Now;

        // A fresh start of the player: no objects, time from zero, no input, PlayerPrefs read again from the data folder.
        public static void Reset()
        {
            objects.Clear();
            destroyQueue.Clear();
            invokes.Clear();
            nextFrame.Clear();
            pendingScene = null;
            loading = false;
            Time.time = Time.realtimeSinceStartup = Time.deltaTime = 0f;
            Time.frameCount = 0;
            StartedAt = DateTime.Now;
            Input.Reset();
            PlayerPrefs.Reload();
            Social.Reset();
            AndroidJavaObject.Calls.Clear();
        }

        private static string FindAssets()
        {
            for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            {
                string candidate = Path.Combine(d.FullName, "src", "Assets");
                if (Directory.Exists(candidate)) return candidate;
            }
            return Path.GetFullPath(Path.Combine("src", "Assets"));
        }

        public static void Print(string category, string text)
        {
            Out.WriteLine("[" + category + "] " + text);
        }

        internal static void Register(GameObject go)
        {
            go.order = order++;
            objects.Add(go);
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return objects.Where(go => !go.destroyed && !go.isPrefab).ToList();
        }

        private static IEnumerable<MonoBehaviour> Behaviours()
        {
            return LiveObjects().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
        }

        // A prefab is an asset: it is never woken, updated or found, only copied by Instantiate.
        public static void MakePrefab(GameObject go)
        {
            go.isPrefab = true;
            foreach (Transform child in go.transform.children) MakePrefab(child.gameObject);
        }

        public static void RegisterScene(string name, int buildIndex, Action build)
        {
            sceneBuilders[name] = build;
            sceneIndices[name] = buildIndex;
        }

        internal static void RequestScene(string name) { pendingScene = name; }

        internal static string SceneName(int buildIndex) { return sceneIndices.First(p => p.Value == buildIndex).Key; }

        // Loads a scene now: every object not kept by DontDestroyOnLoad goes, the builder makes the new ones,
        // and they wake together once all their references are set, as when Unity loads a scene.
        public static void LoadScene(string name)
        {
            pendingScene = null;
            if (!sceneBuilders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList()) DestroyNow(go);
            long first = order;
            ActiveScene = new Scene(name, sceneIndices[name]);
            loading = true;
            try
            {
                sceneBuilders[name]();
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject go in LiveObjects().Where(g => g.order >= first && g.transform.parent == null)) RefreshActivation(go);
        }

        // Sends Awake, OnEnable and OnDisable as the object's activation and the behaviours' enabled state require.
        internal static void RefreshActivation(GameObject go)
        {
            if (go.isPrefab || go.destroyed) return;
            bool active = go.activeInHierarchy;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.destroyed) continue;
                if (active && !mb.awoken)
                {
                    mb.awoken = true;
                    Call(mb, "Awake");
                }
                bool enable = active && mb.enabled && mb.awoken && !mb.destroyed;
                if (enable && !mb.enableCalled)
                {
                    mb.enableCalled = true;
                    Call(mb, "OnEnable");
                }
                else if (!enable && mb.enableCalled)
                {
                    mb.enableCalled = false;
                    Call(mb, "OnDisable");
                }
                if (!active) StopCoroutines(mb);
            }
            foreach (Transform child in go.transform.children.ToList()) RefreshActivation(child.gameObject);
        }

        private static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in mb.coroutines) c.done = true;
            mb.coroutines.Clear();
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            if (methodCache.TryGetValue(key, out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            }
            methodCache[key] = found;
            return found;
        }

        internal static void Call(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return;
            Invoke(mb, m, arg);
        }

        internal static void Send(MonoBehaviour mb, string name, object arg)
        {
            if (mb.destroyed) return;
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m != null) Invoke(mb, m, arg);
        }

        private static void Invoke(MonoBehaviour mb, MethodInfo m, object arg)
        {
            try
            {
                m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        // One frame of the game: Start, FixedUpdate and the physics step, Update, Invoke, coroutines,
        // LateUpdate, end-of-frame coroutines, then the queued destroys and scene loads.
        public static void Frame(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            // In Unity, realtimeSinceStartup follows the wall clock; here it moves only by each
            // frame's deltaTime and by PassInBackground, so a slow host frame does not advance it.
            Time.realtimeSinceStartup += deltaTime;
            foreach (Action a in nextFrame.ToList())
            {
                nextFrame.Remove(a);
                a();
            }

            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }

            // Unity runs FixedUpdate and its physics step zero or more times per frame to keep
            // pace with elapsed time; here every frame runs exactly one, whatever deltaTime is.
            inFixedUpdate = true;
            Time.deltaTime = Time.fixedDeltaTime;
            RunPhase("FixedUpdate");
            foreach (GameObject go in LiveObjects().Where(g => g.activeInHierarchy))
            {
                foreach (Rigidbody2D rb in go.GetComponents<Rigidbody2D>()) rb.PhysicsStep(Time.fixedDeltaTime);
            }
            Physics2D.SolveJoints();
            inFixedUpdate = false;
            Time.deltaTime = deltaTime;

            RunPhase("Update");

            foreach (Invocation inv in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (!inv.target.destroyed) Call(inv.target, inv.method);
            }

            ResumeCoroutines(false);

            foreach (GameObject go in LiveObjects().Where(g => g.activeInHierarchy))
            {
                foreach (Component c in go.components.ToList()) c.EngineUpdate(deltaTime);
            }

            RunPhase("LateUpdate");
            ResumeCoroutines(true);

            foreach (var pair in destroyQueue.Where(p => p.Value <= Time.time).ToList())
            {
                destroyQueue.Remove(pair);
                if (!pair.Key.destroyed) DestroyNow(pair.Key);
            }
            Input.EndFrame();
            if (pendingScene != null) LoadScene(pendingScene);
        }

        private static void RunPhase(string name)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started && mb.isActiveAndEnabled) Call(mb, name);
            }
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                foreach (Coroutine co in mb.coroutines.ToList())
                {
                    if (co.done || mb.destroyed) continue;
                    object w = co.waitingOn;
                    bool ready;
                    if (w is WaitForEndOfFrame) ready = endOfFrame;
                    else if (endOfFrame) ready = false;
                    else if (Time.frameCount == co.yieldFrame) ready = false;
                    else if (w is WaitForSeconds) ready = Time.time >= co.resumeAt;
                    else if (w is Coroutine inner) ready = inner.done;
                    else if (w is WWW www) ready = www.WaitDone();
                    else ready = true;
                    if (ready) Advance(co);
                }
            }
        }

        // Runs a coroutine to its next yield and records what it waits for.
        internal static void Advance(Coroutine co)
        {
            while (!co.done && co.stack.Count > 0)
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
                    co.stack.Clear();
                    break;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitingOn = y;
                co.yieldFrame = Time.frameCount;
                co.resumeAt = y is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
                return;
            }
            co.done = true;
            co.owner.coroutines.Remove(co);
        }

        internal static void ScheduleInvoke(MonoBehaviour mb, string method, float time)
        {
            invokes.Add(new Invocation { target = mb, method = method, time = Time.time + time });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method) { invokes.RemoveAll(i => i.target == (object)mb && i.method == method); }

        // Runs an action at the start of the next frame (a message from outside the game, such as the Android activity's).
        public static void OnNextFrame(Action action) { nextFrame.Add(action); }

        internal static void QueueDestroy(Object obj, float at) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, at)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList()) DestroyComponent(c);
                go.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb && !mb.destroyed)
            {
                if (mb.enableCalled)
                {
                    mb.enableCalled = false;
                    Call(mb, "OnDisable");
                }
                if (mb.awoken) Call(mb, "OnDestroy");
                StopCoroutines(mb);
                invokes.RemoveAll(i => i.target == (object)mb);
            }
            c.destroyed = true;
        }

        // While the app is in the background no frame runs, but the real clock goes on.
        public static void PassInBackground(float seconds)
        {
            Time.realtimeSinceStartup += seconds;
        }

        // The app goes to the background (true) or comes back (false).
        public static void Pause(bool paused)
        {
            // Unity also sends OnApplicationFocus when the app leaves or returns to the
            // foreground; this stub sends only OnApplicationPause.
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.gameObject.activeInHierarchy) Call(mb, "OnApplicationPause", paused);
            }
        }

        /// <summary>
        /// When Unity quits, it follows OnApplicationQuit by disabling and destroying every object,
        /// which sends OnDisable and OnDestroy; here only OnApplicationQuit is sent before
        /// PlayerPrefs are saved.
        /// </summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.gameObject.activeInHierarchy) Call(mb, "OnApplicationQuit");
            }
            PlayerPrefs.Save();
        }
    }
}
