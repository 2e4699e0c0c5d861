// Stand-in for the Unity engine (not here; no registry serves it): Instantiate (a copy of a
// GameObject with its components and their serialized field values, references inside the copy
// pointing at the copy) and the blank placeholders that stand for prefabs and art not here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Makes copies for Instantiate. CloneObject first rebuilds the GameObject tree with fresh
    /// components of the same types, recording each original-to-copy pair in a map keyed by
    /// reference. Only after that are the serialized fields copied through Serialized and Copy, so
    /// a reference to an object inside the tree resolves to its copy, while one outside keeps
    /// pointing at the original. The new objects are registered with EngineLoop unless they are
    /// parented under an asset, and activation runs when the root is active. Placeholders makes
    /// blank objects and gives a placeholder script's null serialized fields blank values.
    /// </summary>
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (!Object.Alive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            List<GameObject> made = new List<GameObject>();
            GameObject root = CloneObject(src, map, made);
            foreach (KeyValuePair<object, object> p in new List<KeyValuePair<object, object>>(map))
            {
                if (p.Key is Component)
                {
                    CopyFields(p.Key, p.Value, map, 0);
                }
            }
            root.name = src.name + "(Clone)";
            if (parent != null)
            {
                root.transform.SetParent(parent, worldStays);
            }
            if (pos.HasValue)
            {
                root.transform.position = pos.Value;
                root.transform.rotation = rot.Value;
            }
            foreach (GameObject go in made)
            {
                go.mIsAsset = parent != null && parent.gameObject.mIsAsset;
                if (!go.mIsAsset)
                {
                    EngineLoop.Register(go);
                }
            }
            if (root.activeInHierarchy)
            {
                EngineLoop.ActiveChanged(root, true);
            }
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneObject(GameObject src, Dictionary<object, object> map, List<GameObject> made)
        {
            GameObject go = new GameObject(src.name, true);
            go.tag = src.tag;
            go.layer = src.layer;
            go.mPlaceholder = src.mPlaceholder;
            go.SetActiveRaw(src.activeSelf);
            made.Add(go);
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.mComponents)
            {
                if (c is Transform || c.mDestroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(go);
                go.mComponents.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.mChildren)
            {
                if (child.mDestroyed)
                {
                    continue;
                }
                GameObject cc = CloneObject(child.gameObject, map, made);
                cc.transform.mParent = go.transform;
                go.transform.mChildren.Add(cc.transform);
            }
            return go;
        }

        internal static bool Serialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
            {
                return false;
            }
            // The field is judged here by its declared type, but Copy acts on the runtime value.
            // So a field typed as an interface or as object is copied, while Unity, without
            // SerializeReference, leaves such a field out.
            Type t = f.FieldType;
            return !typeof(Delegate).IsAssignableFrom(t) && !typeof(IDictionary).IsAssignableFrom(t) && !t.IsPointer;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    object v;
                    if (Serialized(f) && Copy(f.GetValue(src), map, depth, out v))
                    {
                        f.SetValue(dst, v);
                    }
                }
            }
        }

        // The copy of one serialized value; false where Unity would not serialize it.
        static bool Copy(object v, Dictionary<object, object> map, int depth, out object result)
        {
            result = v;
            if (v == null || v is string || v.GetType().IsValueType)
            {
                return true;
            }
            object mapped;
            if (v is Object)
            {
                if (map.TryGetValue(v, out mapped))
                {
                    result = mapped;
                }
                return true;
            }
            if (v is Events.UnityEventBase)
            {
                // The inspector's calls are kept; listeners added in code are not serialized.
                result = Activator.CreateInstance(v.GetType(), true);
                CopyFields(v, result, map, depth + 1);
                return true;
            }
            if (depth > 7)
            {
                return false;
            }
            Array a = v as Array;
            if (a != null)
            {
                Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e;
                    if (Copy(a.GetValue(i), map, depth + 1, out e))
                    {
                        na.SetValue(e, i);
                    }
                }
                result = na;
                return true;
            }
            Type t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList nl = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v)
                {
                    object e;
                    Copy(item, map, depth + 1, out e);
                    nl.Add(e);
                }
                result = nl;
                return true;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is IEnumerable))
            {
                object n = RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, n, map, depth + 1);
                result = n;
                return true;
            }
            return false;
        }
    }

    public static class Placeholders
    {
        internal static Transform BlankChild(Transform parent, string name)
        {
            GameObject go = new GameObject(name, parent.gameObject.mIsAsset);
            go.mPlaceholder = true;
            go.transform.mParent = parent;
            parent.mChildren.Add(go.transform);
            return go.transform;
        }

        // A blank root object standing for a prefab or scene object that is not here.
        public static GameObject Blank(string name, bool asset)
        {
            GameObject go = new GameObject(name, asset);
            go.mPlaceholder = true;
            return go;
        }

        internal static bool IsEngineType(Type t)
        {
            string ns = t.Namespace ?? "";
            return ns.StartsWith("UnityEngine") || ns.StartsWith("Spine") || ns.StartsWith("DG.");
        }

        internal static bool CanAdd(Type t)
        {
            return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !typeof(Transform).IsAssignableFrom(t);
        }

        // Null serialized references of a game script on a placeholder get blank objects of their
        // engine type; collections and serializable classes are made empty, as Unity's loader does.
        // Fields hidden from the inspector stay as the script leaves them: no prefab sets them.
        internal static void Fill(Component c)
        {
            if (IsEngineType(c.GetType()))
            {
                return;
            }
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Cloner.Serialized(f) || f.IsDefined(typeof(HideInInspector), false) || f.GetValue(c) != null)
                    {
                        continue;
                    }
                    object v = BlankValue(f.FieldType, f.Name, c.transform);
                    if (v != null)
                    {
                        f.SetValue(c, v);
                    }
                }
            }
        }

        static object BlankValue(Type ft, string name, Transform owner)
        {
            // The prefab's child of the field's name (made blank where there is none).
            if (ft == typeof(GameObject))
            {
                return owner.Find(name).gameObject;
            }
            if (typeof(Transform).IsAssignableFrom(ft))
            {
                return owner.Find(name);
            }
            if (ft == typeof(Canvas))
            {
                // The prefab's canvas, which its scripts also find by the name "Canvas".
                return owner.Find("Canvas").gameObject.GetComponent(ft);
            }
            if (typeof(Component).IsAssignableFrom(ft))
            {
                return IsEngineType(ft) && CanAdd(ft) ? owner.Find(name).gameObject.GetComponent(ft) : null;
            }
            if (typeof(Object).IsAssignableFrom(ft))
            {
                if (ft.IsAbstract)
                {
                    return null;
                }
                Object asset = (Object)Activator.CreateInstance(ft, true);
                asset.name = name;
                return asset;
            }
            if (ft == typeof(string))
            {
                return "";
            }
            if (ft.IsArray)
            {
                return Array.CreateInstance(ft.GetElementType(), 0);
            }
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(ft);
            }
            if (ft.IsClass && ft.IsDefined(typeof(SerializableAttribute), false) && ft.GetConstructor(Type.EmptyTypes) != null)
            {
                return Activator.CreateInstance(ft);
            }
            return null;
        }
    }
}
