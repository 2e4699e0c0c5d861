// Stand-in for the Unity engine (not here; no registry serves it): scenes, Resources and assets.
// Scenes and prefabs come from the start's tables (EngineLoop.SceneBuilder, Resources.PrefabBuilder);
// text assets are the files under src/Resources; other missing art is a blank placeholder asset.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Events;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool mDone;
        internal float mProgress;
        public bool isDone { get { return mDone; } }
        public float progress { get { return mProgress; } }
        public bool allowSceneActivation { get; set; } = true;
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object mAsset;
        public Object asset { get { return mAsset; } }
    }

    public class TextAsset : Object
    {
        internal string mText = "";
        internal byte[] mBytes = new byte[0];
        public string text { get { return mText; } }
        public byte[] bytes { get { return mBytes; } }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class ScriptableObject : Object
    {
    }

    public static class Resources
    {
        // Builds the prefab asset at a Resources path; set by the start. Null where there is none.
        public static Func<string, GameObject> PrefabBuilder;
        static readonly Dictionary<string, Object> sCache = new Dictionary<string, Object>();

        // The folder of src/Resources as copied beside the build.
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void Reset() { sCache.Clear(); }

        static string File(string path)
        {
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            string name = Path.GetFileName(path);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            foreach (string f in Directory.GetFiles(dir, name + ".*"))
            {
                if (Path.GetFileNameWithoutExtension(f) == name)
                {
                    return f;
                }
            }
            return null;
        }

        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            Object o;
            if (sCache.TryGetValue(key, out o) && Object.Alive(o))
            {
                if (o is GameObject)
                {
                    Debug.Log("prefab: " + path);
                }
                return o;
            }
            o = null;
            if (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = PrefabBuilder == null ? null : PrefabBuilder(path);
                if (go != null)
                {
                    Debug.Log("prefab: " + path);
                    go.mIsAsset = true;
                    o = type == typeof(GameObject) || type == typeof(Object) ? go : (Object)go.GetComponent(type);
                }
            }
            if (o == null && (type == typeof(TextAsset) || type == typeof(Object)))
            {
                string f = File(path);
                if (f != null)
                {
                    Debug.Log("text: " + path);
                    TextAsset t = new TextAsset();
                    t.mBytes = System.IO.File.ReadAllBytes(f);
                    t.mText = System.IO.File.ReadAllText(f);
                    o = t;
                }
            }
            if (o == null && typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type)
                && type != typeof(GameObject) && type != typeof(Object) && type != typeof(TextAsset) && !type.IsAbstract)
            {
                // Any other missing asset type comes back as a new blank object and is cached,
                // where Unity's Resources.Load gives null.
                o = (Object)Activator.CreateInstance(type, true);
            }
            if (o != null)
            {
                o.name = Path.GetFileName(path);
                sCache[key] = o;
            }
            return o;
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            // Loads at once and returns a finished request, where Unity loads over later frames.
            return new ResourceRequest { mAsset = Load<T>(path), mDone = true, mProgress = 1f };
        }

        /// <summary>
        /// Frees nothing and is done at once, unlike Unity's, which unloads unreferenced assets.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { mDone = true, mProgress = 1f }; }

        /// <summary>
        /// Does nothing here, whereas Unity frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        // The scenes of the build, in build order; set by the start.
        public static string[] BuildScenes = new string[0];
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        internal static AsyncOperation sAsync;
        internal static string sAsyncName;

        public static Scene GetActiveScene()
        {
            return new Scene { name = EngineLoop.sSceneName, buildIndex = Array.IndexOf(BuildScenes, EngineLoop.sSceneName) };
        }

        public static void LoadScene(string sceneName) { EngineLoop.RequestScene(sceneName); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            sAsync = new AsyncOperation();
            sAsyncName = sceneName;
            return sAsync;
        }

        // Loading takes a few frames; it stops at 0.9 until the scene may be activated.
        internal static void StepAsync()
        {
            AsyncOperation op = sAsync;
            op.mProgress = Math.Min(0.9f, op.mProgress + 0.3f);
            if (op.mProgress >= 0.9f && op.allowSceneActivation)
            {
                sAsync = null;
                EngineLoop.LoadSceneNow(sAsyncName);
                op.mProgress = 1f;
                op.mDone = true;
            }
        }

        internal static void RaiseLoaded()
        {
            if (sceneLoaded != null)
            {
                sceneLoaded(GetActiveScene(), LoadSceneMode.Single);
            }
        }

        internal static void Reset()
        {
            sAsync = null;
            sceneLoaded = null;
        }
    }
}
