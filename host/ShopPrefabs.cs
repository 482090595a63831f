// The host's stand-in for the shop and gacha prefabs: the shop view with its offer rows and card
// market, the gacha view, its chest, and the open chest dialog with its reward card.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class ShopPrefabs
{
    public static void Register()
    {
        Resources.RegisterPrefab("View/ShopView", ShopView);
        Resources.RegisterPrefab("View/GachaView", GachaView);
        Resources.RegisterPrefab("View/GachaView/Chest", () => Prefabs.Child(null, "Chest").AddComponent<ChestControl>().gameObject);
        Resources.RegisterPrefab("Dialog/OpenChestDialog", OpenChestDialog);
    }

    private static Sprite Sprite(string name) => new Sprite { name = name };

    private static RectTransform Rect(GameObject parent, string name, float y)
    {
        var rect = (RectTransform)Prefabs.Child(parent, name).transform;
        rect.anchoredPosition = new Vector2(0f, y);
        return rect;
    }

    // The scrolled list holds, from the top, the card market, the packs, and the cash, gold and key
    // sections under their banners; the offer rows are prefabs of their own. The sprites are the
    // offers' images by name; the market has one card per offer slot and a frame and colour per
    // rarity.
    private static GameObject ShopView()
    {
        var go = Prefabs.Child(null, "ShopView");
        var view = go.AddComponent<ShopView>();
        var layout = Rect(go, "layoutContainer", 0f);
        view.Set("layoutContainer", layout);
        view.rectMarketControler = Rect(layout.gameObject, "rectMarketControler", 0f);
        view.rectCashBanner = Rect(layout.gameObject, "rectCashBanner", -1200f);
        view.rectGoldBanner = Rect(layout.gameObject, "rectGoldBanner", -1800f);
        view.rectKeyBanner = Rect(layout.gameObject, "rectKeyBanner", -2400f);
        view.spriteitemArray = new[] { "icon_cash_1", "icon_cash_2", "icon_cash_3", "icon_gold_1", "icon_gold_2", "icon_gold_3",
            "icon_silver_key", "icon_gold_key", "icon_platinum_key", "combo_starter", "combo_keys" }.Select(Sprite).ToArray();

        var market = view.rectMarketControler.gameObject.AddComponent<MarketController>();
        view.Set("marketController", market);
        for (int i = 0; i < 4; i++) market.listMarketObject.Add(Prefabs.Child(market.gameObject, "MarketObject" + i).AddComponent<MarketObject>());
        market.Set("lstImgFrameCard", new List<Sprite> { Sprite("frame_card_brone"), Sprite("frame_card_silver"), Sprite("frame_card_gold") });
        market.Set("lstImgFrameProcessCard", new List<Sprite> { Sprite("frame_process_brone"), Sprite("frame_process_silver"), Sprite("frame_process_gold") });
        market.Set("lstColorText", new List<Color> { Color.white, Color.cyan, Color.yellow });

        var goods = Prefabs.Child(layout.gameObject, "ShopViewShowGoods").AddComponent<ShopViewShowGoods>();
        view.shopViewShowGoods = goods;
        goods.shopView = view;
        goods.Set("packetContainer", Rect(layout.gameObject, "packetContainer", -300f));
        goods.Set("cashContainer", Rect(view.rectCashBanner.gameObject, "cashContainer", -100f));
        goods.Set("goldContainer", Rect(view.rectGoldBanner.gameObject, "goldContainer", -100f));
        goods.Set("keyContainer", Rect(view.rectKeyBanner.gameObject, "keyContainer", -100f));
        goods.itemComboPacket = Prefabs.Child(null, "ItemComboPacket").AddComponent<ItemComboPacketDetail>().gameObject;
        goods.itemCash = OfferRow<ItemCashDetail>("ItemCash");
        goods.itemGold = OfferRow<ItemGoldDetail>("ItemGold");
        goods.itemKey = OfferRow<ItemKeyDetail>("ItemKey");
        return go;
    }

    // An offer row whose bonus percent shows inside its bonus badge.
    private static GameObject OfferRow<T>(string name) where T : Component
    {
        var go = Prefabs.Child(null, name);
        var row = go.AddComponent<T>();
        var bonus = Prefabs.Child(go, "goBonus");
        row.Set("goBonus", bonus);
        row.Set("txtPercentBonus", Prefabs.Child<Text>(bonus, "txtPercentBonus"));
        return go;
    }

    private static GameObject GachaView()
    {
        var go = Prefabs.Child(null, "GachaView");
        var view = go.AddComponent<GachaView>();
        view.listChestControl = new List<ChestControl>();
        view.container = (RectTransform)Prefabs.Child(Prefabs.Child(Prefabs.Child(go, "AnimationContainer"), "Content"), "Container").transform;
        return go;
    }

    // The reward card is its own prefab; its frames are indexed by unit rarity (0 for items).
    private static GameObject OpenChestDialog()
    {
        var go = Prefabs.Child(null, "OpenChestDialog");
        var dialog = go.AddComponent<OpenChestDialog>();
        dialog.prefabChestReward = Prefabs.Child(null, "ChestReward").AddComponent<ChestRewardControl>();
        dialog.prefabChestReward.spriteitemArray = new[] { Sprite("frame_item"), Sprite("frame_brone"), Sprite("frame_silver"), Sprite("frame_gold") };
        return go;
    }
}
