/*
 * Holds the per-shot values a weapon hands to a bullet when setting it up.
 */
using UnityEngine;

public class DataBullet
{
    public int damage;
    public float speed;
    public Vector3 posSpawn;
    public Vector3 postTarget;
    public MakeDamageType makeDamageType;
    public float radiusEffect;
    public bool isLeft;
    public string impactName;
}
