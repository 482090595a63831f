using UnityEngine;

/// <summary>
/// A reward as shown: its icon and amount, and what it is (an item type, or the id of a card or
/// chest).
/// </summary>
public class RewardData
{
    public Sprite spriteReward;
    public int amountReward;
    public ObjectType objectType;
    public int objectID;
    public ItemType itemType;
}
