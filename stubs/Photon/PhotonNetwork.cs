// Stand-in for Photon PUN classic's PhotonNetwork: one player in this process; offline mode makes it the master client,
// in a room the room's master client is.
public static partial class PhotonNetwork
{
    private static bool offline;
    private static int lastViewId;

    public static PhotonPlayer player { get; } = new PhotonPlayer(1, true);

    public static bool offlineMode
    {
        get => offline;
        set
        {
            offline = value;
            if (offline) Service();
        }
    }

    public static bool isMasterClient => offline || room != null && room.masterClient == player;

    public static PhotonPlayer masterClient => offline ? player : room?.masterClient;

    // View IDs are the player's ID times 1000 plus a running number, as PUN hands them out.
    public static int AllocateViewID()
    {
        lastViewId++;
        return player.ID * 1000 + lastViewId;
    }
}
