/*
 * Drives one reward node on the event progress track and its pop-up detail. Setup looks up the
 * reward's full entry in the event manager and fills the node and detail images. CheckStas marks
 * the node as claimed, and CheckRewardCanClaim opens the detail for a reward that is reached but
 * unclaimed. Closing the detail through OnHideRewardDetail is what claims it. The claim goes
 * through DataManager, whose callback grants the item or cards and reruns CheckStas so the node
 * switches to its ticked state. A reward counts as reached when progress is at least its
 * reward_index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventRewardDetail : MonoBehaviour {
  /// <summary>
  /// Card-frame sprites by rarity, where rarity 1 uses element 0, so the list needs one entry per
  /// rarity in use.
  /// </summary>
  [SerializeField] private List<Sprite> lsSpriteCard;

  //Node View:
  [Header("NodeRewardUI")]
  public Image imgReward;
  public GameObject goTick;

  //Details View: 
  [Header("RewardDetailUI")]
  public GameObject goRewardDetail;
  public Image imgRewardItemDetail;
  public Image imgRewardCardDetail;
  public Image imgRewardUnitDetail;
  public Text txtNumReward;
  public Text txtClaim;

  private EventGameRewardData reward_data;
  private EventGameRewardDetail rewardDetail;
  private EventView eventView;

  //Prevent showing the detail once claimed
  private bool isClaimed = false;

  /// <summary>
  /// An entry with the same reward_id must exist in listReward, because the found result is used
  /// without a null check. Chest rewards set no sprite and leave both detail images as they were.
  /// Every type gets the count, so num 3 shows "x3".
  /// </summary>
  public void Setup(EventGameRewardData _reward_data, EventView _eventView) {
    this.reward_data = _reward_data;
    this.eventView = _eventView;

    //Get reward detail
    this.rewardDetail = SingletonMono<EventGameManager>.instance.eventGameInfo.listReward.Find(rw => rw.reward_id == this.reward_data.reward_id);

    switch (this.rewardDetail.object_type) {
    case ObjectType.item:
      var cfItem = ConfigManager.configItem.GetRecord(this.rewardDetail.object_id);
      this.imgReward.sprite = Resources.Load<Sprite>("Image/ImageUI/" + cfItem.image_name);
      this.imgRewardItemDetail.sprite = Resources.Load<Sprite>("Image/ImageUI/" + cfItem.image_name);
      this.imgRewardItemDetail.gameObject.SetActive(true);
      break;

    case ObjectType.card:
      var cfUnit = ConfigManager.configUnit.GetRecord(this.rewardDetail.object_id);
      this.imgReward.sprite = this.lsSpriteCard[(int)cfUnit.unit_rare - 1];
      this.imgRewardCardDetail.sprite = this.lsSpriteCard[(int)cfUnit.unit_rare - 1];
      this.imgRewardUnitDetail.sprite = Resources.Load<Sprite>("Image/Character/" + cfUnit.card_image_name);
      this.imgRewardCardDetail.gameObject.SetActive(true);
      break;

    case ObjectType.chest:
      break;
    }

    this.txtNumReward.text = "x" + this.rewardDetail.num;
  }

  /// <summary>
  /// Check stats:
  /// - Progress reached and reward already claimed.
  /// If so, show it as claimed.
  /// </summary>
  public void CheckStas() {
    bool isValid = false;
    var winNum = this.GetProgressUser();
    // Claimed means reached and the index is in lsRewardClaimed. A reward that is reached but
    // unclaimed stays interactive.
    if (winNum >= this.reward_data.reward_index && SingletonMono<DataManager>.instance.PlayerData.playerEventData.lsRewardClaimed.Exists(data => data == this.reward_data.reward_index))
      isValid = true;

    this.ShowRewardBaseOnStats(isValid);
  }

  public void CheckRewardCanClaim() {
    //Hide all claim
    this.txtClaim.gameObject.SetActive(false);

    var winNum = this.GetProgressUser();
    // Every claim label is hidden first. Then a reward that is reached but unclaimed opens its
    // detail and claim label. The 0.4 overlay alpha is set after OnShowRewardDetail clears it to
    // 0, so the darker value wins.
    if (winNum >= this.reward_data.reward_index && !SingletonMono<DataManager>.instance.PlayerData.playerEventData.lsRewardClaimed.Exists(data => data == this.reward_data.reward_index)) {
      this.OnShowRewardDetail();
      this.txtClaim.gameObject.SetActive(true);
      //Opacity button
      if (this.eventView)
        this.eventView.btnHideRewardDetail.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.4f);
    }
  }

  /// <summary>
  /// isClaimed also blocks OnShowRewardDetail, so a claimed node neither opens its detail nor
  /// accepts clicks.
  /// </summary>
  private void ShowRewardBaseOnStats(bool _isClaimed) {
    this.GetComponent<Button>().interactable = !_isClaimed;
    this.isClaimed = _isClaimed;
    this.goTick.SetActive(_isClaimed);
    this.imgReward.gameObject.SetActive(!_isClaimed);
  }

  /// <summary>
  /// Get value of user progress:
  /// </summary>
  private int GetProgressUser() {
    // Reads the raw counter for the event's requirement type without clamping. Any other
    // requirement type yields 0, which reaches only rewards with index 0 or below.
    var progress = 0;
    switch (SingletonMono<EventGameManager>.instance.eventGameInfo.event_require_type) {
    case EventGameRequireType.win:
      progress = SingletonMono<DataManager>.instance.PlayerData.playerEventData.numWin;
      break;
    case EventGameRequireType.shield:
      progress = SingletonMono<DataManager>.instance.PlayerData.playerEventData.numShield;
      break;
    }
    return progress;
  }

  #region -- Claim reward details:
  /// <summary>
  /// Show detail of reward:
  /// </summary>
  public void OnShowRewardDetail() {
    if (this.isClaimed) return;
    // The overlay button is shown fully transparent here; CheckRewardCanClaim darkens it
    // afterwards when the detail opens on its own.
    this.goRewardDetail.SetActive(true);

    if (this.eventView) {
      this.eventView.btnHideRewardDetail.SetActive(true);
      this.eventView.btnHideRewardDetail.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
    }
  }

  public void OnHideRewardDetail() {
    var winNum = this.GetProgressUser();
    // Closing the detail claims the reward under the same reached and unclaimed test used by
    // CheckRewardCanClaim, then hides it.
    if (winNum >= this.reward_data.reward_index && !SingletonMono<DataManager>.instance.PlayerData.playerEventData.lsRewardClaimed.Exists(data => data == this.reward_data.reward_index)) {
      this.ClaimReward();
    }

    this.goRewardDetail.SetActive(false);
    if (this.eventView)
      this.eventView.btnHideRewardDetail.SetActive(false);
  }

  /// <summary>
  /// Hides only, with no claim; EventView uses this to close every node at once.
  /// </summary>
  public void OnHideRewardAllsDetail() {
    this.goRewardDetail.SetActive(false);
    if (this.eventView)
      this.eventView.btnHideRewardDetail.SetActive(false);
  }

  private void ClaimReward() {
    // Grants happen inside the callback passed to ClaimRewardEvent. Each item branch changes the
    // amount and then spawns its effect at this node's position.
    SingletonMono<DataManager>.instance.ClaimRewardEvent(this.reward_data.reward_index, () => {
      switch (this.rewardDetail.object_type) {
      case ObjectType.item:
        var cfItem = ConfigManager.configItem.GetRecord(this.rewardDetail.object_id);
        switch (cfItem.item_type) {
        case ItemType.exp:
          //Spawn exp:
          SingletonMono<DataManager>.instance.IncreaseExp(this.rewardDetail.num, (float fillAmount, int level) => {
            SingletonMono<SystemUIController>.instance.SpawnEXPPlus(this.rewardDetail.num, fillAmount, this.transform.position, level, false);
          });
          break;
        case ItemType.gold:
          SingletonMono<DataManager>.instance.ChangeItemAmount(ItemType.gold, this.rewardDetail.num, () => {
            SingletonMono<SystemUIController>.instance.SpawnGoldPlus(this.rewardDetail.num, this.transform.position, false);
          });
          break;
        case ItemType.cash:
          SingletonMono<DataManager>.instance.ChangeItemAmount(ItemType.cash, this.rewardDetail.num, () => {
            SingletonMono<SystemUIController>.instance.SpawnCashPlus(this.rewardDetail.num, this.transform.position, false);
          });
          break;
        default:
          SingletonMono<DataManager>.instance.ChangeItemAmount(cfItem.item_type, this.rewardDetail.num, () => {
            SingletonMono<SystemUIController>.instance.SpawnItem(Resources.Load<Sprite>("Image/ImageUI/" + cfItem.image_name), this.rewardDetail.num, this.transform.position, false);
          });
          break;
        }

        break;

      case ObjectType.card:
        //Card:
        var cfUnit = ConfigManager.configUnit.GetRecord(this.rewardDetail.object_id);
        // Cards are added by unit id with no spawn effect. Chest rewards grant nothing in this
        // callback.
        SingletonMono<DataManager>.instance.AddUnitCard(cfUnit.id, this.rewardDetail.num);
        break;

      case ObjectType.chest:

        break;
      }

      // Refreshes this node so it shows the tick after the claim callback runs.
      this.CheckStas();
    });
  }
  #endregion
}
