/*
 * Checks the daily login track: the dialog shown on a day's first start, what its OK credits, how
 * the login day advances, and the map button that reopens the dialog. Helpers rewrite the saved
 * login day and last-login date and then Boot again, so each start reads a chosen day. The
 * tutorial is saved as done first so that login data is written. OpenDialogs reads the screen
 * text's second line, which lists the open dialogs.
 */
using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class DailyLoginTests : GameTest
{
    private static DataManager Data => SingletonMono<DataManager>.instance;
    private static PlayerDailyLoginData Login => Data.PlayerData.playerDailyLoginData;
    private static DialogManager Dialogs => SingletonMono<DialogManager>.instance;

    // A player past the tutorial (so the save is written) on the first start of a day.
    private void StartReturningPlayer()
    {
        Boot();
        Data.SaveTutorialData();
        Boot();
    }

    // The save as if the last start was `daysAgo` days ago on login day `day`.
    private void StartAfterDays(int day, int daysAgo)
    {
        Login.numberDayLogin = day;
        // The date is stored as DateTime.ToString of a midnight, the same form CheckDailyLogin
        // writes for today; e.g. day 2 one day ago makes this start day 3.
        Login.lastDayLogin = DateTime.Now.Date.AddDays(-daysAgo).ToString();
        Data.SaveDailyLogin();
        Boot();
    }

    /// <summary>
    /// "dialogs: " with nothing after it means no dialog is open.
    /// </summary>
    private static string OpenDialogs() => GameHost.Screen().Split('\n')[1];

    [Fact]
    public void FirstStartOfTheDayShowsTheDaysRewardAndOkCreditsItOnce()
    {
        StartReturningPlayer();
        var screen = GameHost.Screen();
        Assert.Contains("dialogs: DailyLoginDialog", screen);
        Assert.Contains("txtNumberDailyLogin: Day 1", screen);
        // txtDay1 and txtDay2 name the milestone days, 3 and 7.
        Assert.Contains("txtDay1: Day 3", screen);
        Assert.Contains("txtDay2: Day 7", screen);
        Assert.Contains("txtAmountReward: 100", screen);
        Assert.Equal(1, Login.numberDayLogin);

        GameHost.Tap("DailyLoginDialog", "OnClickOK");
        // OK starts flying item effects, which are gone two seconds later; by then 100 gold is
        // credited.
        Assert.NotEmpty(Object.FindObjectsOfType<PrefabPlusItem>());
        GameHost.Wait(2f);
        Assert.Empty(Object.FindObjectsOfType<PrefabPlusItem>());
        Assert.Equal(100, Data.GetItemAmount(ItemType.gold));
        Assert.Equal("dialogs: ", OpenDialogs());
        Assert.Contains("txtCurrentGold: 100", GameHost.Screen());

        // The same day again: no dialog by itself, and the map's dialog shows it done.
        Assert.Equal(0, Debug.exceptionCount);
        // A second start on the same day opens no dialog; reopened from the map, the dialog says
        // to come back tomorrow and its OK credits nothing, so gold stays at 100.
        Boot();
        Assert.Equal("dialogs: ", OpenDialogs());
        Assert.Equal(100, Data.GetItemAmount(ItemType.gold));
        GameHost.Tap("MapController", "OnOpenDailyLogin");
        Assert.Contains("txtNumberDailyLogin: Come back tomorrow", GameHost.Screen());
        GameHost.Tap("DailyLoginDialog", "OnClickOK");
        GameHost.Wait(1f);
        Assert.Equal("dialogs: ", OpenDialogs());
        Assert.Equal(100, Data.GetItemAmount(ItemType.gold));
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void OkCreditsGoldCashItemsAndExpWithTheLevelUp()
    {
        StartReturningPlayer();
        GameHost.Tap("DailyLoginDialog", "OnClickOK");
        GameHost.Wait(1f);

        // Day 3, a milestone: 200 gold, 10 cash and a silver key; its tick shows.
        StartAfterDays(2, 1);
        // Day 2 saved one day ago advances to day 3.
        Assert.Contains("txtNumberDailyLogin: Day 3", GameHost.Screen());
        // goTick1 marks the day-3 milestone as reached, while goTick2, for day 7, is still off.
        Assert.True(GameHost.Find<DailyLoginDialog>().transform.Find("goTick1").gameObject.activeSelf);
        Assert.False(GameHost.Find<DailyLoginDialog>().transform.Find("goTick2").gameObject.activeSelf);
        GameHost.Tap("DailyLoginDialog", "OnClickOK");
        GameHost.Wait(2f);
        // 100 from day 1 plus 200 gives 300.
        Assert.Equal(300, Data.GetItemAmount(ItemType.gold));
        Assert.Equal(10, Data.GetItemAmount(ItemType.cash));
        Assert.Equal(1, Data.GetItemAmount(ItemType.silverKey));

        // Day 5: 100 exp, a whole level 1.
        StartAfterDays(4, 1);
        Assert.Contains("txtNumberDailyLogin: Day 5", GameHost.Screen());
        // Back closes the dialog and still credits the day: 100 exp takes the player from level 1
        // to level 2.
        GameHost.Back();
        GameHost.Wait(2f);
        Assert.Equal(2, Data.PlayerData.playerInfoData.playerCurrentLevel);
        Assert.Contains("txtCurrentLevel: 2", GameHost.Screen());
        Assert.Equal("dialogs: ", OpenDialogs());
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void TheMapsDailyLoginButtonOpensTheDialogForTheCurrentDay()
    {
        StartReturningPlayer();
        StartAfterDays(2, 1);
        GameHost.Tap("DailyLoginDialog", "OnClickOK");
        GameHost.Wait(2f);

        GameHost.Tap("MapController", "OnOpenDailyLogin");
        var screen = GameHost.Screen();
        Assert.Contains("dialogs: DailyLoginDialog", screen);
        Assert.Contains("txtNumberDailyLogin: Come back tomorrow", screen);
        Assert.True(GameHost.Find<DailyLoginDialog>().transform.Find("goTick1").gameObject.activeSelf);
        GameHost.Back();
        Assert.Equal("dialogs: ", OpenDialogs());
        // Day 1's dialog was never confirmed, so only day 3's 200 gold counts, and Back on the
        // finished dialog adds nothing.
        Assert.Equal(200, Data.GetItemAmount(ItemType.gold));
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void TheDialogOpenedAgainBeforeOkGrantsTheDaysRewardOnce()
    {
        StartReturningPlayer();
        GameHost.Tap("MapController", "OnOpenDailyLogin");
        // The dialog is opened from the map while day 1's is already up, yet one OK still yields
        // 100 gold, not 200.
        GameHost.Tap("DailyLoginDialog", "OnClickOK");
        GameHost.Wait(2f);
        Assert.Equal(100, Data.GetItemAmount(ItemType.gold));
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void TheLoginDayAdvancesOncePerNewDay()
    {
        StartReturningPlayer();
        // With the boot's dialog hidden, NumberDialogShow counts only what each CheckDailyLogin
        // opens.
        Dialogs.HideAllDialog();
        var boot = SingletonMono<BootLoaderManager>.instance;

        // The same day: nothing moves and today's reward counts as given.
        boot.CheckDailyLogin();
        Assert.Equal(1, Login.numberDayLogin);
        Assert.True(boot.isReceiveReward);
        Assert.Equal(0, Dialogs.NumberDialogShow);

        // The next day: one day on, saved, and the dialog opens.
        Login.lastDayLogin = DateTime.Now.Date.AddDays(-1).ToString();
        boot.CheckDailyLogin();
        Assert.Equal(2, Login.numberDayLogin);
        Assert.False(boot.isReceiveReward);
        Assert.Equal(DateTime.Now.Date.ToString(), Login.lastDayLogin);
        // The new day is saved at once into the PlayerData JSON in PlayerPrefs.
        Assert.Contains("\"numberDayLogin\":2", PlayerPrefs.GetString("PlayerData"));
        Assert.Contains("txtNumberDailyLogin: Day 2", GameHost.Screen());
        Dialogs.HideAllDialog();

        // Days skipped: still one day on.
        Login.lastDayLogin = DateTime.Now.Date.AddDays(-3).ToString();
        // Three days away still moves just one day, from 2 to 3.
        boot.CheckDailyLogin();
        Assert.Equal(3, Login.numberDayLogin);
        Dialogs.HideAllDialog();

        // Past the last day the track is done: no dialog, and the map's dialog says so.
        Login.numberDayLogin = ConfigManager.configDailyLogin.records.Count;
        // Starting from the last record's day (7 here), a new day finishes the track instead of
        // advancing.
        Login.lastDayLogin = DateTime.Now.Date.AddDays(-1).ToString();
        boot.CheckDailyLogin();
        Assert.True(Login.isDoneDailyLogin);
        Assert.Equal(7, Login.numberDayLogin);
        Assert.Equal(0, Dialogs.NumberDialogShow);
        GameHost.Tap("MapController", "OnOpenDailyLogin");
        Assert.Contains("txtCompleteDailyLogin: All days collected", GameHost.Screen());
        Assert.Equal(0, Debug.exceptionCount);
    }
}
