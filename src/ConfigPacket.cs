/// <summary>
/// Combo pack rows in file order; GetRecord finds one by id, else null.
/// </summary>
public class ConfigPacket : ConfigTable<ConfigPacketRecord>
{
}
