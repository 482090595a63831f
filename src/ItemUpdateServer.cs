using System;

/// <summary>
/// The body of URLConfig.POST_ITEM: the item type (as its number) and the player's new amount of it.
/// </summary>
[Serializable]
public class ItemUpdateServer
{
    public int itemType;
    public int amount;
}
