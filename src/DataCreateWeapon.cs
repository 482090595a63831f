/*
 * Serializable weapon stats, where id selects the config record and clipSize sets rounds per clip.
 */
using UnityEngine;

[System.Serializable]
public class DataCreateWeapon
{
    public int id;
    public int damage;
    public float rangeAttack;
    public float rateOfFire;
    public float radiusEffect;
    public int clipSize;
    public float reloadTime;
    public float bulletSpeed;
    public bool isLeft;
}
