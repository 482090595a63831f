/// <summary>
/// A commander weapon. rate_of_fire is seconds per shot; weapon_level picks its rows in the
/// weapon level table; the prefab Weapon/prefab_name decides how it shoots.
/// </summary>
public class ConfigWeaponRecord : ConfigRecord
{
    public string weapon_name;
    public string description;
    public string prefab_name;
    public string nameHeadGun;
    public string nameImageGun;
    public int indexAnim;
    public bool isShootLoop;
    public float range;
    public float rate_of_fire;
    public float radius_effect;
    public int clip_size;
    public float reload_time;
    public float bullet_speed;
    public MakeDamageType make_damage_type;
    public int skill_id;
    public int weapon_level;
    public int user_level_unlock;
}
