/*
 * Keeps a LogicPlayer's base HP in step across Photon clients. Only the master accepts damage, and
 * it broadcasts it so every client applies it through OnRPCTakeDamage. The master also sends
 * CurrentBaseHP to joining players and to non-masters that ask after regaining focus.
 */
using UnityEngine;
using Photon;

public class LogicPlayerNetworkBehaviour : PunBehaviour
{
    private LogicPlayer logicPlayer;

    private void Awake()
    {
        logicPlayer = GetComponent<LogicPlayer>();
    }

    public void OnBaseTakeDamage(int damage)
    {
        if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("RpcOnBaseTakeDamage", PhotonTargets.AllViaServer, damage);
        }
    }
    [PunRPC]
    private void RpcOnBaseTakeDamage(int damage)
    {
        logicPlayer.OnRPCTakeDamage(damage);
    }

    public override void OnPhotonPlayerConnected(PhotonPlayer playerRejoin)
    {
        if (PhotonNetwork.isMasterClient)
            photonView.RPC("SyncState", playerRejoin, logicPlayer.CurrentBaseHP);
    }

    private void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            if (!PhotonNetwork.isMasterClient)
                photonView.RPC("AskMasterClientSyncInfo", PhotonNetwork.masterClient);
        }
    }

    [PunRPC]
    private void AskMasterClientSyncInfo(PhotonMessageInfo info)
    {
        photonView.RPC("SyncState", info.sender, logicPlayer.CurrentBaseHP);
    }
    [PunRPC]
    private void SyncState(int currentHP)
    {
        // Overwrites rather than subtracts, so a client that missed damage RPCs ends up on the
        // master's value.
        logicPlayer.CurrentBaseHP = currentHP;
    }
}
