// Stand-in for Photon PUN and its server: PhotonNetwork, the one real client, whose answers come a frame later.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class PhotonNetwork
{
    enum State
    {
        Disconnected,
        Connecting,
        Connected
    }

    static State state;
    static bool lobby;
    static Room currentRoom;
    static int roomCounter;
    static int generation;

    internal static readonly List<PhotonView> views = new List<PhotonView>();
    internal static readonly List<KeyValuePair<GameObject, PhotonPlayer>> instantiated = new List<KeyValuePair<GameObject, PhotonPlayer>>();
    internal static PhotonPlayer instantiatingFor;

    public static bool autoJoinLobby = true;
    public static bool automaticallySyncScene;

    public static PhotonPlayer player { get; private set; } = new PhotonPlayer(true, 1, "");

    public static bool connected
    {
        get { return state == State.Connected; }
    }

    public static bool insideLobby
    {
        get { return lobby; }
    }

    public static bool inRoom
    {
        get { return currentRoom != null; }
    }

    public static Room room
    {
        get { return currentRoom; }
    }

    // The players of the current room, this client included (only this client outside rooms).
    public static PhotonPlayer[] playerList
    {
        get { return currentRoom != null ? currentRoom.players.ToArray() : new PhotonPlayer[] { player }; }
    }

    public static PhotonPlayer masterClient
    {
        get { return currentRoom != null ? currentRoom.master : null; }
    }

    public static bool isMasterClient
    {
        get { return currentRoom != null && ReferenceEquals(currentRoom.master, player); }
    }

    // Players online: this client and the remote players the server knows.
    public static int countOfPlayers
    {
        get { return connected ? 1 + PhotonServer.remotes.Count : 0; }
    }

    public static int countOfRooms
    {
        get { return connected ? PhotonServer.rooms.Count : 0; }
    }

    public static CloudRegionCode CloudRegion
    {
        get { return connected ? CloudRegionCode.eu : CloudRegionCode.none; }
    }

    public static int GetPing()
    {
        return connected ? 50 : 0;
    }

    // ---- connection and matchmaking ----

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (state != State.Disconnected)
        {
            Debug.LogWarning("ConnectUsingSettings() failed: only possible while disconnected.");
            return false;
        }
        state = State.Connecting;
        Answer(delegate
        {
            if (state != State.Connecting)
                return;
            state = State.Connected;
            ReachedMaster();
        });
        return true;
    }

    public static bool JoinLobby()
    {
        if (!connected || inRoom)
        {
            Debug.LogError("JoinLobby() failed: not connected to the master server.");
            return false;
        }
        Answer(delegate
        {
            if (!connected || inRoom)
                return;
            lobby = true;
            Callback("OnJoinedLobby");
        });
        return true;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!connected || inRoom)
        {
            Debug.LogError("CreateRoom() failed: not connected to the master server or already in a room.");
            return false;
        }
        RoomOptions options = roomOptions ?? new RoomOptions();
        Answer(delegate
        {
            if (!connected || inRoom)
                return;
            string name = roomName;
            if (string.IsNullOrEmpty(name))
                name = "room-" + (++roomCounter);
            if (PhotonServer.FindRoom(name) != null)
            {
                Callback("OnPhotonCreateRoomFailed", new object[] { new object[] { (short)32766, "A game with the specified id already exist." } });
                return;
            }
            Room r = new Room(name, options.MaxPlayers, options.IsVisible);
            r.IsOpen = options.IsOpen;
            PhotonServer.rooms.Add(r);
            Enter(r);
            Callback("OnCreatedRoom");
            Callback("OnJoinedRoom");
        });
        return true;
    }

    public static bool JoinRandomRoom()
    {
        if (!connected || inRoom)
        {
            Debug.LogError("JoinRandomRoom() failed: not connected to the master server or already in a room.");
            return false;
        }
        Answer(delegate
        {
            if (!connected || inRoom)
                return;
            Room found = null;
            foreach (Room r in PhotonServer.rooms)
            {
                if (r.IsOpen && r.IsVisible && !r.IsFull && r.players.Count > 0)
                {
                    found = r;
                    break;
                }
            }
            if (found == null)
            {
                Callback("OnPhotonRandomJoinFailed", new object[] { new object[] { (short)32760, "No match found" } });
                return;
            }
            Enter(found);
            Callback("OnJoinedRoom");
        });
        return true;
    }

    public static bool LeaveRoom(bool becomeInactive = true)
    {
        if (!inRoom)
        {
            Debug.LogWarning("LeaveRoom() failed: not in a room.");
            return false;
        }
        Answer(delegate
        {
            if (!inRoom)
                return;
            Leave();
            Callback("OnLeftRoom");
            Answer(delegate
            {
                if (connected && !inRoom)
                    ReachedMaster();
            });
        });
        return true;
    }

    public static void Disconnect()
    {
        if (state == State.Disconnected)
            return;
        Answer(delegate
        {
            if (state == State.Disconnected)
                return;
            if (inRoom)
            {
                Leave();
                Callback("OnLeftRoom");
            }
            state = State.Disconnected;
            lobby = false;
            Callback("OnDisconnectedFromPhoton");
        });
    }

    public static void LoadLevel(string levelName)
    {
        SceneManager.LoadScene(levelName);
    }

    // ---- network objects ----

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        return Spawn(player, prefabName, position, rotation);
    }

    internal static GameObject Spawn(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
    {
        GameObject prefab = Resources.Load(prefabName) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". No prefab registered under that name.");
            return null;
        }
        PhotonPlayer before = instantiatingFor;
        instantiatingFor = owner;
        GameObject go;
        try
        {
            go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
            foreach (PhotonView v in go.GetComponentsInChildren<PhotonView>(true))
                v.Assign();
        }
        finally
        {
            instantiatingFor = before;
        }
        instantiated.RemoveAll(p => !p.Key);
        instantiated.Add(new KeyValuePair<GameObject, PhotonPlayer>(go, owner));
        return go;
    }

    internal static int NextSceneViewId()
    {
        int id = 1;
        while (FindView(id) != null)
            id++;
        return id;
    }

    internal static PhotonView FindView(int viewID)
    {
        views.RemoveAll(v => !v);
        foreach (PhotonView v in views)
        {
            if (v.viewID == viewID)
                return v;
        }
        return null;
    }

    // Destroys the objects a player instantiated (every player's when owner is null).
    internal static void DestroyInstantiated(PhotonPlayer owner)
    {
        foreach (KeyValuePair<GameObject, PhotonPlayer> p in instantiated.ToArray())
        {
            if (owner != null && !ReferenceEquals(p.Value, owner))
                continue;
            if (p.Key)
                UnityEngine.Object.Destroy(p.Key);
            instantiated.Remove(p);
        }
    }

    // ---- RPC ----

    internal static void SendRpc(PhotonView view, string method, PhotonTargets target, object[] args)
    {
        bool toMaster = target == PhotonTargets.MasterClient;
        bool local = toMaster ? isMasterClient : target != PhotonTargets.Others && target != PhotonTargets.OthersBuffered;
        bool remote = toMaster ? !isMasterClient
            : target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered || RemotesInRoom() > 0;
        if (remote)
            Engine.Output.WriteLine("[rpc] " + view.viewID + " " + method + "(" + FormatArgs(args) + ") -> " + target);
        if (local)
            ExecuteRpc(view, method, args);
    }

    static int RemotesInRoom()
    {
        if (currentRoom == null)
            return 0;
        int n = 0;
        foreach (PhotonPlayer p in currentRoom.players)
        {
            if (!p.IsLocal)
                n++;
        }
        return n;
    }

    // Runs the [PunRPC] method of that name whose parameters take the arguments, on every component of the view's object.
    internal static void ExecuteRpc(PhotonView view, string method, object[] args)
    {
        bool found = false;
        foreach (UnityEngine.MonoBehaviour mb in view.GetComponents<UnityEngine.MonoBehaviour>())
        {
            MethodInfo m = FindRpc(mb.GetType(), method, args);
            if (m == null)
                continue;
            found = true;
            Invoke(mb, m, args);
        }
        if (!found)
            Debug.LogError("PhotonView " + view.viewID + " has no [PunRPC] method \"" + method + "\" that takes ("
                + ArgTypes(args) + ").");
    }

    static MethodInfo FindRpc(Type type, string method, object[] args)
    {
        for (Type t = type; t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (m.Name == method && m.IsDefined(typeof(PunRPC), true) && Takes(m.GetParameters(), args))
                    return m;
            }
        }
        return null;
    }

    static bool Takes(ParameterInfo[] ps, object[] args)
    {
        if (ps.Length != args.Length)
            return false;
        for (int i = 0; i < ps.Length; i++)
        {
            Type pt = ps[i].ParameterType;
            if (args[i] == null ? pt.IsValueType : !pt.IsInstanceOfType(args[i]))
                return false;
        }
        return true;
    }

    static void Invoke(object target, MethodInfo m, object[] args)
    {
        try
        {
            m.Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException ?? e);
        }
    }

    static string ArgTypes(object[] args)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < args.Length; i++)
        {
            if (i > 0)
                sb.Append(", ");
            sb.Append(args[i] == null ? "null" : args[i].GetType().Name);
        }
        return sb.ToString();
    }

    internal static string FormatArgs(object[] args)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < args.Length; i++)
        {
            if (i > 0)
                sb.Append(", ");
            sb.Append(Format(args[i]));
        }
        return sb.ToString();
    }

    // Arrays show their first 10 items.
    static string Format(object o)
    {
        if (o == null)
            return "null";
        if (o is string)
            return "\"" + o + "\"";
        if (o is bool)
            return (bool)o ? "true" : "false";
        if (o is float)
            return ((float)o).ToString(CultureInfo.InvariantCulture);
        if (o is double)
            return ((double)o).ToString(CultureInfo.InvariantCulture);
        Array a = o as Array;
        if (a != null)
        {
            StringBuilder sb = new StringBuilder("[");
            for (int i = 0; i < a.Length && i < 10; i++)
            {
                if (i > 0)
                    sb.Append(", ");
                sb.Append(Format(a.GetValue(i)));
            }
            if (a.Length > 10)
                sb.Append(", ... " + a.Length + " items");
            return sb.Append("]").ToString();
        }
        return Convert.ToString(o, CultureInfo.InvariantCulture);
    }

    // ---- callbacks ----

    // The server's answer: runs at the start of the next frame, unless PhotonServer.Reset came between.
    internal static void Answer(Action a)
    {
        int gen = generation;
        Engine.Later(delegate
        {
            if (gen == generation)
                a();
        });
    }

    // Calls the method on every MonoBehaviour of active objects that has it, with the arguments when it takes them.
    internal static void Callback(string name, params object[] args)
    {
        foreach (UnityEngine.MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>())
        {
            if (!mb)
                continue;
            MethodInfo m = FindCallback(mb.GetType(), name, args.Length);
            if (m != null)
                Invoke(mb, m, m.GetParameters().Length == 0 ? null : args);
        }
    }

    static MethodInfo FindCallback(Type type, string name, int argCount)
    {
        for (Type t = type; t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (m.Name == name && (m.GetParameters().Length == 0 || m.GetParameters().Length == argCount))
                    return m;
            }
        }
        return null;
    }

    // Back on the master server: into the lobby when autoJoinLobby, else OnConnectedToMaster.
    static void ReachedMaster()
    {
        if (autoJoinLobby)
        {
            lobby = true;
            Callback("OnJoinedLobby");
        }
        else
        {
            Callback("OnConnectedToMaster");
        }
    }

    static void Enter(Room r)
    {
        r.Add(player);
        currentRoom = r;
        lobby = false;
    }

    // This client leaves its room: its network objects go, the room goes when no one is left.
    static void Leave()
    {
        Room r = currentRoom;
        currentRoom = null;
        r.Remove(player);
        if (r.players.Count == 0)
            PhotonServer.rooms.Remove(r);
        DestroyInstantiated(null);
        player.ID = 1;
    }

    internal static void ResetState()
    {
        generation++;
        state = State.Disconnected;
        lobby = false;
        currentRoom = null;
        roomCounter = 0;
        views.Clear();
        instantiated.Clear();
        instantiatingFor = null;
        autoJoinLobby = true;
        automaticallySyncScene = false;
        player = new PhotonPlayer(true, 1, "");
    }
}
