/*
 * Drives the gacha screen as a freshly booted player and checks what each chest shows, what
 * opening one costs and credits, and what the save keeps. Each test sets up keys or free times
 * through the data manager, opens the gacha view from the bottom bar, then opens a chest. It then
 * reads three places: the reward controls on screen, the data manager's amounts, and the game
 * host's screen dump. Most tests end by requiring that no exception was logged during the run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class GachaTests : GameTest
{
    /// <summary>
    /// An expression-bodied property, so it is looked up on every use and always reaches the
    /// singleton of the current boot.
    /// </summary>
    private static DataManager Data => SingletonMono<DataManager>.instance;

    /// <summary>
    /// Gives the view switch 0.2 s of game time before reading the current view; the cast throws if
    /// another view is current, which fails the test at that point.
    /// </summary>
    private GachaView OpenGacha()
    {
        GameHost.Tap("Bottom", "OnShowGacha");
        GameHost.Wait(0.2f);
        return (GachaView)SingletonMono<ViewManager>.instance.CurrentView;
    }

    /// <summary>
    /// Gathers the open-chest data of every ChestRewardControl in the scene; an empty list means no
    /// rewards are laid out.
    /// </summary>
    private static List<OpenChestData> ShownRewards() =>
        UnityEngine.Object.FindObjectsOfType<ChestRewardControl>().Select(r => r.openChestData).ToList();

    /// <summary>
    /// The banner and details are compared with the localized strings looked up at check time, so
    /// the check holds in whichever language is current.
    /// </summary>
    private static bool HasTheNoAdNotice(string screen) =>
        screen.Contains("dialogs: NotifyDialog") && screen.Contains("txtNotiFyBanner: " + I2.Loc.ScriptLocalization.Get("KEY_UI_99"))
        && screen.Contains("txtNotifyDetails: " + I2.Loc.ScriptLocalization.Get("KEY_UI_100"));

    [Fact]
    public void TheGachaViewShowsEachChestWithItsKeysAndTheFreeCountdown()
    {
        Boot();
        Data.ChangeItemAmount(ItemType.silverKey, 2);
        // Puts chest 2 on its cooldown, so only chest 1 reads Free; the pattern below allows up to
        // ten seconds elapsed under twelve hours.
        Data.SetTimeGetGachaFree(2);
        var view = OpenGacha();

        // The number of chest controls follows the default config, and they come in id order 1, 2,
        // 3; the amount texts show the two silver keys on chest 1 only.
        Assert.Equal(ConfigManager.configDefault.numberGachaShow, view.listChestControl.Count);
        Assert.Equal(new[] { 1, 2, 3 }, view.listChestControl.Select(c => c.configGacha.id));
        Assert.Equal(new[] { "2", "0", "0" }, view.listChestControl.Select(c => c.txtShowAmount.text));
        Assert.Equal("Free", view.listChestControl[0].txtCountDown.text);
        Assert.Matches(@"^11:59:5\d$", view.listChestControl[1].txtCountDown.text);
        // The ad chest shows no countdown.
        Assert.Equal("", view.listChestControl[2].txtCountDown.text);
        Assert.Contains("txtCountDown: Free", GameHost.Screen());
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void TheFreeChestOpensWhenItsTimeHasComeAndSavesTheNextFreeTime()
    {
        Boot();
        // Until the tutorial data is saved nothing reaches PlayerPrefs (PlayerDataTests checks
        // this), so this call lets the later read of the saved free time find it.
        Data.SaveTutorialData();
        var chest = OpenGacha().listChestControl[0];
        // Card counts per unit before opening; TryGetValue leaves before at 0 for a unit the
        // player lacked, so a new card must equal its amount.
        var cardsBefore = Data.PlayerListUnitData.listUnitAvailable.ToDictionary(u => u.id, u => u.currentCardCollect);

        chest.OpenChest();
        GameHost.Wait(1f);

        Assert.Contains("dialogs: OpenChestDialog", GameHost.Screen());
        Assert.Contains("txtChestName: Silver Chest", GameHost.Screen());
        var rewards = ShownRewards();
        var gold = rewards.Single(r => r.objectType == ObjectType.item);
        // A new player starts with 0 gold, so the single gold reward must equal the whole balance.
        Assert.Equal(gold.amount, Data.GetItemAmount(ItemType.gold));
        foreach (var card in rewards.Where(r => r.objectType == ObjectType.card))
        {
            cardsBefore.TryGetValue(card.id, out int before);
            Assert.Equal(before + card.amount, Data.PlayerListUnitData.listUnitAvailable.Single(u => u.id == card.id).currentCardCollect);
        }
        Assert.Equal(0, Data.GetItemAmount(ItemType.silverKey));

        var next = Data.PlayerData.playerDateTimeData.GetNextTimeFreeChest(1);
        // The next free time is 240 minutes out, allowing for the second of game time waited; the
        // countdown text below agrees at 03:59:5x.
        Assert.InRange((next - DateTime.Now).TotalMinutes, 239, 240);
        Assert.Matches(@"^03:59:5\d$", chest.txtCountDown.text);
        var saved = JsonConvert.DeserializeObject<PlayerData>(PlayerPrefs.GetString("PlayerData"));
        // The saved string must equal the DateTime formatted with the current culture, compared
        // against the value the player data returns.
        Assert.Equal(next.ToString(), saved.playerDateTimeData.listChestTimeData.Single(c => c.idChest == 1).timeCanOpenFree);

        GameHost.Tap("OpenChestDialog", "OnClose");
        Assert.Equal(0, SingletonMono<DialogManager>.instance.NumberDialogShow);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void TheNextFreeTimeReadsTheSameAfterTheDeviceCultureChanges()
    {
        Boot();
        Data.SaveTutorialData();
        var culture = CultureInfo.CurrentCulture;
        try
        {
            // The free time is written under en-US and read under en-GB, where day and month swap
            // places. A countdown of 03:59:5x shows the stored string was read back as the same
            // moment. The finally block restores the culture for later tests in the process.
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            OpenGacha().listChestControl[0].OpenChest();
            GameHost.Tap("OpenChestDialog", "OnClose");
            // Going home and reopening the gacha makes the chest controls show the stored time
            // afresh.
            GameHost.Tap("Top", "OnBackHome");
            CultureInfo.CurrentCulture = new CultureInfo("en-GB");
            Assert.Matches(@"^03:59:5\d$", OpenGacha().listChestControl[0].txtCountDown.text);
        }
        finally { CultureInfo.CurrentCulture = culture; }
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void AChestTakesTheKeysItAsksForAndWithoutThemTheNoticeLeadsToTheShopKeys()
    {
        Boot();
        // Chest 2 is on cooldown, so opening it must spend gold keys rather than open free: 2
        // keys, then 1, then 0.
        Data.SetTimeGetGachaFree(2);
        Data.ChangeItemAmount(ItemType.goldKey, 2);
        var chest = OpenGacha().listChestControl[1];

        chest.OpenChest();
        Assert.Equal(1, Data.GetItemAmount(ItemType.goldKey));
        Assert.Equal("1", chest.txtShowAmount.text);
        var rewards = ShownRewards();
        Assert.Equal(rewards.Single(r => r.objectType == ObjectType.item).amount, Data.GetItemAmount(ItemType.gold));
        GameHost.Tap("OpenChestDialog", "OnClose");

        chest.OpenChest();
        GameHost.Tap("OpenChestDialog", "OnClose");
        Assert.Equal(0, Data.GetItemAmount(ItemType.goldKey));

        // A chest that asks for three keys takes three.
        chest.configGacha.require_item_num = 3;
        Data.ChangeItemAmount(ItemType.goldKey, 4);
        chest.OpenChest();
        GameHost.Tap("OpenChestDialog", "OnClose");
        Assert.Equal(1, Data.GetItemAmount(ItemType.goldKey));

        int goldBefore = Data.GetItemAmount(ItemType.gold);
        chest.OpenChest();
        var screen = GameHost.Screen();
        Assert.Contains("dialogs: NotifyDialog", screen);
        Assert.Contains("txtNotiFyBanner: No gold key", screen);
        Assert.Equal(goldBefore, Data.GetItemAmount(ItemType.gold));

        GameHost.Tap("NotifyDialog", "OnYes");
        GameHost.Wait(0.2f);
        var shop = Assert.IsType<ShopView>(SingletonMono<ViewManager>.instance.CurrentView);
        // The shop opens at its key banner: the banner's parent sits at minus the banner's y less
        // 80. For example, a banner at y -300 puts the parent at 220.
        Assert.Equal(-shop.rectKeyBanner.anchoredPosition.y - 80f, ((RectTransform)shop.rectKeyBanner.parent).anchoredPosition.y);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void AnAdChestWithoutKeysShowsTheNoAdNotice()
    {
        Boot();
        var chest = OpenGacha().listChestControl[2];
        // Chest 3 is the ad chest; with no keys, opening it must show the no-ad notice, credit
        // nothing and leave the loading image and touch blocker off.
        Assert.True(chest.configGacha.watchAds);

        GameHost.Tap("ChestControl", "OpenChest");

        Assert.True(HasTheNoAdNotice(GameHost.Screen()));
        Assert.Empty(ShownRewards());
        Assert.Equal(0, Data.GetItemAmount(ItemType.gold));
        Assert.False(SingletonMono<SystemUIController>.instance.goLoadingImage.activeSelf);
        Assert.False(SingletonMono<SystemUIController>.instance.goBlockTouch.activeSelf);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void RulesOfTheRoll()
    {
        Boot();
        // Thirty platinum keys for thirty opens of chest 3; the final check finds them all spent.
        Data.ChangeItemAmount(ItemType.platinumKey, 30);
        var chest = OpenGacha().listChestControl[2];
        var config = chest.configGacha;
        int merged = 0;
        for (int open = 0; open < 30; open++)
        {
            // Owned ids and card counts are taken before every open, so isNewCard and the credited
            // amounts are judged against that open alone.
            var owned = Data.PlayerListUnitData.listUnitAvailable.Select(u => u.id).ToList();
            var cardsBefore = Data.PlayerListUnitData.listUnitAvailable.ToDictionary(u => u.id, u => u.currentCardCollect);
            int goldBefore = Data.GetItemAmount(ItemType.gold);
            chest.OpenChest();
            var rewards = ShownRewards();

            // Gold in its range, and number_card draws of card_min..card_max cards.
            var gold = rewards.Single(r => r.objectType == ObjectType.item);
            Assert.Equal((int)ItemType.gold, gold.id);
            Assert.InRange(gold.amount, config.gold_min, config.gold_max);
            Assert.Equal(goldBefore + gold.amount, Data.GetItemAmount(ItemType.gold));
            var cards = rewards.Where(r => r.objectType == ObjectType.card).ToList();
            Assert.InRange(cards.Count, 1, config.number_card);
            // Each of the number_card draws gives card_min..card_max cards. For example, 3 draws
            // of 2..5 cards total between 6 and 15, however they merge.
            Assert.InRange(cards.Sum(c => c.amount), config.number_card * config.card_min, config.number_card * config.card_max);

            // Draws of one unit are merged into one entry; a card is new when the player lacked it.
            Assert.Equal(cards.Count, cards.Select(c => c.id).Distinct().Count());
            // Fewer entries than draws means at least two draws hit one unit; over thirty opens
            // the test requires this to happen at least once.
            if (cards.Count < config.number_card) merged++;
            foreach (var card in cards)
            {
                Assert.Equal(!owned.Contains(card.id), card.isNewCard);
                cardsBefore.TryGetValue(card.id, out int before);
                Assert.Equal(before + card.amount, Data.PlayerListUnitData.listUnitAvailable.Single(u => u.id == card.id).currentCardCollect);
            }
            GameHost.Tap("OpenChestDialog", "OnClose");
        }
        Assert.True(merged > 0);
        Assert.Equal(0, Data.GetItemAmount(ItemType.platinumKey));
        Assert.Equal(0, Debug.exceptionCount);
    }
}
