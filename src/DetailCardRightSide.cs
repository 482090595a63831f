/*
 * Fills the right half of the card: unit art, card progress bar, card count, team cost, type icon
 * and rarity frames. SetUp animates the bar and count up from zero with DOTween. UpgradeCardBar
 * kills running tweens, drains both to zero in 0.2 seconds, then refills them from unitData. It
 * disables the upgrade button during the animation and re-enables it afterwards only if enough
 * cards and items are held.
 */
using DG.Tweening;
using UnityEngine;


public class DetailCardRightSide : MonoBehaviour {
  [SerializeField] public UnityEngine.UI.Image imgUnit; 
  [SerializeField] public UnityEngine.UI.Image imgCardProcess;
  [SerializeField] public UnityEngine.UI.Text txtNumCollectCard;
  [SerializeField] public UnityEngine.UI.Text txtTeamCost;
  [SerializeField] public UnityEngine.UI.Image imgUnitType;  
  [SerializeField] public UnityEngine.UI.Image imgFrame;
  [SerializeField] public UnityEngine.UI.Image imgFrameProgress;

  public void SetUp(UnitData unitData, InfoUnitDialog infoUnitDialog) {
    ConfigUnitRecord configUnit = ConfigManager.configUnit.GetRecord(unitData.id);
    
    ConfigUnitLevelRecord configUnitLevel = ConfigManager.configUnitLevel.GetConfigUnitLevel(unitData.id, unitData.currentLevel);
    
    // Loads the sprite from Resources by path. If no asset has that name, the Image gets a null
    // sprite.
    imgUnit.sprite = Resources.Load<Sprite>("Image/Character/" + configUnit.card_image_name);
    // Red at max level. Green when cards suffice and the DataManager item amount covers
    // numItemNeedToUpgrade. Cyan otherwise.
    imgCardProcess.color = unitData.isMaxLevel ? Color.red : (unitData.isEnoughCardToUpgrade && SingletonMono<DataManager>.instance.GetItemAmount(unitData.itemUpgrade) >= unitData.numItemNeedToUpgrade) ? Color.green : Color.cyan;
    imgCardProcess.fillAmount = 0;
    
    // The target is the raw ratio, and the duration is that ratio clamped to 0..1. For example, 30
    // of 60 cards fills to 0.5 over 0.5 seconds. 90 of 60 targets 1.5, which Image clamps to a
    // full bar, over 1 second.
    imgCardProcess.DOFillAmount((float)unitData.currentCardCollect / configUnitLevel.num_card_upgrade, Mathf.Clamp((float)unitData.currentCardCollect / configUnitLevel.num_card_upgrade, 0, 1)).SetEase(Ease.Linear);

    {
      // The exact count is captured here so the completion text shows the true total after the
      // integer tween.
      int currentCardAmount = unitData.currentCardCollect;
      int curCardCollect = 0;
      // Counts from 0 up to currentCardCollect with the same duration as the bar, so text and bar
      // finish together. SetTarget lets DOKill on the text stop this tween.
      DOTween.To(() => curCardCollect, x => curCardCollect = x, unitData.currentCardCollect, Mathf.Clamp((float)unitData.currentCardCollect / configUnitLevel.num_card_upgrade, 0, 1)).OnUpdate(() => {
        txtNumCollectCard.text = curCardCollect + "/" + configUnitLevel.num_card_upgrade;
      }).OnComplete(() => {
        txtNumCollectCard.text = currentCardAmount + "/" + configUnitLevel.num_card_upgrade;
      }).SetEase(Ease.Linear).SetTarget(txtNumCollectCard);
    }

    // Attack units show attack_cost in orange. Every other unit type shows defend_cost in blue.
    if (configUnit.unit_type == UnitType.Attack) {
      txtTeamCost.text = configUnit.attack_cost.ToString();
      imgUnitType.sprite = infoUnitDialog.dicSprite["icon_Attack"];
      txtTeamCost.color = new Color32(195, 97, 5, 255);
    } else {
      txtTeamCost.text = configUnit.defend_cost.ToString();
      imgUnitType.sprite = infoUnitDialog.dicSprite["icon_Defend"];
      txtTeamCost.color = new Color32(0, 91, 178, 255);
    }

    // Rarity values other than these three keep whatever frame sprites were set before. Each key
    // must exist in dicSprite.
    if (configUnit.unit_rare == TypeUnitRare.Brone) {
      imgFrame.sprite = infoUnitDialog.dicSprite["bg_Frame_brown_0"];
      imgFrameProgress.sprite = infoUnitDialog.dicSprite["bg_progress_Brone_0"];
    } else if (configUnit.unit_rare == TypeUnitRare.Gold) {
      imgFrame.sprite = infoUnitDialog.dicSprite["bg_Frame_yellow_0"];
      imgFrameProgress.sprite = infoUnitDialog.dicSprite["bg_progress_Gold_0"];
    } else if (configUnit.unit_rare == TypeUnitRare.Silver) {
      imgFrame.sprite = infoUnitDialog.dicSprite["bg_Frame_silver_0"];
      imgFrameProgress.sprite = infoUnitDialog.dicSprite["bg_progress_Silver_0"];
    }
  }

  public void UpgradeCardBar(UnitData unitData,  InfoUnitDialog infoUnitDialog) {
    // Stops tweens whose target is the transform, the bar Image or the text, so a rerun does not
    // fight an earlier animation.
    transform.DOKill();
    imgCardProcess.DOKill();
    txtNumCollectCard.DOKill();
    ConfigUnitRecord configUnit = ConfigManager.configUnit.GetRecord(unitData.id);
    imgCardProcess.color = unitData.isMaxLevel ? Color.red : (unitData.isEnoughCardToUpgrade && SingletonMono<DataManager>.instance.GetItemAmount(unitData.itemUpgrade) >= unitData.numItemNeedToUpgrade) ? Color.green : Color.cyan;
    ConfigUnitLevelRecord configUnitLevel = ConfigManager.configUnitLevel.GetConfigUnitLevel(unitData.id, unitData.currentLevel);
    // The drain below starts from unitData.currentCardCollect. The refill then reuses this same
    // variable as its starting value.
    int curCardCollect = unitData.currentCardCollect;   
    DOTween.To(() => curCardCollect, x => curCardCollect = x, 0, 0.2f).OnUpdate(() => {
      txtNumCollectCard.text = curCardCollect + "/" + configUnitLevel.num_card_upgrade;
    }).SetEase(Ease.Linear);

    // Blocks repeated upgrades until the refill completes at the OnComplete callback.
    infoUnitDialog.btnUpgrade.interactable = false;
    imgCardProcess.DOFillAmount(0, 0.2f).SetEase(Ease.Linear).OnComplete(() => {

      // The clamped ratio doubles as the refill duration in seconds, matching SetUp's timing.
      float toFill = Mathf.Clamp((float)unitData.currentCardCollect / configUnitLevel.num_card_upgrade, 0, 1);

      imgCardProcess.DOFillAmount((float)unitData.currentCardCollect / configUnitLevel.num_card_upgrade, toFill).SetEase(Ease.Linear);

      {
        int currentCardAmount = unitData.currentCardCollect;
        DOTween.To(() => curCardCollect, x => curCardCollect = x, unitData.currentCardCollect, toFill).OnUpdate(() => {
          txtNumCollectCard.text = curCardCollect + "/" + configUnitLevel.num_card_upgrade;
        }).OnComplete(() => {
          txtNumCollectCard.text = currentCardAmount + "/" + configUnitLevel.num_card_upgrade;

          // Uses the same enough-cards and enough-items test as the bar colour.
          infoUnitDialog.btnUpgrade.interactable = unitData.isEnoughCardToUpgrade && SingletonMono<DataManager>.instance.GetItemAmount(unitData.itemUpgrade) >= unitData.numItemNeedToUpgrade;

        }).SetEase(Ease.Linear);
      }
    });
  }

}
