// Stand-in for the Unity engine's player loop: what Unity does around the scripts, done plainly.
// It wakes objects (Awake, OnEnable), calls Start before the first Update, then each frame runs the
// physics contacts, Update, the coroutines, the animation events, LateUpdate and the scene loads,
// and destroys what Destroy marked at the end of the frame. Instantiate copies a hierarchy here.
//
// The public members of StandIn are the stand-in's own (Unity has none of them): the frame pump,
// scene registration, prefab assets and the folders a run or a test points the engine at.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class StandIn
    {
        #region The stand-in's own
        /// <summary>Folder that Resources.Load* reads (src/Resources, copied next to the program).</summary>
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        /// <summary>File that PlayerPrefs keeps its values in.</summary>
        public static string PlayerPrefsPath = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        /// <summary>Length of a frame in unscaled seconds.</summary>
        public static float FrameTime = 1f / 60f;
        /// <summary>Every exception a script threw; Unity logs them and goes on.</summary>
        public static List<Exception> Exceptions = new List<Exception>();
        /// <summary>Set by Application.Quit: the frame pump stops.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Registers a scene: build creates its objects and sets their fields, as the scene file would.</summary>
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Loads a registered scene at once, as Unity loads the first scene.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in live.ToList())
                if (!go.destroyed && go.transform.parent == null && !go.kept) DestroyNow(go);
            ActiveScene = name;
            Build(scenes[name]);
        }

        /// <summary>The scene loaded last.</summary>
        public static string ActiveScene { get; private set; }

        /// <summary>Runs build with waking held back, then wakes what it created (Awake, OnEnable).</summary>
        public static void Build(Action build)
        {
            deferDepth++;
            try { build(); }
            finally { deferDepth--; }
            WakePending();
        }

        /// <summary>Makes a prefab asset: what make creates is never woken, found or unloaded; Instantiate copies it.</summary>
        public static GameObject Prefab(Func<GameObject> make)
        {
            assetDepth++;
            try { return make(); }
            finally { assetDepth--; }
        }

        /// <summary>Runs one frame of FrameTime unscaled seconds.</summary>
        public static void Frame()
        {
            if (QuitRequested) return;
            Time.Advance(FrameTime);
            Input.NextFrame();
            OVRInput.NextFrame();

            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.onEnabled && !mb.started)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            // Contacts are checked once per frame, before Update, and there is no FixedUpdate,
            // unlike Unity, which steps physics and calls FixedUpdate on a fixed timestep that can
            // run zero or several times in a frame.
            Physics.Step();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.onEnabled && mb.started) Call(mb, "Update");
            StepCoroutines();
            Animator.Step();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.onEnabled && mb.started) Call(mb, "LateUpdate");
            Oculus.Platform.Callbacks.Run();
            SceneManagement.SceneManager.Step();

            foreach (var d in doomed.ToArray())
                if (d.Value <= Time.time)
                {
                    doomed.Remove(d);
                    DestroyNow(d.Key);
                }
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>Runs frames until Application.Quit or maxFrames; returns the frames run.</summary>
        public static int Run(int maxFrames)
        {
            int n = 0;
            while (!QuitRequested && n < maxFrames)
            {
                Frame();
                n++;
            }
            return n;
        }

        /// <summary>Runs frames for the given unscaled seconds.</summary>
        public static void RunSeconds(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f && !QuitRequested; t += FrameTime) Frame();
        }
        #endregion

        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static List<GameObject> live = new List<GameObject>();
        static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static List<Component> pending = new List<Component>();
        static Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        static int deferDepth, assetDepth;

        internal static void Created(GameObject go)
        {
            if (assetDepth > 0) go.isAsset = true;
            else live.Add(go);
        }

        internal static void Added(Component c)
        {
            if (c.go.isAsset) return;
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (deferDepth > 0)
            {
                c.held = true;
                pending.Add(c);
            }
            else Refresh(c);
        }

        static void WakePending()
        {
            if (deferDepth > 0) return;
            Component[] list = pending.ToArray();
            pending.Clear();
            foreach (Component c in list) c.held = false;
            foreach (Component c in list) Refresh(c);
        }

        /// <summary>Brings a component's Awake/OnEnable/OnDisable in line with its object's state.</summary>
        internal static void Refresh(Component c)
        {
            if (c.destroyed || c.held || c.go.isAsset) return;
            bool live = c.go.activeInHierarchy;
            if (live && !c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour) Call(c, "Awake");
            }
            if (c is Behaviour b && !c.destroyed)
            {
                bool on = live && b.enabled && c.awoken;
                if (on && !b.onEnabled)
                {
                    b.onEnabled = true;
                    if (c is MonoBehaviour) Call(c, "OnEnable");
                }
                else if (!on && b.onEnabled)
                {
                    b.onEnabled = false;
                    if (c is MonoBehaviour) Call(c, "OnDisable");
                }
            }
            if (!live && c is MonoBehaviour owner) StopCoroutines(owner, null);
        }

        internal static void RefreshTree(GameObject go)
        {
            if (go.isAsset) return;
            foreach (Component c in go.components.ToArray()) Refresh(c);
            foreach (Transform child in go.transform.children.ToArray()) RefreshTree(child.gameObject);
        }

        static MethodInfo Message(Type type, string name, int args)
        {
            string key = type.FullName + ":" + name + ":" + args;
            if (messages.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return messages[key] = m;
        }

        /// <summary>Calls the most derived method of that name, as Unity sends a message.</summary>
        internal static void Call(Component c, string name, object arg = null)
        {
            // The argument count must match exactly, so an OnCollisionEnter declared without its
            // Collision parameter is never called by Send, unlike Unity, which also calls the
            // parameterless form.
            MethodInfo m = Message(c.GetType(), name, arg == null ? 0 : 1);
            if (m == null) return;
            Guard(() => m.Invoke(c, arg == null ? null : new[] { arg }));
        }

        /// <summary>Sends a message to every script on the object, as SendMessage does.</summary>
        internal static void Send(GameObject go, string name, object arg = null)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && c.awoken && !c.destroyed) Call(c, name, arg);
        }

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Exceptions.Add(e);
                Debug.LogException(e);
            }
        }

        internal static T[] Find<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in live)
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T t && !c.destroyed) found.Add(t);
            return found.ToArray();
        }

        #region Destroy
        internal static void Destroy(Object obj, float t)
        {
            // Destroying a Transform is ignored without a message, unlike Unity, which logs an
            // error for it.
            if (ReferenceEquals(obj, null) || obj.destroyed || obj is Transform) return;
            doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                // Destroying a prefab asset is ignored without a message, unlike Unity, which
                // refuses to destroy assets and logs an error.
                if (go.isAsset) return;
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) Kill(c);
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
                live.Remove(go);
                go.transform.destroyed = true;
                go.destroyed = true;
            }
            else if (obj is Component c)
            {
                if (c.go.isAsset) return;
                Kill(c);
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Kill(Component c)
        {
            if (c is Transform) return;
            if (c is Behaviour b && b.onEnabled)
            {
                b.onEnabled = false;
                if (c is MonoBehaviour) Call(c, "OnDisable");
            }
            if (c.awoken && c is MonoBehaviour mb)
            {
                Call(c, "OnDestroy");
                StopCoroutines(mb, null);
            }
            c.destroyed = true;
        }
        #endregion

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == (object)owner && (routine == null || co.routine == routine)) co.done = true;
        }

        static void Step(Coroutine co)
        {
            bool more = false;
            Guard(() => { more = co.routine.MoveNext(); });
            if (!more)
            {
                co.done = true;
                return;
            }
            object y = co.routine.Current;
            co.wait = null;
            co.resumeTime = 0;
            co.resumeFrame = Time.frameCount + 1;
            if (y is WaitForSeconds w) co.resumeTime = Time.time + w.seconds;
            else co.wait = y;
        }

        static bool Ready(Coroutine co)
        {
            if (Time.frameCount < co.resumeFrame || Time.time < co.resumeTime) return false;
            switch (co.wait)
            {
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                // Any other yielded value, including the Coroutine that StartCoroutine returns or
                // a nested IEnumerator, resumes on the next frame, and a yielded IEnumerator is
                // never run, unlike Unity, which waits for the inner coroutine to finish and runs
                // a yielded IEnumerator as one.
                default: return true;
            }
        }

        static void StepCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) co.done = true;
                else if (Ready(co)) Step(co);
            }
        }
        #endregion

        #region Instantiate
        internal static T Clone<T>(T original, Transform parent, bool posed, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy;
            deferDepth++;
            int prefabs = assetDepth;
            assetDepth = 0;
            try
            {
                copy = CloneTree(source, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component from) Serialization.CopyFields(from, pair.Value, map, 0);
                copy.name = source.name + "(Clone)";
                if (parent != null) copy.transform.SetParent(parent, false);
                if (posed)
                {
                    copy.transform.position = position;
                    copy.transform.rotation = rotation;
                }
            }
            finally
            {
                assetDepth = prefabs;
                deferDepth--;
            }
            WakePending();
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.active = source.active;
            go.layer = source.layer;
            go.tag = source.tag;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
                if (!(c is Transform) && !c.destroyed) map[c] = go.AddComponent(c.GetType());
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentT = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }
        #endregion
    }
}
