/// <summary>
/// A tutorial step ready to run: its texts localized and its action.
/// </summary>
public class TutorialStepData
{
    public int id;
    public string stepName;
    public string stepDescription;
    public string gameObjectReference;
    public TutorialEvent stepAction;
}
