/// <summary>
/// Numbered as the shop records: 1 cash, 2 gold, 3 keys.
/// </summary>
public enum ItemInShopIndex
{
    Cash = 1,
    Gold = 2,
    Key = 3
}
