/*
 * Drives the home screen, its choose-stage dialog, the top and bottom bars, the settings panel and
 * the bottom badges as a freshly booted player. Mission wins are written straight through the data
 * manager. The top bar's home button is then tapped, so the screen dump and the map show the new
 * star and mission counts. Stage rows in the dialog are found by their title, which matches the
 * stage's configured name. The tests read on-screen state from two sources: active flags of named
 * children and text lines of the screen dump.
 */
using System;
using System.Linq;
using I2.Loc;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class HomeTests : GameTest
{
    /// <summary>
    /// The properties are expression-bodied, so each use reaches the singletons of the current
    /// boot, which matters after a second Boot.
    /// </summary>
    private static DataManager Data => SingletonMono<DataManager>.instance;
    private static PlayerMissionData Missions => Data.PlayerData.playerMissionData;
    private static Bottom Bottom => SingletonMono<SystemUIController>.instance.topController.bottom;
    private static MapController Map => SingletonMono<MapController>.instance;

    /// <summary>
    /// Single throws unless exactly one StageDetail carries that stage's name, so it works only
    /// while the choose-stage dialog is open.
    /// </summary>
    private static StageDetail Stage(int id) =>
        Object.FindObjectsOfType<StageDetail>().Single(stage => stage.txtTitle.text == ConfigManager.configStage.GetRecord(id).name);

    /// <summary>
    /// transform.Find returns null for a missing child, so a renamed child fails with a
    /// NullReferenceException rather than reading false.
    /// </summary>
    private static bool Active(Component parent, string child) => parent.transform.Find(child).gameObject.activeSelf;

    // Wins missions as a battle would have, then comes back home by the top bar.
    private static void Win(params (int id, int stars)[] wins)
    {
        // WinMission keeps a mission's best stars, so winning a mission again with more stars
        // raises the total and with fewer leaves it.
        foreach (var (id, stars) in wins) Data.WinMission(id, stars);
        GameHost.Tap("Top", "OnBackHome");
    }

    [Fact]
    public void HomeShowsTheStageItsClearedMissionsTheStarsAndTheNotice()
    {
        Boot();
        var screen = GameHost.Screen();
        Assert.Contains("view: HomeView", screen);
        Assert.Contains("txtStage: Stage 1", screen);
        Assert.Contains("txtMissionProcess: (00/3)", screen);
        Assert.Contains("txtNumberStar: 0", screen);
        var home = GameHost.Find<HomeView>();
        Assert.False(Active(home, "goNotify"));
        // The map shows stage 1 with only its first mission's node open.
        Assert.True(Map.listGroupMapNode[0].stageObject.activeSelf);
        Assert.False(Map.listGroupMapNode[1].stageObject.activeSelf);
        Assert.Equal(new[] { true, false, false }, Map.listGroupMapNode[0].listMapNode.Select(node => node.gameObject.activeSelf));

        // Missions 1 and 2 at 3 and 2 stars give 5 stars and two of three missions, shown as
        // (02/3); the notice stays off.
        Win((1, 3), (2, 2));
        screen = GameHost.Screen();
        Assert.Contains("txtMissionProcess: (02/3)", screen);
        Assert.Contains("txtNumberStar: 5", screen);
        Assert.False(Active(home, "goNotify"));

        // A sixth star unlocks stage 2, which the player has not entered yet.
        Win((3, 1));
        Assert.Contains("txtNumberStar: 6", GameHost.Screen());
        Assert.True(Active(home, "goNotify"));
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void ChoosingAStageEntersItAndClaimingACompletedStageAddsItsRewardsOnce()
    {
        Boot();
        // Nine stars on stage 1 reach stage 2's six but not stage 3's requirement, so the rows
        // show claim, enter and locked.
        Win((1, 3), (2, 3), (3, 3));
        GameHost.Tap("HomeView", "OnChooseStageDialog");
        Assert.Contains("dialogs: ChooseStageDialog", GameHost.Screen());
        Assert.Equal(3, Object.FindObjectsOfType<StageDetail>().Length);
        Assert.True(Stage(1).btnClaim.activeSelf);
        Assert.True(Stage(2).btnEnter.activeSelf);
        Assert.True(Stage(3).goLocked.activeSelf);

        // The claim credits 500 gold and one silver key; after closing and reopening the dialog
        // the claim button is gone and gold is still 500, so the award pays once.
        Stage(1).OnClaimReward();
        GameHost.Wait(1f);
        Assert.Equal(500, Data.GetItemAmount(ItemType.gold));
        Assert.Equal(1, Data.GetItemAmount(ItemType.silverKey));
        Assert.False(Stage(1).btnClaim.activeSelf);
        Assert.True(Stage(1).goCompleted.activeSelf);
        GameHost.Tap("ChooseStageDialog", "OnClose");
        GameHost.Tap("HomeView", "OnChooseStageDialog");
        Assert.False(Stage(1).btnClaim.activeSelf);
        Assert.True(Stage(1).btnEnter.activeSelf);
        Assert.Equal(500, Data.GetItemAmount(ItemType.gold));

        // Entering stage 2 closes every dialog; carriage returns are stripped so the empty dialog
        // line matches on any line ending. The home screen and map switch to stage 2's first
        // mission, and the notice goes off since the stage has been entered.
        Stage(2).OnChangeStage();
        GameHost.Wait(0.1f);
        var screen = GameHost.Screen();
        Assert.Contains("dialogs: \n", screen.Replace("\r", ""));
        Assert.Contains("txtStage: Stage 2", screen);
        Assert.Contains("txtMissionProcess: (00/3)", screen);
        Assert.Equal(2, Missions.currentStageView);
        Assert.False(Map.listGroupMapNode[0].stageObject.activeSelf);
        Assert.True(Map.listGroupMapNode[1].stageObject.activeSelf);
        Assert.True(Map.listGroupMapNode[1].listMapNode[0].gameObject.activeSelf);
        Assert.False(Active(GameHost.Find<HomeView>(), "goNotify"));
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void ClaimingTheLaterStagesCreditsEveryRewardTheyShow()
    {
        Boot();
        // Nine missions at three stars give 27 stars. Stages 2 and 3 are claimed while stage 1 is
        // left unclaimed, so the totals are the two stages' rewards added together.
        Win((1, 3), (2, 3), (3, 3), (4, 3), (5, 3), (6, 3), (7, 3), (8, 3), (9, 3));
        GameHost.Tap("HomeView", "OnChooseStageDialog");
        Stage(2).OnClaimReward();
        Stage(3).OnClaimReward();
        GameHost.Wait(1f);
        Assert.Equal(1000, Data.GetItemAmount(ItemType.gold));
        Assert.Equal(70, Data.GetItemAmount(ItemType.cash));
        Assert.Equal(1, Data.GetItemAmount(ItemType.goldKey));
        Assert.Equal(1, Data.GetItemAmount(ItemType.platinumKey));
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void TheBottomBarSwitchesViewsAndTheTopBarsHomeButtonReturnsHome()
    {
        Boot();
        var top = SingletonMono<SystemUIController>.instance.topController.top;
        Assert.True(top.gameObject.activeSelf);
        Assert.False(top.goBackBtn.activeSelf);
        Assert.Contains("txtUsername: Player", GameHost.Screen());

        GameHost.Tap("Bottom", "OnShowGacha");
        Assert.Contains("view: GachaView", GameHost.Screen());
        Assert.True(top.goBackBtn.activeSelf);
        GameHost.Tap("Bottom", "OnShowUpgradeShip");
        Assert.Contains("view: ShipView", GameHost.Screen());
        GameHost.Tap("Bottom", "OnShowShop");
        Assert.Contains("view: ShopView", GameHost.Screen());
        // Opening the shop from the top bar while it already shows must leave the shop view in
        // place.
        GameHost.Tap("Top", "OnShowShop", "1");
        Assert.Contains("view: ShopView", GameHost.Screen());

        GameHost.Tap("Top", "OnBackHome");
        Assert.Contains("view: HomeView", GameHost.Screen());
        // Returning home hides the back button and leaves the touch blocker off.
        Assert.False(top.goBackBtn.activeSelf);
        Assert.False(SingletonMono<SystemUIController>.instance.goBlockTouch.activeSelf);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void SettingsToggleTheSoundChangeTheLanguageAndCopyThePlayerId()
    {
        Boot();
        var settings = Bottom.settingUIInstance;
        GameHost.Tap("Bottom", "OnShowSetting");
        // Waits a second of game time before reading whether the settings panel shows or hides.
        GameHost.Wait(1f);
        Assert.True(settings.isShowSetting);
        Assert.True(Active(settings, "bntHideSetting"));
        GameHost.Tap("Bottom", "HideSetting");
        GameHost.Wait(1f);
        Assert.False(settings.isShowSetting);

        // The toggles are set directly, with no tap, and the sound manager follows at once;
        // turning SFX back on unmutes it alone.
        settings.toggleBGM.isOn = false;
        settings.toggleSFX.isOn = false;
        var sound = SingletonMono<SoundManager>.instance;
        Assert.True(sound.isMuteBGM && sound.audioSourceBGM.mute);
        Assert.True(sound.isMuteSFX && sound.audioSourceSFX.mute);
        settings.toggleSFX.isOn = true;
        Assert.False(sound.isMuteSFX);

        Assert.Contains("txtPlayerUUID: Guest", GameHost.Screen());
        GameHost.Tap("SettingUI", "OnCopyUUID");
        // The copy button copies the player id label's English text, Guest.
        Assert.Equal("Guest", GUIUtility.systemCopyBuffer);

        // Language index 1 switches to Vietnamese, which retranslates the id label and the PvP
        // lock text even while that lock is hidden.
        GameHost.Tap("SettingUI", "OnChangeLanguage", "1");
        Assert.Equal("Vietnamese", LocalizationManager.CurrentLanguage);
        var screen = GameHost.Screen();
        Assert.Contains("txtPlayerUUID: Khách", screen);
        // The PvP lock's label, hidden with the lock while PvP is open.
        Assert.Equal("Mở khóa ở cấp 1", Object.FindObjectOfType<MapController>().transform.Find("golock/txtUnlockPVPMode").GetComponent<UnityEngine.UI.Text>().text);

        GameHost.Tap("SettingUI", "OnSendEmail");
        Assert.Contains("txtNotifyDetails: " + ScriptLocalization.Get("KEY_UI_115"), GameHost.Screen());

        // The next start keeps the mutes and the language.
        Assert.Equal(0, Debug.exceptionCount);
        // Booting again without disposing reuses this test's save folder, so the muted BGM and the
        // Vietnamese language come back. Choosing index 1 again then returns to English.
        Boot();
        Assert.True(SingletonMono<SoundManager>.instance.isMuteBGM);
        Assert.False(Bottom.settingUIInstance.toggleBGM.isOn);
        Assert.Equal("Vietnamese", LocalizationManager.CurrentLanguage);
        GameHost.Tap("SettingUI", "OnChangeLanguage", "1");
        Assert.Equal("English", LocalizationManager.CurrentLanguage);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void BackOnHomeOpensTheQuitDialog()
    {
        Boot();
        // Back on home opens the quit dialog, and a second back closes it.
        GameHost.Back();
        Assert.Contains("dialogs: NotifyQuitDialog", GameHost.Screen());
        GameHost.Back();
        Assert.DoesNotContain("NotifyQuitDialog", GameHost.Screen());
    }

    [Fact]
    public void StageStatesFollowTheStarsAndTheClaim()
    {
        Boot();
        GameHost.Tap("HomeView", "OnChooseStageDialog");
        Assert.True(Stage(1).goUnlocked.activeSelf && Stage(1).btnEnter.activeSelf && Stage(1).goUncompleted.activeSelf);
        Assert.True(Stage(2).goLocked.activeSelf && !Stage(2).goUnlocked.activeSelf);
        // Stage 2's row shows the six stars it needs while locked.
        Assert.Equal("6", Stage(2).txtNumberStarUnlock.text);
        GameHost.Tap("ChooseStageDialog", "OnClose");

        // Five stars keep stage 2 locked; the sixth unlocks it.
        Win((1, 3), (2, 2));
        GameHost.Tap("HomeView", "OnChooseStageDialog");
        Assert.True(Stage(2).goLocked.activeSelf);
        // Stage 1's row counts its own stars against nine, here 5/9.
        Assert.Equal("5/9", Stage(1).txtMissionProcess.text);
        GameHost.Tap("ChooseStageDialog", "OnClose");
        Win((3, 1));
        GameHost.Tap("HomeView", "OnChooseStageDialog");
        Assert.True(Stage(2).goUnlocked.activeSelf && Stage(2).btnEnter.activeSelf);
        // Eight of nine stars still enter; all nine offer the claim.
        Assert.True(Stage(1).btnEnter.activeSelf && !Stage(1).btnClaim.activeSelf);
        GameHost.Tap("ChooseStageDialog", "OnClose");
        // Raising missions 2 and 3 to three stars brings stage 1 to nine, which swaps enter for
        // claim and lights the home notice until the claim.
        Win((2, 3), (3, 3));
        GameHost.Tap("HomeView", "OnChooseStageDialog");
        Assert.True(Stage(1).btnClaim.activeSelf && !Stage(1).btnEnter.activeSelf && Stage(1).goUncompleted.activeSelf);
        Assert.True(Active(GameHost.Find<HomeView>(), "goNotify"));
        Stage(1).OnClaimReward();
        Assert.True(Stage(1).goCompleted.activeSelf && Stage(1).btnEnter.activeSelf);
        // Stage 3 needs 12 stars; nine from stage 1 keep it locked.
        Assert.Equal(12, ConfigManager.configStage.GetRecord(3).numberStarUnlock);
        Assert.True(Stage(3).goLocked.activeSelf);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void BottomBadgesShowWhatCanBeDone()
    {
        Boot();
        // Each reading taps home first, so the bottom bar reads the data as it now stands. The
        // flags come in order: deck, ship, quests, gacha, shop.
        Func<bool[]> badges = () =>
        {
            GameHost.Tap("Top", "OnBackHome");
            return new[] { Bottom.goNotifyDeckView.activeSelf, Bottom.goNotifyShipView.activeSelf, Bottom.goNotifyQuestView.activeSelf, Bottom.goNotifyGachaView.activeSelf, Bottom.goNotifyShopView.activeSelf };
        };
        var player = Data.PlayerData;
        // With the market reset an hour away and the quest and chest time lists emptied, no badge
        // has a reason to show.
        player.playerMarketData.dateTimeResetMarket = DateTime.Now.AddHours(1).ToString();
        player.playerQuestObjectData.playerMainQuestData.listMainQuestData.Clear();
        player.playerQuestObjectData.playerDailyQuestData.listDailyQuestData.Clear();
        player.playerDateTimeData.listChestTimeData.Clear();
        Assert.Equal(new[] { false, false, false, false, false }, badges());

        // Deck: a new card (an upgrade ready: DeckTests).
        var unit = Data.PlayerListUnitData.listUnitAvailable[0];
        unit.isNewCard = true;
        Assert.True(badges()[0]);
        unit.isNewCard = false;

        // Ship: a new weapon.
        player.playerWeaponData.listAvailableWeapon[0].isNew = true;
        Assert.True(badges()[1]);
        player.playerWeaponData.listAvailableWeapon[0].isNew = false;

        // Quests: a finished main quest among the first shown, or a finished daily quest.
        player.playerQuestObjectData.playerDailyQuestData.listDailyQuestData.Add(new QuestData { questState = QuestState.Done });
        Assert.True(badges()[2]);
        player.playerQuestObjectData.playerDailyQuestData.listDailyQuestData.Clear();

        // Gacha: a key, or a free chest whose time has come (ads chests aside).
        Data.ChangeItemAmount(ItemType.goldKey, 1);
        Assert.True(badges()[3]);
        Data.ChangeItemAmount(ItemType.goldKey, -1);
        // A free time a minute past lights the gacha badge; marking the same chest as an ads chest
        // puts it out again.
        player.playerDateTimeData.listChestTimeData.Add(new ChestTimeData { idChest = 1, timeCanOpenFree = DateTime.Now.AddMinutes(-1).ToString() });
        Assert.True(badges()[3]);
        player.playerDateTimeData.listChestTimeData[0].isWatchAdsGacha = true;
        Assert.False(badges()[3]);

        // Shop: the market is due for renewal.
        player.playerMarketData.dateTimeResetMarket = DateTime.Now.AddMinutes(-1).ToString();
        Assert.True(badges()[4]);
        Assert.Equal(0, Debug.exceptionCount);
    }
}
