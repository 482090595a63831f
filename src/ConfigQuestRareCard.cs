/// <summary>
/// Rare-card quest detail rows; GetRecord returns the row of an id, or null.
/// </summary>
public class ConfigQuestRareCard : ConfigTable<ConfigQuestRareCardRecord>
{
}
