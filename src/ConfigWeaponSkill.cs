/// <summary>
/// Skill weapon rows, each looked up by id with GetRecord, null when absent.
/// </summary>
public class ConfigWeaponSkill : ConfigTable<ConfigWeaponSkillRecord>
{
}
