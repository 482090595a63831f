using System;

/// <summary>
/// One owned weapon: its id, its upgrade level, and whether the player has not looked at it yet.
/// </summary>
[Serializable]
public class WeaponLevelData
{
    public int id;
    public int level;
    public bool isNew;
}
