/*
 * Checks the event feature end to end: the map's event button and label, the event view's texts,
 * progress bar, loss ticks and reward nodes, the campaign and PvP matches played from it, reward
 * claiming, and the rules for progress, losses and saved state. Each test boots, optionally edits
 * the player's event progress or the live event info before the view opens, then reads results
 * through singletons, reflection on private fields and the "name: text" lines that GameHost.Screen
 * renders. Methods that try several cases call Engine.Reset between them and boot again.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class EventTests : GameTest
{
    /// <summary>
    /// These accessors are re-read on every use, so after Boot or Engine.Reset they resolve to the
    /// new instances instead of stale ones.
    /// </summary>
    private static DataManager Data => SingletonMono<DataManager>.instance;
    /// <summary>
    /// The player's saved event record; tests write to it before the view opens to start from a
    /// chosen count of wins, losses or shields.
    /// </summary>
    private static PlayerEventData Progress => Data.PlayerData.playerEventData;
    /// <summary>
    /// The live event configuration; the level, start-time, requirement-type and punishment cases
    /// change its fields after Boot and expect the map or view to show the change once it is
    /// redrawn.
    /// </summary>
    private static EventGameInfo Info => SingletonMono<EventGameManager>.instance.eventGameInfo;
    private static EventView View => GameHost.Find<EventView>();
    /// <summary>
    /// First throws when no LogicPlayer has isPlayer false, so this is only read after a match
    /// scene has loaded.
    /// </summary>
    private static LogicPlayer EnemyLogic => UnityEngine.Object.FindObjectsOfType<LogicPlayer>().First(l => !l.isPlayer);
    /// <summary>
    /// Looked up afresh on each read, so it reflects the nodes the view currently holds; tests
    /// index it by position and expect the x order 120, 240, 360, 600.
    /// </summary>
    private static EventRewardDetail[] Nodes => UnityEngine.Object.FindObjectsOfType<EventRewardDetail>();

    /// <summary>
    /// Polls in half-second steps of game time until the condition holds or the limit is spent,
    /// then asserts it once more so a timeout fails the test. With 15 seconds this is at most 30
    /// waits; a condition already true waits not at all.
    /// </summary>
    private static void WaitUntil(Func<bool> done, float seconds)
    {
        // The condition is checked before each wait, so the loop stops on the first step where it
        // holds.
        for (float t = 0f; t < seconds && !done(); t += 0.5f) GameHost.Wait(0.5f);
        Assert.True(done());
    }

    // Boots a new player, sets the progress it is at, then opens the event from the map.
    private void OpenEvent(Action progress = null)
    {
        Boot();
        progress?.Invoke();
        GameHost.Tap("MapController", "OnOpenEvent");
    }

    /// <summary>
    /// btnEvent is a non-public instance field of MapController, so it is read by reflection;
    /// GetField returns null when no such field exists, and GetValue then throws.
    /// </summary>
    private static UnityEngine.UI.Button EventButton =>
        (UnityEngine.UI.Button)typeof(MapController).GetField("btnEvent", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(SingletonMono<MapController>.instance);

    /// <summary>
    /// Splits the rendered screen into lines, trims each and returns the first that starts with the
    /// name and a colon, or null when no such line is rendered; the rules tests use that null to
    /// assert a label is hidden.
    /// </summary>
    private static string Line(string name) => GameHost.Screen().Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith(name + ":"));

    #region Jobs
    [Fact]
    public void TheMapOpensTheEventViewWithItsTitleTimeLeftProgressLossesAndRewardNodes()
    {
        Boot();
        // Boot alone is expected to leave the event active, the player's progress tied to event_1
        // and the map button usable.
        Assert.True(SingletonMono<EventGameManager>.instance.IsEventActived);
        Assert.Equal("event_1", Progress.event_id);
        Assert.True(EventButton.interactable);
        // Only the prefix is compared because the rest is a countdown that changes as time passes.
        Assert.StartsWith("txtUnlockEvent: Ends in: / ", Line("txtUnlockEvent"));

        GameHost.Tap("MapController", "OnOpenEvent");
        Assert.Equal(ViewIndex.EventView, SingletonMono<ViewManager>.instance.CurrentView.viewIndex);
        string screen = GameHost.Screen();
        Assert.Contains("txtTitle: Iron Harvest", screen);
        Assert.Contains("txtDescription: Beat the five raiders of the harvest. Three losses and you are out.", screen);
        // Matched by pattern, days and then hh:mm:ss inside a size tag, since the digits depend on
        // the clock.
        Assert.Matches(@"txtTimeLeft: Time left: <size=20>\d+d \d\d:\d\d:\d\d</size>", screen);
        Assert.Contains("txtProgressNumber: PROGRESS: 0/5", screen);
        Assert.Contains("txtNumberWin: 0", screen);
        Assert.Contains("[button btnCampaignEvent]", screen);
        // The event offers only the campaign route; no PvP button is rendered in the view for it.
        Assert.DoesNotContain("btnPvPEvent", screen);
        // Background 0 goes with the default requirement, counting wins; ProgressRules shows
        // background 1 for an event that counts shields.
        Assert.True(View.lsGoBackground[0].activeSelf);
        Assert.False(View.lsGoBackground[1].activeSelf);
        Assert.Equal(0f, View.imgProgressBar.fillAmount);

        // Three losses allowed, none yet; five progress cells; a node per reward at its place on the bar.
        Assert.True(View.goTick.activeSelf);
        Assert.Equal(3, View.lsGoTick.Count);
        Assert.All(View.lsGoTick, tick => Assert.False(tick.activeSelf));
        Assert.Equal(5, View.transProgressContain.childCount);
        // The positions fit a step of 120 per progress point on a five-point bar: the nodes sit at
        // points 1, 2, 3 and 5, as 600 / 5 = 120.
        Assert.Equal(new[] { 120f, 240f, 360f, 600f }, Nodes.Select(n => n.transform.localPosition.x));
        Assert.Equal(new[] { "x500", "x100", "x5", "x50" }, Nodes.Select(n => n.txtNumReward.text));
        Assert.All(Nodes, n => Assert.True(n.imgReward.gameObject.activeSelf));
        // No detail is open yet, since with 0 wins no reward is reached.
        Assert.All(Nodes, n => Assert.False(n.goRewardDetail.activeSelf));
        // Debug.exceptionCount is expected to stay 0 for the whole test, so any exception logged
        // along the way fails it.
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void PlayingTheEventCampaignCountsALossAtTheStartThatTheWinTurnsIntoAWin()
    {
        OpenEvent();
        // The 3-second wait covers the scene load into MissionCampaign before the battle is
        // inspected.
        GameHost.Tap("EventView", "OnCampaignEventPlay");
        GameHost.Wait(3f);
        Assert.Equal("MissionCampaign", SceneManager.GetActiveScene().name);
        Assert.Equal(MissionType.EventCampaign, SingletonMono<GameManager>.instance.missionType);
        Assert.Equal(1, SingletonMono<GameManager>.instance.idMission);
        Assert.Contains("txtEnemyName: Raider Pell", GameHost.Screen());
        Assert.Contains("txtEnemyHP: 500", GameHost.Screen());
        // The loss is recorded as soon as the battle starts, so leaving mid-battle keeps it; the
        // win below is what takes it back.
        Assert.Equal(1, Progress.numLose);
        Assert.Equal(0, Progress.numWin);

        var cards = UnityEngine.Object.FindObjectsOfType<InGameUnitButton>();
        // The tap target is the type name, '#', and the index in the FindObjectsOfType array of
        // the card whose unit id is 1; no match gives index -1.
        string rifleman = "InGameUnitButton#" + Array.FindIndex(cards, c => c.configUnit.id == 1);
        // Deploys that card once per second of game time until any dialog appears, capped at 300
        // tries so a battle that never ends fails on the asserts below instead of looping.
        for (int i = 0; i < 300 && SingletonMono<DialogManager>.instance.NumberDialogShow == 0; i++)
        {
            GameHost.Tap(rifleman, "DeployUnitAttack");
            GameHost.Wait(1f);
        }
        Assert.True(EnemyLogic.CurrentBaseHP <= 0);
        Assert.Contains("dialogs: WinEventDialog", GameHost.Screen());
        // The win turns the start's loss around: 1 loss and 0 wins become 0 losses and 1 win.
        Assert.Equal(0, Progress.numLose);
        Assert.Equal(1, Progress.numWin);

        GameHost.Tap("WinEventDialog", "OnClickBack");
        GameHost.Wait(2f);
        Assert.Equal("Buffer", SceneManager.GetActiveScene().name);
        Assert.Equal(ViewIndex.EventView, SingletonMono<ViewManager>.instance.CurrentView.viewIndex);
        Assert.Contains("txtProgressNumber: PROGRESS: 1/5", GameHost.Screen());
        // The touch blocker is expected off again once the return to the Buffer scene has
        // finished.
        Assert.False(SingletonMono<SystemUIController>.instance.goBlockTouch.activeSelf);
        // The reward reached opens by itself, to be claimed.
        Assert.True(Nodes[0].goRewardDetail.activeSelf);
        Assert.True(Nodes[0].txtClaim.gameObject.activeSelf);
        Assert.Contains("txtNumReward: x500", GameHost.Screen());
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void PlayingEventPvPMeetsTheBotWhenNoOneComesThenShowsBothScoresAndTheBonus()
    {
        OpenEvent();
        int gold = Data.PlayerData.playerInventoryData.GetAmount(ItemType.gold);
        // Starting event PvP sets the mission type and opens the search dialog at once, before any
        // scene change.
        GameHost.Tap("EventView", "OnPvPEventPlay");
        Assert.Equal(MissionType.EventPvP, SingletonMono<GameManager>.instance.missionType);
        Assert.Contains("dialogs: SearchingForOpponentDialog", GameHost.Screen());

        // No second player arrives: after the wait the match is against a bot of the event's level.
        WaitUntil(() => SceneManager.GetActiveScene().name == "MissionPVPEventBot", 15f);
        GameHost.Wait(3f);
        // Once matched against the bot the mission type changes from EventPvP to EventPvE.
        Assert.Equal(MissionType.EventPvE, SingletonMono<GameManager>.instance.missionType);
        Assert.Equal(ViewIndex.EmptyView, SingletonMono<ViewManager>.instance.CurrentView.viewIndex);
        Assert.Contains("txtEnemyName: Iron Fox", GameHost.Screen());
        // As in the campaign, the loss is counted when the match starts.
        Assert.Equal(1, Progress.numLose);

        // Breaking the bot's base wins a shield at each of its three marks, then the match.
        EnemyLogic.OnTakeDamage(EnemyLogic.CurrentBaseHP);
        WaitUntil(() => GameHost.Screen().Contains("dialogs: ResultEventOnlineDialog"), 10f);
        Assert.Equal(0, Progress.numLose);
        Assert.Equal(1, Progress.numWin);
        Assert.Equal(3, Progress.numShield);
        string screen = GameHost.Screen();
        Assert.Contains("txtPlayerName: Player", screen);
        Assert.Contains("txtPlayerScore: 3", screen);
        Assert.Contains("txtOpponentName: Iron Fox", screen);
        Assert.Contains("txtOpponentScore: 0", screen);
        Assert.Contains("txtAmountReward: 100", screen);
        // The bonus of 100 shown in the dialog is already in the player's gold, compared with the
        // amount read before the match.
        Assert.Equal(gold + 100, Data.PlayerData.playerInventoryData.GetAmount(ItemType.gold));

        GameHost.Tap("ResultEventOnlineDialog", "OnClickBack");
        GameHost.Wait(2f);
        Assert.Equal("Buffer", SceneManager.GetActiveScene().name);
        Assert.Equal(ViewIndex.EventView, SingletonMono<ViewManager>.instance.CurrentView.viewIndex);
        Assert.Contains("txtProgressNumber: PROGRESS: 1/5", GameHost.Screen());
        // The match's network listener went with it.
        Assert.Null(typeof(CheckNetworkConnection).GetField("NetworkChangeEvent", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(GameHost.Find<CheckNetworkConnection>()));
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void AReachedRewardIsClaimedOnceItemsExpAndCardsCreditedAndMarkedClaimed()
    {
        // Three wins reach the first three rewards, so their details are expected open as soon as
        // the view shows.
        OpenEvent(() => Progress.numWin = 3);
        int gold = Data.PlayerData.playerInventoryData.GetAmount(ItemType.gold);
        int exp = Data.PlayerData.playerInventoryData.GetAmount(ItemType.exp);
        Assert.All(Nodes.Take(3), n => Assert.True(n.goRewardDetail.activeSelf));
        Assert.False(Nodes[3].goRewardDetail.activeSelf);

        // Closing the open detail of a reached reward is what claims it; these three taps claim
        // rewards 1, 2 and 3.
        GameHost.Tap("EventRewardDetail#0", "OnHideRewardDetail");
        GameHost.Tap("EventRewardDetail#1", "OnHideRewardDetail");
        GameHost.Tap("EventRewardDetail#2", "OnHideRewardDetail");
        // Gold and exp rise by 500 and 100 and unit 4 ends with 5 collected cards, matching the
        // x500, x100 and x5 nodes claimed.
        Assert.Equal(gold + 500, Data.PlayerData.playerInventoryData.GetAmount(ItemType.gold));
        Assert.Equal(exp + 100, Data.PlayerData.playerInventoryData.GetAmount(ItemType.exp));
        Assert.Equal(5, Data.PlayerListUnitData.listUnitAvailable.Single(u => u.id == 4).currentCardCollect);
        // lsRewardClaimed holds the claimed rewards numbered from 1, in the order they were
        // claimed.
        Assert.Equal(new[] { 1, 2, 3 }, Progress.lsRewardClaimed);
        // A claimed node shows its tick and hides its reward image; the unreached fourth node does
        // neither.
        Assert.All(Nodes.Take(3), n => Assert.True(n.goTick.activeSelf));
        Assert.All(Nodes.Take(3), n => Assert.False(n.imgReward.gameObject.activeSelf));
        Assert.False(Nodes[3].goTick.activeSelf);

        // A claimed reward neither reopens nor pays again.
        GameHost.Tap("EventRewardDetail#0", "OnShowRewardDetail");
        Assert.False(Nodes[0].goRewardDetail.activeSelf);
        GameHost.Tap("EventRewardDetail#0", "OnHideRewardDetail");
        // Hiding the view's detail and waiting a second gives any delayed pay-out time to happen
        // before the totals are checked again.
        GameHost.Tap("EventView", "OnHideDetailReward");
        GameHost.Wait(1f);
        Assert.Equal(gold + 500, Data.PlayerData.playerInventoryData.GetAmount(ItemType.gold));
        Assert.Equal(new[] { 1, 2, 3 }, Progress.lsRewardClaimed);
        Assert.All(Nodes, n => Assert.False(n.goRewardDetail.activeSelf));

        // A reward not reached yet shows its detail but closing it claims nothing.
        GameHost.Tap("EventRewardDetail#3", "OnShowRewardDetail");
        Assert.True(Nodes[3].goRewardDetail.activeSelf);
        GameHost.Tap("EventRewardDetail#3", "OnHideRewardDetail");
        // Closing an unreached reward's detail adds nothing to the claimed list.
        Assert.Equal(new[] { 1, 2, 3 }, Progress.lsRewardClaimed);
        Assert.Equal(0, Data.PlayerData.playerInventoryData.GetAmount(ItemType.cash));
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void TooManyLossesShowYouAreOutWithATickPerLossAndNoPlayButton()
    {
        // Three losses equal the three allowed, and that is already enough to put the player out.
        OpenEvent(() => Progress.numLose = 3);
        Assert.Contains("txtEventStats: YOU ARE OUT!", GameHost.Screen());
        Assert.DoesNotContain("btnCampaignEvent", GameHost.Screen());
        // Every one of the three ticks is shown, one per loss.
        Assert.All(View.lsGoTick, tick => Assert.True(tick.activeSelf));
        Assert.Equal(0, Debug.exceptionCount);
    }
    [Fact]
    public void TheEventNeedsThePlayersLevelToOpenFromTheMap()
    {
        Boot();
        // The required level is raised after Boot; switching to HomeView redraws the map, which
        // then shows the lock and its label.
        Info.event_require_user_level = 5;
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.HomeView);
        GameHost.Wait(0.5f);
        Assert.False(EventButton.interactable);
        Assert.Equal("txtUnlockEvent: Level 5 / or above", Line("txtUnlockEvent"));

        // With 1000 exp the player reaches exactly level 5, equal to the requirement, and the
        // button unlocks, so the level check includes its bound.
        Data.IncreaseExp(1000, null);
        Assert.Equal(5, Data.PlayerData.playerInfoData.playerCurrentLevel);
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.HomeView);
        GameHost.Wait(0.5f);
        Assert.True(EventButton.interactable);
        Assert.StartsWith("txtUnlockEvent: Ends in: / ", Line("txtUnlockEvent"));
    }

    [Fact]
    public void AnEventNotYetStartedCountsDownToItsStartOnTheMap()
    {
        Boot();
        // The start time is written in the "yyyy-MM-dd HH:mm:ss" layout from local time.
        Info.event_time_start = DateTime.Now.AddHours(3).ToString("yyyy-MM-dd HH:mm:ss");
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.HomeView);
        GameHost.Wait(0.5f);
        Assert.False(EventButton.interactable);
        // A start three hours away reads 02:59:59 or a little less by the time the label is drawn,
        // so the minutes are matched as 5 and any digit.
        Assert.Matches(@"^txtUnlockEvent: Starts in: / 02:5\d:\d\d$", Line("txtUnlockEvent"));
        Assert.Equal(0, Debug.exceptionCount);
    }
    #endregion

    #region Rules
    [Fact]
    public void ProgressRules()
    {
        // Progress is clamped to what the event asks for; reaching it finishes the event, even past
        // the losses allowed, and no play button shows.
        OpenEvent(() => { Progress.numWin = 7; Progress.numLose = 3; });
        // Seven wins against a goal of five show as 5/5 and fill the bar to 1, so the count is
        // clamped and never overflows the bar.
        Assert.Contains("txtProgressNumber: PROGRESS: 5/5", GameHost.Screen());
        Assert.Contains("txtNumberWin: 5", GameHost.Screen());
        Assert.Equal(1f, View.imgProgressBar.fillAmount);
        Assert.Contains("txtEventStats: EVENT FINISHED!", GameHost.Screen());
        Assert.DoesNotContain("btnCampaignEvent", GameHost.Screen());
        // Engine.Reset clears the game between cases, so the next case boots from a fresh player
        // and fresh event info.
        Engine.Reset();

        // An event of shields counts the shields won, on its own background.
        OpenEvent(() => { Info.event_require_type = EventGameRequireType.shield; Progress.numWin = 4; Progress.numShield = 2; });
        // In a shield event the 2 shields, not the 4 wins, are the progress: 2/5 fills 0.4 of the
        // bar, checked to three decimal places.
        Assert.Contains("txtProgressNumber: PROGRESS: 2/5", GameHost.Screen());
        Assert.Equal(0.4f, View.imgProgressBar.fillAmount, 3);
        Assert.False(View.lsGoBackground[0].activeSelf);
        Assert.True(View.lsGoBackground[1].activeSelf);
        Engine.Reset();

        // The campaign battle played is the one after the wins.
        OpenEvent(() => Progress.numWin = 2);
        GameHost.Tap("EventView", "OnCampaignEventPlay");
        GameHost.Wait(3f);
        // Two wins send the player to mission 3, the one after them; with no wins the campaign
        // test above got mission 1.
        Assert.Equal(3, SingletonMono<GameManager>.instance.idMission);
        Assert.Contains("txtEnemyName: Raider Dunmore", GameHost.Screen());
        Assert.Contains("txtEnemyHP: 700", GameHost.Screen());
        Engine.Reset();

        // Progress is kept across a restart while the event is the same one; a player whose
        // progress is of another event starts this one afresh.
        Boot();
        // These values are saved with SaveAllData and read back by the next Boot, which is how a
        // restart is checked here.
        Data.PlayerData.playerTutorialData.isEndTutorial = true;
        Progress.numWin = 2;
        Progress.lsRewardClaimed.Add(1);
        Data.SaveAllData();
        Boot();
        Assert.Equal("event_1", Progress.event_id);
        Assert.Equal(2, Progress.numWin);
        // Saving the progress under another event id makes the next Boot reset it to event_1 with
        // no wins and no claimed rewards.
        Progress.event_id = "event_0";
        Data.SaveAllData();
        Boot();
        Assert.Equal("event_1", Progress.event_id);
        Assert.Equal(0, Progress.numWin);
        Assert.Empty(Progress.lsRewardClaimed);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void PunishmentRules()
    {
        // Below the losses allowed: a tick per loss, and the play button.
        OpenEvent(() => Progress.numLose = 2);
        // Two losses against three allowed show two ticks and keep the play button.
        Assert.Equal(2, View.lsGoTick.Count(tick => tick.activeSelf));
        Assert.Contains("[button btnCampaignEvent]", GameHost.Screen());
        // Below the limit no stats label is rendered at all, so Line returns null.
        Assert.Null(Line("txtEventStats"));
        Engine.Reset();

        // A lost battle keeps the loss counted at its start, and the view shows it on return.
        OpenEvent();
        GameHost.Tap("EventView", "OnCampaignEventPlay");
        GameHost.Wait(3f);
        var player = UnityEngine.Object.FindObjectsOfType<LogicPlayer>().First(l => l.isPlayer);
        // The player's own base is broken in one hit to lose the battle.
        player.OnTakeDamage(player.CurrentBaseHP);
        WaitUntil(() => GameHost.Screen().Contains("dialogs: LoseDialog"), 10f);
        Assert.Equal(1, Progress.numLose);
        Assert.Equal(0, Progress.numWin);
        GameHost.Tap("LoseDialog", "OnClickBack");
        GameHost.Wait(2f);
        Assert.Equal(ViewIndex.EventView, SingletonMono<ViewManager>.instance.CurrentView.viewIndex);
        // Back in the view, the one loss counted at the start shows as one tick.
        Assert.Equal(1, View.lsGoTick.Count(tick => tick.activeSelf));
        Assert.Contains("[button btnCampaignEvent]", GameHost.Screen());
        Engine.Reset();

        // A lost event PvP match keeps its loss, and the shields won in it still count.
        OpenEvent();
        GameHost.Tap("EventView", "OnPvPEventPlay");
        WaitUntil(() => SceneManager.GetActiveScene().name == "MissionPVPEventBot", 15f);
        GameHost.Wait(3f);
        // Three tenths of the bot base's HP earns the player one shield, as the score of 1 below
        // shows; breaking the player's base then gives the bot all three.
        EnemyLogic.OnTakeDamage(EnemyLogic.CurrentBaseHP * 3 / 10);
        var me = UnityEngine.Object.FindObjectsOfType<LogicPlayer>().First(l => l.isPlayer);
        me.OnTakeDamage(me.CurrentBaseHP);
        WaitUntil(() => GameHost.Screen().Contains("dialogs: ResultEventOnlineDialog"), 10f);
        Assert.Contains("txtPlayerScore: 1", GameHost.Screen());
        Assert.Contains("txtOpponentScore: 3", GameHost.Screen());
        Assert.Equal(1, Progress.numLose);
        Assert.Equal(0, Progress.numWin);
        // The shield won before losing stays in the record even though the match was lost.
        Assert.Equal(1, Progress.numShield);
        Engine.Reset();

        // An event that allows any number of losses shows no ticks and never puts the player out.
        OpenEvent(() => { Info.event_punish_num = 0; Progress.numLose = 9; });
        Assert.False(View.goTick.activeSelf);
        Assert.Null(Line("txtEventStats"));
        Assert.Contains("[button btnCampaignEvent]", GameHost.Screen());
        Assert.Equal(0, Debug.exceptionCount);
    }
    #endregion
}
