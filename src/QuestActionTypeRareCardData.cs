/// <summary>
/// Cards collected (amountCard of them) or a card upgraded, with the card's rarity.
/// </summary>
public class QuestActionTypeRareCardData : QuestActionData
{
    public TypeUnitRare typeUnitRare;
    public int amountCard;
}
