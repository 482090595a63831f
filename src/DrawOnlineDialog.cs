/*
 * Handles a drawn online match: on setup it posts the local player's point change, taken from
 * GetPlayerLosePoint, to the rank-point endpoint. On back or Android back it marks the disconnect
 * as on purpose, mutes in-game audio, hides itself and loads the Buffer scene, switching to the
 * PVP info view once loaded.
 */
using UnityEngine;

public class DrawOnlineDialog : BaseDialog
{
    public override void Setup(DialogParam param) {
        PointRankUpdateServer pointRankUpdateServer = new PointRankUpdateServer();
        int pointChange = PlayerExtensions.GetPlayerLosePoint(PhotonNetwork.player);
        pointRankUpdateServer.pointChange = pointChange;

        //post data len server
        FireBaseFunctionControl.instance.OnPost(URLConfig.POST_CHANGEPOINTRANK, pointRankUpdateServer);
    }

    public void OnClickBack() {
        NetworkManager.GetInstance().isDisconnectOnPurpose = true;
        SoundManager.instance.MuteAudioSourceIngame();
        DialogManager.instance.HideDialog(index);
        LoadSceneManager.instance.LoadScence("Buffer", delegate() {
            ViewManager.instance.SwitchView(ViewIndex.PVPInfoView);
        });
    }

    public override void OnBackAndroid() {
        base.OnBackAndroid();
        NetworkManager.GetInstance().isDisconnectOnPurpose = true;
        SoundManager.instance.MuteAudioSourceIngame();
        DialogManager.instance.HideDialog(index);
        LoadSceneManager.instance.LoadScence("Buffer", delegate() {
            ViewManager.instance.SwitchView(ViewIndex.PVPInfoView);
        });
    }
}
