// Stand-in for Photon PUN classic 1.8x (a game server and its client plug-in; not here, no
// registry serves it): PhotonView and its RPCs, PunRPC, PhotonTargets, IPunObservable,
// PhotonStream and PhotonMessageInfo. An RPC runs here at once on the [PunRPC] methods of that
// name on the view's GameObject when this client is among its targets; the other clients it
// would reach are not here. OnPhotonSerializeView is not called: PUN sends no updates while a
// client is alone in its room.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public enum PhotonTargets
{
    All = 0,
    Others = 1,
    MasterClient = 2,
    AllBuffered = 3
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public interface IPunObservable
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}

public struct PhotonMessageInfo
{
}

public class PhotonStream
{
    readonly bool mWriting;
    readonly List<object> mData = new List<object>();
    int mRead;

    internal PhotonStream(bool writing, object[] data)
    {
        mWriting = writing;
        if (data != null)
        {
            mData.AddRange(data);
        }
    }

    public bool isWriting { get { return mWriting; } }

    public void SendNext(object obj) { mData.Add(obj); }

    public object ReceiveNext() { return mRead < mData.Count ? mData[mRead++] : null; }
}

public class PhotonView : Photon.MonoBehaviour
{
    static readonly Dictionary<Type, List<MethodInfo>> sRpcs = new Dictionary<Type, List<MethodInfo>>();

    // Runtime state; Instantiate does not copy private fields, so a copy gets its own ID.
    bool mAssigned;
    int mViewId;
    int mOwnerId;

    void Awake()
    {
        Assign();
    }

    // Views made by PhotonNetwork.Instantiate belong to the player; others are scene views.
    internal void Assign()
    {
        if (!mAssigned)
        {
            mAssigned = true;
            mOwnerId = PhotonNetwork.sCreator;
            mViewId = PhotonNetwork.NextViewId(mOwnerId);
        }
    }

    public static PhotonView Get(Component component) { return component.GetComponent<PhotonView>(); }

    public int viewID { get { Assign(); return mViewId; } }

    // Null for a scene view.
    public PhotonPlayer owner { get { Assign(); return mOwnerId == 0 ? null : PhotonNetwork.FindPlayer(mOwnerId); } }

    // A scene view is the master client's.
    public bool isMine
    {
        get
        {
            Assign();
            if (PhotonNetwork.offlineMode)
            {
                return true;
            }
            return mOwnerId == 0 ? PhotonNetwork.isMasterClient : mOwnerId == PhotonNetwork.LocalPlayer.ID;
        }
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (!PhotonNetwork.connected)
        {
            Debug.LogError("Could not send RPC " + methodName + ": not connected. Connect to Photon or use offline mode.");
            return;
        }
        if (target == PhotonTargets.Others || (target == PhotonTargets.MasterClient && !PhotonNetwork.isMasterClient))
        {
            return;
        }
        if (this == null)
        {
            Debug.LogWarning("Received RPC " + methodName + " for a PhotonView that does not exist any more.");
            return;
        }
        Execute(methodName, parameters ?? new object[0]);
    }

    void Execute(string methodName, object[] args)
    {
        bool found = false;
        foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
        {
            foreach (MethodInfo m in Rpcs(mb.GetType()))
            {
                if (m.Name != methodName || !Matches(m.GetParameters(), args) || this == null || mb == null)
                {
                    continue;
                }
                found = true;
                object r;
                try
                {
                    r = m.Invoke(mb, args.Length == 0 ? null : args);
                }
                catch (TargetInvocationException ex)
                {
                    ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                    throw;
                }
                if (r is IEnumerator)
                {
                    mb.StartCoroutine((IEnumerator)r);
                }
            }
        }
        if (!found)
        {
            List<string> types = new List<string>();
            foreach (object a in args)
            {
                types.Add(a == null ? "null" : a.GetType().Name);
            }
            Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with [PunRPC] that takes "
                + args.Length + " argument(s): " + string.Join(", ", types));
        }
    }

    static bool Matches(ParameterInfo[] ps, object[] args)
    {
        if (ps.Length != args.Length)
        {
            return false;
        }
        for (int i = 0; i < ps.Length; i++)
        {
            Type t = ps[i].ParameterType;
            if (args[i] == null ? t.IsValueType : !t.IsInstanceOfType(args[i]))
            {
                return false;
            }
        }
        return true;
    }

    static List<MethodInfo> Rpcs(Type type)
    {
        List<MethodInfo> list;
        if (sRpcs.TryGetValue(type, out list))
        {
            return list;
        }
        list = new List<MethodInfo>();
        for (Type t = type; t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (m.IsDefined(typeof(PunRPC), false) && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
                {
                    list.Add(m);
                }
            }
        }
        sRpcs[type] = list;
        return list;
    }
}
