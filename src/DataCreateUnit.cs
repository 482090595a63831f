/*
 * Holds the settings a unit is created with. The steel doll unit reads its attack speed, vertical
 * detect and attack ranges, enemy flag, detect range, attack type and unit type from here.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class DataCreateUnit
{
    public int id;
    public string prefabName;
    public int totalHP;
    public int damage;
    public float speedMove;
    public UnitType unitType;
    public ClassType classType;
    public AttackType attackType;
    public AttackTargetType attackTargetType;
    public float attackRange;
    public float radiusEffect;
    public int numberTarget;
    public float attackSpeed;
    public ZoneType zoneType;
    public List<ZoneType> listAttackZoneType;
    public bool isPlayer;
    public LogicPlayer logicComrade;
    public LogicPlayer logicEnemy;
    public List<UnitControl> listComradeUnit, listTargetUnit;
    public Vector3 posBase, posTargetBase;
    public float checkPosXLeftRight;
    /// <summary>
    /// These are vertical tolerances. rangeDetectY limits which enemies get detected and
    /// rangeAttackY limits which can be attacked; Setup copies both into the steel doll unit.
    /// </summary>
    public float rangeDetectY, rangeAttackY;
    public int defendLost;
    public float rangeDetect;
    public string nameAttackClipSFX, nameDieClipSFX;
    public bool isEnemy;
    public int level;
    public bool isMonster;
    public bool isForceIdle;
}
