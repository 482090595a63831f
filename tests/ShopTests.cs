/*
 * UI tests for the shop screen. They cover the pack, cash, gold and key rows; keys bought with
 * gold; store and ad purchases, with the billing answer either left unpaid or set to paid; and the
 * card market with its timed reset. OpenShop taps the bottom bar with a section index and takes
 * ViewManager's current view as the ShopView. ScrollY reads the y position of the cash banner's
 * parent, which the tests compare with minus the asked banner's y, less 80. Offer reads each row's
 * private "configPurchase" field by reflection so a test can pick a row by its config. Saved
 * deserializes the "PlayerData" pref to check what was written.
 */
using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests : GameTest
{
    private static DataManager Data => SingletonMono<DataManager>.instance;
    private static SystemUIController SystemUI => SingletonMono<SystemUIController>.instance;

    /// <summary>
    /// The section index goes to the tap as a string argument. The cast throws InvalidCastException
    /// if the current view is not a ShopView.
    /// </summary>
    private static ShopView OpenShop(int index)
    {
        GameHost.Tap("Bottom", "OnShowShop", index.ToString());
        GameHost.Wait(0.2f);
        return (ShopView)SingletonMono<ViewManager>.instance.CurrentView;
    }

    /// <summary>
    /// The cash banner's parent is treated as the scrolled content, so its anchored y is the scroll
    /// offset.
    /// </summary>
    private static float ScrollY(ShopView shop) => ((RectTransform)shop.rectCashBanner.parent).anchoredPosition.y;

    /// <summary>
    /// Single throws when no row or more than one row matches, so a selector that is not unique
    /// fails the test.
    /// </summary>
    private static T Row<T>(Func<T, bool> match) where T : Component =>
        UnityEngine.Object.FindObjectsOfType<T>().Single(match);

    /// <summary>
    /// Reads a non-public instance field by reflection. If the row type has no such field, GetField
    /// returns null and GetValue then throws.
    /// </summary>
    private static ConfigPurchaseRecord Offer(Component row) =>
        (ConfigPurchaseRecord)row.GetType().GetField("configPurchase", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(row);

    private static PlayerData Saved() => JsonConvert.DeserializeObject<PlayerData>(PlayerPrefs.GetString("PlayerData"));

    /// <summary>
    /// Recognizes the no-ad notice by the dialog name together with both localized texts, so the
    /// check still holds when the language changes.
    /// </summary>
    private static bool HasTheNoAdNotice(string screen) =>
        screen.Contains("dialogs: NotifyDialog") && screen.Contains("txtNotiFyBanner: " + I2.Loc.ScriptLocalization.Get("KEY_UI_99"))
        && screen.Contains("txtNotifyDetails: " + I2.Loc.ScriptLocalization.Get("KEY_UI_100"));

    [Fact]
    public void TheShopShowsThePacksCashGoldAndKeysWithPricesAndScrollsToTheSectionAsked()
    {
        Boot();
        var shop = OpenShop((int)ItemInShopIndex.Gold);
        var screen = GameHost.Screen();

        Assert.Contains("view: ShopView", screen);
        Assert.Contains("txtNamePacket: Starter Pack", screen);
        Assert.Contains("txtNamePacket: Key Pack", screen);
        Assert.Equal(new[] { "$2.99", "$3.99" }, UnityEngine.Object.FindObjectsOfType<ItemComboPacketDetail>().Select(r => r.txtCost.text));
        Assert.Equal(new[] { "5", "100", "550" }, UnityEngine.Object.FindObjectsOfType<ItemCashDetail>().Select(r => r.txtAmount.text));
        Assert.Equal(new[] { "$0.99", "$4.99" }, UnityEngine.Object.FindObjectsOfType<ItemCashDetail>().Skip(1).Select(r => r.txtCost.text));
        Assert.Equal(new[] { "100", "1000", "5500" }, UnityEngine.Object.FindObjectsOfType<ItemGoldDetail>().Select(r => r.txtAmount.text));
        Assert.Equal(new[] { "$0.99", "$4.99" }, UnityEngine.Object.FindObjectsOfType<ItemGoldDetail>().Skip(1).Select(r => r.txtCost.text));
        Assert.Equal(new[] { "200", "500", "1000" }, UnityEngine.Object.FindObjectsOfType<ItemKeyDetail>().Select(r => r.txtCost.text));
        // The scroll target is minus the banner's y, less 80. For example, a gold banner at y
        // -1200 gives a scroll of 1200 - 80 = 1120.
        Assert.Equal(-shop.rectGoldBanner.anchoredPosition.y - 80f, ScrollY(shop));

        // In the shop, asking for another section scrolls there.
        GameHost.Tap("Top", "OnShowShop", ((int)ItemInShopIndex.Key).ToString());
        GameHost.Wait(0.6f);
        Assert.Equal(-shop.rectKeyBanner.anchoredPosition.y - 80f, ScrollY(shop));

        // Opened with no section, the list starts at the top; the rows are not made twice.
        GameHost.Tap("Bottom", "OnShowGacha");
        GameHost.Tap("Bottom", "OnShowShop");
        Assert.Equal(0f, ScrollY(shop));
        // Still 3 key rows after reopening, so opening the shop again does not add the rows a
        // second time.
        Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<ItemKeyDetail>().Length);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void KeysAreBoughtWithGoldAndWithoutEnoughGoldTheNoticeLeadsToTheGold()
    {
        Boot();
        Data.SaveTutorialData();
        // 600 gold covers the silver key at 200 but leaves too little for the platinum key
        // afterwards.
        Data.ChangeItemAmount(ItemType.gold, 600);
        var shop = OpenShop((int)ItemInShopIndex.Key);

        // BuyItem only opens a confirm dialog; nothing is spent until OnClickYes.
        Row<ItemKeyDetail>(r => Offer(r).buy_object_id == (int)ItemType.silverKey).BuyItem();
        Assert.Contains("dialogs: NotifyConfirmDialog", GameHost.Screen());
        GameHost.Tap("NotifyConfirmDialog", "OnClickYes");
        // 600 gold minus 200 for the silver key leaves 400.
        Assert.Equal(400, Data.GetItemAmount(ItemType.gold));
        Assert.Equal(1, Data.GetItemAmount(ItemType.silverKey));
        Assert.Equal(400, Saved().playerInventoryData.Gold);
        Assert.Equal(1, Saved().playerInventoryData.SilverKey);

        Row<ItemKeyDetail>(r => Offer(r).buy_object_id == (int)ItemType.platinumKey).BuyItem();
        var screen = GameHost.Screen();
        Assert.Contains("dialogs: NotifyDialog", screen);
        Assert.Contains("txtNotiFyBanner: Not enough gold", screen);
        // The notice's yes button scrolls the shop to the gold section.
        GameHost.Tap("NotifyDialog", "OnYes");
        GameHost.Wait(0.6f);
        Assert.Equal(-shop.rectGoldBanner.anchoredPosition.y - 80f, ScrollY(shop));
        Assert.Equal(400, Data.GetItemAmount(ItemType.gold));
        Assert.Equal(0, Data.GetItemAmount(ItemType.platinumKey));
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void StorePurchasesAreRefusedAndAdOffersShowTheNoAdNotice()
    {
        Boot();
        OpenShop((int)ItemInShopIndex.Cash);

        // No billing answer is set to paid here, so these store purchases grant nothing.
        Row<ItemCashDetail>(r => Offer(r).pay_dolla_id == "pack_cash_100").BuyItem();
        Row<ItemGoldDetail>(r => Offer(r).pay_dolla_id == "pack_gold_1000").BuyItem();
        UnityEngine.Object.FindObjectsOfType<ItemComboPacketDetail>()[0].BuyItem();
        GameHost.Wait(0.2f);
        Assert.Equal(0, Data.GetItemAmount(ItemType.cash));
        Assert.Equal(0, Data.GetItemAmount(ItemType.gold));
        // After the refused purchases the loading image must not stay visible.
        Assert.False(SystemUI.goLoadingImage.activeSelf);

        Row<ItemCashDetail>(r => Offer(r).isWatchAds).BuyItem();
        Assert.True(HasTheNoAdNotice(GameHost.Screen()));
        // The notice is closed before the next offer so the second check sees a fresh notice.
        GameHost.Tap("NotifyDialog", "OnYes");
        Row<ItemGoldDetail>(r => Offer(r).isWatchAds).BuyItem();
        Assert.True(HasTheNoAdNotice(GameHost.Screen()));
        Assert.Equal(0, Data.GetItemAmount(ItemType.cash));
        Assert.Equal(0, Data.GetItemAmount(ItemType.gold));
        Assert.False(SystemUI.goLoadingImage.activeSelf);
        // The touch blocker must not be left on either.
        Assert.False(SystemUI.goBlockTouch.activeSelf);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void TheCardMarketOffersCardsForTheLevelSoldForItemsAndRenewedAtTheResetTime()
    {
        Boot();
        Data.SaveTutorialData();
        OpenShop((int)ItemInShopIndex.Cash);
        var market = Data.PlayerData.playerMarketData;
        var offers = market.listMarketData;

        // Market configs for user level 1, the level of a new player.
        var forLevel = ConfigManager.configMarket.GetListConfigMarket(1);
        // The offer count is the smaller of the configured reward count and the number of units
        // for the level. For example, 6 rewards and 4 units give 4 offers.
        Assert.Equal(Math.Min(ConfigManager.configDefault.market_num_reward, ConfigManager.configMarket.GetNumberUnitInMarket(1)), offers.Count);
        Assert.All(offers, o => Assert.Contains(forLevel, c => c.unit_id == o.idUnit));
        // No unit is offered twice.
        Assert.Equal(offers.Count, offers.Select(o => o.idUnit).Distinct().Count());
        // Only the first offer is an ad offer. It is a Brone unit and gives the default number of
        // ad cards.
        Assert.True(offers[0].isWatchAds);
        Assert.Equal(TypeUnitRare.Brone, ConfigManager.configUnit.GetRecord(offers[0].idUnit).unit_rare);
        Assert.Equal(ConfigManager.configDefault.numCardWatchAdsMarket, offers[0].amount);
        Assert.All(offers.Skip(1), o => Assert.False(o.isWatchAds));
        var names = UnityEngine.Object.FindObjectsOfType<MarketObject>().Select(m => m.txtNameCard.text).ToList();
        // The market rows show the offers' unit names in the same order as the list.
        Assert.Equal(offers.Select(o => ConfigManager.configUnit.GetRecord(o.idUnit).unit_name), names);
        // The countdown starts with 23 or 24 hours because the reset is set about a day ahead.
        Assert.Matches(@"txtTimeReset: " + I2.Loc.ScriptLocalization.Get("KEY_UI_49") + @"2[34]:\d\d:\d\d", GameHost.Screen());

        // The ad offer: no video, so the notice shows and nothing is bought.
        UnityEngine.Object.FindObjectsOfType<MarketObject>()[0].BuyUnit();
        Assert.True(HasTheNoAdNotice(GameHost.Screen()));
        GameHost.Tap("NotifyDialog", "OnYes");
        Assert.False(offers[0].isBought);

        // An item offer: paid with its item, the cards are added and the offer is marked bought.
        var offer = offers[1];
        // The price is an item id; its config record gives the ItemType to pay with.
        var payItem = ConfigManager.configItem.GetRecord(offer.payObjectID).item_type;
        // Gives exactly the price, so the purchase should leave 0 of that item.
        Data.ChangeItemAmount(payItem, offer.payObjectNum);
        // A unit the player does not own yet counts as 0 cards.
        int cardsBefore = Data.PlayerListUnitData.listUnitAvailable.Find(u => u.id == offer.idUnit)?.currentCardCollect ?? 0;
        UnityEngine.Object.FindObjectsOfType<MarketObject>()[1].BuyUnit();
        GameHost.Tap("NotifyConfirmDialog", "OnClickYes");
        Assert.Equal(0, Data.GetItemAmount(payItem));
        Assert.True(offer.isBought);
        Assert.Equal(cardsBefore + offer.amount, Data.PlayerListUnitData.listUnitAvailable.Find(u => u.id == offer.idUnit).currentCardCollect);
        Assert.Contains("txtPriceDollar: " + I2.Loc.ScriptLocalization.Get("KEY_UI_102"), GameHost.Screen());
        Assert.True(Saved().playerMarketData.listMarketData[1].isBought);
        // Unit cards are saved under their own "UnitData" pref, apart from PlayerData.
        var savedUnits = JsonConvert.DeserializeObject<PlayerUnitData>(PlayerPrefs.GetString("UnitData"));
        Assert.Equal(cardsBefore + offer.amount, savedUnits.listUnitAvailable.Find(u => u.id == offer.idUnit).currentCardCollect);

        // Once the reset time has passed, opening the shop renews the offers.
        market.dateTimeResetMarket = DateTime.Now.AddMinutes(-1).ToString();
        GameHost.Tap("Bottom", "OnShowGacha");
        GameHost.Tap("Bottom", "OnShowShop");
        Assert.All(market.listMarketData, o => Assert.False(o.isBought));
        Assert.Equal(names.Count, market.listMarketData.Count);
        // The new reset lies about 24 hours after now.
        Assert.InRange((DateTime.Parse(market.dateTimeResetMarket) - DateTime.Now).TotalHours, 23.9, 24);
        Assert.Equal(market.dateTimeResetMarket, Saved().playerMarketData.dateTimeResetMarket);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void RulesOfAPaidPurchaseAndOfTheMarketReset()
    {
        Boot();
        OpenShop((int)ItemInShopIndex.Cash);

        // A purchase the billing answers paid grants every item of the pack, and the cash bundle.
        ((StoreController)Purchaser.m_StoreController).paid = true;
        UnityEngine.Object.FindObjectsOfType<ItemComboPacketDetail>().Single(r => r.txtNamePacket.text == "Starter Pack").BuyItem();
        // The Starter Pack grants 200 cash and 2000 gold. The pack_cash_100 bundle then adds 100
        // cash, for 300.
        Assert.Equal(200, Data.GetItemAmount(ItemType.cash));
        Assert.Equal(2000, Data.GetItemAmount(ItemType.gold));
        Row<ItemCashDetail>(r => Offer(r).pay_dolla_id == "pack_cash_100").BuyItem();
        Assert.Equal(300, Data.GetItemAmount(ItemType.cash));
        Assert.False(SystemUI.goLoadingImage.activeSelf);

        // The reset rolls on from the saved time by market_time_reset hours, one period however
        // many have passed; before it, the offers stay.
        var market = Data.PlayerData.playerMarketData;
        var offers = market.listMarketData.Select(o => o.idUnit).ToList();
        var due = DateTime.Parse(market.dateTimeResetMarket);
        // Reopening before the reset time changes neither the time nor the offers.
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.ShopView);
        Assert.Equal(due.ToString(), market.dateTimeResetMarket);
        Assert.Equal(offers, market.listMarketData.Select(o => o.idUnit));

        // With the saved time 50 hours back, the reset moves forward by a single market_time_reset
        // period. With a 24-hour period the new time is still 26 hours in the past.
        var saved = DateTime.Now.AddHours(-50);
        market.dateTimeResetMarket = saved.ToString();
        market.listMarketData[1].isBought = true;
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.ShopView);
        // Parsing the string form drops the fractional seconds, so the expected value matches what
        // the market stores.
        Assert.Equal(DateTime.Parse(saved.ToString()).AddHours(ConfigManager.configDefault.market_time_reset).ToString(), market.dateTimeResetMarket);
        Assert.All(market.listMarketData, o => Assert.False(o.isBought));

        // That time has passed too: while the shop is open the market renews, counted from now.
        GameHost.Wait(0.1f);
        Assert.InRange((DateTime.Parse(market.dateTimeResetMarket) - DateTime.Now).TotalHours, 23.9, 24);
        Assert.Equal(0, Debug.exceptionCount);
    }
}
