// Stand-in for Photon PUN classic 1.8x (a game server and its client plug-in; not here, no
// registry serves it): PhotonNetwork, with one local room server and no network traffic. This
// client is the only real player and the master client of its room. Callbacks go, as PUN sends
// them, to every live script that declares the method. Those that follow a server round trip in
// PUN (connected, lobby, room list, room joined or left, disconnected) are queued and arrive on a
// later frame; in offline mode they come at once, inside the call, as there is no server.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class PhotonNetwork
{
    public delegate void EventCallback(byte eventCode, object content, int senderId);

    // Subscribers hear events raised by the other clients; there are none here.
    public static EventCallback OnEventCall;
    public static PhotonLogLevel logLevel = PhotonLogLevel.ErrorsOnly;

    class Pending
    {
        public int mFrame;
        public Action mRun;
    }

    // The session lasts while this updater is in EngineLoop.Updaters; EngineLoop.Reset clears it.
    static readonly Action sUpdater = Update;
    static readonly List<Pending> sQueue = new List<Pending>();
    // The server's rooms.
    static readonly List<Room> sRooms = new List<Room>();
    // Objects made by Instantiate/InstantiateSceneObject; they go when the room is left.
    static readonly List<GameObject> sInstantiated = new List<GameObject>();
    static PhotonPlayer sLocal;
    static bool sOffline;
    static bool sConnecting;
    static bool sConnected;
    static bool sInLobby;
    static Room sRoom;
    static bool sAutoJoinLobby;
    static bool sSyncScene;
    static int sNextViewId;
    // The owner's ID given to PhotonViews made while Instantiate runs; 0 for scene views.
    internal static int sCreator;

    static void Ensure()
    {
        if (EngineLoop.Updaters.Contains(sUpdater))
        {
            return;
        }
        sQueue.Clear();
        sRooms.Clear();
        sInstantiated.Clear();
        sLocal = new PhotonPlayer(1);
        sOffline = sConnecting = sConnected = sInLobby = sSyncScene = false;
        sRoom = null;
        sAutoJoinLobby = true;
        sNextViewId = 0;
        sCreator = 0;
        EngineLoop.Updaters.Add(sUpdater);
    }

    static void Update()
    {
        int now = Time.frameCount;
        foreach (Pending p in sQueue.ToArray())
        {
            if (p.mFrame < now && sQueue.Remove(p))
            {
                p.mRun();
            }
        }
    }

    // Runs on a later frame, as a server's answer does; at once in offline mode.
    static void Answer(Action a)
    {
        if (sOffline)
        {
            a();
            return;
        }
        sQueue.Add(new Pending { mFrame = Time.frameCount, mRun = a });
    }

    // Sends a callback to every script of the active objects that declares it.
    internal static void Send(string message, object arg = null)
    {
        object[] args = arg == null ? null : new[] { arg };
        foreach (GameObject go in EngineLoop.AllObjects())
        {
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                if (UnityEngine.Object.Alive(mb) && go.activeInHierarchy)
                {
                    EngineLoop.Call(mb, message, args);
                }
            }
        }
    }

    // ---------------------------------------------------------------- state

    internal static PhotonPlayer LocalPlayer { get { Ensure(); return sLocal; } }

    internal static PhotonPlayer FindPlayer(int id)
    {
        return id == LocalPlayer.ID ? sLocal : null;
    }

    internal static int NextViewId(int owner)
    {
        Ensure();
        sNextViewId++;
        return owner * 1000 + sNextViewId;
    }

    public static bool offlineMode
    {
        get { Ensure(); return sOffline; }
        set
        {
            Ensure();
            if (value == sOffline)
            {
                return;
            }
            if (value && (sConnected || sConnecting))
            {
                Debug.LogError("Can't start OFFLINE mode while connected!");
                return;
            }
            LeaveRoomNow();
            sOffline = value;
            if (value)
            {
                Send("OnConnectedToMaster");
            }
        }
    }

    public static bool connected { get { Ensure(); return sOffline || sConnected; } }
    public static bool inRoom { get { Ensure(); return sRoom != null; } }
    public static Room room { get { Ensure(); return sRoom; } }
    public static bool isMasterClient { get { Ensure(); return sOffline || sRoom != null; } }
    public static PhotonPlayer[] playerList { get { return new[] { LocalPlayer }; } }

    public static string playerName
    {
        get { return LocalPlayer.NickName; }
        set { LocalPlayer.NickName = value; }
    }

    public static bool autoJoinLobby
    {
        get { Ensure(); return sAutoJoinLobby; }
        set { Ensure(); sAutoJoinLobby = value; }
    }

    public static bool automaticallySyncScene
    {
        get { Ensure(); return sSyncScene; }
        set { Ensure(); sSyncScene = value; }
    }

    // ---------------------------------------------------------------- connection and lobby

    public static bool ConnectUsingSettings(string gameVersion)
    {
        // gameVersion is ignored in this stub; PUN uses it to keep clients of different versions
        // apart, which makes no difference when there is only one client.
        Ensure();
        if (sConnected || sConnecting)
        {
            Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while disconnected.");
            return false;
        }
        offlineMode = false;
        sConnecting = true;
        Answer(() =>
        {
            sConnecting = false;
            sConnected = true;
            OnMaster();
        });
        return true;
    }

    // On the master server: joins the lobby by itself when autoJoinLobby is set.
    static void OnMaster()
    {
        if (sAutoJoinLobby)
        {
            EnterLobby();
        }
        else
        {
            Send("OnConnectedToMaster");
        }
    }

    static void EnterLobby()
    {
        sInLobby = true;
        Send("OnJoinedLobby");
        Send("OnReceivedRoomListUpdate");
    }

    public static void Disconnect()
    {
        Ensure();
        if (sOffline)
        {
            LeaveRoomNow();
            sOffline = false;
            Send("OnDisconnectedFromPhoton");
            return;
        }
        if (!sConnected && !sConnecting)
        {
            return;
        }
        sQueue.Clear();
        LeaveRoomNow();
        sConnected = sConnecting = sInLobby = false;
        Answer(() => Send("OnDisconnectedFromPhoton"));
    }

    public static bool JoinLobby()
    {
        Ensure();
        if (!sConnected || sRoom != null)
        {
            Debug.LogWarning("JoinLobby() failed. Can only join the lobby when connected and not in a room.");
            return false;
        }
        Answer(EnterLobby);
        return true;
    }

    public static bool LeaveLobby()
    {
        Ensure();
        if (!sConnected || !sInLobby)
        {
            return false;
        }
        sInLobby = false;
        Answer(() => Send("OnLeftLobby"));
        return true;
    }

    // The visible rooms of the server, as the lobby lists them.
    public static RoomInfo[] GetRoomList()
    {
        Ensure();
        List<RoomInfo> list = new List<RoomInfo>();
        if (sInLobby)
        {
            foreach (Room r in sRooms)
            {
                if (r.mVisible)
                {
                    list.Add(r);
                }
            }
        }
        return list.ToArray();
    }

    // ---------------------------------------------------------------- rooms

    static bool CanEnterRoom(string call)
    {
        Ensure();
        if (sRoom != null || (!sOffline && !sConnected))
        {
            Debug.LogError(call + " failed. Client must be connected (or in offline mode) and not in a room.");
            return false;
        }
        return true;
    }

    static void Enter(Room r, bool created)
    {
        r.PlayerCount++;
        sRoom = r;
        sInLobby = false;
        if (created)
        {
            Send("OnCreatedRoom");
        }
        Send("OnJoinedRoom");
    }

    static Room Make(string roomName, RoomOptions options)
    {
        Room r = new Room(roomName ?? Guid.NewGuid().ToString());
        if (options != null)
        {
            r.MaxPlayers = options.MaxPlayers;
            r.mVisible = options.IsVisible;
            r.IsOpen = options.IsOpen;
            r.mProperties = options.CustomRoomProperties ?? new Hashtable();
        }
        return r;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!CanEnterRoom("CreateRoom"))
        {
            return false;
        }
        Room r = Make(roomName, roomOptions);
        if (sOffline)
        {
            Enter(r, true);
            return true;
        }
        Answer(() =>
        {
            if (sRooms.Exists(x => x.Name == r.Name))
            {
                Send("OnPhotonCreateRoomFailed", new object[] { (short)32766, "A game with the specified id already exist." });
                return;
            }
            sRooms.Add(r);
            Enter(r, true);
        });
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (!CanEnterRoom("JoinRoom"))
        {
            return false;
        }
        if (sOffline)
        {
            Enter(Make(roomName, null), false);
            return true;
        }
        Answer(() =>
        {
            Room r = sRooms.Find(x => x.Name == roomName);
            if (r == null)
            {
                Send("OnPhotonJoinRoomFailed", new object[] { (short)32758, "Game does not exist" });
            }
            else if (!r.IsOpen)
            {
                Send("OnPhotonJoinRoomFailed", new object[] { (short)32764, "Game closed" });
            }
            else if (r.MaxPlayers > 0 && r.PlayerCount >= r.MaxPlayers)
            {
                Send("OnPhotonJoinRoomFailed", new object[] { (short)32765, "Game full" });
            }
            else
            {
                Enter(r, false);
            }
        });
        return true;
    }

    public static bool JoinRandomRoom()
    {
        if (!CanEnterRoom("JoinRandomRoom"))
        {
            return false;
        }
        if (sOffline)
        {
            Enter(Make(null, null), false);
            return true;
        }
        Answer(() =>
        {
            Room r = sRooms.Find(x => x.IsOpen && x.mVisible && (x.MaxPlayers == 0 || x.PlayerCount < x.MaxPlayers));
            if (r == null)
            {
                Send("OnPhotonRandomJoinFailed", new object[] { (short)32760, "No match found" });
                return;
            }
            Enter(r, false);
        });
        return true;
    }

    public static bool LeaveRoom(bool becomeInactive = true)
    {
        Ensure();
        if (sRoom == null)
        {
            Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one.");
            return false;
        }
        LeaveRoomNow();
        Answer(() =>
        {
            Send("OnLeftRoom");
            if (!sOffline)
            {
                OnMaster();
            }
        });
        return true;
    }

    // Takes this player out of its room; the room closes when empty, its network objects go.
    static void LeaveRoomNow()
    {
        if (sRoom == null)
        {
            return;
        }
        sRoom.PlayerCount--;
        if (sRoom.PlayerCount <= 0)
        {
            sRooms.Remove(sRoom);
        }
        sRoom = null;
        foreach (GameObject go in sInstantiated)
        {
            if (go != null)
            {
                UnityEngine.Object.Destroy(go);
            }
        }
        sInstantiated.Clear();
    }

    // Set here at once; the room hears of it after a round trip.
    public static void SetPlayerCustomProperties(Hashtable customProperties)
    {
        PhotonPlayer me = LocalPlayer;
        me.Merge(customProperties);
        if (sRoom != null)
        {
            Answer(() => Send("OnPhotonPlayerPropertiesChanged", new object[] { me, customProperties }));
        }
    }

    // Events go to the other clients of the room by default, and there are none here.
    public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
    {
        Ensure();
        if (sRoom == null || eventCode >= 200)
        {
            Debug.LogWarning("RaiseEvent() failed. Your event is not being sent! Check if your are in a Room and the eventCode must be less than 200 (0..199).");
            return false;
        }
        // Once the checks pass, sendReliable and options are ignored here and OnEventCall is never
        // called; in PUN, when options send the event to all receivers, it also comes back to this
        // client's OnEventCall.
        return true;
    }

    /// <summary>
    /// The body is empty because no commands are queued for a server; in PUN this sends queued
    /// operations at once instead of waiting for the next dispatch.
    /// </summary>
    public static void SendOutgoingCommands()
    {
    }

    // ---------------------------------------------------------------- network objects

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        // group is ignored in this stub, and, unlike PUN, no OnPhotonInstantiate message reaches
        // the scripts of the new object.
        return Create("Instantiate", prefabName, position, rotation, LocalPlayer.ID);
    }

    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        if (!isMasterClient)
        {
            Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client is not the MasterClient in this room.");
            return null;
        }
        // data is dropped in this stub, while PUN keeps it as the instantiation data of the new
        // object's PhotonView.
        return Create("InstantiateSceneObject", prefabName, position, rotation, 0);
    }

    static GameObject Create(string call, string prefabName, Vector3 position, Quaternion rotation, int owner)
    {
        if (!inRoom)
        {
            Debug.LogError("Failed to " + call + " prefab: " + prefabName + ". Client should be in a room.");
            return null;
        }
        GameObject prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null)
        {
            Debug.LogError("Failed to " + call + " prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
            return null;
        }
        if (prefab.GetComponent<PhotonView>() == null)
        {
            Debug.LogError("Failed to " + call + " prefab: " + prefabName + ". Prefab must have a PhotonView component.");
            return null;
        }
        GameObject go;
        sCreator = owner;
        try
        {
            go = UnityEngine.Object.Instantiate(prefab, position, rotation);
            foreach (PhotonView v in go.GetComponents<PhotonView>())
            {
                v.Assign();
            }
        }
        finally
        {
            sCreator = 0;
        }
        sInstantiated.Add(go);
        return go;
    }

    public static void Destroy(GameObject targetGo)
    {
        if (targetGo == null)
        {
            return;
        }
        PhotonView view = targetGo.GetComponent<PhotonView>();
        if (view == null || (!view.isMine && !isMasterClient))
        {
            Debug.LogError("Failed to Destroy " + targetGo.name + ": it has no PhotonView or is not this client's.");
            return;
        }
        sInstantiated.Remove(targetGo);
        UnityEngine.Object.Destroy(targetGo);
    }

    public static void LoadLevel(string levelName)
    {
        // This stub only loads the scene, and automaticallySyncScene is merely stored; PUN also
        // pauses its message queue and, on the master client with that flag set, records the scene
        // in the room so the other clients load it.
        SceneManager.LoadScene(levelName);
    }
}
