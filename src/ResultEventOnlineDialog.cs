/*
 * Fills the event result dialog from a ResultEventOnlineDialogParam, lowers the battle's volume
 * under it and rebuilds the reward list from the param. The back button and Android back both
 * leave through BackToEvent. It stops battle sound, closes every dialog and loads the Buffer
 * scene, switching to the event view once that scene has loaded.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Event PvP result: both sides' names and scores, and the bonus rewards, credited as they are
/// shown; then back to the event view.
/// </summary>
public class ResultEventOnlineDialog : BaseDialog
{
    public Text txtPlayerName;
    public Text txtPlayerScore;
    public Image imgPlayerAvatar;
    public Text txtOpponentName;
    public Text txtOpponentScore;
    public Image imgOpponentAvatar;
    public Transform transRewardContain;
    public RewardUI prefabReward;

    public override void Setup(DialogParam param)
    {
        ResultEventOnlineDialogParam result = (ResultEventOnlineDialogParam)param;
        SingletonMono<SoundManager>.instance.ChangeVolumeIngameDown();

        txtPlayerName.text = result.playerName;
        txtPlayerScore.text = result.playerScore.ToString();
        // A null avatar keeps whatever sprite the image already has.
        if (result.playerAvatar != null)
            imgPlayerAvatar.sprite = result.playerAvatar;
        txtOpponentName.text = result.opponentName;
        txtOpponentScore.text = result.opponentScore.ToString();
        if (result.opponentAvatar != null)
            imgOpponentAvatar.sprite = result.opponentAvatar;

        // Old reward entries are destroyed first so showing the dialog again does not stack
        // rewards.
        foreach (Transform child in transRewardContain)
            Destroy(child.gameObject);
        foreach (RewardData reward in result.rewards)
            Instantiate(prefabReward, transRewardContain).Setup(reward, true);
    }

    public void OnClickBack()
    {
        BackToEvent();
    }

    public override void OnBackAndroid()
    {
        base.OnBackAndroid();
        BackToEvent();
    }

    private void BackToEvent()
    {
        // Marks the coming disconnect as intended before the match is left.
        NetworkManager.GetInstance().isDisconnectOnPurpose = true;
        SingletonMono<SoundManager>.instance.MuteAudioSourceIngame();
        SingletonMono<DialogManager>.instance.HideAllDialog();
        SingletonMono<LoadSceneManager>.instance.LoadScence("Buffer", () => {
            SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.EventView);
        });
    }
}
