// Stand-in for Photon PUN classic's Photon.PunBehaviour: a MonoBehaviour with its PhotonView and the network callbacks.
namespace Photon
{
    public class PunBehaviour : UnityEngine.MonoBehaviour
    {
        private PhotonView photonViewValue;

        public PhotonView photonView
        {
            get
            {
                if (photonViewValue == null) photonViewValue = GetComponent<PhotonView>();
                return photonViewValue;
            }
        }

        public virtual void OnConnectedToMaster() { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnFailedToConnectToPhoton(DisconnectCause cause) { }
        public virtual void OnConnectionFail(DisconnectCause cause) { }
        public virtual void OnDisconnectedFromPhoton() { }
        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg) { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
    }
}
