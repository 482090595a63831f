/*
 * Shows a unit card's details and lets the player upgrade it. Setup stores the unit and its deck
 * view, raises the canvas order, and calls SetDefault before handing the unit to both card sides.
 * SetDefault reads the unit's level configs to set the texts, the upgrade button state and the
 * max-level marker. OnUpgrade spends the upgrade items and, once that completes, upgrades the card
 * and redraws the dialog and the deck; closing hides the left side's container children and
 * refreshes the deck view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using I2.Loc;

public class InfoUnitDialog : BaseDialog {

    [SerializeField] private Sprite[] spriteArray;
    [SerializeField] private Canvas _canvas;


    private DeckView deckView;
    public Dictionary<string,Sprite> dicSprite = new Dictionary<string, Sprite>();

    public DetailCardLeftSide detailCardLeftSide;
    public DetailCardRightSide detailCardRightSide;

    [SerializeField] private Text txtCostUpgrade;
    [SerializeField] private Image imgItemTypeUpgrade;
    [SerializeField] private Text txtDescription;
    [SerializeField] private Text txtTitle;
    [SerializeField] private Text txtTypeRarity;
    [SerializeField] private Text txtTypeItem;


    public Button btnUpgrade;
    [SerializeField] private Text txtUpgrade;
    [SerializeField] private Text txtNumberCost;
    [SerializeField] private GameObject goMaxLevel;

    [HideInInspector]public UnitData unitData;

    private ConfigUnitLevelRecord configUnitLevel;
    private ConfigItemRecord configItem;
    [SerializeField] private GameObject goNoUpgrade;
    [SerializeField] private string[] lstTypeUnit;
    [SerializeField] private string[] lstRareUnit;

    protected override void Awake() {
        base.Awake();
        // Builds the name lookup once; two sprites with the same name make Dictionary.Add throw.
        foreach (Sprite sprite in spriteArray) {
            dicSprite.Add(sprite.name, sprite);
        }
    }

    public override void Setup(DialogParam param) {
        InfoUnitDialogParam infoUnitDialogParam = (InfoUnitDialogParam)param;
        unitData = infoUnitDialogParam.unitData;
        deckView = infoUnitDialogParam.deckView;
        // With overrideSorting on, this canvas draws by its own order 7 rather than its parent's.
        _canvas.overrideSorting = true;
        _canvas.sortingOrder = 7;
        goMaxLevel.SetActive(false);
        SetDefault();
        detailCardLeftSide.SetUp(unitData,this);
        detailCardRightSide.SetUp(unitData,this);
        base.Setup(param);
    }

    public void SetDefault() {
        // configSelfUnit and configUnitLevel are used without null checks, so the unit id and its
        // current level must exist in config; a null configUnitLevelUpgrade is read as max level
        // further down.
        var configSelfUnit = ConfigManager.configUnit.records.Find(unit => unit.id == unitData.id);
        configUnitLevel = ConfigManager.configUnitLevel.GetConfigUnitLevel(unitData.id, unitData.currentLevel);
        var configUnitLevelUpgrade = ConfigManager.configUnitLevel.GetConfigUnitLevel(configSelfUnit.id, configUnitLevel.level + 1);
        // Picks the first item record whose item_type matches the level's item_upgrade, for the
        // cost icon.
        configItem = ConfigManager.configItem.records.Find(item => item.item_type == (ItemType)(configUnitLevel.item_upgrade));
        // Upgrade is open only when the unit has enough cards and the player holds at least
        // numItemNeedToUpgrade of its upgrade item; OnUpgrade repeats this check.
        if (unitData.isEnoughCardToUpgrade && DataManager.instance.GetItemAmount(unitData.itemUpgrade) >= unitData.numItemNeedToUpgrade) {
            goNoUpgrade.SetActive(false);
            btnUpgrade.interactable = true;
            txtUpgrade.color = new Color(0.5f,1,0.9f,1);
            txtNumberCost.color = new Color(0.9f,0.7f,0.07f,1);
        }
        else {
            goNoUpgrade.SetActive(true);
            btnUpgrade.interactable = false;
            txtUpgrade.color = new Color(0.2f,0.2f,0.2f,1);
            txtNumberCost.color = new Color(0.4f,0.4f,0.4f,1);
        }
            txtTitle.text = ScriptLocalization.Get("KEY_UI_4") +" "+ configUnitLevel.level + "  " + configSelfUnit.unit_name;
            txtDescription.text = ScriptLocalization.Get(configSelfUnit.description);
            // Rarity and type enums start at 1: value 1 reads index 0 of lstRareUnit or
            // lstTypeUnit.
            txtTypeRarity.text = ScriptLocalization.Get(lstRareUnit[(int)configSelfUnit.unit_rare - 1]);
            txtTypeItem.text = ScriptLocalization.Get(lstTypeUnit[(int)configSelfUnit.unit_type - 1]);
            txtCostUpgrade.text = configUnitLevel.num_item_upgrade.ToString();
        
        if (configUnitLevelUpgrade == null) {
            btnUpgrade.gameObject.SetActive(false);
            goMaxLevel.SetActive(true);

        }
        else {
            btnUpgrade.gameObject.SetActive(true);
            goMaxLevel.SetActive(false);
            imgItemTypeUpgrade.sprite = Resources.Load<Sprite>("Image/ImageUI/" + configItem.image_name);
        }
    }

    
    public void OnClose() {
        // Hides every child in the left side's container before closing, then hides the deck cover
        // and refreshes the deck.
        foreach (Transform child in detailCardLeftSide.rectContainer) {
            child.gameObject.SetActive(false);
        }
        DialogManager.instance.HideDialog(DialogIndex.InfoUnitDialog);
        this.deckView.goCover.SetActive(false);
        deckView.RefreshBattle();
    }

    public void OnUpgrade() {
        SoundManager.instance.ButtonUpgradeSFX();
        if (unitData.isEnoughCardToUpgrade && DataManager.instance.GetItemAmount(unitData.itemUpgrade) >= unitData.numItemNeedToUpgrade) {
            // The cost is passed as a negative amount. The card is upgraded only in the completion
            // callback, and SetDefault runs after UpgradeCard so it reads the new level.
            DataManager.instance.ChangeItemAmount(unitData.itemUpgrade, -unitData.numItemNeedToUpgrade, delegate () {
                DataManager.instance.UpgradeCard(unitData.id);
                SetDefault();
                detailCardRightSide.UpgradeCardBar(unitData, this);
                detailCardLeftSide.SetUp(unitData, this);
                this.deckView.RefreshBattle();

            });
        }
    }

    public override void OnBackAndroid() {
        // Same steps as OnClose, after the base back handling.
        base.OnBackAndroid();
        foreach (Transform child in detailCardLeftSide.rectContainer) {
            child.gameObject.SetActive(false);
        }
        DialogManager.instance.HideDialog(DialogIndex.InfoUnitDialog);
        this.deckView.goCover.SetActive(false);
        deckView.RefreshBattle();
    }
}
