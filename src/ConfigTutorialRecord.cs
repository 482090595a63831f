using System;

/// <summary>
/// A tutorial step: its name and description terms, the path of the scene object it points at, and
/// the index of its action in TutorialManager.listTutorialEvent.
/// </summary>
[Serializable]
public class ConfigTutorialRecord
{
    public int id;
    public string stepName;
    public string stepDescription;
    public string gameObjectReference;
    public int indexStepAction;
}
