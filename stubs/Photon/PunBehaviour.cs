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

        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
    }
}
