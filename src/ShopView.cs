/*
 * Root view of the shop. It fills the sprite dictionary that the item cells read, asks
 * ShopViewShowGoods to build each section, sets up the market, and scrolls the layout to a
 * requested section. Awake must build dicSpriteItem before any cell's Setup looks up a sprite by
 * name. The Android back button returns to HomeView.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;


public class ShopView : BaseView
{
	[SerializeField]
	private MarketController marketController;

	[SerializeField]
	private RectTransform layoutContainer;

	public Dictionary<string, Sprite> dicSpriteItem = new Dictionary<string, Sprite>();

	public RectTransform rectCashBanner;

	public RectTransform rectGoldBanner;

	public RectTransform rectKeyBanner;

	public RectTransform rectMarketControler;

	Dictionary<ItemInShopIndex, float> dicPosY;

	public Sprite[] spriteitemArray;


	public ShopViewShowGoods shopViewShowGoods;

	public bool timeReset;

	protected override void Awake()
	{
		foreach (Sprite item in spriteitemArray)
		{
			// Keys are sprite asset names; two sprites with the same name make Add throw.
			dicSpriteItem.Add(item.name, item);
		}
		base.Awake();
	}

	public override void Setup(ViewParam param)
	{
		SingletonMono<QuestController>.instance.LogQuest(new QuestActionData
		{
			questActionType = QuestActionType.OpenShop
		});
		SingletonMono<SystemUIController>.instance.ToggleBlockUITouch(false);
		shopViewShowGoods.LoadComboPacket();
		shopViewShowGoods.LoadItemCash();
		shopViewShowGoods.LoadItemGold();
		shopViewShowGoods.LoadItemKey();
		if (SingletonMono<DataManager>.instance.PlayerData.playerMarketData.isResetMarket)
		{
			SingletonMono<DataManager>.instance.PlayerData.playerMarketData.isResetMarket = false;
		}
		marketController.Setup();
		if (param != null)
		{
			ShopViewParams shopViewParams = (ShopViewParams)param;
			MoveToPosItem((ItemInShopIndex)shopViewParams.index);
		}
		else
		{
			layoutContainer.anchoredPosition = new Vector2(layoutContainer.anchoredPosition.x, 0f);
		}
		base.Setup(param);
	}

	public void MoveToPosItem(ItemInShopIndex index)
	{
		StartCoroutine(DragRect(index));
	}

	private IEnumerator DragRect(ItemInShopIndex indexPos)
	{
		// Waits until the end of the frame so the banner positions are laid out before they are
		// read. The offsets are computed once and cached in dicPosY.
		yield return new WaitForEndOfFrame();
		if (dicPosY == null)
		{
			// Each banner's y is negated and reduced by 80; for example, a banner at y = -1200
			// gives a container y of 1120.
			dicPosY = new Dictionary<ItemInShopIndex, float>
			{
				{
					ItemInShopIndex.Cash,
					-rectCashBanner.anchoredPosition.y - 80f
				},
				{
					ItemInShopIndex.Gold,
					-rectGoldBanner.anchoredPosition.y - 80f
				},
				{
					ItemInShopIndex.Key,
					-rectKeyBanner.anchoredPosition.y - 80f
				}
			};
		}
		layoutContainer.anchoredPosition = new Vector2(layoutContainer.anchoredPosition.x, dicPosY[indexPos]);
		layoutContainer.DOAnchorPos(new Vector2(layoutContainer.anchoredPosition.x, dicPosY[indexPos]), 0.5f);
	}

	public override void OnBackAndroid()
	{
		base.OnBackAndroid();
		// The base handler runs first, then the view switches to HomeView.
		SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.HomeView);
	}
}
