/*
 * Works the same way as the cash cell, but for gold. Setup reads a purchase record by id, fills
 * the sprite, amount, bonus badge and price, and picks the money or ad button from isWatchAds.
 * BuyItem then either plays a rewarded video or starts a consumable purchase. A successful outcome
 * adds buy_num_bonus gold through DataManager, and a gold effect spawns from this cell's
 * RectTransform after the change completes. The record stored by Setup is the only state shared
 * with the purchase paths.
 */
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class ItemGoldDetail : MonoBehaviour
{
	public Image imgItem;

	public Text txtCost;

	public Text txtPercentBonus;

	public Text txtAmount;

	public GameObject goBonus;

	[SerializeField]
	private GameObject goBuyByMoney;

	[SerializeField]
	private GameObject goBuyByWatchingAds;

	
	private ConfigPurchaseRecord configPurchase;
	/// <summary>
	/// Filled in Setup from the store's product list. While it is null, the configured id text is
	/// used as the price.
	/// </summary>
	ProductMetadata pm;

	public void Setup(int _idConfig,ShopViewShowGoods shopViewShowGoods)
	{
		configPurchase = ConfigManager.configPurchase.GetRecord(_idConfig);
		imgItem.sprite = shopViewShowGoods.shopView.dicSpriteItem[configPurchase.image_name];
		// On the ad path this id string stays as the cost; on the money path it is overwritten
		// below.
		txtCost.text = configPurchase.pay_dolla_id;
		txtPercentBonus.text = configPurchase.free_bonus_percent + "%";
		txtAmount.text = configPurchase.buy_num_bonus.ToString();

		if (configPurchase.free_bonus_percent > 0)
		{
			goBonus.SetActive(true);
		}
		else
		{
			goBonus.SetActive(false);
		}

		if (configPurchase.isWatchAds)
		{
			goBuyByMoney.SetActive(false);
			goBuyByWatchingAds.SetActive(true);
		}
		else
		{
			goBuyByMoney.SetActive(true);
			goBuyByWatchingAds.SetActive(false);
			// The search is skipped when the store controller has no product collection.
			if (Purchaser.m_StoreController.products != null)
			{
				foreach (Product p in Purchaser.m_StoreController.products.all)
				{
					if (p.definition.id == configPurchase.pay_dolla_id)
					{
						pm = p.metadata;
					}

				}
			}
			if (pm != null)
			{
				txtCost.text = pm.localizedPriceString;
			}
			else
			{
				txtCost.text = string.Format("{0:0.00}", configPurchase.pay_dolla_id) + "$";
			}

		}
	}

	public void BuyItem()
	{
		if (configPurchase.isWatchAds)
		{
			SingletonMono<SystemUIController>.instance.ToggleLoadingImage(true);
			SingletonMono<SystemUIController>.instance.goBlockTouch.SetActive(true);
			// The callback's bool decides the outcome. True logs an analytics event and grants
			// gold; false shows a notify dialog and gives no reward.
			SingletonMono<AdsManager>.instance.ShowRewardedVideo(delegate (bool result)
			{
				SingletonMono<SystemUIController>.instance.ToggleLoadingImage(false);
				SingletonMono<SystemUIController>.instance.goBlockTouch.SetActive(false);
				if (result)
				{
					FirebaseAnalytics.LogEvent("WatchAds_Gold");
					SingletonMono<DataManager>.instance.ChangeItemAmount(ItemType.gold, configPurchase.buy_num_bonus, delegate
					{
						SingletonMono<SystemUIController>.instance.SpawnGoldPlus(configPurchase.buy_num_bonus, GetComponent<RectTransform>().position);
					});
				}
				else
				{
					SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.NotifyDialog, new NotifyDialogParam
					{
						notifyBanner = "KEY_UI_99",
						notifyDetail = "KEY_UI_100"
					});
				}
			});
		}
		else
		{
			SingletonMono<SystemUIController>.instance.ToggleLoadingImage(true);
			Purchaser.instance.BuyConsumable(configPurchase.pay_dolla_id, CallBackBuy);
		}
	}

	public void CallBackBuy(bool _isSuccess)
	{
		// On failure only the loading image is hidden and the gold amount does not change.
		if (_isSuccess)
		{
			Debug.Log("BUy successlly");
			SingletonMono<SystemUIController>.instance.ToggleLoadingImage(false);
			SingletonMono<DataManager>.instance.ChangeItemAmount(ItemType.gold, configPurchase.buy_num_bonus, delegate
			{
				SingletonMono<SystemUIController>.instance.SpawnGoldPlus(configPurchase.buy_num_bonus, GetComponent<RectTransform>().position);
			});
		}
		else
		{
			Debug.Log("Buy failed");
			SingletonMono<SystemUIController>.instance.ToggleLoadingImage(false);
		}
	}
}
