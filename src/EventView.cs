/*
 * Runs the event screen: title, countdown, progress bar, status line, play buttons, loss ticks and
 * a track of reward nodes. The background, progress cells and reward nodes are built once, on the
 * first Setup. Every Setup, and every closing of a reward detail, refreshes the changing parts
 * through LoadDataView. Event rules come from EventGameManager and player counters come from
 * DataManager. After the view shows, and half a second after a detail closes, each node is asked
 * whether it can be claimed, which opens the next pending reward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventView : BaseView {
  public Text txtTitle;
  public Text txtTimeLeft;
  public Text txtDescription;
  public Text txtNumberWin;
  public Text txtProgressNumber;
  public Text txtEventStats;

  //Hiển thị hình ảnh trên sv
  public Image imgEvent;
  public Image imgProgressBar;

  //Show button theo loại mode diễn ra sự kiện
  public List<GameObject> lsGoButton;

  //Cập nhật nền cho event 
  public List<GameObject> lsGoBackground;

  //Hiển thị số mạng remaining
  public GameObject goTick;
  public List<GameObject> lsGoTick;

  public GameObject goProgressCell;
  public Transform transProgressContain;
  public GameObject goRewardItem;
  public Transform transRewardContain;
  public GameObject btnHideRewardDetail;

  /// <summary>
  /// Guards FirstLoadView so cells and reward nodes are instantiated only once per view instance.
  /// </summary>
  private bool isFirstLoad = true;

  List<EventRewardDetail> lsEventRewardDetail = new List<EventRewardDetail>();

  public override void Setup(ViewParam param) {
    base.Setup(param);
    // Re-enables touches, which OnCampaignEventPlay blocks before leaving for the event match.
    SingletonMono<SystemUIController>.instance.ToggleBlockUITouch(false);
    if (this.isFirstLoad) {
      this.FirstLoadView();
    }
    this.LoadDataView();
  }

  private void FirstLoadView() {
    this.isFirstLoad = false;

    //Clear bg 
    this.lsGoBackground.ForEach(go => go.SetActive(false));
    // The background is chosen by requirement type minus one, so type 1 selects element 0.
    this.lsGoBackground[(int)SingletonMono<EventGameManager>.instance.eventGameInfo.event_require_type - 1].SetActive(true);


    //Check if Stars is represent for remaining, than turn on.
    if (SingletonMono<EventGameManager>.instance.eventGameInfo.event_punish_num > 0) {
      // With a loss limit set, the tick group is shown and every tick is hidden. LoadDataView then
      // lights one tick per loss.
      this.goTick.SetActive(true);
      this.lsGoTick.ForEach(go => go.SetActive(false));
    }
    for (int i = 0; i < SingletonMono<EventGameManager>.instance.eventGameInfo.event_require_num; i++) {
      Instantiate(this.goProgressCell, this.transProgressContain);
    }

    var width = this.transProgressContain.GetComponent<RectTransform>().rect.width;
    // Nodes are spaced by reward_index along the container: a width of 600 with 10 required gives
    // 60 per step, so index 5 sits at x 300.
    var space = width / SingletonMono<EventGameManager>.instance.eventGameInfo.event_require_num;

    //Instantiate rewards
    foreach (var item in SingletonMono<EventGameManager>.instance.eventGameInfo.event_main_reward) {
      var goReward = Instantiate(this.goRewardItem, this.transRewardContain);
      goReward.transform.localPosition = new Vector2(space * item.reward_index, 0);
      var rewardDetail = goReward.GetComponent<EventRewardDetail>();
      rewardDetail.Setup(item, this);
      this.lsEventRewardDetail.Add(rewardDetail);
    }
  }

  public void OnHideDetailReward() {
    this.HideAllRewardDetail();
    this.LoadDataView();

    // Invoke calls the private CheckRewardCanClaim by name after 0.5 s, so renaming that method
    // silently breaks this call.
    this.Invoke("CheckRewardCanClaim", 0.5f);
  }

  public override void ShowDone() {
    // Claimable rewards are offered as soon as the view finishes showing, before the base ShowDone
    // runs.
    this.CheckRewardCanClaim();
    base.ShowDone();
  }

  public override void OnHide() {
    this.HideAllRewardDetail();
    base.OnHide();
  }

  private void CheckRewardCanClaim() {
    if (this.lsEventRewardDetail.Count > 0)
      this.lsEventRewardDetail.ForEach(rw => rw.CheckRewardCanClaim());
  }

  private void HideAllRewardDetail() {
    if (this.lsEventRewardDetail != null)
      this.lsEventRewardDetail.ForEach(rw => rw.OnHideRewardAllsDetail());
  }

  private void LoadDataView() {
    this.txtTitle.text = SingletonMono<EventGameManager>.instance.eventGameInfo.event_name.GetLocalizeText();
    this.txtDescription.text = SingletonMono<EventGameManager>.instance.eventGameInfo.event_description.GetLocalizeText();
    this.txtNumberWin.text = GetProgressUser().ToString();
    // Progress is clamped, so the bar fills between 0 and 1; 3 of 10 gives 0.3.
    this.imgProgressBar.fillAmount = (float)GetProgressUser() / (float)SingletonMono<EventGameManager>.instance.eventGameInfo.event_require_num;
    this.txtProgressNumber.text = string.Concat("PROGRESS: ", GetProgressUser(), "/", SingletonMono<EventGameManager>.instance.eventGameInfo.event_require_num);

    //Load sprite
    if (SingletonMono<FirebaseStorageManager>.instance.dataImage != null)
      this.imgEvent.sprite = SingletonMono<FirebaseStorageManager>.instance.dataImage;

    //Always hide when load
    this.lsGoButton.ForEach(go => go.SetActive(false));

    //Check if done event
    if (this.GetProgressUser() >= SingletonMono<EventGameManager>.instance.eventGameInfo.event_require_num) {
      // Finished takes priority over out. Because progress is clamped, this branch is reached
      // exactly when progress equals event_require_num.
      this.txtEventStats.text = "EVENT FINISHED!";
    }
    //Out
    else if (SingletonMono<EventGameManager>.instance.eventGameInfo.event_punish_num > 0 && SingletonMono<DataManager>.instance.PlayerData.playerEventData.numLose >= SingletonMono<EventGameManager>.instance.eventGameInfo.event_punish_num) {
      // Out applies only when a loss limit exists and losses have reached it. Both this state and
      // finished leave every play button hidden.
      this.txtEventStats.text = "YOU ARE OUT!";
    }
    //In Progress
    else {
      // While in progress, the play button for the event type is shown, with type 1 mapping to
      // element 0.
      this.lsGoButton[(int)SingletonMono<EventGameManager>.instance.eventGameInfo.event_type - 1].SetActive(true);
      this.txtEventStats.text = string.Empty;
    }

    //Check lose amount to be remove
    if (SingletonMono<EventGameManager>.instance.eventGameInfo.event_punish_num > 0)
      for (var i = 0; i < this.lsGoTick.Count; i++) {
        // Ticks are only switched on here, never off, so 2 losses light ticks 0 and 1.
        if (i < SingletonMono<DataManager>.instance.PlayerData.playerEventData.numLose)
          this.lsGoTick[i].SetActive(true);
      }

    //Load data for reward
    if (this.lsEventRewardDetail.Count > 0)
      this.lsEventRewardDetail.ForEach(rw => rw.CheckStas());
  }

  private void Update() {
    if (SingletonMono<EventGameManager>.instance.IsEventActived) {
      // Runs every frame while the event is active. It parses the end time string with
      // DateTime.Parse and subtracts the current time from GameTimestampManager.
      DateTime endtime = DateTime.Parse(SingletonMono<EventGameManager>.instance.eventGameInfo.event_time_end);
      TimeSpan timeLeft = endtime - SingletonMono<GameTimestampManager>.instance.GetCurrentTime();
      // Days appear only when above zero. Hours, minutes and seconds use a two-digit format whose
      // negative section prints no minus sign, so 1 day 3 h 5 min 9 s reads "1d 03:05:09".
      var timeConvert = (Mathf.Floor(timeLeft.Days) > 0 ? string.Format("{0}d ", Mathf.Floor(timeLeft.Days)) : string.Empty) + string.Format("{00:0#;00}", Mathf.Floor(timeLeft.Hours)) + ":" + string.Format("{00:0#;00}", timeLeft.Minutes) + ":" + string.Format("{00:0#;00}", timeLeft.Seconds);
      this.txtTimeLeft.text = "Time left: <size=20>" + timeConvert + "</size>";
    }
  }

  private int GetProgressUser() {
    var progress = 0;
    switch (SingletonMono<EventGameManager>.instance.eventGameInfo.event_require_type) {
    case EventGameRequireType.win:
      // Counters are clamped to 0..event_require_num, so 12 wins against 10 required show 10.
      // Other requirement types give 0.
      progress = Mathf.Clamp(SingletonMono<DataManager>.instance.PlayerData.playerEventData.numWin, 0, SingletonMono<EventGameManager>.instance.eventGameInfo.event_require_num);
      break;
    case EventGameRequireType.shield:
      progress = Mathf.Clamp(SingletonMono<DataManager>.instance.PlayerData.playerEventData.numShield, 0, SingletonMono<EventGameManager>.instance.eventGameInfo.event_require_num);
      break;
    }
    return progress;
  }

  #region -- On btn click event:
  public void OnPvPEventPlay() {
    SingletonMono<GameManager>.instance.PlayEventPVPMode();
  }

  /// <summary>
  /// Starts the campaign at the win count plus one, then blocks touches and hides the dialogs and
  /// top bar. Setup unblocks touches when the view is shown again.
  /// </summary>
  public void OnCampaignEventPlay() {
    //Open event play
    SingletonMono<GameManager>.instance.PlayEventCampaign(SingletonMono<DataManager>.instance.PlayerData.playerEventData.numWin + 1);

    //Stop touch
    SingletonMono<SystemUIController>.instance.ToggleBlockUITouch(true);

    //Hide all dialogs
    SingletonMono<DialogManager>.instance.HideAllDialog();

    //Hide top bar
    SingletonMono<SystemUIController>.instance.topController.top.gameObject.SetActive(false);
  }

  public void OnInviteFriend() {

  }
  #endregion
}
