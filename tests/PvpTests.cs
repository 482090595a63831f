using System;
using System.Linq;
using System.Reflection;
using Firebase.Database;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Ranked PvP, with the online save (the rank points are the server's): the PvP view, the search for an opponent who
// never comes, and the match against the bot that stands in for him.
public class PvpTests : OnlineGameTest
{
    private static DataManager Data => SingletonMono<DataManager>.instance;
    private static PlayerMultiPlayData Multi => Data.PlayerData.playerMultiPlayerData;
    private static LogicPlayer PlayerLogic => UnityEngine.Object.FindObjectsOfType<LogicPlayer>().First(l => l.isPlayer);
    private static LogicPlayer EnemyLogic => UnityEngine.Object.FindObjectsOfType<LogicPlayer>().First(l => !l.isPlayer);

    // The rank points as the database file holds them.
    private int RankPointInTree() => (int)Player()["playerData"]["playerMultiPlayerData"]["rankPoint"];

    private static void WaitUntil(Func<bool> done, float seconds)
    {
        for (float t = 0f; t < seconds && !done(); t += 0.1f) GameHost.Wait(0.1f);
        Assert.True(done());
    }

    private static bool Showing(string dialog) => GameHost.Screen().Contains("dialogs: " + dialog);

    // The shield markers still on a side's HP bar, and the shields it has won.
    private static int Markers(string side) => GameObject.Find("IngameUI").transform.Find("rectTopUiIngame/img" + side + "BaseHP")
        .GetComponentsInChildren<PlayerHealthUIShield>().Length;

    private static int WonShields(string side) => GameObject.Find("IngameUI").transform.Find("rectTopUiIngame/trans" + side + "WinShields")
        .GetComponentsInChildren<PlayerHealthUIShield>().Length;

    // The bots fight with the units and the weapon of the campaign battle only.
    private static void CampaignBots()
    {
        foreach (var bot in ConfigManager.configBotPvP.records)
        {
            bot.listUnit.RemoveAll(unit => unit.id > 3);
            bot.weaponId = 1;
            bot.weaponLevel = 1;
        }
    }

    // Gives the booted player that many rank points (kept on the server) and opens the PvP view from the map.
    private void OpenPvp(int rankPoint)
    {
        FirebaseDatabase.DefaultInstance.GetReference(UserPath + URLConfig.PLAYER_RANK_POINT).SetRawJsonValueAsync(rankPoint.ToString());
        GameHost.Wait(0.1f);
        GameHost.Tap("MapController", "OnPlayingPVP");
        GameHost.Wait(0.5f);
    }

    // Presses Play on the PvP view: the search finds no one and the bot match starts; the bot sends the units of the
    // campaign battle (none when quiet). The ship has arrived and the clock runs on return.
    private void PlayBotMatch(int rankPoint, bool quietBot = false, int suddenDeath = 180, int endBattle = 300)
    {
        Boot();
        OpenPvp(rankPoint);
        ConfigManager.configDefault.timeSuddenDeadPvP = suddenDeath;
        ConfigManager.configDefault.limitTimeMatchPvP = endBattle;
        CampaignBots();
        GameHost.Tap("PVPInfoView", "OnPlayPVP");
        WaitUntil(() => GameHost.Find<BotControlPVP>() != null, 12f);
        if (quietBot) GameHost.Find<BotControlPVP>().isCanDeploy = false;
        WaitUntil(() => PlayerLogic.isMoveDone, 3f);
        GameHost.Wait(0.1f);
    }

    #region Jobs
    [Fact]
    public void ThePvpViewShowsTheRankItsPointsAndIconTheChestSlotsAndTheDaysWinsAndOpensTheRankBoard()
    {
        Boot();
        var now = SingletonMono<GameTimestampManager>.instance.GetCurrentTime();
        Multi.chestRewardMultiPlayData.listChestReward[0] = new ChestRewardData { isHaveChest = true, idChest = 2, timeCanOpen = now.AddHours(2.5).ToString() };
        Multi.chestRewardMultiPlayData.listChestReward[1] = new ChestRewardData { isHaveChest = true, idChest = 1, timeCanOpen = now.AddMinutes(-1).ToString() };
        Multi.dailyLoginMultiPlayData.lastDayLogin = now.Date.ToString();
        Multi.dailyLoginMultiPlayData.numberWin = 2;
        OpenPvp(150);

        string screen = GameHost.Screen();
        Assert.Contains("view: PVPInfoView", screen);
        Assert.Contains("txtCurrentRank: II", screen);
        Assert.Contains("txtCurrentPoint: 150", screen);
        var view = GameHost.Find<PVPInfoView>();
        Assert.Equal("userRank_2", view.transform.Find("imgCurrentRank").GetComponent<Image>().sprite.name);
        Assert.Matches(@"txtTimeChest1: 02:(29|30):\d\d", screen);
        Assert.Equal("chest_gold", view.GetChestInfo(0).transform.Find("goChest/imgChest").GetComponent<Image>().sprite.name);
        Assert.Contains("txtTimeChest2: Open", screen);
        Assert.True(view.GetChestInfo(2).transform.Find("goEmpty").gameObject.activeSelf);
        Assert.False(view.GetChestInfo(2).transform.Find("goChest").gameObject.activeSelf);
        Assert.False(view.GetChestInfo(0).transform.Find("goEmpty").gameObject.activeSelf);
        Assert.Contains("txtNumberWin: Wins today: 2", screen);

        GameHost.Tap("PVPInfoView", "OnShowCurrentRankInfo");
        Assert.Contains("dialogs: RankBoardDialog", GameHost.Screen());
        Assert.Contains("txtRankBoard: I  0  +20 / -10 / > II  100  +25 / -15 / III  300  +30 / -20", GameHost.Screen());
        GameHost.Tap("RankBoardDialog", "OnClose");
        Assert.Contains("dialogs: \n", GameHost.Screen());
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void PlayingPvpSearchesThenPlaysTheBotWhereBothDeployShieldsBreakAndTheWinGivesTheRankPoints()
    {
        Boot();
        OpenPvp(150);
        CampaignBots();
        GameHost.Tap("PVPInfoView", "OnPlayPVP");
        GameHost.Wait(0.5f);
        Assert.Contains("dialogs: SearchingForOpponentDialog", GameHost.Screen());
        Assert.Contains("[button btnCancel]", GameHost.Screen());
        Assert.Equal(2, PhotonNetwork.room.CustomProperties[RoomExtensions.roomRank]);
        Assert.True(PhotonNetwork.room.IsOpen);

        // No one comes: the bot match starts in its own scene, and the points a loss costs are taken at once.
        WaitUntil(() => GameHost.Find<BotControlPVP>() != null, 12f);
        Assert.Equal("MissionPVPBot", SceneManager.GetActiveScene().name);
        Assert.Null(PhotonNetwork.room);
        Assert.Equal(0, SingletonMono<DialogManager>.instance.NumberDialogShow);
        GameHost.Wait(0.2f);
        Assert.Equal(135, Multi.rankPoint);
        Assert.Equal(135, RankPointInTree());
        Assert.Equal(15, PhotonNetwork.player.GetPlayerLosePoint());
        Assert.Equal(40, PhotonNetwork.player.GetPlayerWinPoint());
        var bot = ConfigManager.configBotPvP.records.Single(b => b.userRank == 2 && GameHost.Screen().Contains("txtEnemyName: " + b.botName));
        // The difficulty drawn is kept, to be turned down after three in a row.
        Assert.Equal(bot.difficult, (int)Player()["playerData"]["playerMultiPlayerData"]["botDifficultData"]["theLastDifficult"]);

        WaitUntil(() => PlayerLogic.isMoveDone, 3f);
        GameHost.Wait(1f);
        Assert.Matches(@"txtTimeLimit: Time left / 02:5\d", GameHost.Screen());
        var rifleman = GameHost.Find<PlayerControl>().GetComponentsInChildren<InGameUnitButton>().First(c => c.configUnit.id == 1);
        WaitUntil(() => !rifleman.goBlockDragging.activeSelf, 5f);
        rifleman.DeployUnitAttack();
        Assert.Single(PlayerLogic.listUnit);
        WaitUntil(() => EnemyLogic.listUnit.Count > 0, 15f);

        // Each HP bar has a marker at 75, 50 and 25%; a side's base falling past one breaks its marker and gives the
        // other side a won shield and a score.
        Assert.Equal(3, Markers("Enemy"));
        Assert.Equal(3, Markers("Player"));
        EnemyLogic.OnTakeDamage(EnemyLogic.TotalHP * 3 / 10);
        Assert.Equal(1, PlayerLogic.Score);
        GameHost.Wait(0.6f);
        Assert.Equal(2, Markers("Enemy"));
        Assert.Equal(1, WonShields("Player"));

        // The bot's base at zero: its ship leaves, then the win; the points taken come back with the win's.
        EnemyLogic.OnTakeDamage(EnemyLogic.CurrentBaseHP);
        Assert.Equal(3, PlayerLogic.Score);
        WaitUntil(() => Showing("WinOnlineDialog"), 10f);
        Assert.Contains("txtNumberRankWin: + 25", GameHost.Screen());
        GameHost.Wait(0.2f);
        Assert.Equal(175, Multi.rankPoint);
        Assert.Equal(175, RankPointInTree());
        Assert.Equal(1, Multi.dailyLoginMultiPlayData.numberWin);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void LeavingTheResultDialogReturnsToThePvpViewWithTheNewRank()
    {
        PlayBotMatch(105, quietBot: true);
        PlayerLogic.OnTakeDamage(PlayerLogic.CurrentBaseHP);
        WaitUntil(() => Showing("LoseOnlineDialog"), 10f);
        Assert.Contains("txtNumberRankLose: - 15", GameHost.Screen());

        GameHost.Tap("LoseOnlineDialog", "OnClickBack");
        WaitUntil(() => GameHost.Screen().Contains("view: PVPInfoView"), 2f);
        Assert.Equal("Buffer", SceneManager.GetActiveScene().name);
        Assert.Equal(0, SingletonMono<DialogManager>.instance.NumberDialogShow);
        Assert.Contains("view: PVPInfoView", GameHost.Screen());
        // The match's network listener went with it.
        Assert.Null(typeof(CheckNetworkConnection).GetField("NetworkChangeEvent", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameHost.Find<CheckNetworkConnection>()));
        Assert.Contains("txtCurrentPoint: 90", GameHost.Screen());
        Assert.Contains("txtCurrentRank: I", GameHost.Screen());
        // Down a rank: the rank change plays and the icon changes on its way.
        var view = GameHost.Find<PVPInfoView>();
        Assert.True(view.transform.Find("imgAnimation").gameObject.activeSelf);
        GameHost.Wait(2f);
        Assert.Equal("userRank_1", view.transform.Find("imgCurrentRank").GetComponent<Image>().sprite.name);
        Assert.False(view.transform.Find("imgAnimation").gameObject.activeSelf);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void AnIdlePlayerLosesTheBotMatch()
    {
        // The bot deploys for as long as its points come: the base falls, and the points the loss took at the start stay taken.
        PlayBotMatch(150);
        WaitUntil(() => Showing("LoseOnlineDialog"), 150f);
        Assert.True(PlayerLogic.CurrentBaseHP <= 0);
        Assert.Equal(135, RankPointInTree());
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void TheSearchGetsBackIntoItsRoomAfterADropAndCanBeCancelledUntilTheMatchIsBeingMade()
    {
        Boot();
        OpenPvp(0);
        CampaignBots();
        GameHost.Tap("PVPInfoView", "OnPlayPVP");
        GameHost.Wait(0.5f);
        // A drop that the game didn't ask for: it gets back into its room, and the search goes on.
        var room = PhotonNetwork.room;
        PhotonNetwork.Disconnect();
        GameHost.Wait(6f);
        Assert.Same(room, PhotonNetwork.room);
        Assert.True(Showing("SearchingForOpponentDialog"));
        GameHost.Tap("SearchingForOpponentDialog", "OnCancel");
        GameHost.Wait(0.5f);
        Assert.Contains("dialogs: \n", GameHost.Screen());
        Assert.False(PhotonNetwork.connected);
        GameHost.Wait(11f);
        Assert.Equal("Buffer", SceneManager.GetActiveScene().name);
        Assert.Equal(0, Multi.rankPoint);

        // Once the bot is chosen, the search can't be left any more.
        GameHost.Tap("PVPInfoView", "OnPlayPVP");
        GameHost.Wait(10.2f);
        GameHost.Back();
        Assert.DoesNotContain("[button btnCancel]", GameHost.Screen());
        WaitUntil(() => SceneManager.GetActiveScene().name == "MissionPVPBot", 2f);
        Assert.Equal(0, Debug.exceptionCount);
    }
    #endregion

    #region Rules
    [Fact]
    public void EveryHpThresholdPassedScoresForTheOtherSideAndBreaksAShieldEvenSeveralInOneHit()
    {
        PlayBotMatch(0, quietBot: true);
        var markers = GameObject.Find("IngameUI").transform.Find("rectTopUiIngame/imgPlayerBaseHP").GetComponentsInChildren<PlayerHealthUIShield>();
        Assert.Equal(new[] { 73f, 173f, 273f }, markers.Select(m => ((RectTransform)m.transform).anchoredPosition.x));

        PlayerLogic.OnTakeDamage(PlayerLogic.TotalHP * 6 / 10);
        Assert.Equal(2, EnemyLogic.Score);
        Assert.Equal(0, PlayerLogic.Score);
        GameHost.Wait(0.6f);
        Assert.Equal(1, Markers("Player"));
        Assert.Equal(2, WonShields("Enemy"));
        Assert.False(MissionManager.instance.isBattleEnd);

        EnemyLogic.OnTakeDamage(EnemyLogic.TotalHP / 10);
        Assert.Equal(0, PlayerLogic.Score);
        EnemyLogic.OnTakeDamage(EnemyLogic.TotalHP / 5);
        Assert.Equal(1, PlayerLogic.Score);
    }

    [Fact]
    public void WhenNormalTimeEndsTheHigherScoreWinsAtOnce()
    {
        PlayBotMatch(150, quietBot: true, suddenDeath: 20, endBattle: 30);
        EnemyLogic.OnTakeDamage(EnemyLogic.TotalHP * 3 / 10);
        GameHost.Wait(15f);
        Assert.False(MissionManager.instance.isBattleEnd);
        WaitUntil(() => MissionManager.instance.isBattleEnd, 6f);
        WaitUntil(() => Showing("WinOnlineDialog"), 2f);
        GameHost.Wait(0.2f);
        Assert.Equal(175, Multi.rankPoint);
    }

    [Fact]
    public void ATieGoesToOvertimeWithFasterCardsWhereTheNextScoreEndsTheMatch()
    {
        PlayBotMatch(150, quietBot: true, suddenDeath: 20, endBattle: 30);
        WaitUntil(() => GameHost.Screen().Contains("txtTimeLimit: Overtime / 00:09"), 21f);
        Assert.Equal(2f, MissionManager.instance.cooldownMultiple);
        Assert.False(MissionManager.instance.isBattleEnd);

        PlayerLogic.OnTakeDamage(PlayerLogic.TotalHP * 3 / 10);
        Assert.True(MissionManager.instance.isBattleEnd);
        WaitUntil(() => Showing("LoseOnlineDialog"), 2f);
        Assert.Contains("txtNumberRankLose: - 15", GameHost.Screen());
        Assert.Equal(135, Multi.rankPoint);
    }

    [Fact]
    public void ATieAtTheEndOfOvertimeIsADrawThatGivesTheRankPointsBack()
    {
        PlayBotMatch(150, quietBot: true, suddenDeath: 20, endBattle: 30);
        Assert.Equal(135, Multi.rankPoint);
        WaitUntil(() => GameHost.Screen().Contains("txtTimeLimit: Overtime / 00:04"), 26f);
        GameHost.Wait(0.5f);
        Assert.Matches(@"txtCountEnd: [34]", GameHost.Screen());
        WaitUntil(() => MissionManager.instance.isBattleEnd, 5f);
        WaitUntil(() => Showing("DrawOnlineDialog"), 2f);
        GameHost.Wait(0.2f);
        Assert.Equal(150, Multi.rankPoint);
        Assert.Equal(150, RankPointInTree());
    }

    [Fact]
    public void AFullRoomStartsTheOnlineMatchWhichGivesUpWithANoticeWhenTheOpponentNeverGetsReady()
    {
        Boot();
        OpenPvp(150);
        // A room for one fills at once: the online match loads, and waits for the opponent who is not there.
        NetworkManager.GetInstance().maxPlayers = 1;
        GameHost.Tap("PVPInfoView", "OnPlayPVP");
        WaitUntil(() => SceneManager.GetActiveScene().name == "MissionPVP", 2f);
        Assert.False(PhotonNetwork.room.IsVisible);
        Assert.Equal(new byte[] { 1, 0 }, PhotonNetwork.room.GetArrayPlayerID());
        Assert.True(PhotonNetwork.player.GetPlayerIsReady());
        // Its setup goes as far as looking for the other player, who isn't in the room.
        Assert.Equal(1, Debug.exceptionCount);
        Assert.IsType<IndexOutOfRangeException>(Debug.lastException);
        GameHost.Wait(58f);
        Assert.Equal(0, SingletonMono<DialogManager>.instance.NumberDialogShow);
        Assert.Equal(150, Multi.rankPoint);

        WaitUntil(() => Showing("NotifyDialog"), 3f);
        Assert.Contains("Your opponent left the match", GameHost.Screen());
        GameHost.Wait(0.1f);
        Assert.False(PhotonNetwork.connected);
        GameHost.Tap("NotifyDialog", "OnYes");
        GameHost.Wait(2f);
        Assert.Equal("Buffer", SceneManager.GetActiveScene().name);
        Assert.Contains("view: PVPInfoView", GameHost.Screen());
    }
    #endregion
}
