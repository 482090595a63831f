/*
 * Relays commander actions and the commander's attack timer between Photon clients. Shoot,
 * stop-shooting and idle set flags on the data binding directly, and each has an RPC twin that
 * does the same when called remotely. Reload goes through the master, which broadcasts it. The
 * master sends timeCheckAttack to others every half second, to joining players, and to non-masters
 * that ask after regaining focus.
 */
using UnityEngine;
using Photon;

public class CommanderNetworkBehaviour : PunBehaviour
{
    [SerializeField]
    private CommanderDataBiding dataBinding;
    private CommanderControl commanderControl;

    /// <summary>
    /// Grows on every client, but only the master sends anything when it passes 0.5.
    /// </summary>
    private float timer = 0;

    
    private void Awake()
    {
        commanderControl = GetComponent<CommanderControl>();
    }

    public void OnCommanderShoot()
    {
        dataBinding.Shoot = true;
    }
    [PunRPC]
    private void RpcOnCommanderShoot()
    {
        dataBinding.Shoot = true;
    }
    public void OnCommanderStopShooting()
    {
        dataBinding.StopShooting = true;
    }
    [PunRPC]
    private void RpcOnCommanderStopShooting()
    {
        dataBinding.StopShooting = true;
    }
    public void OnCommanderReload()
    {
        // AllViaServer routes the call through the server, so the master runs RpcOnCommanderReload
        // too, in the same order as everyone else.
        if(PhotonNetwork.isMasterClient)
            photonView.RPC("RpcOnCommanderReload", PhotonTargets.AllViaServer);
    }
    [PunRPC]
    private void RpcOnCommanderReload()
    {
        commanderControl.Reloading();
        dataBinding.Reload = true;
    }
    public void OnCommanderIdle()
    {
        dataBinding.Idle = true;
    }
    [PunRPC]
    private void RpcOnCommanderIdle()
    {
        dataBinding.Idle = true;
    }

    private void Update()
    {
        timer += Time.deltaTime;
        if(timer >= 0.5f)
        {
            // Resetting to 0 instead of subtracting 0.5 drops any overshoot, so sends are at least
            // 0.5 s apart.
            timer = 0;
            if (PhotonNetwork.isMasterClient)
            {

                photonView.RPC("SyncState", PhotonTargets.Others, commanderControl.timeCheckAttack);
            }
        }
    }

    public override void OnPhotonPlayerConnected(PhotonPlayer playerRejoin)
    {
        if (PhotonNetwork.isMasterClient)
            photonView.RPC("SyncState", playerRejoin, commanderControl.timeCheckAttack);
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
        photonView.RPC("SyncState", info.sender, commanderControl.timeCheckAttack);
    }

    [PunRPC]
    private void SyncState(float timeAttack)
    {
        commanderControl.timeCheckAttack = timeAttack;
    }
}
