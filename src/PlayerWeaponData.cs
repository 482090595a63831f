using System;
using System.Collections.Generic;

/// <summary>
/// The weapons the player owns and the one equipped. After a load the equipped weapon is a copy,
/// so level changes are written to both.
/// </summary>
[Serializable]
public class PlayerWeaponData
{
    public List<WeaponLevelData> listAvailableWeapon = new List<WeaponLevelData>();
    public WeaponLevelData currentWeapon;
}
