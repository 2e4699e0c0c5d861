// Stand-in for Photon PUN classic 1.8x (a game server and its client plug-in; not here, no
// registry serves it): players, rooms and their options, the enums the game names, and
// ExitGames.Client.Photon.Hashtable (the properties table).
using System.Collections.Generic;
using ExitGames.Client.Photon;

public enum PhotonLogLevel
{
    ErrorsOnly = 0,
    Informational = 1
}

// Why a connection failed; no connection fails here.
public enum DisconnectCause
{
}

public class PhotonPlayer
{
    readonly int mId;

    internal PhotonPlayer(int id)
    {
        mId = id;
        NickName = "";
        CustomProperties = new Hashtable();
    }

    public int ID { get { return mId; } }
    public string NickName { get; set; }
    public Hashtable CustomProperties { get; internal set; }

    // New values replace old ones; a null value removes its key.
    internal void Merge(Hashtable props)
    {
        if (props == null)
        {
            return;
        }
        foreach (KeyValuePair<object, object> p in props)
        {
            if (p.Value == null)
            {
                CustomProperties.Remove(p.Key);
            }
            else
            {
                CustomProperties[p.Key] = p.Value;
            }
        }
    }
}

public class RoomInfo
{
    internal bool mOpen = true;
    internal bool mVisible = true;
    internal Hashtable mProperties = new Hashtable();

    internal RoomInfo(string name)
    {
        Name = name;
    }

    public string Name { get; private set; }
    // 0: no limit.
    public byte MaxPlayers { get; internal set; }
    public int PlayerCount { get; internal set; }
}

public class Room : RoomInfo
{
    internal Room(string name) : base(name)
    {
    }

    public bool IsOpen
    {
        get { return mOpen; }
        set { mOpen = value; }
    }
}

public class RoomOptions
{
    public byte MaxPlayers;
    public string[] CustomRoomPropertiesForLobby;
    public Hashtable CustomRoomProperties;
    public bool IsVisible { get; set; } = true;
    public bool IsOpen { get; set; } = true;
}

public class TypedLobby
{
}

public class RaiseEventOptions
{
}

namespace ExitGames.Client.Photon
{
    // A missing key reads as null.
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get
            {
                object v;
                return TryGetValue(key, out v) ? v : null;
            }
            set { base[key] = value; }
        }
    }
}
