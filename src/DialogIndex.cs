/// <summary>
/// The dialogs; each is built from the prefab Dialog/&lt;name&gt;.
/// </summary>
public enum DialogIndex
{
    NotifyDialog,
    NotifyConfirmDialog,
    NotifyQuitDialog,
    ChooseStageDialog,
    PlayMissionDialog,
    ClearStageNotifyDialog,
    DailyLoginDialog,
    EnterNameDialog,
    InfoUnitDialog,
    OpenChestDialog,
    BigRewardDialog,
    WinDialog,
    LoseDialog,
    WinEventDialog,
    WinOnlineDialog,
    LoseOnlineDialog,
    DrawOnlineDialog,
    ResultEventOnlineDialog,
    SearchingForOpponentDialog,
    RankBoardDialog
}
