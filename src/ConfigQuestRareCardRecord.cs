/// <summary>
/// What a collect-card or upgrade-card quest counts: cards of rarity unit_rare; 0 means any.
/// </summary>
public class ConfigQuestRareCardRecord : ConfigRecord
{
    public TypeUnitRare unit_rare;
}
