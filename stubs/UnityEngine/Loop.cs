// Stand-in for the Unity engine (not here; no registry serves it): the player loop. It keeps the
// live objects, sends the MonoBehaviour messages as Unity sends them, runs coroutines and Invoke,
// destroys at the end of the frame and loads scenes. Time is simulated: each frame is one fixed step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Drives a simulated frame loop over a static registry of live objects. Each Frame advances
    /// the clock by one Step and runs Start for scripts not yet started. It then runs FixedUpdate,
    /// physics, Update, due Invoke calls, coroutines, the registered Updaters and LateUpdate,
    /// followed by due destroys and any requested scene load. Lifecycle messages are looked up by
    /// reflection per component, and exceptions thrown by game code land in Errors instead of
    /// escaping. Every list here is static and shared, so Reset has to run before each new run.
    /// </summary>
    public static class EngineLoop
    {
        /// <summary>
        /// Every frame moves the clock by this fixed amount, whereas in Unity the length of a frame
        /// follows the real time that frame took.
        /// </summary>
        public const float Step = 0.02f;

        // Other stand-ins (tweens, skeleton animation, the network room) advance here once a frame.
        public static readonly List<Action> Updaters = new List<Action>();
        // Builds the named scene's root objects; set by the start. False for an unknown scene.
        public static Func<string, bool> SceneBuilder;
        // Exceptions thrown by game code inside a message, logged and passed over as Unity does.
        public static readonly List<Exception> Errors = new List<Exception>();

        static readonly List<GameObject> sAll = new List<GameObject>();
        static readonly List<Behaviour> sBehaviours = new List<Behaviour>();
        static readonly List<Routine> sRoutines = new List<Routine>();
        static readonly List<Invocation> sInvokes = new List<Invocation>();
        static readonly HashSet<Type> sResumed = new HashSet<Type>();
        static readonly List<KeyValuePair<Object, float>> sDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> sMethods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static string sPendingScene;
        internal static string sSceneName = "";
        internal static int sSceneIndex;

        class Routine
        {
            public MonoBehaviour mOwner;
            public readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
            public Coroutine mHandle;
            public object mWait;
            public float mWaitUntil;
        }

        class Invocation
        {
            public MonoBehaviour mOwner;
            public string mName;
            public float mTime;
        }

        // Clears every object and all state, for a new run (the start and each test).
        public static void Reset()
        {
            foreach (GameObject go in sAll)
            {
                go.mDestroyed = true;
                foreach (Component c in go.mComponents)
                {
                    c.mDestroyed = true;
                }
            }
            sAll.Clear();
            sBehaviours.Clear();
            sRoutines.Clear();
            sInvokes.Clear();
            sResumed.Clear();
            sDestroy.Clear();
            Updaters.Clear();
            Errors.Clear();
            sPendingScene = null;
            sSceneName = "";
            sSceneIndex = 0;
            Time.Reset();
            Resources.Reset();
            Input.Reset();
            Physics2D.Reset();
            SceneManager.Reset();
            Application.QuitRequested = false;
            Random.InitState(1);
        }

        public static IEnumerable<GameObject> AllObjects() { return sAll.ToArray(); }

        internal static void Register(GameObject go) { sAll.Add(go); }

        internal static GameObject FindObject(string name)
        {
            // A path starts at a root object when it begins with '/', else at any object, as in Unity.
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject go in sAll)
                {
                    if ((go.transform.parent == null || name[0] != '/') && go.name == parts[0] && go.activeInHierarchy)
                    {
                        Transform t = go.transform.Find(parts[1]);
                        if (t != null && t.gameObject.activeInHierarchy)
                        {
                            return t.gameObject;
                        }
                    }
                }
                return null;
            }
            foreach (GameObject go in sAll)
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        // ---------------------------------------------------------------- messages

        internal static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> byName;
            if (!sMethods.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo>();
                sMethods[type] = byName;
            }
            MethodInfo m;
            if (byName.TryGetValue(name, out m))
            {
                return m;
            }
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethod)
                    {
                        m = mi;
                        break;
                    }
                }
            }
            byName[name] = m;
            return m;
        }

        static object[] Args(MethodInfo m, object[] args)
        {
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 0)
            {
                return null;
            }
            object v = args == null || args.Length == 0 ? null : args[0];
            Type pt = ps[0].ParameterType;
            if (v != null && !pt.IsInstanceOfType(v) && v is IConvertible && (pt.IsPrimitive || pt.IsEnum))
            {
                v = pt.IsEnum ? Enum.ToObject(pt, v) : Convert.ChangeType(v, pt);
            }
            return new[] { v };
        }

        // Calls a message on one component; true if it has the method.
        internal static bool Call(Component c, string name, object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null)
            {
                return false;
            }
            try
            {
                object r = m.Invoke(c, Args(m, args));
                IEnumerator e = r as IEnumerator;
                if (e != null && c is MonoBehaviour)
                {
                    StartCoroutine((MonoBehaviour)c, e);
                }
            }
            catch (TargetInvocationException ex)
            {
                Report(ex.InnerException);
            }
            return true;
        }

        internal static void Report(Exception ex)
        {
            Errors.Add(ex);
            Debug.LogError(ex.GetType().Name + ": " + ex.Message + "\n" + ex.StackTrace);
        }

        internal static void SendMessage(GameObject go, string name, object[] args, bool broadcast)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            bool found = false;
            foreach (Component c in go.mComponents.ToArray())
            {
                if (c is MonoBehaviour && !c.mDestroyed)
                {
                    found |= Call(c, name, args);
                }
            }
            if (broadcast)
            {
                foreach (Transform child in go.transform.mChildren.ToArray())
                {
                    SendMessage(child.gameObject, name, args, true);
                }
                return;
            }
            if (!found)
            {
                Debug.LogError("SendMessage " + name + " has no receiver!");
            }
        }

        // ---------------------------------------------------------------- lifecycle

        static void Awake(Behaviour b)
        {
            b.mAwoken = true;
            sBehaviours.Add(b);
            Call(b, "Awake", null);
            // As the app starts, a script hears OnApplicationPause(false) after its Awake, as in
            // Unity: once a run, the first of its kind (a later scene's copy was not there then).
            if (sResumed.Add(b.GetType()))
            {
                Call(b, "OnApplicationPause", new object[] { false });
            }
        }

        static void Enable(Behaviour b)
        {
            b.mOnEnableSent = true;
            Call(b, "OnEnable", null);
        }

        static void Disable(Behaviour b)
        {
            b.mOnEnableSent = false;
            Call(b, "OnDisable", null);
        }

        internal static void ComponentAdded(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null && c.gameObject.activeInHierarchy)
            {
                Awake(b);
                if (b.enabled && !b.mDestroyed && c.gameObject.activeInHierarchy)
                {
                    Enable(b);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.mAwoken || b.mGameObject == null || !b.mGameObject.activeInHierarchy)
            {
                return;
            }
            if (b.enabled && !b.mOnEnableSent)
            {
                Enable(b);
            }
            else if (!b.enabled && b.mOnEnableSent)
            {
                Disable(b);
            }
        }

        // The object's activeInHierarchy has just turned; its subtree follows where it is active itself.
        internal static void ActiveChanged(GameObject go, bool active)
        {
            foreach (Component c in go.mComponents.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b == null || b.mDestroyed)
                {
                    continue;
                }
                if (active)
                {
                    if (!go.activeInHierarchy)
                    {
                        return;
                    }
                    if (!b.mAwoken)
                    {
                        Awake(b);
                    }
                    if (b.enabled && !b.mOnEnableSent && !b.mDestroyed && go.activeInHierarchy)
                    {
                        Enable(b);
                    }
                }
                else if (b.mOnEnableSent)
                {
                    Disable(b);
                }
            }
            if (!active)
            {
                sRoutines.RemoveAll(r => r.mOwner.mGameObject == go);
            }
            foreach (Transform child in go.transform.mChildren.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    ActiveChanged(child.gameObject, active);
                }
            }
        }

        // ---------------------------------------------------------------- destroy

        internal static void Destroy(Object obj, float t)
        {
            if (Object.Alive(obj))
            {
                sDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj))
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                if (go.transform.parent != null)
                {
                    go.transform.parent.mChildren.Remove(go.transform);
                    go.transform.mParent = null;
                }
                DestroyTree(go);
                return;
            }
            Component c = obj as Component;
            // Destroying a Transform is silently ignored here, while Unity keeps the Transform too
            // but logs an error saying that destroying it is not permitted.
            if (c is Transform)
            {
                return;
            }
            if (c != null)
            {
                DestroyComponent(c);
                c.mGameObject.mComponents.Remove(c);
                return;
            }
            obj.mDestroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.mChildren.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            foreach (Component c in go.mComponents.ToArray())
            {
                DestroyComponent(c);
            }
            go.mDestroyed = true;
            sAll.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c.mDestroyed)
            {
                return;
            }
            Behaviour b = c as Behaviour;
            if (b != null)
            {
                if (b.mOnEnableSent)
                {
                    Disable(b);
                }
                if (b.mAwoken)
                {
                    Call(b, "OnDestroy", null);
                }
                sRoutines.RemoveAll(r => r.mOwner == b);
                sInvokes.RemoveAll(i => i.mOwner == b);
            }
            c.mDestroyed = true;
        }

        // ---------------------------------------------------------------- coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Routine r = new Routine { mOwner = owner, mHandle = new Coroutine { mRoutine = routine } };
            r.mStack.Push(routine);
            if (Advance(r))
            {
                sRoutines.Add(r);
            }
            return r.mHandle;
        }

        // Runs the routine until it waits; false when it has ended.
        static bool Advance(Routine r)
        {
            while (r.mStack.Count > 0)
            {
                IEnumerator top = r.mStack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception ex)
                {
                    Report(ex);
                    more = false;
                    r.mStack.Clear();
                    break;
                }
                if (!more)
                {
                    r.mStack.Pop();
                    continue;
                }
                object cur = top.Current;
                r.mWait = cur;
                if (cur is IEnumerator && !(cur is CustomYieldInstruction))
                {
                    r.mStack.Push((IEnumerator)cur);
                    continue;
                }
                if (cur is CustomYieldInstruction)
                {
                    if (!((CustomYieldInstruction)cur).keepWaiting)
                    {
                        continue;
                    }
                    return true;
                }
                WaitForSeconds w = cur as WaitForSeconds;
                if (w != null)
                {
                    r.mWaitUntil = Time.time + w.mSeconds;
                }
                return true;
            }
            r.mHandle.mDone = true;
            return false;
        }

        static bool Waiting(Routine r)
        {
            object w = r.mWait;
            if (w is WaitForSeconds)
            {
                return Time.time < r.mWaitUntil;
            }
            if (w is Coroutine)
            {
                return !((Coroutine)w).mDone;
            }
            if (w is AsyncOperation)
            {
                return !((AsyncOperation)w).isDone;
            }
            if (w is CustomYieldInstruction)
            {
                return ((CustomYieldInstruction)w).keepWaiting;
            }
            return false;
        }

        internal static void Invoke(MonoBehaviour owner, string name, float time)
        {
            sInvokes.Add(new Invocation { mOwner = owner, mName = name, mTime = Time.time + time });
        }

        // ---------------------------------------------------------------- scenes

        internal static void RequestScene(string name) { sPendingScene = name; }

        // Loads the first scene, as the player does at launch.
        public static void StartScene(string name) { LoadSceneNow(name); }

        internal static void LoadSceneNow(string name)
        {
            sPendingScene = null;
            foreach (GameObject go in sAll.ToArray())
            {
                if (go.transform.parent == null && !go.mDontDestroy && !go.mDestroyed)
                {
                    DestroyNow(go);
                }
            }
            sDestroy.RemoveAll(p => !Object.Alive(p.Key));
            Debug.Log("scene: " + name);
            sSceneName = name;
            // By this point the old scene's root objects are already destroyed and the name
            // recorded, so an unknown name leaves an empty scene here; Unity logs this error
            // without unloading the current scene.
            if (SceneBuilder == null || !SceneBuilder(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            SceneManager.RaiseLoaded();
        }

        // ---------------------------------------------------------------- the frame

        static void Each(string message, bool startedOnly)
        {
            foreach (Behaviour b in sBehaviours.ToArray())
            {
                if (!b.mDestroyed && (b.mStarted || !startedOnly) && b.isActiveAndEnabled)
                {
                    Call(b, message, null);
                }
            }
        }

        static void StartPending()
        {
            for (int pass = 0; pass < 8; pass++)
            {
                bool any = false;
                foreach (Behaviour b in sBehaviours.ToArray())
                {
                    if (!b.mStarted && !b.mDestroyed && b.isActiveAndEnabled)
                    {
                        b.mStarted = true;
                        any = true;
                        Call(b, "Start", null);
                    }
                }
                if (!any)
                {
                    return;
                }
            }
        }

        // One frame of the player loop.
        public static void Frame()
        {
            Time.Advance(Step);
            StartPending();
            // FixedUpdate runs exactly once per frame here because every frame lasts one Step,
            // whereas Unity runs it zero or more times per frame to keep pace with fixed time.
            Each("FixedUpdate", true);
            Physics2D.Simulate(Time.deltaTime);
            Each("Update", true);
            foreach (Invocation i in sInvokes.ToArray())
            {
                if (Time.time >= i.mTime && sInvokes.Remove(i))
                {
                    if (!i.mOwner.mDestroyed)
                    {
                        // When the owner has no method of that name, the Invoke is dropped
                        // silently here, while Unity logs an error that the method couldn't be
                        // called.
                        Call(i.mOwner, i.mName, null);
                    }
                }
            }
            foreach (Routine r in sRoutines.ToArray())
            {
                if (!sRoutines.Contains(r))
                {
                    continue;
                }
                if (r.mOwner.mDestroyed || !r.mOwner.gameObject.activeInHierarchy)
                {
                    sRoutines.Remove(r);
                    continue;
                }
                if (!Waiting(r) && !Advance(r))
                {
                    sRoutines.Remove(r);
                }
            }
            foreach (Action a in Updaters.ToArray())
            {
                try
                {
                    a();
                }
                catch (Exception ex)
                {
                    Report(ex);
                }
            }
            Each("LateUpdate", true);
            foreach (KeyValuePair<Object, float> p in sDestroy.ToArray())
            {
                if (p.Value <= Time.time)
                {
                    sDestroy.Remove(p);
                    DestroyNow(p.Key);
                }
            }
            sBehaviours.RemoveAll(b => b.mDestroyed);
            Input.EndFrame();
            if (sPendingScene != null)
            {
                LoadSceneNow(sPendingScene);
            }
            else if (SceneManager.sAsync != null)
            {
                SceneManager.StepAsync();
            }
        }

        // Runs frames for this much game-loop time (unscaled).
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Step);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        // Sends a message to every live script, as the player does on pause and resume.
        public static void Broadcast(string message, object arg)
        {
            foreach (Behaviour b in sBehaviours.ToArray())
            {
                if (!b.mDestroyed && b.isActiveAndEnabled)
                {
                    Call(b, message, new[] { arg });
                }
            }
        }
    }
}
