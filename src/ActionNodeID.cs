/// <summary>
/// The tutorial steps whose tap hint is placed beside the highlighted target (the value is the
/// step's index).
/// </summary>
public enum ActionNodeID
{
    ClickItemMap = 10,
    ClickStart = 11,
    ClickNextToMap = 13,
    BuyWeaponInShop = 20,
    BuyWeaponTapBuy = 21,
    ChoiceStage1 = 22
}
