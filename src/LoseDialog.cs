/*
 * Shows the mission-lost dialog. It lowers in-game volume, records a LoseMission quest action and
 * the loss, and plays the lose sound after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoseDialog : BaseDialog {
  public override void Setup(DialogParam param) {
    SingletonMono<SoundManager>.instance.ChangeVolumeIngameDown();
    // StopCoroutine with a string stops only coroutines started by that string, which is why
    // StartCoroutine also uses the name. Restarting avoids a double sound if Setup runs twice.
    StopCoroutine("OnPause");
    StartCoroutine("OnPause");
    
    SingletonMono<QuestController>.instance.LogQuest(new QuestActionData { questActionType = QuestActionType.LoseMission });
    SingletonMono<DataManager>.instance.LoseMission();
  }

  IEnumerator OnPause() {
    // WaitForSeconds follows Time.timeScale, so the real delay changes if the time scale is
    // altered.
    yield return new WaitForSeconds(ConfigManager.configDefault.timeScaleDialog * 2);
    SingletonMono<SoundManager>.instance.LoseSFX();
  }

  public void OnClickBack() {
    SingletonMono<SoundManager>.instance.MuteAudioSourceIngame();

    SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.LoseDialog);

    // Once the "Buffer" scene loads, the mission type picks the view. Mission types other than
    // Campaign and EventCampaign switch no view.
    SingletonMono<LoadSceneManager>.instance.LoadScence("Buffer", () => {
      switch (SingletonMono<GameManager>.instance.missionType) {
        case MissionType.Campaign:
          SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.QuestView);
          break;
        case MissionType.EventCampaign:
          SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.EventView);
          break;        
      }
    });
  }

  /// <summary>
  /// Runs the same leave sequence as OnClickBack after the base handler.
  /// </summary>
  public override void OnBackAndroid() {
    base.OnBackAndroid();
    SingletonMono<SoundManager>.instance.MuteAudioSourceIngame();

    SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.LoseDialog);

    SingletonMono<LoadSceneManager>.instance.LoadScence("Buffer", () => {
      switch (SingletonMono<GameManager>.instance.missionType) {
        case MissionType.Campaign:
          SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.QuestView);
          break;
        case MissionType.EventCampaign:
          SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.EventView);
          break;        
      }
    });
  }
}
