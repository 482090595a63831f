using System;

/// <summary>
/// Nothing of a new player is saved until isEndTutorial is set.
/// </summary>
[Serializable]
public class PlayerTutorialData
{
    public bool isEndTutorial;
}
