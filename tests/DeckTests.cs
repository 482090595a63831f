/*
 * Checks the deck screen: the battle deck slots, the sorted collection beside them, locked units,
 * swaps between the two, and unit upgrades through the info dialog. Each test boots, saves the
 * tutorial as done so that changes reach PlayerPrefs, applies its gains of cards or items, and
 * opens the deck from the home screen's bottom bar. Cards are found by unit id among the live
 * controls of one section, skipping empty slots, and are tapped by their index in that type's
 * FindObjectsOfType array. Saved state is checked by deserialising the "UnitData" string with
 * Json.NET.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class DeckTests : GameTest
{
    private static DataManager Data => SingletonMono<DataManager>.instance;
    private static DeckView Deck => GameHost.Find<DeckView>();

    // A player past the tutorial (so changes are saved) with what the gains give, opening the deck
    // from the home screen's bottom bar.
    private void OpenDeck(Action gains)
    {
        Boot();
        Data.SaveTutorialData();
        gains();
        GameHost.Tap("Bottom", "OnShowArmyDeck");
        GameHost.Wait(0.2f);
    }

    // Cards of three more units, from chests.
    private void OpenDeckWithNewUnits() => OpenDeck(() =>
    {
        // One card each of units 6, 7 and 4 lands in the collection in this order, and the view
        // sorts them.
        foreach (int id in new[] { 6, 7, 4 }) Data.AddUnitCard(id, 1);
    });

    // The card of that unit among the live cards of a section.
    private static T Card<T>(int unitId) where T : DeckUnitControl =>
        Object.FindObjectsOfType<T>().Single(c => c.unitData != null && c.unitData.id == unitId);

    // A tap on a button of that unit's card.
    private static void Tap<T>(int unitId, string handler) where T : DeckUnitControl =>
        GameHost.Tap(typeof(T).Name + "#" + Array.IndexOf(Object.FindObjectsOfType<T>(), Card<T>(unitId)), handler);

    /// <summary>
    /// Reads the deck order as last written to PlayerPrefs, not the one in memory.
    /// </summary>
    private static int[] SavedDeck() =>
        JsonConvert.DeserializeObject<PlayerUnitData>(PlayerPrefs.GetString("UnitData")).objectListCurrentUnit.ToArray();

    [Fact]
    public void DeckViewShowsTheBattleDeckTheSortedCollectionAndTheLockedUnits()
    {
        OpenDeckWithNewUnits();
        Assert.Contains("view: DeckView", GameHost.Screen());

        var slots = Object.FindObjectsOfType<BattleUnitControl>();
        // There is one slot per allowed unit: the first four hold the starting deck, and the fifth
        // is empty with its button hidden.
        Assert.Equal(ConfigManager.configDefault.maxUnitAllow, slots.Length);
        Assert.Equal(new[] { 1, 2, 3, 12 }, slots.Take(4).Select(s => s.unitData.id));
        Assert.All(slots.Take(4), s => Assert.False(s.goEmpty.activeSelf));
        Assert.True(slots[4].goEmpty.activeSelf);
        Assert.False(slots[4].btnClick.gameObject.activeSelf);
        Assert.Equal("Lv 01", slots[0].txtLevel.text);
        // Level 1 shows "Lv 01" and 0 of the 2 cards needed for the next level.
        Assert.Equal("0/2", slots[0].txtCurrentCardCollect.text);

        // Rarity, then type, then cost: Biker (silver attack), Aero Gun (silver defence), Steel Doll (gold).
        var collection = Object.FindObjectsOfType<CollectUnitControl>();
        // Added as 6, 7, 4, they show as 4, 7, 6.
        Assert.Equal(new[] { 4, 7, 6 }, collection.Select(c => c.unitData.id));
        Assert.All(collection, c => Assert.True(c.goIconNewCard.activeSelf));

        var locked = Object.FindObjectsOfType<LockUnitControl>();
        // Five units are locked, listed by unlock level from 2 up.
        Assert.Equal(5, locked.Length);
        Assert.Equal("Unlock at level 2", locked[0].txtLevelUnclock.text);
        Assert.Equal("Unlock at level 3", locked[1].txtLevelUnclock.text);
        Assert.All(locked, l => Assert.True(l.txtLevelUnclock.gameObject.activeSelf));
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void CollectedCardJoinsADeckWithRoomSwapsIntoAFullDeckAndASwapCanBeCancelled()
    {
        OpenDeckWithNewUnits();

        var aeroGun = Card<CollectUnitControl>(7);
        Tap<CollectUnitControl>(7, "OnClick");
        // A first click on a collection card shows its Use button.
        Assert.True(aeroGun.goUse.activeSelf);
        Tap<CollectUnitControl>(7, "OnUse");
        // With the fifth slot free, Use appends Aero Gun there and drops it from the collection.
        Assert.Equal(new[] { 1, 2, 3, 12, 7 }, Data.PlayerListUnitData.objectListCurrentUnit);
        Assert.Equal(7, Object.FindObjectsOfType<BattleUnitControl>()[4].unitData.id);
        Assert.Equal(new[] { 4, 6 }, Object.FindObjectsOfType<CollectUnitControl>().Select(c => c.unitData.id));

        // The deck is full: the card waits over the cover until a battle card is picked.
        Tap<CollectUnitControl>(4, "OnClick");
        Tap<CollectUnitControl>(4, "OnUse");
        Assert.True(Deck.isUse);
        Assert.False(SingletonMono<SystemUIController>.instance.topController.top.gameObject.activeSelf);
        // Picking battle card 2 puts Biker in its place at index 1 and sends unit 2 back to the
        // collection; the wait lets the swap finish before the deck is read.
        Tap<BattleUnitControl>(2, "OnClick");
        GameHost.Wait(0.3f);
        Assert.False(Deck.isUse);
        Assert.Equal(new[] { 1, 4, 3, 12, 7 }, Data.PlayerListUnitData.objectListCurrentUnit);
        Assert.Equal(new[] { 2, 6 }, Object.FindObjectsOfType<CollectUnitControl>().Select(c => c.unitData.id));
        Assert.True(SingletonMono<SystemUIController>.instance.topController.top.gameObject.activeSelf);

        // A tap on the cover cancels the swap.
        Tap<CollectUnitControl>(6, "OnClick");
        Tap<CollectUnitControl>(6, "OnUse");
        Assert.True(Deck.isUse);
        // OnClickCover ends the pending swap with the deck unchanged and the cover hidden.
        GameHost.Tap("DeckView", "OnClickCover");
        Assert.False(Deck.isUse);
        Assert.False(Deck.goCover.activeSelf);
        Assert.Equal(new[] { 1, 4, 3, 12, 7 }, Data.PlayerListUnitData.objectListCurrentUnit);

        GameHost.Back();
        // Back writes the deck to PlayerPrefs.
        Assert.Equal(new[] { 1, 4, 3, 12, 7 }, SavedDeck());
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void UnitInfoShowsTheNextLevelsGainAndUpgradeSpendsTheItemAndTheCards()
    {
        OpenDeck(() =>
        {
            // 3 rifleman cards and 30 gold are enough for the level-2 upgrade, which takes 2 cards
            // and 20 gold.
            Data.AddUnitCard(1, 3);
            Data.ChangeItemAmount(ItemType.gold, 30);
        });

        var rifleman = Card<BattleUnitControl>(1);
        Tap<BattleUnitControl>(1, "OnClick");
        Assert.True(rifleman.goUpgrade.activeSelf);
        Tap<BattleUnitControl>(1, "OnUpgrade");
        GameHost.Wait(1f);
        var screen = GameHost.Screen();
        Assert.Contains("dialogs: InfoUnitDialog", screen);
        Assert.Contains("txtTitle: Level 1  Rifleman", screen);
        // Level-1 stats are shown with the next level's gains, 100 HP +20 and 10 damage +2; "3/2"
        // is cards held over cards needed.
        Assert.Contains("txtDetail: Hitpoints  / <size=21>100</size>    <size=20><color=green>+20</color></size>", screen);
        Assert.Contains("txtDetail: Damage  / <size=21>10</size>   <size=21><color=green>+2</color></size>", screen);
        Assert.Contains("txtTypeRarity: Bronze", screen);
        Assert.Contains("txtNumCollectCard: 3/2", screen);
        var dialog = GameHost.Find<InfoUnitDialog>();
        Assert.True(dialog.btnUpgrade.interactable);

        // Upgrading spends 2 cards and 20 gold: 3 cards become 1 and 30 gold becomes 10. Level 2
        // needs 4 cards next, hence "1/4", and HP reads 120.
        GameHost.Tap("InfoUnitDialog", "OnUpgrade");
        GameHost.Wait(1f);
        var unit = Data.PlayerListUnitData.listUnitAvailable.Single(u => u.id == 1);
        Assert.Equal(2, unit.currentLevel);
        Assert.Equal(1, unit.currentCardCollect);
        Assert.Equal(10, Data.GetItemAmount(ItemType.gold));
        screen = GameHost.Screen();
        Assert.Contains("txtTitle: Level 2  Rifleman", screen);
        Assert.Contains("txtDetail: Hitpoints  / <size=21>120</size>    <size=20><color=green>+20</color></size>", screen);
        Assert.Contains("txtNumCollectCard: 1/4", screen);
        Assert.Equal("Lv 02", rifleman.txtLevel.text);
        // Too few cards and gold for the next level: the button is off.
        Assert.False(dialog.btnUpgrade.interactable);

        GameHost.Tap("InfoUnitDialog", "OnClose");
        Assert.DoesNotContain("InfoUnitDialog", GameHost.Screen());
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void UpgradeTappedWhileTheCounterStillCountsEndsOnTheNewCount()
    {
        OpenDeck(() =>
        {
            Data.AddUnitCard(1, 3);
            Data.ChangeItemAmount(ItemType.gold, 30);
        });
        Tap<BattleUnitControl>(1, "OnClick");
        Tap<BattleUnitControl>(1, "OnUpgrade");
        // OnUpgrade is tapped with no wait after the dialog opens, so its card counter may still
        // be counting; 1.5 s later it must read the post-upgrade "1/4".
        GameHost.Tap("InfoUnitDialog", "OnUpgrade");
        GameHost.Wait(1.5f);
        Assert.Contains("txtNumCollectCard: 1/4", GameHost.Screen());
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void LeavingTheDeckSavesItAndClearsTheNewMarks()
    {
        OpenDeck(() => Data.AddUnitCard(4, 1));
        var biker = Card<CollectUnitControl>(4);
        Assert.True(biker.goIconNewCard.activeSelf);
        Tap<CollectUnitControl>(4, "OnClick");
        // Selecting the card clears its new mark on screen.
        Assert.False(biker.goIconNewCard.activeSelf);
        Assert.True(biker.goSelect.activeSelf);
        Tap<CollectUnitControl>(4, "OnUse");
        // Use already saves, yet the saved isNewCard is still true; the mark is saved as cleared
        // only on leaving the deck.
        Assert.True(JsonConvert.DeserializeObject<PlayerUnitData>(PlayerPrefs.GetString("UnitData")).listUnitAvailable.Single(u => u.id == 4).isNewCard);

        var slots = Object.FindObjectsOfType<BattleUnitControl>();
        GameHost.Tap("Top", "OnBackHome");
        Assert.Contains("view: HomeView", GameHost.Screen());
        Assert.False(GameHost.Find<Bottom>().goNotifyDeckView.activeSelf);
        var saved = JsonConvert.DeserializeObject<PlayerUnitData>(PlayerPrefs.GetString("UnitData"));
        Assert.Equal(new[] { 1, 2, 3, 12, 4 }, saved.objectListCurrentUnit);
        Assert.False(saved.listUnitAvailable.Single(u => u.id == 4).isNewCard);
        // Leaving also lights no deck badge and deselects every battle slot.
        Assert.All(slots, s => Assert.False(s.goSelect.activeSelf));
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void UpgradeIsRefusedWithTooFewCardsOrItemsAndAtMaxLevel()
    {
        OpenDeck(() =>
        {
            Data.ChangeItemAmount(ItemType.gold, 100);
            // 100 gold but only 1 card, one short of the 2 that level 1 needs.
            Data.AddUnitCard(1, 1);
        });
        var unit = Data.PlayerListUnitData.listUnitAvailable.Single(u => u.id == 1);
        var dialogs = SingletonMono<DialogManager>.instance;

        // Too few cards: the card offers info only, and the dialog's button is off.
        var rifleman = Card<BattleUnitControl>(1);
        Tap<BattleUnitControl>(1, "OnClick");
        Assert.True(rifleman.goBtnInfo.activeSelf);
        Assert.False(rifleman.goUpgrade.activeSelf);
        Tap<BattleUnitControl>(1, "OnInfo");
        var dialog = GameHost.Find<InfoUnitDialog>();
        Assert.False(dialog.btnUpgrade.interactable);
        GameHost.Tap("InfoUnitDialog", "OnUpgrade");
        // Level, cards and gold stay (1, 1, 100).
        Assert.Equal((1, 1, 100), (unit.currentLevel, unit.currentCardCollect, Data.GetItemAmount(ItemType.gold)));
        GameHost.Tap("InfoUnitDialog", "OnClose");

        // Enough cards but too little gold.
        Data.ChangeItemAmount(ItemType.gold, -90);
        // Gold falls to 10 and cards rise to 2, so now only the gold is short of the 20 needed.
        Data.AddUnitCard(1, 1);
        // The dialog is reopened through DialogManager with the same DeckView, and the earlier
        // dialog reference still reads the reopened dialog's button.
        dialogs.ShowDialog(DialogIndex.InfoUnitDialog, new InfoUnitDialogParam { unitData = unit, deckView = Deck });
        Assert.False(dialog.btnUpgrade.interactable);
        GameHost.Tap("InfoUnitDialog", "OnUpgrade");
        Assert.Equal((1, 2, 10), (unit.currentLevel, unit.currentCardCollect, Data.GetItemAmount(ItemType.gold)));

        // Upgraded to the last level, the button is gone and the stats show no gain.
        Data.ChangeItemAmount(ItemType.gold, 1000);
        // Ample gold and cards allow two upgrades, 1 → 2 → 3, the last level: HP reads 140 (100 +
        // 20 + 20) with no green gain.
        Data.AddUnitCard(1, 20);
        dialogs.ShowDialog(DialogIndex.InfoUnitDialog, new InfoUnitDialogParam { unitData = unit, deckView = Deck });
        GameHost.Tap("InfoUnitDialog", "OnUpgrade");
        GameHost.Wait(1f);
        GameHost.Tap("InfoUnitDialog", "OnUpgrade");
        GameHost.Wait(1f);
        Assert.Equal(3, unit.currentLevel);
        Assert.True(unit.isMaxLevel);
        Assert.False(dialog.btnUpgrade.gameObject.activeSelf);
        Assert.Contains("txtDetail: Hitpoints  / <size=21>140</size>", GameHost.Screen());
        Assert.DoesNotContain("<color=green>+", GameHost.Screen());
        int cards = unit.currentCardCollect, gold = Data.GetItemAmount(ItemType.gold);
        GameHost.Tap("InfoUnitDialog", "OnUpgrade");
        // A further OnUpgrade at max level changes nothing.
        Assert.Equal((3, cards, gold), (unit.currentLevel, unit.currentCardCollect, Data.GetItemAmount(ItemType.gold)));
        GameHost.Tap("InfoUnitDialog", "OnClose");

        // A unit below max opened next shows its gain again.
        Tap<BattleUnitControl>(2, "OnClick");
        Tap<BattleUnitControl>(2, "OnInfo");
        // Unit 2, below max, shows its +50 gain, so no max-level state carries over.
        Assert.Contains("<color=green>+50</color>", GameHost.Screen());
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void TheDeckBadgeShowsAnUpgradeOnceThereIsEnoughOfTheUnitsOwnItem()
    {
        // The rifleman's cards are ready; he upgrades with gold, so cash does not light the badge.
        OpenDeck(() =>
        {
            // 2 cards are what level 1 needs, so only the upgrade item is missing.
            Data.AddUnitCard(1, 2);
            Data.ChangeItemAmount(ItemType.cash, 100);
        });
        var badge = GameHost.Find<Bottom>().goNotifyDeckView;
        // Each OnBackHome tap refreshes the badge from the current data.
        GameHost.Tap("Top", "OnBackHome");
        Assert.False(badge.activeSelf);
        // 20 gold is the level-1 upgrade cost seen in the upgrade tests, which lights the badge.
        Data.ChangeItemAmount(ItemType.gold, 20);
        GameHost.Tap("Top", "OnBackHome");
        Assert.True(badge.activeSelf);

        // At the top level there is nothing to upgrade, whatever the top row's card count.
        var unit = Data.PlayerListUnitData.listUnitAvailable.Find(data => data.id == 1);
        (unit.currentLevel, unit.currentCardCollect) = (3, 9);
        // Level 3 is the top level, so even 9 cards leave the badge off.
        GameHost.Tap("Top", "OnBackHome");
        Assert.False(badge.activeSelf);
        Assert.Equal(0, Debug.exceptionCount);
    }
}
