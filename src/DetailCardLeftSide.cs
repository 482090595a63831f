/*
 * Fills the left half of a unit detail card with stat rows. SetUp reads the unit's config record
 * and its current and next level records, then deactivates the direct children of rectContainer.
 * CheckMaxLevel fills the health and damage slots, and SetUp fills slots 2 to 7 from unit-wide
 * fields. Each slot holds an InfomationUnit that gets this component, so it can reach
 * infoUnitDialog's sprite dictionary. Last, the temporary background is shown only when more than
 * four slots ended up active.
 */
using I2.Loc;
using UnityEngine;

public class DetailCardLeftSide : MonoBehaviour {
  /// <summary>
  /// Slots by index: 0 health, 1 damage, 2 targets, 3 attack speed, 4 move speed, 5 deploy time, 6
  /// range, 7 radius. The array needs at least eight entries.
  /// </summary>
  public GameObject[] arrayInfoUnit;
  /// <summary>
  /// Set at the start of SetUp. InfomationUnit.Setup reads its dicSprite, so it must be assigned
  /// before any row is filled.
  /// </summary>
  public InfoUnitDialog infoUnitDialog;
  public RectTransform rectContainer;
  /// <summary>
  /// True when no record exists for the next level. CheckMaxLevel then drops the green upgrade
  /// deltas.
  /// </summary>
  bool isMaxLevel;
  [SerializeField] UnityEngine.UI.Image imgTempBG;
  ConfigUnitLevelRecord configUnitLevel;
  ConfigUnitRecord configUnit;
  /// <summary>
  /// Falls back to the current level record at max level, so it is not null once SetUp has run.
  /// </summary>
  ConfigUnitLevelRecord configUnitLevelNext;
  public void SetUp(UnitData unitData, InfoUnitDialog infoUnitDialog_) {

    infoUnitDialog = infoUnitDialog_;

    configUnit = ConfigManager.configUnit.GetRecord(unitData.id);    
    configUnitLevel = ConfigManager.configUnitLevel.GetConfigUnitLevel(unitData.id, unitData.currentLevel);

    // A null result means currentLevel is the last configured level.
    configUnitLevelNext = ConfigManager.configUnitLevel.GetConfigUnitLevel(unitData.id, unitData.currentLevel + 1);
    isMaxLevel = false;
    if (configUnitLevelNext == null) {
      configUnitLevelNext = configUnitLevel;
      isMaxLevel = true;
    }

    // Iterating a Transform visits only its direct children. Hiding them first clears rows left
    // over from a unit shown earlier in the same card.
    foreach (Transform item in rectContainer) {
      item.gameObject.SetActive(false);
    }

    // Reads the three records and isMaxLevel set above. Because it is public, calling it before
    // SetUp would dereference null records.
    CheckMaxLevel();

    // The zone list is matched as an exact string. "1", "1,2" and "1,3" all give the KEY_UI_36
    // label. Any other spelling, such as "2,1" or a value with spaces, matches none of these
    // checks, and slot 2 stays hidden.
    if (configUnit.attack_zone_type_list == "1" || configUnit.attack_zone_type_list == "1,2" || configUnit.attack_zone_type_list == "1,3") {
      arrayInfoUnit[2].SetActive(true);
      InfomationUnit ifu = arrayInfoUnit[2].GetComponent<InfomationUnit>();
      ifu.Setup(this, "icon_targets", ScriptLocalization.Get("KEY_UI_25") + " \n<size=21>" +ScriptLocalization.Get("KEY_UI_36")  + "</size>");
    }

    if (configUnit.attack_zone_type_list == "2" || configUnit.attack_zone_type_list == "2,3") {
      arrayInfoUnit[2].SetActive(true);
      InfomationUnit ifu = arrayInfoUnit[2].GetComponent<InfomationUnit>();
      ifu.Setup(this, "icon_targets", ScriptLocalization.Get("KEY_UI_25") + " \n<size=21>" + ScriptLocalization.Get("KEY_UI_37") + "</size>");
    }

    if (configUnit.attack_zone_type_list == "3") {
      arrayInfoUnit[2].SetActive(true);
      InfomationUnit ifu = arrayInfoUnit[2].GetComponent<InfomationUnit>();
      // This value uses the literal text "Building" rather than a localization key.
      ifu.Setup(this, "icon_targets", ScriptLocalization.Get("KEY_UI_25") + " \n<size=21>Building</size>");
    }

    if (configUnit.attack_zone_type_list == "1,2,3") {
      arrayInfoUnit[2].SetActive(true);
      InfomationUnit ifu = arrayInfoUnit[2].GetComponent<InfomationUnit>();
      ifu.Setup(this, "icon_targets", ScriptLocalization.Get("KEY_UI_25") + " \n<size=21>" + ScriptLocalization.Get("KEY_UI_38") + "</size>");
    }

    // Zero speed hides the row, and so do the Spell and Fence classes. The value is shown in
    // seconds.
    if (configUnit.attack_speed > 0 && configUnit.class_type != ClassType.Spell && configUnit.class_type != ClassType.Fence) {
      arrayInfoUnit[3].SetActive(true);
      InfomationUnit ifu = arrayInfoUnit[3].GetComponent<InfomationUnit>();
      ifu.Setup(this, "icon_attackspeed", ScriptLocalization.Get("KEY_UI_26") + " \n<size=21>" + configUnit.attack_speed.ToString()+" sec</size>");
    }

    // Defense units never show a move speed row, whatever move_speed holds.
    if (configUnit.move_speed > 0 && configUnit.unit_type != UnitType.Defense) {
      arrayInfoUnit[4].SetActive(true);
      InfomationUnit ifu = arrayInfoUnit[4].GetComponent<InfomationUnit>();
      ifu.Setup(this, "icon_speed", ScriptLocalization.Get("KEY_UI_27") + " \n<size=21>" + configUnit.move_speed.ToString()  +"</size>");
    }

    if (configUnit.deploy_time > 0) {
      arrayInfoUnit[5].SetActive(true);
      InfomationUnit ifu = arrayInfoUnit[5].GetComponent<InfomationUnit>();
      ifu.Setup(this, "icon_prepair", ScriptLocalization.Get("KEY_UI_28") + " \n<size=21>" + configUnit.deploy_time.ToString() + " sec</size>");
    }

    // A melee unit shows the KEY_UI_39 label instead of a number. Defense units take the empty
    // branch, which leaves slot 6 hidden.
    if (configUnit.attack_type == AttackType.Melee) {
      if (configUnit.attack_type == AttackType.Melee && configUnit.unit_type == UnitType.Defense) {
      } else {
        arrayInfoUnit[6].SetActive(true);
        InfomationUnit ifu = arrayInfoUnit[6].GetComponent<InfomationUnit>();
        ifu.Setup(this, "icon_range", ScriptLocalization.Get("KEY_UI_29") + " \n<size=21>" + ScriptLocalization.Get("KEY_UI_39") + "</size>");
      }
    }

    // A ranged unit shows the numeric attack_range in the same slot 6.
    if (configUnit.attack_type == AttackType.Range) {
      arrayInfoUnit[6].SetActive(true);
      InfomationUnit ifu = arrayInfoUnit[6].GetComponent<InfomationUnit>();
      ifu.Setup(this, "icon_range", ScriptLocalization.Get("KEY_UI_29") + " \n<size=21>" + configUnit.attack_range.ToString()  +"</size>");
    }

    // The radius row appears only for Defense units with AOE targeting.
    if (configUnit.unit_type == UnitType.Defense && configUnit.attack_target_type == AttackTargetType.AOE) {
      arrayInfoUnit[7].SetActive(true);
      InfomationUnit ifu = arrayInfoUnit[7].GetComponent<InfomationUnit>();
      ifu.Setup(this, "icon_radius", ScriptLocalization.Get("KEY_UI_30") + " \n<size=21>" + configUnit.radius_effect.ToString() + "</size>");
    }

    // Counts the slots whose own active flag is set. For example, health, damage, targets, attack
    // speed and range give 5, which turns the background on; four rows leave it off.
    int numberElement = 0;
    foreach (GameObject item in arrayInfoUnit) {
      numberElement += item.activeSelf ? 1 : 0;
    }

    imgTempBG.gameObject.SetActive(numberElement > 4);

  }

  /// <summary>
  /// Fills slots 0 and 1 from configUnitLevel. Below max level, it appends a green "+delta"
  /// computed as next level minus current level. The icon and label follow attack_target_type, and
  /// target types other than Single, AOE and Multi leave slot 1 hidden.
  /// </summary>
  public void CheckMaxLevel() {
    if (isMaxLevel) {             
      // The health row appears only for positive health, so units configured with 0 show none.
      if (configUnitLevel.health > 0) {
        arrayInfoUnit[0].SetActive(true);
        InfomationUnit ifu = arrayInfoUnit[0].GetComponent<InfomationUnit>();
        ifu.Setup(this, "icon_hitpoint", ScriptLocalization.Get("KEY_UI_22") + " \n<size=21>" + configUnitLevel.health + "</size>");
      }

      if (configUnit.attack_target_type == AttackTargetType.Single) {
        arrayInfoUnit[1].SetActive(true);
        InfomationUnit ifu = arrayInfoUnit[1].GetComponent<InfomationUnit>();
        ifu.Setup(this, "icon_attackdamage", ScriptLocalization.Get("KEY_UI_23") + " \n<size=21>" + configUnitLevel.damage + "</size>");
      }

      if (configUnit.attack_target_type == AttackTargetType.AOE) {
        arrayInfoUnit[1].SetActive(true);
        InfomationUnit ifu = arrayInfoUnit[1].GetComponent<InfomationUnit>();
        ifu.Setup(this, "icon_aoedamage", ScriptLocalization.Get("KEY_UI_24") + " \n<size=21>" + configUnitLevel.damage + "</size>");
      }

      if (configUnit.attack_target_type == AttackTargetType.Multi) {
        arrayInfoUnit[1].SetActive(true);
        InfomationUnit ifu = arrayInfoUnit[1].GetComponent<InfomationUnit>();
        // Multi targeting appends the target count in purple, for example "(x3)" when
        // number_target is 3.
        ifu.Setup(this, "icon_attackdamage", ScriptLocalization.Get("KEY_UI_23") + " \n<size=21>" + configUnitLevel.damage + " <color=purple> (x" + configUnit.number_target + ")</color></size>");
      }
    } else {
      // Example: health 500 at this level and 550 at the next shows "500" followed by a green
      // "+50".
      if (configUnitLevel.health > 0) {
        arrayInfoUnit[0].SetActive(true);
        InfomationUnit ifu = arrayInfoUnit[0].GetComponent<InfomationUnit>();
        ifu.Setup(this, "icon_hitpoint", ScriptLocalization.Get("KEY_UI_22") + " \n<size=21>" + configUnitLevel.health + "</size>    <size=20><color=green>+" + (configUnitLevelNext.health - configUnitLevel.health) + "</color></size>");
      }

      if (configUnit.attack_target_type == AttackTargetType.Single) {
        arrayInfoUnit[1].SetActive(true);
        InfomationUnit ifu = arrayInfoUnit[1].GetComponent<InfomationUnit>();
        // The delta can be zero or negative if the next level's damage is not higher. It is
        // printed as "+0" or "+-5".
        ifu.Setup(this, "icon_attackdamage", ScriptLocalization.Get("KEY_UI_23") + " \n<size=21>" + configUnitLevel.damage + "</size>   <size=21><color=green>+" + (configUnitLevelNext.damage - configUnitLevel.damage) + "</color></size>");
      }

      if (configUnit.attack_target_type == AttackTargetType.AOE) {
        arrayInfoUnit[1].SetActive(true);
        InfomationUnit ifu = arrayInfoUnit[1].GetComponent<InfomationUnit>();
        ifu.Setup(this, "icon_aoedamage", ScriptLocalization.Get("KEY_UI_24") + " \n<size=21>" + configUnitLevel.damage + "</size>   <size=21><color=green>+" + (configUnitLevelNext.damage - configUnitLevel.damage) + "</color></size>");
      }

      if (configUnit.attack_target_type == AttackTargetType.Multi) {
        arrayInfoUnit[1].SetActive(true);
        InfomationUnit ifu = arrayInfoUnit[1].GetComponent<InfomationUnit>();
        ifu.Setup(this, "icon_attackdamage", ScriptLocalization.Get("KEY_UI_23") + " \n<size=21>" + configUnitLevel.damage + "</size>   <size=21><color=green>+" + (configUnitLevelNext.damage - configUnitLevel.damage) + "</color>  <color=purple> (x" + configUnit.number_target + ") </color></size>");
      }

    }
  }

}
