using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tutorial's steps in the order they run, loaded from DataTable/ConfigTutorial.
/// </summary>
public class ConfigTutorial : ScriptableObject
{
    public List<ConfigTutorialRecord> listStepConfig = new List<ConfigTutorialRecord>();
}
