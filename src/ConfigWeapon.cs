using System.Collections.Generic;

public class ConfigWeapon : ConfigTable<ConfigWeaponRecord>
{
    /// <summary>
    /// The weapons that unlock exactly at this user level.
    /// </summary>
    public List<ConfigWeaponRecord> GetListWeaponUnlock(int userLevel)
    {
        return records.FindAll(record => record.user_level_unlock == userLevel);
    }
}
