// Stand-in for Photon PUN classic's PhotonView, PhotonTargets, PunRPC and PhotonMessageInfo: views are found by ID and an
// RPC calls the [PunRPC] method on the view's components for the targets that are in this process; in a room of the
// server an RPC sent via the server comes back on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public struct PhotonMessageInfo
{
    public PhotonPlayer sender;
    public PhotonView photonView;
}

public class PhotonView : MonoBehaviour
{
    private static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
    private int id;

    public int viewID
    {
        get => id;
        set
        {
            if (id != 0 && views.TryGetValue(id, out var old) && old == this) views.Remove(id);
            id = value;
            if (id != 0) views[id] = this;
        }
    }

    public static PhotonView Find(int viewID) =>
        views.TryGetValue(viewID, out var view) && view != null ? view : null;

    private void OnDestroy()
    {
        if (id != 0 && views.TryGetValue(id, out var view) && view == this) views.Remove(id);
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered) return;
        if (target == PhotonTargets.MasterClient && !PhotonNetwork.isMasterClient) return;
        if ((target == PhotonTargets.AllViaServer || target == PhotonTargets.AllBufferedViaServer) && !PhotonNetwork.offlineMode && PhotonNetwork.room != null)
        {
            int id = viewID;
            Engine.NextFrame(() =>
            {
                if (PhotonNetwork.room != null) Find(id)?.Execute(methodName, parameters);
            });
            return;
        }
        Execute(methodName, parameters);
    }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        if (targetPlayer != null && targetPlayer.isLocal) Execute(methodName, parameters);
    }

    // Runs the RPC here: only the local player is in this process, so it is always the sender.
    private void Execute(string methodName, object[] parameters)
    {
        if (!PhotonNetwork.offlineMode && PhotonNetwork.room == null)
        {
            Debug.LogError("RPC " + methodName + " can't be sent: not in a room and not offline");
            return;
        }
        var info = new PhotonMessageInfo { sender = PhotonNetwork.player, photonView = this };
        bool found = false;
        foreach (var mb in GetComponents<MonoBehaviour>())
        {
            for (var type = mb.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == methodName && m.GetCustomAttribute<PunRPC>() != null);
                if (method == null) continue;
                found = true;
                var ps = method.GetParameters();
                var args = ps.Length > 0 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo)
                    ? parameters.Append(info).ToArray() : parameters;
                try { method.Invoke(mb, args); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                break;
            }
        }
        if (!found) Debug.LogError("PhotonView " + viewID + ": no [PunRPC] method " + methodName);
    }
}
