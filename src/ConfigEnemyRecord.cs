/*
 * One row of the enemy table, holding an enemy's type, costs, ranges, timings and sound clip
 * names. Its attack targets are stored as a text list and turned into zone types on request.
 */
using System.Collections.Generic;

/// <summary>
/// A campaign enemy; the *_2 values are its second (close) attack, and it walks for
/// minTimeMove..maxTimeMove seconds between waits of minTimeWait..maxTimeWait.
/// </summary>
public class ConfigEnemyRecord : ConfigRecord
{
    public string prefab_name;
    public UnitType enemy_type;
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
    public float attack_range_2;
    public float attack_speed;
    public float attack_speed_2;
    public float range_detect;
    public float radius_effect;
    public int number_target;
    public int defend_lost;
    public float minAttackRangeY;
    public float maxAttackRangeY;
    public float minDetectRangeY;
    public float maxDetectRangeY;
    public float minTimeMove;
    public float maxTimeMove;
    public float minTimeWait;
    public float maxTimeWait;
    public string nameAttackClipSFX;
    public string nameDieClipSFX;

    /// <summary>
    /// Parses on each call rather than caching, so the result follows attack_zone_type_list if that
    /// field is changed.
    /// </summary>
    public List<ZoneType> GetListTargetType()
    {
        return ParseZoneList(attack_zone_type_list);
    }
}
