/*
 * Runs the bottom navigation bar and its notification badges. Each navigation handler blocks UI
 * touch, asks the ViewManager singleton to switch view and then hides all dialogs. The settings
 * button is forwarded to the SettingUI instance. Each CheckStatusOf method recomputes one badge
 * from DataManager player data, ConfigManager tables and, for timed items, GameTimestampManager's
 * current time, then sets that badge's GameObject active or inactive. CheckStatusAll runs all five
 * checks, and no result is cached between calls.
 */
using System;
using System.Globalization;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class Bottom : MonoBehaviour
{
    public Text txtUsername;

    public Text txtCurrentCash;

    public Text txtCurrentGold;

    public Text txtCurrentLevel;

    public Image imgCurProcess;

    public GameObject goSetting;

    public SettingUI settingUIInstance;

    public GameObject goNotifyDeckView;
    public GameObject goNotifyShipView;
    public GameObject goNotifyQuestView;
    public GameObject goNotifyGachaView;
    public GameObject goNotifyShopView;

    public Image imgCup;

    /// <summary>
    /// Picks show or hide from SettingUI's own isShowSetting flag. SettingUI ignores either call
    /// while a slide tween is still running, so quick repeated taps do nothing until the tween
    /// ends.
    /// </summary>
    public void OnShowSetting()
    {
        if (!settingUIInstance.isShowSetting)
            settingUIInstance.ShowAnimation();
        else
            settingUIInstance.HideAnimation();
    }

    public void HideSetting()
    {
        settingUIInstance.HideAnimation();
    }

    /// <summary>
    /// The index travels in ShopViewParams to choose the shop section; the parameterless OnShowShop
    /// below opens the shop with no params.
    /// </summary>
    public void OnShowShop(int index)
    {
        // Touch is blocked before the switch starts, so a second tap cannot start another switch
        // midway; dialogs are hidden after the switch is requested.
        SingletonMono<SystemUIController>.instance.ToggleBlockUITouch(true);
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.ShopView, new ShopViewParams()
        {
            index = index
        });
        SingletonMono<DialogManager>.instance.HideAllDialog();
    }

    public void OnShowUpgradeShip()
    {
        SingletonMono<SystemUIController>.instance.ToggleBlockUITouch(true);
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.ShipView);
        SingletonMono<DialogManager>.instance.HideAllDialog();
    }

    public void OnShowArmyDeck()
    {
        SingletonMono<SystemUIController>.instance.ToggleBlockUITouch(true);
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.DeckView);
        SingletonMono<DialogManager>.instance.HideAllDialog();
    }

    public void OnShowQuest()
    {
        SingletonMono<SystemUIController>.instance.ToggleBlockUITouch(true);
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.QuestView);
        SingletonMono<DialogManager>.instance.HideAllDialog();
    }

    public void OnShowGacha()
    {
        SingletonMono<SystemUIController>.instance.ToggleBlockUITouch(true);
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.GachaView);
        SingletonMono<DialogManager>.instance.HideAllDialog();
    }

    public void OnShowShop()
    {
        SingletonMono<SystemUIController>.instance.ToggleBlockUITouch(true);
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.ShopView);
        SingletonMono<DialogManager>.instance.HideAllDialog();
    }

    /// <summary>
    /// The badge shows for any new card, or for any unit below its top level with enough cards and
    /// enough of its own upgrade item to upgrade.
    /// </summary>
    public void CheckStatusOfDeckView()
    {
        // New cards seed the flag. The loop below can only set it to true, never back to false,
        // and it keeps going after a match rather than stopping early.
        bool isCollectedNewUnit =
            SingletonMono<DataManager>.instance.PlayerListUnitData.listUnitAvailable.Exists(unit => unit.isNewCard);
        foreach (UnitData unit in SingletonMono<DataManager>.instance.PlayerListUnitData.listUnitAvailable)
            if (unit.isEnoughCardToUpgrade &&
                SingletonMono<DataManager>.instance.GetItemAmount(unit.itemUpgrade) >= unit.numItemNeedToUpgrade)
                isCollectedNewUnit = true;
        goNotifyDeckView.SetActive(isCollectedNewUnit);
    }

    public void CheckStatusOfShipView()
    {
        // A single new weapon is enough to light the badge, so the upgrade scan is skipped
        // entirely.
        bool isCollectedNewWeapon =
            SingletonMono<DataManager>.instance.PlayerData.playerWeaponData.listAvailableWeapon.Exists(
                weapon => weapon.isNew);
        if (isCollectedNewWeapon)
        {
            goNotifyShipView.SetActive(true);
            return;
        }

        foreach (WeaponLevelData weaponLevelData in SingletonMono<DataManager>.instance.PlayerData.playerWeaponData
            .listAvailableWeapon)
        {
            // Gets the config for the weapon's current level, which holds the cost and the player
            // level needed to move to the next one.
            ConfigWeaponRecord configWeapon = ConfigManager.configWeapon.GetRecord(weaponLevelData.id);
            ConfigWeaponLevelRecord configWeaponLevel =
                ConfigManager.configWeaponLevel.GetConfig(configWeapon.id, weaponLevelData.level);
            ConfigItemRecord itemUpgrade = ConfigManager.configItem.GetRecord(configWeaponLevel.item_upgrade);

            bool isCanUpgrade = false;
            // An upgrade counts only when the weapon has a next level and the player's level meets
            // the requirement. Item types other than gold and cash pass with no amount check.
            if (configWeaponLevel.user_level_upgrade <=
                SingletonMono<DataManager>.instance.PlayerData.playerInfoData.playerCurrentLevel &&
                ConfigManager.configWeaponLevel.GetConfig(configWeapon.id, weaponLevelData.level + 1) != null)
            {
                isCanUpgrade = true;
                // Only gold and cash have an amount check here; the required count is
                // num_item_upgrade from the current level's config.
                switch (itemUpgrade.item_type)
                {
                    case ItemType.gold:
                        if (SingletonMono<DataManager>.instance.PlayerData.playerInventoryData.Gold <
                            configWeaponLevel.num_item_upgrade)
                            isCanUpgrade = false;
                        break;
                    case ItemType.cash:
                        if (SingletonMono<DataManager>.instance.PlayerData.playerInventoryData.Cash <
                            configWeaponLevel.num_item_upgrade)
                            isCanUpgrade = false;
                        break;
                }
            }

            if (isCanUpgrade)
            {
                isCollectedNewWeapon = true;
                // Stops at the first upgradable weapon, since one is enough to show the badge.
                break;
            }
        }

        goNotifyShipView.SetActive(isCollectedNewWeapon);
    }

    public void CheckStatusOfQuestView()
    {
        // count limits the main-quest check to the first numberMainQuest entries. For example,
        // with numberMainQuest 3, a Done quest in the fourth entry (count 3) does not light the
        // badge.
        int count = 0;
        foreach (QuestData questData in SingletonMono<DataManager>.instance.PlayerData.playerQuestObjectData
            .playerMainQuestData.listMainQuestData)
        {
            if (count < ConfigManager.configDefault.numberMainQuest && questData.questState == QuestState.Done)
            {
                goNotifyQuestView.SetActive(true);
                return;
            }

            count++;
        }

        // Daily quests are all checked, with no count limit.
        foreach (QuestData questData in SingletonMono<DataManager>.instance.PlayerData.playerQuestObjectData
            .playerDailyQuestData.listDailyQuestData)
        {
            if (questData.questState == QuestState.Done)
            {
                goNotifyQuestView.SetActive(true);
                return;
            }
        }

        goNotifyQuestView.SetActive(false);
    }

    public void CheckStatusOfGachaView()
    {
        bool isHasKey = false;
        // Holding any gold, silver or platinum key lights the badge at once, without looking at
        // chest timers.
        if (SingletonMono<DataManager>.instance.PlayerData.playerInventoryData.GoldKey > 0 ||
            SingletonMono<DataManager>.instance.PlayerData.playerInventoryData.SilverKey > 0 ||
            SingletonMono<DataManager>.instance.PlayerData.playerInventoryData.PlatinumKey > 0)
        {
            isHasKey = true;
            goNotifyGachaView.SetActive(isHasKey);
            return;
        }

        foreach (ChestTimeData chestTimeData in SingletonMono<DataManager>.instance.PlayerData.playerDateTimeData
            .listChestTimeData)
        {
            // Chests flagged isWatchAdsGacha never count. Any other chest counts once the current
            // time has reached its stored free-open time, which is parsed with the invariant
            // culture.
            if (chestTimeData.isWatchAdsGacha) continue;
            if (SingletonMono<GameTimestampManager>.instance.GetCurrentTime() >=
                DateTime.Parse(chestTimeData.timeCanOpenFree, CultureInfo.InvariantCulture))
            {
                isHasKey = true;
                break;
            }
        }

        goNotifyGachaView.SetActive(isHasKey);
    }

    public void CheckStatusOfShopView()
    {
        // Lit only when the stored market reset time is strictly earlier than now; an equal time
        // leaves the badge off.
        goNotifyShopView.SetActive(DateTime.Parse(SingletonMono<DataManager>.instance.PlayerData.playerMarketData
            .dateTimeResetMarket, CultureInfo.InvariantCulture) < SingletonMono<GameTimestampManager>.instance.GetCurrentTime());
    }

    /// <summary>
    /// Each check sets only its own badge, so the order of these calls does not change the result.
    /// </summary>
    public void CheckStatusAll()
    {
        CheckStatusOfDeckView();
        CheckStatusOfGachaView();
        CheckStatusOfQuestView();
        CheckStatusOfShipView();
        CheckStatusOfShopView();
    }
}
