using System;
using UnityEngine.Events;

/// <summary>
/// A step's action, wired in the scene to one of TutorialManager's Step methods.
/// </summary>
[Serializable]
public class TutorialEvent : UnityEvent
{
}
