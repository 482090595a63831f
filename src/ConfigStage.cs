/// <summary>
/// Map stage rows in file order; GetRecord gives the stage of an id.
/// </summary>
public class ConfigStage : ConfigTable<ConfigStageRecord>
{
}
