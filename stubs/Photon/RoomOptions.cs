// Stand-in for Photon PUN classic's RoomOptions and TypedLobby: how a new room is made (size, how long a left player's
// slot and an empty room are kept, its properties and those matchmaking may filter on); there is one lobby.
using ExitGames.Client.Photon;

public class RoomOptions
{
    public byte MaxPlayers;
    public int PlayerTtl;
    public int EmptyRoomTtl;
    public Hashtable CustomRoomProperties;
    public string[] CustomRoomPropertiesForLobby;
}

public class TypedLobby
{
}
