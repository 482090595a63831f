// Stand-in for Photon PUN classic's Room: a room of the in-process server with its players, master client, open and
// visible flags and custom properties; a player who left keeps a slot for PlayerTtl ms, an empty room lives on for
// PlayerTtl + EmptyRoomTtl ms.
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;

public class Room
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal readonly Dictionary<PhotonPlayer, float> leftPlayers = new Dictionary<PhotonPlayer, float>();
    internal readonly RoomOptions options;
    internal PhotonPlayer masterClient;
    internal float emptySince;

    public string Name { get; }
    public bool IsOpen { get; set; } = true;
    public bool IsVisible { get; set; } = true;
    public Hashtable CustomProperties { get; } = new Hashtable();
    public int PlayerCount => players.Count;
    public byte MaxPlayers => options.MaxPlayers;

    internal Room(string name, RoomOptions options)
    {
        Name = name;
        this.options = options;
        if (options.CustomRoomProperties != null) SetCustomProperties(options.CustomRoomProperties);
    }

    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false) =>
        PhotonNetwork.SetProperties(CustomProperties, propertiesToSet, expectedValues);

    // Matchmaking sees only the properties listed for the lobby.
    internal bool Matches(Hashtable expected) =>
        expected == null || expected.All(e => options.CustomRoomPropertiesForLobby != null &&
            options.CustomRoomPropertiesForLobby.Contains(e.Key as string) && Equals(CustomProperties[e.Key], e.Value));
}
