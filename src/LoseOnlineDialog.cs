/*
 * Shows the PvP loss dialog. It logs a PlayPvp quest action, shows the rank points lost and plays
 * the lose sound after a delay. Leaving flags the network disconnect as intended, closes dialogs
 * and returns to the PvP info view through the "Buffer" scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoseOnlineDialog : BaseDialog {
  [SerializeField] UnityEngine.UI.Text txtNumberRankLose;
  public override void Setup(DialogParam param) {
    SingletonMono<QuestController>.instance.LogQuest(new QuestActionData { questActionType = QuestActionType.PlayPvp });

    SingletonMono<SoundManager>.instance.ChangeVolumeIngameDown();
    // Shows 0 when there is no local Photon player.
    int numLose = PhotonNetwork.player != null? PhotonNetwork.player.GetPlayerLosePoint () : 0;

    txtNumberRankLose.text = "- " + numLose;
    StopCoroutine("OnPause");
    StartCoroutine("OnPause");
  }

  IEnumerator OnPause() {
    yield return new WaitForSeconds(ConfigManager.configDefault.timeScaleDialog * 2);
    SingletonMono<SoundManager>.instance.LoseSFX();
  }

  public void OnClickBack() {
    // Set before leaving so the NetworkManager can tell this disconnect apart from an unexpected
    // one.
    NetworkManager.GetInstance().isDisconnectOnPurpose = true;
    SingletonMono<SoundManager>.instance.MuteAudioSourceIngame();
    SingletonMono<DialogManager>.instance.HideAllDialog();
    // Hides this dialog by its own index after all dialogs have been hidden.
    SingletonMono<DialogManager>.instance.HideDialog(index);
    SingletonMono<LoadSceneManager>.instance.LoadScence("Buffer", () => {
      SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.PVPInfoView);

    });
  }

  /// <summary>
  /// The same exit path as OnClickBack, run after the base back handler.
  /// </summary>
  public override void OnBackAndroid() {
    base.OnBackAndroid();
    NetworkManager.GetInstance().isDisconnectOnPurpose = true;
    SingletonMono<SoundManager>.instance.MuteAudioSourceIngame();
    SingletonMono<DialogManager>.instance.HideAllDialog();
    SingletonMono<DialogManager>.instance.HideDialog(index);
    SingletonMono<LoadSceneManager>.instance.LoadScence("Buffer", () => {
      SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.PVPInfoView);

    });
  }
}
