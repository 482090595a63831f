/// <summary>
/// A PvP bot difficulty and its weight in the draw.
/// </summary>
public class ConfigBotDifficultRateRecord : ConfigRecord
{
    public int difficult;
    public int rate;
}
