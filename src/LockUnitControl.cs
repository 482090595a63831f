/*
 * Lock card for a unit not owned yet, showing its art and unlock level.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockUnitControl : DeckUnitControl {
  public Text txtUnitname;
  public Text txtLevelUnclock;

  /// <summary>
  /// Does not call the base Setup, so frames, cost and deckView are not assigned here. The unlock
  /// text is hidden once the player level reaches levelToUnlock. "@" in the localized text becomes
  /// the level, for example 5.
  /// </summary>
  public override void Setup(int idUnit, DeckView _deckView) {
    ConfigUnitRecord configUnitRecord = ConfigManager.configUnit.GetRecord(idUnit);
    this.imgCardUnit.sprite = Resources.Load<Sprite>("Image/Character/" + configUnitRecord.card_image_name);
    if (SingletonMono<DataManager>.instance.PlayerData.playerInfoData.playerCurrentLevel >= configUnitRecord.levelToUnlock) {
      this.txtLevelUnclock.gameObject.SetActive(false);
    }
    else {
      this.txtLevelUnclock.gameObject.SetActive(true);
    }
    this.txtLevelUnclock.text = I2.Loc.ScriptLocalization.Get("KEY_UI_133").Replace("@", configUnitRecord.levelToUnlock.ToString());
  }
}
