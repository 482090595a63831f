/// <summary>
/// The commander's skill weapon, fired for timeShoot seconds. Its id is also a weapon id, since the
/// weapon object reads its damage kind from the weapon table by that id.
/// </summary>
public class ConfigWeaponSkillRecord : ConfigRecord
{
    public string prefab_name;
    public string nameHeadGun;
    public string nameImageGun;
    public int indexAnim;
    public bool isShootLoop;
    public int damage;
    public float rate_of_fire;
    public float radius_effect;
    public int clip_size;
    public float bullet_speed;
    public float timeShoot;
}
