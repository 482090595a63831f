/*
 * Drives a booted game through GameHost taps, waits and its text dump of the screen, then checks
 * the quest state kept in DataManager's player data. The helpers read the main and daily quest
 * lists, turn a quest's stored JSON progress into a QuestProcessData, and hand quest actions
 * straight to QuestController so progress can be counted without playing. The Jobs tests go
 * through the visible views and dialogs. The Rules tests call the quest controllers directly to
 * check counting, slot refilling and the daily reset. Each test calls Boot() before touching any
 * singleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class QuestTests : GameTest
{
    /// <summary>
    /// Resolved on every access rather than stored, so after Boot() it always reaches the current
    /// DataManager instance.
    /// </summary>
    private static DataManager Data => SingletonMono<DataManager>.instance;
    private static PlayerMainQuestData MainQuests => Data.PlayerData.playerQuestObjectData.playerMainQuestData;
    private static PlayerDailyQuestData DailyQuests => Data.PlayerData.playerQuestObjectData.playerDailyQuestData;

    /// <summary>
    /// Progress lives on the quest as a JSON string, so each call deserializes a new object; after
    /// logging more actions, call it again to see the change, as the polling loops below do.
    /// </summary>
    private static QuestProcessData Process(QuestData quest) => JsonConvert.DeserializeObject<QuestProcessData>(quest.questProcessData);

    /// <summary>
    /// Goes straight to QuestController.LogQuest, skipping the UI, so one call counts as one action
    /// toward every matching main and daily quest.
    /// </summary>
    private static void Log(QuestActionData action) => SingletonMono<QuestController>.instance.LogQuest(action);

    /// <summary>
    /// The Rules test shows what a unit id of -1 does: Kill(1, -1) counts toward "any kill" and
    /// "enemy 1" quests but not toward the quest for kills made by unit 1.
    /// </summary>
    private static void Kill(int enemy, int unit) =>
        Log(new QuestActionKillEnemyData { questActionType = QuestActionType.KillEnemy, idEnemy = enemy, idUnit = unit });

    /// <summary>
    /// FindObjectsOfType returns only active objects, so rows of a hidden view are not counted.
    /// </summary>
    private static List<T> Rows<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>().ToList();

    /// <summary>
    /// Single throws unless exactly one shown main row has the type, so callers rely on each quest
    /// type filling at most one slot.
    /// </summary>
    private static PrefabQuestUI MainRow(QuestType type) => Rows<PrefabQuestUI>().Single(r => r.questData.questType == type);

    private static void OpenQuestView()
    {
        GameHost.Tap("Bottom", "OnShowQuest");
        // Gives the view half a second to build its rows before the screen text or Rows() is read.
        GameHost.Wait(0.5f);
    }

    #region Jobs
    [Fact]
    public void TheQuestViewShowsTheMainQuestsTheLevelBlockAndTheDailyQuestsWithTheirBonus()
    {
        Boot();
        OpenQuestView();
        string screen = GameHost.Screen();
        Assert.Contains("view: QuestView", screen);
        // The main quests: description with progress, reward and skip cost.
        Assert.Equal(ConfigManager.configDefault.numberMainQuest, Rows<PrefabQuestUI>().Count);
        Assert.Contains("txtQuestDescription: Kill 10 enemies (0/10)", screen);
        Assert.Contains("txtQuestDescription: Deploy 10 cards (0/10)", screen);
        Assert.Contains("txtQuestDescription: Visit the shop 1 time(s) (0/1)", screen);
        PrefabQuestUI kill = MainRow(QuestType.QuestKillEnemy);
        Assert.Equal("1", kill.txtNumberItemSkip.text);
        Assert.Equal("icon_silver_key", kill.imgItemSkip.sprite.name);
        Assert.Equal("50", kill.listPrefabQuestUI[0].txtAmountReward.text);
        Assert.False(kill.goRewardBtn.activeSelf);
        Assert.True(kill.goSkipBtn.activeSelf);
        // The level block, and the main bonus: 0 of 3 quests toward 300 gold and 50 exp.
        Assert.Contains("txtLevel: Level 1", screen);
        // The +100 is drawn with rich-text colour markup, and the screen dump keeps the tags, so
        // they are part of the expected text.
        Assert.Contains("txtAmountHealth: 1000<color=#2DB710FF>+100</color>", screen);
        Assert.Contains("txtNumberExp: 0/100", screen);
        Assert.Contains("txtSumQuestProcess: 0/3", screen);
        Assert.Contains("txtAmountReward: x300", screen);
        // The daily quests and their bonus: 0 of 4 done.
        Assert.Equal(ConfigManager.configDailyQuest.records.Count, Rows<PrefabDailyQuestUI>().Count);
        Assert.Contains("txtQuestDescription: Kill 20 enemies (0/20)", screen);
        Assert.Contains("txtQuestDescription: Collect 3 cards (0/3)", screen);
        Assert.Contains("txtSumQuestProcess: 0/4", screen);
        Assert.Contains("txtAmountReward: x200", screen);
        // Any exception logged during the test fails it, even if every assertion above passed.
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void PlayingTheGameAdvancesTheQuests()
    {
        Boot();
        // The second main quest is a lost mission's.
        MainQuests.listMainQuestData[1] = SingletonMono<QuestController>.instance.CreateQuestData(ConfigManager.configMainQuest.records.Single(r => r.quest_type == QuestType.QuestLoseMission));
        // Opening the shop.
        GameHost.Tap("Bottom", "OnShowShop");
        // One tap on the shop completes both shop quests at once, since the same logged action
        // reaches the main and the daily list and each needs only 1 visit.
        Assert.Equal(QuestState.Done, MainQuests.listMainQuestData.Single(q => q.questType == QuestType.QuestOpenShop).questState);
        Assert.Equal(QuestState.Done, DailyQuests.listDailyQuestData.Single(q => q.questType == QuestType.QuestOpenShop).questState);

        // Cards collected from the free chest.
        GameHost.Tap("Bottom", "OnShowGacha");
        ((GachaView)SingletonMono<ViewManager>.instance.CurrentView).listChestControl[0].OpenChest();
        GameHost.Wait(0.5f);
        // Adds up the card amounts of every reward shown after the free chest opens; at least one
        // card is expected.
        int cards = Rows<ChestRewardControl>().Where(r => r.openChestData.objectType == ObjectType.card).Sum(r => r.openChestData.amount);
        Assert.True(cards > 0);
        // Both sides are capped at 3, the daily target, so the check holds whether progress stops
        // at the target or goes on counting past it.
        Assert.Equal(Math.Min(cards, 3), Math.Min(Process(DailyQuests.listDailyQuestData.Single(q => q.questType == QuestType.QuestCollectCard)).process, 3));
        GameHost.Tap("OpenChestDialog", "OnClose");

        // A mission: a card played, enemies killed, then the mission lost.
        GameHost.Tap("Top", "OnBackHome");
        GameHost.Tap("MapNodeControl#0", "PlayMission");
        GameHost.Tap("PlayMissionDialog", "OnPlay");
        GameHost.Wait(3f);
        var rifleman = UnityEngine.Object.FindObjectsOfType<InGameUnitButton>().First(c => c.configUnit.id == 1);
        // Polls every 0.5 s for up to 5 s while the card's drag blocker is still active, so the
        // deploy below is not tried on a card that is not ready.
        for (float t = 0f; t < 5f && rifleman.goBlockDragging.activeSelf; t += 0.5f) GameHost.Wait(0.5f);
        rifleman.DeployUnitAttack();
        QuestData mainKill = MainQuests.listMainQuestData.Single(q => q.questType == QuestType.QuestKillEnemy);
        // Kills come from the running battle, so this waits up to 60 s for at least 2 of them
        // before comparing counts.
        for (float t = 0f; t < 60f && Process(mainKill).process < 2; t += 0.5f) GameHost.Wait(0.5f);
        Assert.True(Process(mainKill).process >= 2);
        // Main and daily kill quests count the same kills, so their progress must be equal while
        // both are below target.
        Assert.Equal(Process(mainKill).process, Process(DailyQuests.listDailyQuestData.Single(q => q.questType == QuestType.QuestKillEnemy)).process);
        Assert.Equal(1, Process(DailyQuests.listDailyQuestData.Single(q => q.questType == QuestType.QuestPlayCard)).process);

        // 100000 damage is far above the 1000 base HP shown on the level block, so the mission is
        // lost.
        UnityEngine.Object.FindObjectsOfType<LogicPlayer>().First(l => l.isPlayer).OnTakeDamage(100000);
        for (float t = 0f; t < 10f && !GameHost.Screen().Contains("dialogs: LoseDialog"); t += 0.5f) GameHost.Wait(0.5f);
        // Slot 1 is the lost-mission quest put in at the start, so one loss completes it.
        Assert.Equal(QuestState.Done, MainQuests.listMainQuestData[1].questState);

        // Back from the loss, the quest view shows the progress.
        GameHost.Tap("LoseDialog", "OnClickBack");
        GameHost.Wait(2f);
        string screen = GameHost.Screen();
        Assert.Contains("view: QuestView", screen);
        // The description shows progress capped at the target, so 14 kills display as (10/10).
        Assert.Contains("txtQuestDescription: Kill 10 enemies (" + Math.Min(Process(mainKill).process, 10) + "/10)", screen);
        Assert.Contains("txtQuestDescription: Lose 1 mission(s) (1/1)", screen);
        Assert.Contains("txtQuestDescription: Visit the shop 1 time(s) (1/1)", screen);
        Assert.Contains("txtQuestDescription: Deploy 10 cards (1/10)", screen);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void ClaimingADoneMainQuestCreditsItRefillsItsSlotAndCountsTowardTheBonusAndItemsSkipAQuest()
    {
        Boot();
        // Visiting the shop first makes the shop quest Done, which is what shows its reward
        // button.
        GameHost.Tap("Bottom", "OnShowShop");
        OpenQuestView();
        PrefabQuestUI shop = MainRow(QuestType.QuestOpenShop);
        Assert.True(shop.goRewardBtn.activeSelf);

        // Claim: 100 gold, the next quest of the table in its slot, 1 of 3 toward the bonus.
        shop.RewardQuest();
        GameHost.Wait(1f);
        Assert.Equal(100, Data.GetItemAmount(ItemType.gold));
        // The row object stays, but its questData is replaced by the next table quest, and that
        // same object is stored in list slot 2.
        Assert.Equal(QuestType.QuestCollectCard, shop.questData.questType);
        Assert.Same(shop.questData, MainQuests.listMainQuestData[2]);
        // Counts claimed or skipped main quests toward the bonus, reset when the bonus is reached.
        Assert.Equal(1, MainQuests.currentMainQuestDone);
        string screen = GameHost.Screen();
        Assert.Contains("txtQuestDescription: Collect 5 cards (0/5)", screen);
        Assert.Contains("txtSumQuestProcess: 1/3", screen);
        Assert.True(SingletonMono<ViewManager>.instance.CurrentView.isCanQuitView);

        // Skip: without the key the notice leads to the shop; with it, Yes takes the key and gives
        // the quest's 50 exp.
        PrefabQuestUI kill = MainRow(QuestType.QuestKillEnemy);
        // The player starts with no silver key, so the skip only shows the notice instead of the
        // confirm dialog.
        kill.SkipQuest();
        Assert.Contains("dialogs: NotifyDialog", GameHost.Screen());
        GameHost.Tap("NotifyDialog", "OnClose");
        Data.ChangeItemAmount(ItemType.silverKey, 1);
        kill.SkipQuest();
        GameHost.Tap("NotifyConfirmDialog", "OnClickYes");
        GameHost.Wait(1f);
        Assert.Equal(0, Data.GetItemAmount(ItemType.silverKey));
        // Skipping gives the quest's reward as if it were claimed: the kill quest's 50 exp.
        Assert.Equal(50, Data.PlayerData.playerInfoData.playerCurrentExp);
        Assert.Equal(QuestType.QuestUpgradeCard, kill.questData.questType);
        Assert.Contains("txtSumQuestProcess: 2/3", GameHost.Screen());

        // The third quest reaches the bonus: its dialog shows and credits 300 gold and 50 exp.
        Data.ChangeItemAmount(ItemType.silverKey, 1);
        MainRow(QuestType.QuestPlayCard).SkipQuest();
        GameHost.Tap("NotifyConfirmDialog", "OnClickYes");
        GameHost.Wait(2f);
        screen = GameHost.Screen();
        Assert.Contains("dialogs: BigRewardDialog", screen);
        // 500 in all: the 100 from the shop claim, 100 more gained through the two skips, and the
        // 300 bonus.
        Assert.Equal(100 + 100 + 300, Data.GetItemAmount(ItemType.gold));
        // The kill skip's 50 exp and the bonus's 50 exp reach the 100 needed at level 1 (0/100
        // before), so the level goes up.
        Assert.Equal(2, Data.PlayerData.playerInfoData.playerCurrentLevel);
        Assert.Equal(0, MainQuests.currentMainQuestDone);
        // The bonus moves to the next sum-quest record, whose target is 6 quests instead of 3.
        Assert.Equal(ConfigManager.configSumQuest.records[1].id, MainQuests.currentSumQuestID);
        Assert.Contains("txtSumQuestProcess: 0/6", screen);
        GameHost.Tap("BigRewardDialog", "OnClickClose");
        // No dialog may stay open after closing the bonus dialog, or the view would stay blocked.
        Assert.Equal(0, SingletonMono<DialogManager>.instance.NumberDialogShow);
        Assert.True(SingletonMono<ViewManager>.instance.CurrentView.isCanQuitView);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void ClaimingEveryDailyQuestOpensTheBonusDialogWhichCreditsItOnce()
    {
        Boot();
        GameHost.Tap("Bottom", "OnShowShop");
        // 20 kills with no unit match the "Kill 20 enemies" daily quest exactly.
        for (int i = 0; i < 20; i++) Kill(1, -1);
        for (int i = 0; i < 10; i++)
            Log(new QuestActionPlayCardData { questActionType = QuestActionType.PlayCard, configUnitDeploy = ConfigManager.configUnit.GetRecord(1) });
        // Gaining 3 of unit 1 through player data logs a collect action for the "Collect 3 cards"
        // daily quest.
        Data.AddUnitCard(1, 3);
        OpenQuestView();
        Assert.All(Rows<PrefabDailyQuestUI>(), r => Assert.True(r.goRewardBtn.activeSelf));

        // Each claim credits the quest's rewards and counts toward the bonus.
        PrefabDailyQuestUI shop = Rows<PrefabDailyQuestUI>().Single(r => r.questData.questType == QuestType.QuestOpenShop);
        shop.RewardQuest();
        GameHost.Wait(1f);
        Assert.Equal(100, Data.GetItemAmount(ItemType.gold));
        Assert.Equal(QuestState.Rewarded, shop.questData.questState);
        Assert.False(shop.goRewardBtn.activeSelf);
        Assert.True(shop.goRewarded.activeSelf);
        Assert.Contains("txtSumQuestProcess: 1/4", GameHost.Screen());
        // The bonus dialog must not show until every daily quest is claimed.
        Assert.Equal(0, SingletonMono<DialogManager>.instance.NumberDialogShow);

        // The last claim opens the bonus dialog: 200 gold and 50 exp on top of the quests' own.
        foreach (PrefabDailyQuestUI row in Rows<PrefabDailyQuestUI>().Where(r => r != shop))
        {
            row.RewardQuest();
            GameHost.Wait(1f);
        }
        GameHost.Wait(1f);
        string screen = GameHost.Screen();
        Assert.Contains("dialogs: BigRewardDialog", screen);
        Assert.Contains("txtSumQuestProcess: 4/4", screen);
        Assert.True(DailyQuests.isGetSumQuest);
        // 450 in all: 100 from the shop, 100 and 50 from the other daily quests, and the 200
        // bonus; the 5 cash checked next also comes from these claims.
        Assert.Equal(100 + 100 + 50 + 200, Data.GetItemAmount(ItemType.gold));
        Assert.Equal(5, Data.GetItemAmount(ItemType.cash));
        Assert.Equal(2, Data.PlayerData.playerInfoData.playerCurrentLevel);

        // Once only: closing it and coming back changes nothing.
        GameHost.Tap("BigRewardDialog", "OnClickClose");
        GameHost.Tap("Top", "OnBackHome");
        OpenQuestView();
        GameHost.Wait(2f);
        // Coming back to the quest view after the bonus was taken must not credit it again,
        // because isGetSumQuest stays set.
        Assert.Equal(450, Data.GetItemAmount(ItemType.gold));
        Assert.Equal(0, SingletonMono<DialogManager>.instance.NumberDialogShow);
        Assert.Equal(0, Debug.exceptionCount);
    }
    #endregion

    #region Rules
    [Fact]
    public void EachActionAdvancesTheQuestsItMatchesUntilTheyAreDoneAndIsSaved()
    {
        Boot();
        Data.SaveTutorialData();
        List<QuestData> quests = MainQuests.listMainQuestData;
        // The list is rebuilt with one quest per table row, so row n of the main table is quests[n
        // - 1].
        quests.Clear();
        foreach (ConfigQuestRecord record in ConfigManager.configMainQuest.records)
            quests.Add(SingletonMono<QuestController>.instance.CreateQuestData(record));
        // P takes a 1-based table row to match the row numbers in the comments.
        int P(int row) => Process(quests[row - 1]).process;

        // Kills: row 1 counts any kill, row 6 kills of enemy 1, row 7 kills made by unit 1, row 13
        // kills of enemy 2 made by unit 2.
        Kill(1, -1);
        Kill(2, 2);
        Kill(2, 1);
        // Trace: the first kill counts for rows 1 and 6, the second for rows 1 and 13, and the
        // third for rows 1 and 7, giving 3, 1, 1, 1.
        Assert.Equal(new[] { 3, 1, 1, 1 }, new[] { P(1), P(6), P(7), P(13) });

        // Cards played: row 2 counts any card, row 10 only the Rifleman (unit 1).
        Log(new QuestActionPlayCardData { questActionType = QuestActionType.PlayCard, configUnitDeploy = ConfigManager.configUnit.GetRecord(3) });
        Log(new QuestActionPlayCardData { questActionType = QuestActionType.PlayCard, configUnitDeploy = ConfigManager.configUnit.GetRecord(1) });
        Assert.Equal(new[] { 2, 1 }, new[] { P(2), P(10) });

        // Cards collected count their amount (row 4 any, row 11 silver only); an upgrade counts one
        // (row 5 any, row 12 gold only). Both are logged by the player's data as it changes.
        Data.AddUnitCard(1, 2);
        Data.AddUnitCard(4, 3);
        // Row 4 adds both amounts, 2 + 3 = 5; row 11 gets only the 3 cards of unit 4, the only
        // silver one among them.
        Assert.Equal(new[] { 5, 3 }, new[] { P(4), P(11) });
        Assert.Equal(QuestState.Done, quests[3].questState);
        Data.UpgradeCard(4);
        // Unit 4 is not a gold card, so its upgrade counts for row 5 but not for row 12; the gold
        // upgrade is logged by hand next.
        Assert.Equal(new[] { 1, 0 }, new[] { P(5), P(12) });
        Log(new QuestActionTypeRareCardData { questActionType = QuestActionType.UpgradeCard, typeUnitRare = TypeUnitRare.Gold });
        Assert.Equal(new[] { 1, 1 }, new[] { P(5), P(12) });

        // The shop, PvP matches and lost missions count one each, only toward their own kind.
        Log(new QuestActionData { questActionType = QuestActionType.OpenShop });
        Log(new QuestActionData { questActionType = QuestActionType.PlayPvp });
        Log(new QuestActionData { questActionType = QuestActionType.PlayPvp });
        Log(new QuestActionData { questActionType = QuestActionType.LoseMission });
        // Row 1 stays at 3 from the kills, so these actions did not reach the any-kill quest.
        Assert.Equal(new[] { 1, 2, 1, 3 }, new[] { P(3), P(8), P(9), P(1) });
        Assert.Equal(QuestState.InProgress, quests[7].questState);

        // A quest is Done once it reaches its condition, and a done quest counts no further.
        foreach (int row in new[] { 3, 4, 5, 9, 12 })
            Assert.Equal(QuestState.Done, quests[row - 1].questState);
        Data.AddUnitCard(1, 4);
        // Row 4 was already Done at 5, so the 4 extra cards leave it at 5.
        Assert.Equal(5, P(4));

        // The daily quests count the same actions, and every change is saved.
        QuestData dailyShop = DailyQuests.listDailyQuestData.Single(q => q.questType == QuestType.QuestOpenShop);
        Assert.Equal(QuestState.Done, dailyShop.questState);
        // Reads the saved player data back from PlayerPrefs to show the in-memory changes were
        // written out.
        PlayerData saved = JsonConvert.DeserializeObject<PlayerData>(PlayerPrefs.GetString("PlayerData"));
        Assert.Equal(3, Process(saved.playerQuestObjectData.playerMainQuestData.listMainQuestData[0]).process);
        Assert.Equal(QuestState.Done, saved.playerQuestObjectData.playerDailyQuestData.listDailyQuestData.Single(q => q.questType == QuestType.QuestOpenShop).questState);
    }

    [Fact]
    public void MainQuestsGoOnThroughTheTableAndDailyQuestsStartAgainEachDay()
    {
        Boot();
        // A new player has the first rows of the main table, and every row of the daily table.
        var main = ConfigManager.configMainQuest.records;
        // Compared as (type, detail id) pairs, so the order of the slots must match the order of
        // the table.
        Assert.Equal(main.Take(ConfigManager.configDefault.numberMainQuest).Select(r => (r.quest_type, r.quest_detail_id)),
            MainQuests.listMainQuestData.Select(q => (q.questType, q.questDetailID)));
        Assert.Equal(ConfigManager.configDailyQuest.records.Count, DailyQuests.listDailyQuestData.Count);

        // A claimed slot gets the row after the furthest one held that is not held already.
        var controller = SingletonMono<MainQuestController>.instance;
        QuestData given = null;
        // The callback gets the new quest, which is also the object now stored in the slot.
        controller.CreateNewQuestData(0, q => given = q);
        Assert.Same(given, MainQuests.listMainQuestData[0]);
        // Slots 0 to 2 hold table rows 0 to 2, so the furthest held is row 2 and slot 0 gets row
        // 3.
        Assert.Equal((main[3].quest_type, main[3].quest_detail_id), (given.questType, given.questDetailID));
        Assert.Equal(QuestState.InProgress, given.questState);
        controller.CreateNewQuestData(1, null);
        // Slot 0 now holds row 3, so the furthest held is row 3 and slot 1 gets row 4.
        Assert.Equal(main[4].quest_type, MainQuests.listMainQuestData[1].questType);

        // Going round the table, rows still held are passed over.
        MainQuests.listMainQuestData[2] = SingletonMono<QuestController>.instance.CreateQuestData(main[main.Count - 1]);
        MainQuests.listMainQuestData[1] = SingletonMono<QuestController>.instance.CreateQuestData(main[0]);
        controller.CreateNewQuestData(2, null);
        // The slots now hold rows 3, 0 and the last row; after the last row the search goes back
        // to row 0, which is held, so slot 2 gets row 1.
        Assert.Equal((main[1].quest_type, main[1].quest_detail_id), (MainQuests.listMainQuestData[2].questType, MainQuests.listMainQuestData[2].questDetailID));

        // The same day keeps the daily quests; the next day gives them afresh with the next bonus.
        var daily = DailyQuests;
        Log(new QuestActionData { questActionType = QuestActionType.OpenShop });
        // A nonzero counter set by hand shows which state the same-day check keeps and the
        // next-day check clears.
        daily.currentNumberDailyQuestDone = 2;
        var sameDay = daily.listDailyQuestData[0];
        SingletonMono<DailyQuestController>.instance.CheckDailyQuest();
        Assert.Same(sameDay, daily.listDailyQuestData[0]);
        Assert.Equal(ConfigManager.configSumDailyQuest.records[0].id, daily.currentSumRewardId);

        // dayCreated is kept as a date string, so a day's rollover is simulated by writing
        // yesterday's date.
        daily.dayCreated = DateTime.Now.Date.AddDays(-1).ToString();
        daily.isGetSumQuest = true;
        SingletonMono<DailyQuestController>.instance.CheckDailyQuest();
        Assert.All(daily.listDailyQuestData, q => Assert.Equal(0, Process(q).process));
        Assert.All(daily.listDailyQuestData, q => Assert.Equal(QuestState.InProgress, q.questState));
        Assert.Equal(0, daily.currentNumberDailyQuestDone);
        Assert.False(daily.isGetSumQuest);
        // The daily bonus moves on to the next sum record rather than repeating the first.
        Assert.Equal(ConfigManager.configSumDailyQuest.records[1].id, daily.currentSumRewardId);
        Assert.Equal(DateTime.Now.Date, DateTime.Parse(daily.dayCreated));
    }
    #endregion
}
