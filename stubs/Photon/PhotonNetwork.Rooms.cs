// Stand-in for Photon PUN classic's PhotonNetwork, its connection and rooms: the game server is not rebuilt, its rooms
// live in this process and no other player ever arrives. Each operation is answered on the next frame through the
// callbacks of the live PunBehaviours, as the server's answer would be.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class PhotonNetwork
{
    private const short GameIdAlreadyExists = 32766, GameDoesNotExist = 32758, NoRandomMatchFound = 32760;

    private static readonly List<Room> rooms = new List<Room>();
    private static ConnectionState state = ConnectionState.Disconnected;
    private static Room lastRoom;
    private static int session;
    private static PhotonHandler handler;

    public static bool autoJoinLobby { get; set; } = true;
    public static bool automaticallySyncScene { get; set; }
    public static bool autoCleanUpPlayerObjects { get; set; } = true;

    public static Room room { get; private set; }

    public static ConnectionState connectionState => offline ? ConnectionState.Connected : state;
    public static bool connected => offline || state == ConnectionState.Connected;
    public static bool connecting => state == ConnectionState.Connecting;

    public static PhotonPlayer[] otherPlayers => room == null ? new PhotonPlayer[0] : room.players.Where(p => p != player).ToArray();

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (state != ConnectionState.Disconnected) return false;
        offline = false;
        Connect(() =>
        {
            if (autoJoinLobby) Raise(b => b.OnJoinedLobby());
            else Raise(b => b.OnConnectedToMaster());
        });
        return true;
    }

    public static bool JoinRandomRoom() => JoinRandomRoom(null, 0);

    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
    {
        if (!connected || room != null) return false;
        Later(() =>
        {
            // Matchmaking offers the rooms where someone is waiting.
            var found = rooms.FirstOrDefault(r => r.IsOpen && r.IsVisible && r.PlayerCount > 0 && (r.MaxPlayers == 0 || r.PlayerCount < r.MaxPlayers)
                && (expectedMaxPlayers == 0 || r.MaxPlayers == expectedMaxPlayers) && r.Matches(expectedCustomRoomProperties));
            if (found == null)
            {
                Raise(b => b.OnPhotonRandomJoinFailed(new object[] { NoRandomMatchFound, "No match found" }));
                return;
            }
            Enter(found);
            Raise(b => b.OnJoinedRoom());
        });
        return true;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!connected || room != null) return false;
        Later(() =>
        {
            Purge();
            string name = roomName ?? Guid.NewGuid().ToString();
            if (rooms.Any(r => r.Name == name))
            {
                Raise(b => b.OnPhotonCreateRoomFailed(new object[] { GameIdAlreadyExists, "A game with this name exists" }));
                return;
            }
            var created = new Room(name, roomOptions ?? new RoomOptions());
            rooms.Add(created);
            Enter(created);
            Raise(b => b.OnCreatedRoom());
            Raise(b => b.OnJoinedRoom());
        });
        return true;
    }

    // Leaving offline mode, or the server: a room is left keeping the player's slot for its PlayerTtl.
    public static void Disconnect()
    {
        if (offline)
        {
            offline = false;
            session++;
            Later(() => Raise(b => b.OnDisconnectedFromPhoton()));
            return;
        }
        if (state == ConnectionState.Disconnected || state == ConnectionState.Disconnecting) return;
        state = ConnectionState.Disconnecting;
        session++;
        Later(() =>
        {
            Leave();
            state = ConnectionState.Disconnected;
            Raise(b => b.OnDisconnectedFromPhoton());
        });
    }

    // Connects again and takes back the player's slot in the room the last disconnect left; false when there is none.
    public static bool ReconnectAndRejoin()
    {
        if (offline || state != ConnectionState.Disconnected || lastRoom == null) return false;
        var target = lastRoom;
        Connect(() =>
        {
            Purge();
            if (rooms.Contains(target) && target.leftPlayers.ContainsKey(player))
            {
                Enter(target);
                Raise(b => b.OnJoinedRoom());
            }
            else Raise(b => b.OnPhotonJoinRoomFailed(new object[] { GameDoesNotExist, "Game does not exist" }));
        });
        return true;
    }

    public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
    {
        if (room == null || !room.players.Contains(masterClientPlayer)) return false;
        room.masterClient = masterClientPlayer;
        return true;
    }

    // The server runs in this process: a message takes no time to get there and back.
    public static int GetPing() => 0;

    internal static void SetProperties(Hashtable properties, Hashtable propertiesToSet, Hashtable expectedValues)
    {
        if (expectedValues != null && expectedValues.Any(e => !Equals(properties[e.Key], e.Value))) return;
        foreach (var p in propertiesToSet)
        {
            if (p.Value == null) properties.Remove(p.Key);
            else properties[p.Key] = p.Value;
        }
    }

    private static void Connect(Action done)
    {
        Service();
        state = ConnectionState.Connecting;
        session++;
        Later(() =>
        {
            state = ConnectionState.Connected;
            done();
        });
    }

    // The server's answer on the next frame, unless the connection it was asked on has ended since.
    private static void Later(Action answer)
    {
        int asked = session;
        Engine.NextFrame(() =>
        {
            if (asked == session) answer();
        });
    }

    private static void Enter(Room target)
    {
        room = target;
        lastRoom = null;
        target.leftPlayers.Remove(player);
        target.players.Add(player);
        if (!target.players.Contains(target.masterClient)) target.masterClient = player;
    }

    private static void Leave()
    {
        if (room == null) return;
        room.players.Remove(player);
        if (room.options.PlayerTtl != 0)
        {
            room.leftPlayers[player] = Time.unscaledTime;
            lastRoom = room;
        }
        if (room.masterClient == player) room.masterClient = room.players.FirstOrDefault();
        if (room.PlayerCount == 0) room.emptySince = Time.unscaledTime;
        room = null;
    }

    // Slots and empty rooms whose time is up are dropped.
    private static void Purge()
    {
        float now = Time.unscaledTime;
        foreach (var r in rooms)
            foreach (var left in r.leftPlayers.Where(l => now - l.Value > r.options.PlayerTtl / 1000f).ToList())
                r.leftPlayers.Remove(left.Key);
        rooms.RemoveAll(r => r.PlayerCount == 0 && now - r.emptySince > (r.options.PlayerTtl + r.options.EmptyRoomTtl) / 1000f);
    }

    private static void Raise(Action<Photon.PunBehaviour> callback)
    {
        foreach (var behaviour in Object.FindObjectsOfType<Photon.PunBehaviour>())
        {
            try { callback(behaviour); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    // The object that keeps the session, kept across scene loads; when the game is torn down, the session ends with it.
    private static void Service()
    {
        if (handler != null) return;
        var go = new GameObject("PhotonMono");
        Object.DontDestroyOnLoad(go);
        handler = go.AddComponent<PhotonHandler>();
    }

    internal static void EndSession()
    {
        handler = null;
        offline = false;
        state = ConnectionState.Disconnected;
        session++;
        room = null;
        lastRoom = null;
        rooms.Clear();
        player.CustomProperties.Clear();
        lastViewId = 0;
    }
}

public class PhotonHandler : MonoBehaviour
{
    private void OnDestroy() => PhotonNetwork.EndSession();
}
