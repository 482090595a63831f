// Stand-in for Photon PUN classic's PhotonPlayer: a player of the session, known by its ID, with its custom properties.
using ExitGames.Client.Photon;

public class PhotonPlayer
{
    public readonly int ID;
    public readonly bool isLocal;

    public Hashtable CustomProperties { get; } = new Hashtable();

    public PhotonPlayer(int id, bool isLocal)
    {
        ID = id;
        this.isLocal = isLocal;
    }

    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false) =>
        PhotonNetwork.SetProperties(CustomProperties, propertiesToSet, expectedValues);
}
