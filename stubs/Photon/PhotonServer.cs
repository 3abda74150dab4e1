// Stand-in for Photon's game server: the remote players are puppets that the host moves with these calls.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class PhotonServer
{
    internal static readonly List<PhotonPlayer> remotes = new List<PhotonPlayer>();
    internal static readonly List<Room> rooms = new List<Room>();

    // A remote player joins this client's current room (OnPhotonPlayerConnected a frame later).
    // Null when this client is in no room, or the room is closed or full.
    public static PhotonPlayer AddRemotePlayer(string nickName)
    {
        Room r = PhotonNetwork.room;
        if (r == null || !r.IsOpen || r.IsFull)
        {
            Debug.LogWarning(nickName + " cannot join: " + (r == null ? "no room" : r.ToString()));
            return null;
        }
        PhotonPlayer p = new PhotonPlayer(false, 0, nickName);
        remotes.Add(p);
        r.Add(p);
        PhotonNetwork.Answer(delegate
        {
            PhotonNetwork.Callback("OnPhotonPlayerConnected", p);
        });
        return p;
    }

    // A remote player opens a room of maxPlayers that JoinRandomRoom can join; it is the room's master.
    public static void OpenRemoteRoom(string masterNickName, int maxPlayers)
    {
        PhotonPlayer p = new PhotonPlayer(false, 0, masterNickName);
        remotes.Add(p);
        Room r = new Room(masterNickName + "'s room", maxPlayers, true);
        r.Add(p);
        rooms.Add(r);
    }

    // The room's remote master loads a level: this client follows when automaticallySyncScene.
    public static void RemoteLoadLevel(string level)
    {
        Room r = PhotonNetwork.room;
        if (r == null || r.master == null || r.master.IsLocal || !PhotonNetwork.automaticallySyncScene)
        {
            Debug.LogWarning("Remote level load of " + level + " not followed.");
            return;
        }
        PhotonNetwork.Answer(delegate
        {
            SceneManager.LoadScene(level);
        });
    }

    // A remote player instantiates a prefab it owns (isMine false here).
    public static GameObject RemoteInstantiate(PhotonPlayer owner, string prefabName, Vector3 pos, Quaternion rot)
    {
        return PhotonNetwork.Spawn(owner, prefabName, pos, rot);
    }

    // An RPC arriving from a remote player: runs the view's [PunRPC] method here.
    public static void RemoteRPC(int viewID, string method, params object[] args)
    {
        PhotonView view = PhotonNetwork.FindView(viewID);
        if (view == null)
        {
            Debug.LogError("Received RPC \"" + method + "\" for view " + viewID + " that does not exist.");
            return;
        }
        PhotonNetwork.ExecuteRpc(view, method, args ?? new object[0]);
    }

    // A remote player goes offline: it leaves its room (its objects go with it), the master switches if needed.
    public static void RemovePlayer(PhotonPlayer p)
    {
        if (p == null || p.IsLocal)
            return;
        remotes.Remove(p);
        Room r = FindRoomOf(p);
        if (r == null)
            return;
        bool switched = r.Remove(p);
        if (r.players.Count == 0)
            rooms.Remove(r);
        if (r != PhotonNetwork.room)
            return;
        PhotonNetwork.DestroyInstantiated(p);
        PhotonPlayer master = r.master;
        PhotonNetwork.Answer(delegate
        {
            PhotonNetwork.Callback("OnPhotonPlayerDisconnected", p);
            if (switched)
                PhotonNetwork.Callback("OnMasterClientSwitched", master);
        });
    }

    // Offline, no rooms, no remote players, no views.
    public static void Reset()
    {
        remotes.Clear();
        rooms.Clear();
        PhotonNetwork.ResetState();
    }

    internal static Room FindRoom(string name)
    {
        foreach (Room r in rooms)
        {
            if (r.Name == name)
                return r;
        }
        return null;
    }

    static Room FindRoomOf(PhotonPlayer p)
    {
        foreach (Room r in rooms)
        {
            if (r.players.Contains(p))
                return r;
        }
        return null;
    }
}
