/*
 * Drives one gacha chest slot: Setup binds a chest record and its required key item, loading both
 * sprites and the next free-open time. Update runs every frame to switch between a watch-ads
 * button for ad chests and a countdown that reads "Free" once the timer passes. OpenChest spends a
 * free claim, keys or a rewarded ad, in that priority. It then merges duplicate rewards and hands
 * them to the GachaView given to Setup. Setup must run before Update or OpenChest, since both read
 * dataManager, configItem and nextTime, which only Setup fills.
 */
using DG.Tweening;
using Firebase.Analytics;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChestControl : MonoBehaviour
{
    public Image imgChest;

    public Image imgRequireKey;

    public Text txtShowAmount;

    public Text txtCountDown;

    [SerializeField]
    private GameObject goWatchAds;

    [SerializeField]
    private GameObject goCountTime;

    /// <summary>
    /// Chest definition for this slot; its require_item_id selects configItem and its id keys the
    /// free-open timer.
    /// </summary>
    public ConfigGachaRecord configGacha;

    /// <summary>
    /// Key item this chest consumes; its item_type is the key under which DataManager stores the
    /// owned amount.
    /// </summary>
    private ConfigItemRecord configItem;

    /// <summary>
    /// Owned key count, read fresh at the start of each OpenChest call.
    /// </summary>
    private int amountItemType;

    private GachaView gachaView;

    private DataManager dataManager;

    /// <summary>
    /// Moment the next free open becomes available, read from saved player data in Setup and after
    /// each free claim in ResetTime.
    /// </summary>
    private DateTime nextTime;

    public void Setup(ConfigGachaRecord _configGacha, GachaView _gachaView)
    {
        configGacha = _configGacha;
        gachaView = _gachaView;
        // dataManager is cached on the first Setup only, so a reused slot keeps the same
        // reference.
        if (dataManager == null)
        {
            dataManager = SingletonMono<DataManager>.instance;
        }
        nextTime = SingletonMono<DataManager>.instance.PlayerData.playerDateTimeData.GetNextTimeFreeChest(configGacha.id);
        configItem = ConfigManager.configItem.GetRecord(configGacha.require_item_id);
        imgChest.sprite = Resources.Load<Sprite>("Image/ChestObject/" + configGacha.prefab_name);
        imgRequireKey.sprite = Resources.Load<Sprite>("Image/ImageUI/" + configItem.image_name);
        imgChest.gameObject.SetActive(true);
        SetTextAmount();
    }

    public void Update()
    {
        // Ad chests never show the countdown; the watch-ads button appears only while owned keys
        // are below require_item_num.
        if (configGacha.watchAds)
        {
            if (goCountTime.activeSelf)
            {
                goCountTime.SetActive(false);
            }
            if (!goWatchAds.activeSelf && dataManager.GetItemAmount(configItem.item_type) < configGacha.require_item_num)
            {
                goWatchAds.SetActive(true);
                // Returning here defers the second check to a later frame; at that point it hides
                // the button again once keys reach the requirement.
                return;
            }
            if (dataManager.GetItemAmount(configItem.item_type) >= configGacha.require_item_num && goWatchAds.activeSelf)
            {
                goWatchAds.SetActive(false);
            }
        }
        else
        {
            if (!goCountTime.activeSelf)
            {
                goCountTime.SetActive(true);
            }
            if (goWatchAds.activeSelf)
            {
                goWatchAds.SetActive(false);
            }
            // Hours come from TotalHours, so they can go past 24. For example, 25h 3m 7s left
            // renders as "25:03:07" in white. At or after nextTime the text turns to a yellow
            // "Free".
            if (nextTime > SingletonMono<GameTimestampManager>.instance.GetCurrentTime())
            {
                TimeSpan timeSpan = nextTime - SingletonMono<GameTimestampManager>.instance.GetCurrentTime();
                txtCountDown.text = string.Format("{00:0#;00}", Mathf.Floor((float)timeSpan.TotalHours)) + ":" + string.Format("{00:0#;00}", timeSpan.Minutes) + ":" + string.Format("{00:0#;00}", timeSpan.Seconds);
                txtCountDown.color = Color.white;
                return;
            }
            txtCountDown.text = "Free";
            txtCountDown.color = Color.yellow;
        }
    }

    /// <summary>
    /// Stores the claim time in DataManager, then reads back the new next free time so the
    /// countdown in Update restarts; the name argument is not read.
    /// </summary>
    public void ResetTime(string name)
    {
        SingletonMono<DataManager>.instance.SetTimeGetGachaFree(configGacha.id);
        nextTime = SingletonMono<DataManager>.instance.PlayerData.playerDateTimeData.GetNextTimeFreeChest(configGacha.id);
    }

    /// <summary>
    /// Refreshes the owned key count; OpenChest calls it after spending keys so the label matches
    /// saved data.
    /// </summary>
    public void SetTextAmount()
    {
        txtShowAmount.text = dataManager.GetItemAmount(configItem.item_type).ToString();
    }

    public void OpenChest()
    {
        amountItemType = dataManager.GetItemAmount(configItem.item_type);
        // The chest opens if keys suffice or a non-ad chest's timer has expired. When both hold,
        // the free claim is used and no keys are spent.
        if (amountItemType >= configGacha.require_item_num || (nextTime <= SingletonMono<GameTimestampManager>.instance.GetCurrentTime() && !configGacha.watchAds))
        {
            if (nextTime <= SingletonMono<GameTimestampManager>.instance.GetCurrentTime() && !configGacha.watchAds)
            {
                ResetTime(configGacha.gacha_name);
            }
            else
            {
                dataManager.ChangeItemAmount(configItem.item_type, -configGacha.require_item_num);
            }

            // Rewards sharing objectType and id are folded into one entry. For example, gold id 1
            // amounts 50 and 30 become a single 80, keeping the first entry's isNewCard.
            List<OpenChestData> listOpenChestData = HelperMethods.GetListOpenGachaData(configGacha);
            List<OpenChestData> listDataAfterSum = new List<OpenChestData>();
            foreach (var open in listOpenChestData)
            {
                OpenChestData existData = listDataAfterSum.Find((OpenChestData dataAfterSum) =>
                {
                    return dataAfterSum.objectType == open.objectType && dataAfterSum.id == open.id;
                });
                if (existData == null)
                {
                    listDataAfterSum.Add(new OpenChestData
                    {
                        objectType = open.objectType,
                        id = open.id,
                        amount = open.amount,
                        isNewCard = open.isNewCard
                    });
                }
                else
                {
                    existData.amount += open.amount;
                }
            }
            SetTextAmount();
            gachaView.OpenChest(listDataAfterSum, configGacha.id, configGacha.prefab_name);
        }
        else if (configGacha.watchAds)
        {
            // Loading image and touch blocker stay on until the rewarded video callback runs,
            // which turns both off whatever the result.
            SingletonMono<SystemUIController>.instance.ToggleLoadingImage(true);
            SingletonMono<SystemUIController>.instance.goBlockTouch.SetActive(true);
            SingletonMono<AdsManager>.instance.ShowRewardedVideo(delegate (bool result)
            {
                SingletonMono<SystemUIController>.instance.ToggleLoadingImage(false);
                SingletonMono<SystemUIController>.instance.goBlockTouch.SetActive(false);
                // A finished ad opens the chest without spending keys or resetting the free timer,
                // using the same reward merge as the paid path.
                if (result)
                {
                    FirebaseAnalytics.LogEvent("WatchAds_Gacha");
                    List<OpenChestData> listOpenChestData = HelperMethods.GetListOpenGachaData(configGacha);
                    List<OpenChestData> listDataAfterSum = new List<OpenChestData>();
                    foreach (var open in listOpenChestData)
                    {
                        OpenChestData existData = listDataAfterSum.Find((OpenChestData dataAfterSum) =>
                        {
                            return dataAfterSum.objectType == open.objectType && dataAfterSum.id == open.id;
                        });
                        if (existData == null)
                        {
                            listDataAfterSum.Add(new OpenChestData
                            {
                                objectType = open.objectType,
                                id = open.id,
                                amount = open.amount,
                                isNewCard = open.isNewCard
                            });
                        }
                        else
                        {
                            existData.amount += open.amount;
                        }
                    }
                    SetTextAmount();
                    gachaView.OpenChest(listDataAfterSum, configGacha.id, configGacha.prefab_name);
                }
                else
                {
                    // Failed or skipped ad: shows a notice built from the two localization keys,
                    // with no follow-up action.
                    SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.NotifyDialog, new NotifyDialogParam
                    {
                        notifyBanner = "KEY_UI_99",
                        notifyDetail = "KEY_UI_100",
                        callbackYes = null
                    });
                }
            });
        }
        else
        {
            // No keys and no free or ad route: the dialog's confirm sends the player to the shop
            // page stored on the key item.
            SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.NotifyDialog, new NotifyDialogParam
            {
                notifyBanner = configItem.notifyBanner,
                notifyDetail = configItem.notifyDescription,
                callbackYes = delegate()
                {
                    SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.ShopView, new ShopViewParams
                    {
                        index = configItem.indexInShopView
                    });
                }
            });
        }
    }

    /// <summary>
    /// Always opens the shop at the gold entry, whatever this chest needs.
    /// </summary>
    public void OpenShop()
    {
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.ShopView, new ShopViewParams
        {
            index = (int)ItemInShopIndex.Gold
        });
    }
}
