/// <summary>
/// The unit that the info dialog shows, and the deck view to refresh after an upgrade.
/// </summary>
public class InfoUnitDialogParam : DialogParam
{
    public UnitData unitData;
    public DeckView deckView;
}
