using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Online match win result: the rank points taken at the start come back with the win's points,
/// the day's win is counted, then back to the PvP info view.
/// </summary>
public class WinOnlineDialog : BaseDialog
{
    [SerializeField]
    private Text txtNumberRankWin;

    public override void Setup(DialogParam param)
    {
        SingletonMono<QuestController>.instance.LogQuest(new QuestActionData { questActionType = QuestActionType.PlayPvp });
        SingletonMono<SoundManager>.instance.ChangeVolumeIngameDown();

        // The stored win point already holds the points taken at the start.
        int pointWin = PhotonNetwork.player.GetPlayerWinPoint();
        SingletonMono<FireBaseFunctionControl>.instance.OnPost(URLConfig.POST_CHANGEPOINTRANK, new PointRankUpdateServer { pointChange = pointWin });
        txtNumberRankWin.text = "+ " + (pointWin - PhotonNetwork.player.GetPlayerLosePoint());

        SingletonMono<DataManager>.instance.PlayerData.playerMultiPlayerData.dailyLoginMultiPlayData.numberWin++;
        SingletonMono<DataManager>.instance.SaveMultiPlayerDailyLoginData();

        StopCoroutine("OnPause");
        StartCoroutine("OnPause");
    }

    IEnumerator OnPause()
    {
        yield return new WaitForSeconds(ConfigManager.configDefault.timeScaleDialog * 2);
        SingletonMono<SoundManager>.instance.WinSFX();
    }

    public void OnClickBack()
    {
        BackToPVPInfo();
    }

    public override void OnBackAndroid()
    {
        base.OnBackAndroid();
        BackToPVPInfo();
    }

    private void BackToPVPInfo()
    {
        NetworkManager.GetInstance().isDisconnectOnPurpose = true;
        SingletonMono<SoundManager>.instance.MuteAudioSourceIngame();
        SingletonMono<DialogManager>.instance.HideAllDialog();
        SingletonMono<LoadSceneManager>.instance.LoadScence("Buffer", () =>
        {
            SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.PVPInfoView);
        });
    }
}
