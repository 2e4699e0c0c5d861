// Stand-in for the Facebook SDK for Unity 7.x (a sign-in service; not here, no registry serves
// it): Init succeeds, the player is never logged in, and login and share answer cancelled at once.
// App events and purchases are dropped.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    /// <summary>
    /// ILoginResult declares no members in this stub, while in the SDK it also carries the
    /// AccessToken of a successful login.
    /// </summary>
    public interface ILoginResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }

    class CancelledResult : ILoginResult, IShareResult
    {
        public string Error { get { return null; } }
        public string RawResult { get { return "{\"cancelled\":true}"; } }
        public bool Cancelled { get { return true; } }
    }

    public static class FB
    {
        // Init lasts for one run of the engine loop: EngineLoop.Reset clears this marker.
        static readonly Action sSession = () => { };

        public static bool IsInitialized { get { return EngineLoop.Updaters.Contains(sSession); } }

        public static bool IsLoggedIn { get { return false; } }

        /// <summary>
        /// onHideUnity and authResponse are ignored in this stub, and onInitComplete runs at once,
        /// inside the call; the SDK calls onHideUnity when its own dialogs cover or uncover the
        /// game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            if (!IsInitialized)
            {
                EngineLoop.Updaters.Add(sSession);
            }
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            if (callback != null)
            {
                callback(new CancelledResult());
            }
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null,
            FacebookDelegate<IShareResult> callback = null)
        {
            if (callback != null)
            {
                callback(new CancelledResult());
            }
        }

        public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "",
            Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
        {
            if (callback != null)
            {
                callback(new CancelledResult());
            }
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
        }
    }
}
