/// <summary>
/// The screens; each is built from the prefab View/&lt;name&gt;.
/// </summary>
public enum ViewIndex
{
    EmptyView,
    LoadingView,
    LoadGameView,
    LoadOnlineView,
    HomeView,
    DeckView,
    ShipView,
    ShopView,
    GachaView,
    QuestView,
    PVPInfoView,
    EventView
}
