public class ConfigWeaponLevel : ConfigTable<ConfigWeaponLevelRecord>
{
    /// <summary>
    /// Null past the weapon's last level.
    /// </summary>
    public ConfigWeaponLevelRecord GetConfig(int weaponLevel, int level)
    {
        return records.Find(record => record.weapon_level == weaponLevel && record.level == level);
    }
}
