/// <summary>
/// The home view whose stage labels the stage chooser refreshes after a change.
/// </summary>
public class ChooseStageDialogParam : DialogParam
{
    public HomeView homeView;
}
