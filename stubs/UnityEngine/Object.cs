// Stand-in for the Unity engine (not here; no registry serves it): Object, GameObject, Component,
// Behaviour, MonoBehaviour. Objects are kept by the EngineLoop (Loop.cs), which sends the messages.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's Object, GameObject, Component, Behaviour and MonoBehaviour, together with
    /// coroutine and yield types. A destroyed object compares equal to null, as in Unity. Creating
    /// a GameObject registers it with EngineLoop, and adding components or enabling and activating
    /// them reports to EngineLoop.
    /// </summary>
    public class Object
    {
        static int sNextId = 1;
        readonly int mInstanceId = sNextId++;
        internal bool mDestroyed;
        [SerializeField]
        string mName = "";

        public string name
        {
            get { Component c = this as Component; return c != null && c.mGameObject != null ? c.mGameObject.name : mName; }
            set { Component c = this as Component; if (c != null && c.mGameObject != null) c.mGameObject.name = value; else mName = value; }
        }

        public int GetInstanceID() { return mInstanceId; }

        internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.mDestroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = !Alive(x), yn = !Alive(y);
            if (xn || yn)
            {
                return xn && yn;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object exists) { return Alive(exists); }
        public override bool Equals(object other) { return other is Object ? this == (Object)other : (other == null && !Alive(this)); }
        public override int GetHashCode() { return mInstanceId; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, false, null, null); }
        public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Instantiate(original, parent, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Cloner.Instantiate(original, parent, worldPositionStays, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Instantiate(original, null, false, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Cloner.Instantiate(original, parent, false, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, null, false, position, rotation); }

        public static void Destroy(Object obj) { EngineLoop.Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { EngineLoop.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { EngineLoop.DestroyNow(obj); }
        /// <summary>
        /// Any object passed here marks its root, while Unity acts only on root objects and warns
        /// for others.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.mDontDestroy = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in EngineLoop.AllObjects())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.mComponents)
                    {
                        if (c is T)
                        {
                            return (T)(Object)c;
                        }
                    }
                }
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal Transform mTransform;
        [SerializeField]
        bool mActiveSelf = true;
        internal bool mDontDestroy;
        // A prefab asset (from Resources) or a part of one: kept out of the scene, sent no messages.
        internal bool mIsAsset;
        // Stands for art that is not here: Find answers blank children, GetComponent adds blank components.
        internal bool mPlaceholder;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            // Every GameObject here gets a RectTransform, while Unity gives a plain Transform
            // unless the object is a UI object.
            mTransform = new RectTransform();
            mTransform.Attach(this);
            mComponents.Add(mTransform);
            EngineLoop.Register(this);
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            mIsAsset = asset;
            mTransform = new RectTransform();
            mTransform.Attach(this);
            mComponents.Add(mTransform);
            if (!asset)
            {
                EngineLoop.Register(this);
            }
        }

        public Transform transform { get { return mTransform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return mActiveSelf; } }
        internal void SetActiveRaw(bool value) { mActiveSelf = value; }

        public bool activeInHierarchy
        {
            get
            {
                if (!mActiveSelf || mIsAsset || mDestroyed)
                {
                    return false;
                }
                Transform p = mTransform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (mActiveSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            mActiveSelf = value;
            if (was != activeInHierarchy)
            {
                EngineLoop.ActiveChanged(this, !was);
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            mComponents.Add(c);
            if (mPlaceholder)
            {
                Placeholders.Fill(c);
            }
            EngineLoop.ComponentAdded(c);
            return c;
        }

        internal Component Find(Type type)
        {
            foreach (Component c in mComponents)
            {
                if (type.IsInstanceOfType(c) && !c.mDestroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        // A placeholder stands for missing art: it answers a blank engine component, but the
        // game's own scripts are only those its table names or the code adds, as in Unity.
        public Component GetComponent(Type type)
        {
            Component c = Find(type);
            if (c == null && mPlaceholder && Placeholders.CanAdd(type) && Placeholders.IsEngineType(type))
            {
                c = AddComponent(type);
            }
            return c;
        }

        public T GetComponentInChildren<T>() { return mTransform.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return mTransform.GetComponentsInChildren<T>(); }
        public T[] GetComponents<T>() { return mTransform.GetComponents<T>(); }

        public void SendMessage(string methodName) { EngineLoop.SendMessage(this, methodName, null, false); }
        public void SendMessage(string methodName, object value) { EngineLoop.SendMessage(this, methodName, new object[] { value }, false); }
        /// <summary>
        /// The options argument is ignored here, while Unity with RequireReceiver logs an error
        /// when no receiver is found.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options) { EngineLoop.SendMessage(this, methodName, new object[] { value }, false); }
        public void BroadcastMessage(string methodName) { EngineLoop.SendMessage(this, methodName, null, true); }
        public void BroadcastMessage(string methodName, object parameter) { EngineLoop.SendMessage(this, methodName, new object[] { parameter }, true); }

        public static GameObject Find(string name) { return EngineLoop.FindObject(name); }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in EngineLoop.AllObjects())
            {
                if (go.activeInHierarchy && go.tag == tag)
                {
                    list.Add(go);
                }
            }
            return list.ToArray();
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public class Component : Object
    {
        internal GameObject mGameObject;

        internal virtual void Attach(GameObject go)
        {
            mGameObject = go;
        }

        public GameObject gameObject { get { return mGameObject; } }
        public Transform transform { get { return mGameObject.transform; } }
        public string tag { get { return mGameObject.tag; } set { mGameObject.tag = value; } }

        public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
        public bool CompareTag(string t) { return mGameObject.tag == t; }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in mGameObject.mComponents)
            {
                if (c is T && !c.mDestroyed)
                {
                    list.Add((T)(object)c);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> list = new List<T>();
            Collect(transform, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, List<T> list)
        {
            if (!t.gameObject.activeInHierarchy && !t.gameObject.mIsAsset)
            {
                return;
            }
            foreach (Component c in t.gameObject.mComponents)
            {
                if (c is T && !c.mDestroyed)
                {
                    list.Add((T)(object)c);
                }
            }
            foreach (Transform child in t.mChildren)
            {
                Collect(child, list);
            }
        }

        public void SendMessage(string methodName) { mGameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { mGameObject.SendMessage(methodName, value); }
        public void BroadcastMessage(string methodName) { mGameObject.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object parameter) { mGameObject.BroadcastMessage(methodName, parameter); }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        bool mEnabled = true;
        // Lifecycle state, kept by the EngineLoop.
        internal bool mAwoken;
        internal bool mStarted;
        internal bool mOnEnableSent;

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value)
                {
                    return;
                }
                mEnabled = value;
                EngineLoop.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled { get { return mEnabled && mGameObject != null && mGameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine); }

        public Coroutine StartCoroutine(string methodName)
        {
            var m = EngineLoop.FindMethod(GetType(), methodName);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public void Invoke(string methodName, float time) { EngineLoop.Invoke(this, methodName, time); }

    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator mRoutine;
        internal bool mDone;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float mSeconds;
        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> mPredicate;
        public WaitUntil(Func<bool> predicate) { mPredicate = predicate; }
        public override bool keepWaiting { get { return !mPredicate(); } }
    }
}
