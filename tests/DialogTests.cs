/*
 * Drives the dialog manager in a booted game and checks the quit and notify dialogs through the
 * number of dialogs shown, the rendered screen text and Application.isQuitting. Each test calls
 * Boot first, so the DialogManager singleton exists before ShowDialog is called.
 */
using UnityEngine;
using Xunit;

public class DialogTests : GameTest
{
    /// <summary>
    /// Resolved through the singleton on each access rather than cached, so it always reads
    /// whatever instance is current after Boot.
    /// </summary>
    private static DialogManager Dialogs => SingletonMono<DialogManager>.instance;

    [Fact]
    public void QuitDialogHidesOnCloseAndBackAndQuitsOnYes()
    {
        Boot();
        Dialogs.ShowDialog(DialogIndex.NotifyQuitDialog);
        GameHost.Tap("NotifyQuitDialog", "OnClose");
        Assert.Equal(0, Dialogs.NumberDialogShow);

        Dialogs.ShowDialog(DialogIndex.NotifyQuitDialog);
        // The back key is expected to close the dialog the same way OnClose does, and not to quit;
        // only OnYes below sets isQuitting.
        GameHost.Back();
        Assert.Equal(0, Dialogs.NumberDialogShow);
        Assert.False(Application.isQuitting);

        Dialogs.ShowDialog(DialogIndex.NotifyQuitDialog);
        GameHost.Tap("NotifyQuitDialog", "OnYes");
        Assert.Equal(0, Dialogs.NumberDialogShow);
        Assert.True(Application.isQuitting);
    }

    [Fact]
    public void NotifyDialogShowsLocalizedTextsAndRunsTheCallbackOnYes()
    {
        Boot();
        bool called = false;
        Dialogs.ShowDialog(DialogIndex.NotifyDialog, new NotifyDialogParam
        {
            notifyBanner = "KEY_UI_99",
            notifyDetail = "KEY_UI_111",
            callbackYes = () => called = true
        });
        var screen = GameHost.Screen();
        Assert.Contains("dialogs: NotifyDialog", screen);
        Assert.Contains("txtNotiFyBanner: " + I2.Loc.ScriptLocalization.Get("KEY_UI_99"), screen);
        // Keeps the banner check above meaningful: it proves the string compared there is a
        // translation that differs from the raw key.
        Assert.NotEqual("KEY_UI_99", I2.Loc.ScriptLocalization.Get("KEY_UI_99"));
        Assert.Contains("txtBtn: " + I2.Loc.ScriptLocalization.Get("KEY_UI_66"), screen);
        Assert.False(called);

        GameHost.Tap("NotifyDialog", "OnYes");
        Assert.True(called);
        Assert.Equal(0, Dialogs.NumberDialogShow);
    }
}
