/// <summary>
/// A unit at one level: its stats, and what upgrading from this level takes (cards, and an amount
/// of the item whose ItemType value is item_upgrade).
/// </summary>
public class ConfigUnitLevelRecord : ConfigRecord
{
    public int unit_id;
    public int level;
    public int health;
    public int damage;
    public int num_card_upgrade;
    public int item_upgrade;
    public int num_item_upgrade;
}
