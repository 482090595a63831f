/*
 * Shows one unit card on the deck screen. One Setup overload fills it from config alone for a unit
 * id. The other fills it from the player's UnitData and adds level, card progress, upgrade
 * readiness and the new-card badge. Both overloads read rarity-keyed sprites from the DeckView and
 * cache its collect and battle deck controllers, which the button handlers use later. So a Setup
 * overload must run before any handler. The handlers open the unit info dialog, clear the new
 * flag, or pass the card on to be used, then hide the overlay buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeckUnitControl : MonoBehaviour {
  public UnitData unitData;
  protected DeckView deckView;
  private CollectDeckControl collectDeckControl;
  private BattleDeckControl battleDeckControl;
  public Text txtUnitTeamCost;
  public Text txtCost;
  public Text txtLevel;
  public Text txtCurrentCardCollect;
  public Image imgCardUnit;
  public Image imgBGUnit;
  public Image imgFrameUnit;
  public Image imgFrameProcessUnit;
  public Image imgCardUnitType;
  public Image imgCardProcess;
  public GameObject goSelect;
  public GameObject goBtnInfo;
  public GameObject goUpgrade;
  public GameObject goIconNewCard;
  /// <summary>
  /// Fills the card from a config id only; unitData is not assigned here. The DeckView is kept from
  /// the first call and later arguments are ignored. Sprite keys join a prefix with the rarity, so
  /// rarity 3 reads "BGFrame3" and "Frame3", and each key must exist in dicSprite.
  /// </summary>
  public virtual void Setup(int idUnit, DeckView _deckView) {
    if (this.deckView == null) {
      this.deckView = _deckView;
    }
    ConfigUnitRecord configUnitRecord = ConfigManager.configUnit.GetRecord(idUnit);
    this.imgCardUnit.sprite = Resources.Load<Sprite>("Image/Character/" + configUnitRecord.card_image_name);
    this.imgBGUnit.sprite = this.deckView.dicSprite["BGFrame" + configUnitRecord.unit_rare.ToString()];
    this.imgFrameUnit.sprite = this.deckView.dicSprite["Frame" + configUnitRecord.unit_rare.ToString()];
    // Attack units get the attack icon and attack cost in blue. Every other type gets the defense
    // icon and defend cost in red.
    this.imgCardUnitType.sprite = ((configUnitRecord.unit_type != UnitType.Attack) ? this.deckView.spriteDefenseIcon : this.deckView.spriteAttackIcon);
    if (configUnitRecord.unit_type == UnitType.Attack) {
      this.txtCost.text = configUnitRecord.attack_cost.ToString();
      this.txtCost.color = Color.blue;
    }
    else {
      this.txtCost.text = configUnitRecord.defend_cost.ToString();
      this.txtCost.color = Color.red;
    }
    this.collectDeckControl = this.deckView.collectDeckControl;
    this.battleDeckControl = this.deckView.battleDeckControl;
  }

  /// <summary>
  /// Owned-unit variant. The DeckView is kept only if none is set yet, and unitData is replaced on
  /// every call.
  /// </summary>
  public virtual void Setup(UnitData _unitData, DeckView _deckView) {
    if (!deckView) {
      this.deckView = _deckView;
    }
    this.unitData = _unitData;
    ConfigUnitRecord configUnitRecord = ConfigManager.configUnit.GetRecord(_unitData.id);
    ConfigUnitLevelRecord configUnitLevelRecord = ConfigManager.configUnitLevel.GetConfigUnitLevel(_unitData.id, _unitData.currentLevel);
    // Fill is collected cards over cards needed, computed in float, so 8 of 10 gives 0.8.
    this.imgCardProcess.fillAmount = (float)this.unitData.currentCardCollect / this.unitData.numCardNeedToUprade;
    // Red at max level. Otherwise the bar is cyan while either the cards or the upgrade item fall
    // short, and green once both suffice; for example, 10/10 cards but 2 of 3 items stays cyan.
    this.imgCardProcess.color = (this.unitData.isMaxLevel ? Color.red : ((this.unitData.currentCardCollect < this.unitData.numCardNeedToUprade || SingletonMono<DataManager>.instance.GetItemAmount(this.unitData.itemUpgrade) < this.unitData.numItemNeedToUpgrade) ? Color.cyan : Color.green));
    this.imgCardUnit.sprite = Resources.Load<Sprite>("Image/Character/" + configUnitRecord.card_image_name);
    this.imgBGUnit.sprite = this.deckView.dicSprite["BGFrame" + configUnitRecord.unit_rare.ToString()];
    this.imgFrameUnit.sprite = this.deckView.dicSprite["Frame" + configUnitRecord.unit_rare.ToString()];
    this.imgCardUnitType.sprite = ((configUnitRecord.unit_type != UnitType.Attack) ? this.deckView.spriteDefenseIcon : this.deckView.spriteAttackIcon);
    // The progress frame key puts the rarity between fixed parts, so rarity 2 reads
    // "bg_progress_2_0".
    this.imgFrameProcessUnit.sprite = this.deckView.dicSprite["bg_progress_" + configUnitRecord.unit_rare + "_0"];
    // Level is padded to two digits, so level 7 shows as 07 after the localized label.
    this.txtLevel.text = I2.Loc.ScriptLocalization.Get("KEY_UI_19") + " " + _unitData.currentLevel.ToString("00");
    // The denominator here comes from the level config record, not from
    // unitData.numCardNeedToUprade, which the fill uses.
    this.txtCurrentCardCollect.text = _unitData.currentCardCollect + "/" + configUnitLevelRecord.num_card_upgrade;
    // This overload colors the cost with fixed RGB values instead of plain blue and red.
    if (configUnitRecord.unit_type == UnitType.Attack) {
      this.txtCost.text = configUnitRecord.attack_cost.ToString();
      this.txtCost.color = new Color32(195, 97, 5, 255);
    }
    else {
      this.txtCost.text = configUnitRecord.defend_cost.ToString();
      this.txtCost.color = new Color32(0, 91, 178, 255);
    }
    this.collectDeckControl = this.deckView.collectDeckControl;
    this.battleDeckControl = this.deckView.battleDeckControl;
    this.goIconNewCard.SetActive(_unitData.isNewCard);
  }

  public virtual void DisActive() {
    this.goSelect.SetActive(false);
    this.goBtnInfo.SetActive(false);
    this.goUpgrade.SetActive(false);
  }

  public virtual void OnUpgrade() {
    SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.InfoUnitDialog, new InfoUnitDialogParam() {
      unitData = this.unitData,
      deckView = this.deckView
    });
  }

  public virtual void OnClick() {
    this.unitData.isNewCard = false;
    this.goIconNewCard.SetActive(false);
  }

  /// <summary>
  /// The collect controller reacts first, then the view receives this card, then the overlay
  /// buttons are hidden.
  /// </summary>
  public virtual void OnUse() {
    this.collectDeckControl.OnUse();
    this.deckView.OnUse(this);
    this.DisActive();
  }

  public virtual void OnInfo() {
    SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.InfoUnitDialog, new InfoUnitDialogParam() {
      unitData = this.unitData,
      deckView = this.deckView
    });
    this.DisActive();
  }
}
