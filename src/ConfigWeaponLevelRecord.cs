/// <summary>
/// A weapon at one level: its damage, and what upgrading from this level takes (num_item_upgrade
/// of the item with id item_upgrade, at user level user_level_upgrade or more).
/// </summary>
public class ConfigWeaponLevelRecord : ConfigRecord
{
    public int weapon_level;
    public int level;
    public int damage;
    public int item_upgrade;
    public int num_item_upgrade;
    public int user_level_upgrade;
}
