/*
 * Sells an item for in-game gold rather than for money. Setup stores the purchase record and shows
 * pay_num as the cost. BuyItem checks the player's gold against that cost and, on confirmation,
 * takes the gold before adding buy_num_bonus of the item type named by buy_object_id. When gold is
 * short, the dialog uses texts from the pay item's record, and its Yes action scrolls to that
 * item's shop section or opens ShopView there.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemKeyDetail : MonoBehaviour
{
	public Image imgItem;

	public Image imgIcon;

	public Text txtCost;

	public Text txtPercentBonus;

	public Text txtAmount;

	public GameObject goBonus;

	private ConfigPurchaseRecord configPurchase;

	private ShopViewShowGoods shopViewShowGoods;

	public void Setup(int idPurchase, ShopViewShowGoods shopViewShowGoods_)
	{
		configPurchase = ConfigManager.configPurchase.GetRecord(idPurchase);
		shopViewShowGoods = shopViewShowGoods_;
		imgItem.sprite = shopViewShowGoods.shopView.dicSpriteItem[configPurchase.image_name];
		imgIcon.sprite = shopViewShowGoods.shopView.dicSpriteItem[configPurchase.image_name];
		txtCost.text = configPurchase.pay_num.ToString();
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
	}

	public void BuyItem()
	{
		ConfigItemRecord configItemRecord = ConfigManager.configItem.GetRecord(configPurchase.buy_object_id);
		// The check uses the gold held when the button is pressed; the gold is deducted only
		// later, inside the confirm callback.
		if (SingletonMono<DataManager>.instance.PlayerData.playerInventoryData.Gold >= configPurchase.pay_num)
		{
			SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.NotifyConfirmDialog, new NotifyDialogParam
			{
				notifyBanner = "KEY_UI_127",
				notifyDetail = "KEY_UI_131",
				callbackYes = delegate
				{
					// The item is granted inside the completion of the gold deduction, so it is
					// added only after that change finishes. For example, a pay_num of 50 is
					// passed as -50.
					SingletonMono<DataManager>.instance.ChangeItemAmount(ItemType.gold, -configPurchase.pay_num, delegate
					{
						SingletonMono<DataManager>.instance.ChangeItemAmount(configItemRecord.item_type, configPurchase.buy_num_bonus, delegate
						{
							SingletonMono<SystemUIController>.instance.SpawnItem(shopViewShowGoods.shopView.dicSpriteItem[configPurchase.image_name], configPurchase.buy_num_bonus, GetComponent<RectTransform>().position);
						});
					});
				}
			});
		}
		else
		{
			ConfigItemRecord configItemPay = ConfigManager.configItem.GetRecord(configPurchase.pay_object_id);
			SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.NotifyDialog, new NotifyDialogParam
			{
				notifyBanner = configItemPay.notifyBanner,
				notifyDetail = configItemPay.notifyDescription,
				callbackYes = delegate
				{
					// If the shop is already open, it scrolls. From any other view it switches to
					// ShopView with the index in ShopViewParams, which ShopView.Setup passes to
					// MoveToPosItem.
					if (SingletonMono<ViewManager>.instance.CurrentView is ShopView)
					{
						ShopView shopView = (ShopView)SingletonMono<ViewManager>.instance.CurrentView;
						shopView.MoveToPosItem((ItemInShopIndex)configItemPay.indexInShopView);
					}
					else
					{
						SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.ShopView, new ShopViewParams
						{
							index = (int)configItemPay.indexInShopView
						});
					}
				}
			});
		}
	}
}
