/// <summary>
/// Opens the shop scrolled to a section, an ItemInShopIndex value.
/// </summary>
public class ShopViewParams : ViewParam
{
    public int index;
}
