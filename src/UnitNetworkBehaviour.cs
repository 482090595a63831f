/*
 * Keeps one unit in step across Photon clients. Only the master accepts damage, death, knock-back
 * and destruction, and it broadcasts them so every client applies them. Position, attack timer and
 * HP go from the master to others in two ways. The master can push them along with the current
 * target's view id. A non-master can also ask for them after it starts or regains focus. Received
 * positions have x negated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon;

public class UnitNetworkBehaviour : PunBehaviour
{
    private UnitControl unitControl;

    private float timer = 0;
    private float timeCheck = .5f;
    /// <summary>
    /// isCheckingAfterRejoin is set when a focus request goes out and cleared when either state RPC
    /// arrives.
    /// </summary>
    private bool isCheckingAfterRejoin = false;

    private void Awake()
    {
        unitControl = GetComponent<UnitControl>();
    }
    private IEnumerator Start()
    {
        // Waits for photonView to exist before the non-master's first request.
        yield return new WaitUntil(() => photonView);
        if (!PhotonNetwork.isMasterClient)
            photonView.RPC("AskMasterClientSyncInfo", PhotonNetwork.masterClient);
    }

    public void OnTakeDamage(int damage)
    {
        if (PhotonNetwork.isMasterClient)
            photonView.RPC("RpcOnTakeDamage", PhotonTargets.AllViaServer, damage);
    }
    [PunRPC]
    private void RpcOnTakeDamage(int damage)
    {
        unitControl.OnTakeDamage(damage);
    }

    public void OnDead()
    {
        if (PhotonNetwork.isMasterClient)
            photonView.RPC("RpcOnDead", PhotonTargets.AllViaServer);
    }
    [PunRPC]
    private void RpcOnDead()
    {
        unitControl.OnDead();
    }

    public void OnDestroyImmediately()
    {
            // A non-master waits until it becomes master before sending. AllBuffered keeps the
            // call on the server, so players who join later also destroy the unit.
            if (PhotonNetwork.isMasterClient)
                photonView.RPC("RpcOnDestroyImmediately", PhotonTargets.AllBuffered);
            else
                StartCoroutine("WaitToDestroy");
    }

    private IEnumerator WaitToDestroy()
    {
        yield return new WaitUntil(() => PhotonNetwork.isMasterClient);
        photonView.RPC("RpcOnDestroyImmediately", PhotonTargets.AllBuffered);
    }
    [PunRPC]
    private void RpcOnDestroyImmediately()
    {
        Destroy(gameObject);
    }

    public void OnKnockBack(float power, float distanceKnockBack)
    {
        if (PhotonNetwork.isMasterClient)
            photonView.RPC("RpcOnKnockBack", PhotonTargets.AllViaServer, power, distanceKnockBack);
    }
    [PunRPC]
    private void RpcOnKnockBack(float power, float distanceKnockBack)
    {
        unitControl.OnSyncKnockBack(power, distanceKnockBack);
    }

    public void OnSyncState(int targetViewId)
    {
        if (PhotonNetwork.isMasterClient)
            photonView.RPC("RpcSyncUnitState", PhotonTargets.Others, unitControl.trans.position, unitControl.timeAttack, unitControl.currentHp, targetViewId);
    }
    /// <summary>
    /// Applies the pushed state, then resolves the attack target from its view id.
    /// </summary>
    [PunRPC]

    private void RpcSyncUnitState(Vector3 position, float timeAttack, int currentHealth, int targetViewId)
    {
        isCheckingAfterRejoin = false;
        // x is negated and z dropped, so (3, -1, 5) becomes (-3, -1, 0).
        unitControl.trans.position = new Vector3(-position.x, position.y);
        unitControl.timeAttack = timeAttack;
        unitControl.currentHp = currentHealth;
        // An id above 0 sets the target when the view is found and otherwise leaves it unchanged;
        // 0 or less clears the target.
        if(targetViewId > 0)
        {
            PhotonView targetView = PhotonView.Find(targetViewId);
            if(targetView != null)
            {
                unitControl.SetUnitAttackTarget(targetView.GetComponent<UnitControl>());
                // The target is told to resync too.
                targetView.GetComponent<UnitControl>().OnSyncState();
            }
           
        }
        else
        {
            unitControl.SetUnitAttackTarget(null);
        }
    }

    public override void OnPhotonPlayerConnected(PhotonPlayer playerRejoin)
    {
        // A joining player receives position, timer and HP without the attack target.
        if (PhotonNetwork.isMasterClient)
            photonView.RPC("SyncState", playerRejoin, unitControl.trans.position, unitControl.timeAttack, unitControl.currentHp);
         
    }

    private void OnApplicationFocus(bool focus)
    {
        if (focus && !PhotonNetwork.isMasterClient)
        {
            timer = 0;
            isCheckingAfterRejoin = true;
            photonView.RPC("AskMasterClientSyncInfo", PhotonNetwork.masterClient);
        }
    }

    [PunRPC]
    private void AskMasterClientSyncInfo(PhotonMessageInfo info)
    {
        photonView.RPC("SyncState", info.sender, unitControl.trans.position, unitControl.timeAttack, unitControl.currentHp);
    }
    [PunRPC]
    private void SyncState(Vector3 position, float timeAttack, int currentHealth)
    {
        isCheckingAfterRejoin = false;
        // Same mirroring as RpcSyncUnitState, but the attack target is left as it is.
        unitControl.trans.position = new Vector3(-position.x, position.y);
        unitControl.timeAttack = timeAttack;
        unitControl.currentHp = currentHealth;
    }
}
