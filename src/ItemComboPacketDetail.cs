/*
 * Shows a bundle from the packet config and, after one in-app purchase, grants every item in the
 * purchase records linked to it. Setup stores the packet record and the list returned for its
 * purchase_id. CallBackBuy walks that list, looks up each entry's item type and adds its amount
 * through DataManager. Cash rewards spawn their effect at once and gold rewards after a 0.2 s
 * delay; other item types are added with no effect.
 */
using Firebase.Analytics;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class ItemComboPacketDetail : MonoBehaviour
{
	public Text txtNamePacket;

	public Image imgItemPacket;

	public Text txtCost;

	[HideInInspector]
	
	ProductMetadata pm;

	private ConfigPacketRecord configPacketRecord;

	private List<ConfigPurchaseRecord> lsConfigPurchase;

	private ShopViewShowGoods shopViewShowGoods;

	public void Setup(int idPacket,ShopViewShowGoods shopViewShowGoods_)
	{
		shopViewShowGoods = shopViewShowGoods_;
		configPacketRecord = ConfigManager.configPacket.GetRecord(idPacket);
		imgItemPacket.sprite = shopViewShowGoods.shopView.dicSpriteItem[configPacketRecord.combo_image];
		txtNamePacket.text = configPacketRecord.packet_name;
		// Kept for CallBackBuy: the rewards granted after purchase come from this list, not from
		// the packet record itself.
		lsConfigPurchase = ConfigManager.configPurchase.GetListPurchaseID(configPacketRecord.purchase_id);
		if (Purchaser.m_StoreController.products != null)
		{
			foreach (Product p in Purchaser.m_StoreController.products.all)
			{
				if (p.definition.id == configPacketRecord.pay_dolla_id)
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
			txtCost.text = string.Format("{0:0.00}", configPacketRecord.pay_dolla_id) + "$";
		}
	}

	public void BuyItem()
	{
		SingletonMono<SystemUIController>.instance.ToggleLoadingImage(true);
		Purchaser.instance.BuyConsumable(configPacketRecord.pay_dolla_id, CallBackBuy);
	}

	public void CallBackBuy(bool _isSuccess)
	{
		if (_isSuccess)
		{
			SingletonMono<SystemUIController>.instance.ToggleLoadingImage(false);
			Debug.Log("BUy successlly");
			foreach (ConfigPurchaseRecord config in lsConfigPurchase)
			{
				// config and configItem are per-iteration variables, so each completion delegate
				// captures its own records.
				ConfigItemRecord configItem = ConfigManager.configItem.GetRecord(config.buy_object_id);
				SingletonMono<DataManager>.instance.ChangeItemAmount(configItem.item_type, config.buy_num_bonus,
				delegate
				{
					switch (configItem.item_type)
					{
						case ItemType.cash:
							SingletonMono<SystemUIController>.instance.SpawnCashPlus(config.buy_num_bonus, GetComponent<RectTransform>().position);
							break;
						case ItemType.gold:
							// The coroutine runs on this component; if the object is disabled
							// before the 0.2 s pass, no gold effect appears, although the gold was
							// already added.
							StartCoroutine(DelaySpawn(config.buy_num_bonus));
							break;
					}
				}
				);
			}
		}
		else
		{
			Debug.Log("IAP failed");
			SingletonMono<SystemUIController>.instance.ToggleLoadingImage(false);
		}
	}

	private IEnumerator DelaySpawn(int num)
	{
		yield return new WaitForSeconds(0.2f);
		SingletonMono<SystemUIController>.instance.SpawnGoldPlus(num, GetComponent<RectTransform>().position);
	}
}
