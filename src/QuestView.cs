/// <summary>
/// The quest screen: the main-quest tab with the level block, and the daily-quest tab with its
/// bonus. It cannot be left while a claim is being handed out.
/// </summary>
public class QuestView : BaseView
{
    public QuestViewMainQuestTab mainQuestTab;

    public QuestViewDailyQuestTab dailyQuestTab;

    public override void Setup(ViewParam param)
    {
        SingletonMono<SystemUIController>.instance.ToggleBlockUITouch(false);
        isCanQuitView = true;
        mainQuestTab.Setup();
        dailyQuestTab.Setup();
    }

    public override void OnBackAndroid()
    {
        base.OnBackAndroid();
        if (isCanQuitView)
        {
            SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.HomeView);
        }
    }
}
