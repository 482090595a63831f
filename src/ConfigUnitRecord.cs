using System.Collections.Generic;

/// <summary>
/// A unit card: what it is, what it costs, and the stats that do not change with its level.
/// </summary>
public class ConfigUnitRecord : ConfigRecord
{
    public string unit_name;
    public string description;
    public string prefab_name;
    public string card_image_name;
    public TypeUnitRare unit_rare;
    public UnitType unit_type;
    public ClassType class_type;
    public ZoneType zone_type;
    public AttackType attack_type;
    public AttackTargetType attack_target_type;
    public string attack_zone_type_list;
    public int attack_cost;
    public int defend_cost;
    public float deploy_time;
    public float move_speed;
    public float attack_range;
    public float attack_speed;
    public float range_detect;
    public float radius_effect;
    public int number_target;
    public int defend_lost;
    public float minAttackRangeY;
    public float maxAttackRangeY;
    public float minDetectRangeY;
    public float maxDetectRangeY;
    public string nameAttackClipSFX;
    public string nameDieClipSFX;
    public int levelToUnlock;

    /// <summary>
    /// The zones this unit may hit, from attack_zone_type_list.
    /// </summary>
    public List<ZoneType> GetListTargetType()
    {
        return ParseZoneList(attack_zone_type_list);
    }
}
