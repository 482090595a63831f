using UnityEngine;

/// <summary>
/// The battle music's mixer: the snapshot the music has moved to as the fight builds up.
/// </summary>
public class PartMixerManager : SingletonMono<PartMixerManager>
{
    public string currentSnapShot;

    public void SetSnapShot(string snapShotName)
    {
        currentSnapShot = snapShotName;
        Debug.Log("[mixer] " + snapShotName);
    }
}
