// Stand-in for Photon PUN classic's PhotonPlayer: a player of the session, known by its ID.
public class PhotonPlayer
{
    public readonly int ID;
    public readonly bool isLocal;

    public PhotonPlayer(int id, bool isLocal)
    {
        ID = id;
        this.isLocal = isLocal;
    }
}
