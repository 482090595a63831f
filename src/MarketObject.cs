/*
 * Shows one market card that sells a number of unit cards. Setup stores the MarketData, fills the
 * image, name and amount, then CheckPrice chooses one of three payment panels: rewarded ad,
 * in-game item, or real-money store bundle. CheckUnitData then shows either the bought state or
 * the player's card progress for that unit. BuyUnit runs the flow for the chosen payment mode, and
 * every successful path ends in BuyMarket, which marks the entry bought, refreshes the card, adds
 * the cards and saves market data.
 */
using System;
using Firebase.Analytics;
using I2.Loc;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class MarketObject : MonoBehaviour
{
    [Header("References")] [SerializeField]
    public Image imgUnit;

    [SerializeField] public Text txtAmount;

    [SerializeField] public Text txtNameCard;

    [SerializeField] public Image imgFrameCard;

    [SerializeField] public Image imgFrameProcess;

    [SerializeField] private MarketController marketController;
    /// <summary>
    /// Set by Setup; every other method reads it, so Setup must run first.
    /// </summary>
    private MarketData marketData;
    /// <summary>
    /// Holds store metadata for the bundle price and is filled only by the store product scan in
    /// CheckPrice.
    /// </summary>
    private ProductMetadata productMetadata;

    [SerializeField] private Image imgProcessCard;

    [SerializeField] private Text txtProcessCard;

    [SerializeField] private GameObject goProcessCard;

    [SerializeField] private Button btnBuyCard;

    [SerializeField] private GameObject goAlreadyBought;

    [SerializeField] private GameObject goBuyByDollar;

    public Text txtPriceDollar;

    [SerializeField] private GameObject goBuyByItem;
    [SerializeField] private GameObject goWatchAds;
    public Text txtPriceItem;
    [SerializeField] private Image imgPayItem;

    public void Setup(MarketData _marketData)
    {
        marketData = _marketData;
        ConfigUnitRecord unitData = ConfigManager.configUnit.GetRecord(marketData.idUnit);
        // The sprite path comes from the unit config's card_image_name; Resources.Load returns
        // null when no asset exists at that path.
        imgUnit.sprite = Resources.Load<Sprite>("Image/Character/" + unitData.card_image_name);
        txtNameCard.text = unitData.unit_name;
        // For example, an amount of 5 shows "x5".
        txtAmount.text = "x" + marketData.amount;

        CheckPrice();
        CheckUnitData();
    }

    private void CheckPrice()
    {
        // The ad flag takes precedence, so a bundle id or pay item on the same entry is not shown.
        if (marketData.isWatchAds)
        {
            goBuyByDollar.SetActive(false);
            goBuyByItem.SetActive(false);
            goWatchAds.SetActive(true);
        }
        else
        {
            // A null or empty bundle id means the card is paid with item payObjectID, costing
            // payObjectNum.
            if (string.IsNullOrEmpty(marketData.idDollarBundle))
            {
                goBuyByDollar.SetActive(false);
                goBuyByItem.SetActive(true);
                goWatchAds.SetActive(false);
                ConfigItemRecord configItem = ConfigManager.configItem.GetRecord(marketData.payObjectID);
                imgPayItem.sprite = Resources.Load<Sprite>("Image/ImageUI/" + configItem.image_name);
                txtPriceItem.text = marketData.payObjectNum.ToString();
            }
            else
            {
                // A non-empty bundle id selects the real-money panel; its price text comes from
                // the store when a product matches.
                goBuyByDollar.SetActive(true);
                goBuyByItem.SetActive(false);
                goWatchAds.SetActive(false);
                // Display the localized product price if available, otherwise show the default price
                if (Purchaser.m_StoreController.products != null)
                    foreach (Product product in Purchaser.m_StoreController.products.all)
                    {
                        // productMetadata is never cleared, so a metadata hit from an earlier
                        // Setup on this object stays in place when the new bundle id finds no
                        // match.
                        if (product.definition != null && product.definition.id == marketData.idDollarBundle)
                            productMetadata = product.metadata;
                    }

                // productMetadata stays null when no store product matches the bundle id, so the
                // fallback text below is used.
                if (productMetadata != null)
                {
                    txtPriceDollar.text = productMetadata.localizedPriceString;
                }
                else
                {
                    txtPriceDollar.text = String.Format("{0:0.00}", marketData.idDollarBundle) + "$";
                }
            }
        }
    }

    private void CheckUnitData()
    {
        // A bought card hides the progress bar, disables the buy button and reuses the dollar
        // panel to show a localized label in place of a price.
        if (marketData.isBought)
        {
            goAlreadyBought.SetActive(true);
            goProcessCard.SetActive(false);
            btnBuyCard.interactable = false;
            goBuyByItem.SetActive(false);
            goWatchAds.SetActive(false);
            goBuyByDollar.SetActive(true);
            txtPriceDollar.text = I2.Loc.ScriptLocalization.Get("KEY_UI_102");
        }
        else
        {
            btnBuyCard.interactable = true;
            goAlreadyBought.SetActive(false);
            goProcessCard.SetActive(true);
            UnitData unit =
                SingletonMono<DataManager>.instance.PlayerListUnitData.listUnitAvailable.Find(data =>
                    data.id == marketData.idUnit);

            // A unit the player does not own yet shows an empty bar and "0/0".
            if (unit == null)
            {
                imgProcessCard.fillAmount = 0;
                txtProcessCard.text = "0/0";
            }
            else
            {
                if (unit.isMaxLevel)
                {
                    imgProcessCard.fillAmount = 1;
                    imgProcessCard.color = Color.red;
                    txtProcessCard.text = "MAX";
                }
                else
                {
                    // The float cast avoids integer division; for example, 3 of 10 cards gives a
                    // fill of 0.3, not 0. The bar turns green only when both the cards and the
                    // upgrade item amount are enough, and is cyan otherwise.
                    imgProcessCard.fillAmount = (float) unit.currentCardCollect / unit.numCardNeedToUprade;
                    imgProcessCard.color = unit.isMaxLevel
                        ? Color.red
                        : unit.currentCardCollect >= unit.numCardNeedToUprade &&
                          SingletonMono<DataManager>.instance.GetItemAmount(unit.itemUpgrade) >=
                          unit.numItemNeedToUpgrade
                            ? Color.green
                            : Color.cyan;
                    txtProcessCard.text = unit.currentCardCollect + "/" + unit.numCardNeedToUprade;
                }
            }
        }
    }

    /// <summary>
    /// Only applies the bought state and never reverts it, so calling it on an unbought entry
    /// leaves the card unchanged.
    /// </summary>
    public void CheckIsBought()
    {
        if (marketData.isBought)
        {
            goAlreadyBought.SetActive(true);
            goProcessCard.SetActive(false);
            btnBuyCard.interactable = false;
            goBuyByItem.SetActive(false);
            goWatchAds.SetActive(false);
            goBuyByDollar.SetActive(true);
            txtPriceDollar.text = I2.Loc.ScriptLocalization.Get("KEY_UI_102");
        }
    }

    public void BuyUnit()
    {
        if (marketData.isWatchAds)
        {
            // The loading image and touch block stay up until the ad callback runs. The callback
            // clears both and logs the analytics event whatever the result, then either grants the
            // cards or shows a failure notice.
            SingletonMono<SystemUIController>.instance.ToggleLoadingImage(true);
            SingletonMono<SystemUIController>.instance.goBlockTouch.SetActive(true);
            SingletonMono<AdsManager>.instance.ShowRewardedVideo((result) =>
            {
                SingletonMono<SystemUIController>.instance.ToggleLoadingImage(false);
                SingletonMono<SystemUIController>.instance.goBlockTouch.SetActive(false);
                FirebaseAnalytics.LogEvent("WatchAds_Market");
                if (result) BuyMarket();
                else
                    SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.NotifyDialog, new NotifyDialogParam()
                    {
                        notifyBanner = "KEY_UI_99",
                        notifyDetail = "KEY_UI_100",
                        callbackYes = null
                    });
            });
        }
        else
        {
            if (string.IsNullOrEmpty(marketData.idDollarBundle))
            {
                ConfigItemRecord configItem = ConfigManager.configItem.GetRecord(marketData.payObjectID);
                // Compares the player's amount of the pay item's type against payObjectNum before
                // asking for confirmation.
                if (SingletonMono<DataManager>.instance.GetItemAmount(configItem.item_type) >=
                    marketData.payObjectNum)
                {
                    //ADD UNIT
                    SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.NotifyConfirmDialog,
                        new NotifyDialogParam()
                        {
                            notifyBanner = "KEY_UI_127",
                            notifyDetail = "KEY_UI_131",
                            callbackYes = () =>
                            {
                                // The cost is taken by passing a negative amount, and the cards
                                // are granted only in the callback, after the change has been
                                // applied.
                                SingletonMono<DataManager>.instance.ChangeItemAmount(configItem.item_type,
                                    -marketData.payObjectNum, () => { BuyMarket(); });
                            }
                        });
                }
                else
                {
                    // When the player cannot afford the card, the dialog's confirm button leads to
                    // the shop section for the pay item. It scrolls the shop if it is already open
                    // and otherwise switches to it.
                    SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.NotifyDialog,
                        new NotifyDialogParam()
                        {
                            callbackYes = () =>
                            {
                                if (SingletonMono<ViewManager>.instance.CurrentView is ShopView currentView)
                                    currentView.MoveToPosItem((ItemInShopIndex)configItem.indexInShopView);
                                else
                                    SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.ShopView,
                                        new ShopViewParams()
                                        {
                                            index = configItem.indexInShopView
                                        });
                            },
                            notifyBanner = configItem.notifyBanner,
                            notifyDetail = configItem.notifyDescription
                        });
                }
            }
            else
            {
                // CallBackBuy hides this loading image on both success and failure.
                SingletonMono<SystemUIController>.instance.ToggleLoadingImage(true);
                Purchaser.instance.BuyConsumable(marketData.idDollarBundle, CallBackBuy);
            }
        }
    }

    public void CallBackBuy(bool _isSuccess)
    {
        if (_isSuccess)
        {
            SingletonMono<SystemUIController>.instance.ToggleLoadingImage(false);
            BuyMarket();
            Debug.Log("Buy IAP Successlly");
        }
        else
        {
            SingletonMono<SystemUIController>.instance.ToggleLoadingImage(false);
        }
    }

    private void BuyMarket()
    {
        // The flag is set before CheckIsBought so the refresh shows the bought state. Data is
        // saved only after the cards have been added.
        marketData.isBought = true;
        CheckIsBought();
        SingletonMono<DataManager>.instance.AddUnitCard(marketData.idUnit, marketData.amount);
        SingletonMono<DataManager>.instance.SaveMarketData();
    }
}
