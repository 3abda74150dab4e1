// Stand-in for Photon PUN and its server: players, rooms, room options, lobbies, RPC targets and the [PunRPC] mark.
using System;
using System.Collections.Generic;

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public enum PhotonTargets
{
    All,
    Others,
    MasterClient,
    AllBuffered,
    OthersBuffered
}

public enum DisconnectCause
{
    ExceptionOnConnect
}

public enum CloudRegionCode
{
    eu,
    none
}

public class PhotonPlayer
{
    internal int viewCount;

    public PhotonPlayer(bool isLocal, int id, string nickName)
    {
        IsLocal = isLocal;
        ID = id;
        NickName = nickName;
    }

    // The actor number in the current room.
    public int ID { get; internal set; }

    public string NickName { get; set; }

    public bool IsLocal { get; private set; }

    public override string ToString()
    {
        return "#" + ID.ToString("00") + " '" + NickName + "'";
    }
}

public class Room
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal PhotonPlayer master;
    internal int nextActor = 1;

    internal Room(string name, int maxPlayers, bool isVisible)
    {
        Name = name;
        MaxPlayers = maxPlayers;
        IsVisible = isVisible;
        IsOpen = true;
    }

    public string Name { get; private set; }

    public int PlayerCount
    {
        get { return players.Count; }
    }

    // 0 means no limit.
    public int MaxPlayers { get; set; }

    public bool IsOpen { get; set; }

    public bool IsVisible { get; set; }

    internal bool IsFull
    {
        get { return MaxPlayers > 0 && players.Count >= MaxPlayers; }
    }

    // Adds a player with the room's next actor number.
    internal void Add(PhotonPlayer p)
    {
        p.ID = nextActor++;
        players.Add(p);
        if (master == null)
            master = p;
    }

    // Removes a player; the one with the lowest actor number becomes master if it was the master.
    // Returns true when the master changed to someone.
    internal bool Remove(PhotonPlayer p)
    {
        players.Remove(p);
        if (master != p)
            return false;
        master = null;
        foreach (PhotonPlayer other in players)
        {
            if (master == null || other.ID < master.ID)
                master = other;
        }
        return master != null;
    }

    public override string ToString()
    {
        return "Room '" + Name + "' " + PlayerCount + "/" + MaxPlayers + (IsOpen ? "" : " closed");
    }
}

public class RoomOptions
{
    public byte MaxPlayers;
    public bool IsVisible = true;
    public bool IsOpen = true;
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}
