/*
 * Runs the bot's side of a battle: attack points regenerate over time at the current rate of a
 * recovery schedule, while defend points come only from enemyLogic's unit-death event. The
 * DeployUnit overloads spend these points, build each unit's creation data from its config and
 * level records, and hand the unit to controlLogic, which holds the bot's spawn point and unit
 * list. SetControlLogic and SetEnemyLogic must both run before any deploy or height query, since
 * those read both sides. When controlLogic's base is emptied, the mission ends, blockers explode
 * in turn and the ship retreats before the end dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The bot's side of a battle: its attack points regenerate as the player's do, it gains defend
/// points when the player's units die, and it deploys enemies for the bot. Its base reaching zero
/// ends the mission as a player win.
/// </summary>
public class EnemyTroopControl : SingletonMono<EnemyTroopControl>
{
    /// <summary>
    /// Passed to every deployed unit through OnDeployUnit.
    /// </summary>
    [SerializeField]
    private Color colorCircleEnemy;

    public event Action<int> changeAttackPointEvent, changeDefensePointEvent;
    public event Action missionTimeOutEvent;

    /// <summary>
    /// Raised through changeAttackPointEvent and changeDefensePointEvent, which carry the new
    /// value.
    /// </summary>
    public int currentAttackPoint;
    public int currentDefendPoint;
    public int maxCostAttack, maxCostDefend;

    /// <summary>
    /// currentAttackPointProcess is the fractional attack-point tally, processIncrementEachTime is
    /// added to it every 0.1 s tick, and timeStart counts seconds of battle.
    /// </summary>
    private float currentAttackPointProcess, time, processIncrementEachTime, timeStart;
    private int countTimeElixir;
    /// <summary>
    /// Entries are taken in list order, at most one a frame, each when timeStart reaches its
    /// timeStart; until the first is reached the increment is 0, so no points come.
    /// </summary>
    private List<TimeElixir> listTimeElixir = new List<TimeElixir>();

    /// <summary>
    /// controlLogic is the bot's own side (its units, spawn point and base); enemyLogic is the
    /// opposing side whose units' deaths pay the bot.
    /// </summary>
    private LogicPlayer controlLogic, enemyLogic;

    /// <summary>
    /// These read controlLogic, so they need SetControlLogic first.
    /// </summary>
    public float GetMinY => controlLogic.minYSpawn;
    public float GetMaxY => controlLogic.maxYSpawn;
    public List<UnitControl> GetListUnit => controlLogic.listUnit;

    private void Start()
    {
        listTimeElixir = ConfigManager.configDefault.GetListRecoverElixir();
        currentAttackPoint = ConfigManager.configDefault.costAttackDefault;
        currentDefendPoint = ConfigManager.configDefault.costDefendDefault;
        // The tally starts equal to the point so regeneration begins from a whole point.
        currentAttackPointProcess = currentAttackPoint;
    }

    private void Update()
    {
        // Nothing regenerates once the battle has ended.
        if (MissionManager.instance.isBattleEnd)
            return;

        timeStart += Time.deltaTime;
        if (countTimeElixir < listTimeElixir.Count && timeStart >= listTimeElixir[countTimeElixir].timeStart)
        {
            // The increment works out to one point every recoverElixir seconds: with recoverElixir
            // = 2 it is 1 / 2 × 0.1 = 0.05 a tick, and ten ticks a second give 0.5 points a
            // second, before cooldownMultiple scales it.
            processIncrementEachTime = 1f / listTimeElixir[countTimeElixir].recoverElixir * 0.1f;
            countTimeElixir++;
        }

        time += Time.deltaTime;
        if (time < 0.1f)
            return;
        // Setting time to 0, not subtracting 0.1, drops the excess, so a slow frame still yields a
        // single tick.
        time = 0;

        // Each time a point comes due the bot is told, even at the cap (the point is then lost), so it
        // can retry a unit whose cooldown has ended since.
        currentAttackPointProcess += processIncrementEachTime * MissionManager.instance.cooldownMultiple;
        // With point 3 and tally 3.95, a 0.05 step reaches 4.0, so the point becomes 4 and the
        // tally is reset to 4.
        if (currentAttackPointProcess >= currentAttackPoint + 1)
        {
            if (currentAttackPoint < maxCostAttack)
                currentAttackPoint++;
            // At the cap the tally is reset to the point, so it cannot run ahead.
            currentAttackPointProcess = currentAttackPoint;
            if (changeAttackPointEvent != null)
                changeAttackPointEvent(currentAttackPoint);
        }
    }

    public void SetControlLogic(LogicPlayer logic)
    {
        controlLogic = logic;
        // Emptying the bot's base is what ends the mission in the player's favour.
        controlLogic.baseHpEmptyEvent += BaseLoseAllHp;
    }

    public void SetEnemyLogic(LogicPlayer logic)
    {
        enemyLogic = logic;
        enemyLogic.enemyDieEvent += UnitEnemyDie;
    }

    private void UnitEnemyDie(int defendLost)
    {
        // With defendLost 3, defend point 8 and maxCostDefend 10, the result is clamped to 10.
        currentDefendPoint = Mathf.Clamp(currentDefendPoint + defendLost, 0, maxCostDefend);
        if (changeDefensePointEvent != null)
            changeDefensePointEvent(currentDefendPoint);
    }

    public void MissionTimeOut()
    {
        if (missionTimeOutEvent != null)
            missionTimeOutEvent();
    }

    private void BaseLoseAllHp()
    {
        // Unsubscribing first keeps the ending from running twice.
        controlLogic.baseHpEmptyEvent -= BaseLoseAllHp;
        MissionManager.instance.EndMission(BattleResult.WinLose, true);

        // StopCoroutine by name only stops coroutines started by name, which is why both calls use
        // the string form; a second sequence cannot overlap the first.
        StopCoroutine("PlayFXBlocker");
        StartCoroutine("PlayFXBlocker");
        Camera.main.DOShakePosition(6, new Vector3(0.06f, 0.02f), 6, 90, true);
    }

    private IEnumerator PlayFXBlocker()
    {
        foreach (FXExplosive fx in SingletonMono<MapInGameConfig>.instance.listFXBlocker)
        {
            // Each blocker explodes 0.4 s after the one before it, with its sound, and the end
            // dialog waits for the ship's retreat.
            yield return new WaitForSeconds(0.4f);
            fx.Explosive();
            SoundManager.instance.ExplosiveSFX();
        }

        yield return new WaitForSeconds(0.5f);
        controlLogic.MoveBackShip(() => {
            MissionManager.instance.OnShowEndDialog(true);
        });
    }

    /// <summary>
    /// Pays the enemy's cost (unless isUsePoint is false) and sends maxNumberSpawn of it from
    /// posSpawn, or from the spawn point at a random height when posSpawn is zero.
    /// </summary>
    public void DeployUnit(ConfigEnemyRecord configEnemy, Vector3 posSpawn, int level, int maxNumberSpawn, bool isUsePoint = true)
    {
        // With isUsePoint false the unit is deployed without cost.
        if (isUsePoint)
        {
            if (configEnemy.enemy_type == UnitType.Attack)
            {
                currentAttackPoint -= configEnemy.attack_cost;
                // The cost comes off the tally too: with point 5, tally 5.3 and cost 3, both drop
                // to 2 and 2.3; left at 5.3, the next tick would pass 3 and hand a point back.
                currentAttackPointProcess -= configEnemy.attack_cost;
            }
            else
            {
                // Defend costs come only from the defend points, which do not regenerate over
                // time.
                currentDefendPoint -= configEnemy.defend_cost;
            }
        }
        // Each copy is spawned on its own, with its own random height and network view id.
        for (int i = 0; i < maxNumberSpawn; i++)
            Spawn(configEnemy, posSpawn, level, false);
    }

    /// <summary>
    /// The first wave costs nothing and waits by the base until the player has units.
    /// </summary>
    public void DeployUnitFirstWave(ConfigEnemyRecord configEnemy, int level, int maxNumberSpawn)
    {
        // isForceIdle true makes these units wait, at no cost.
        for (int i = 0; i < maxNumberSpawn; i++)
            Spawn(configEnemy, Vector3.zero, level, true);
    }

    /// <summary>
    /// A PvP bot's unit card: paid as the enemy's are, sent from posSpawn, or from the spawn point at
    /// a random height when posSpawn is zero.
    /// </summary>
    public void DeployUnit(ConfigUnitRecord configUnit, Vector3 posSpawn, int level, bool isUsePoint = true)
    {
        if (isUsePoint)
        {
            if (configUnit.unit_type == UnitType.Attack)
            {
                currentAttackPoint -= configUnit.attack_cost;
                currentAttackPointProcess -= configUnit.attack_cost;
            }
            else
            {
                currentDefendPoint -= configUnit.defend_cost;
            }
        }
        // Vector3.zero means the bot's spawn point, so a spawn at the exact origin cannot be asked
        // for.
        var pos = posSpawn == Vector3.zero ? controlLogic.transPosSpawnUnit.position : posSpawn;
        // Only attack units get a random height between GetMinY and GetMaxY, even when posSpawn is
        // given.
        if (configUnit.unit_type == UnitType.Attack)
            pos = new Vector3(pos.x, UnityEngine.Random.Range(GetMinY, GetMaxY), pos.z);

        // Health and damage come from the level table; everything else comes from the unit record.
        var configLevel = ConfigManager.configUnitLevel.GetConfigUnitLevel(configUnit.id, level);
        // posBase is enemyLogic's base, so with checkPosXLeftRight -1 the unit heads for half a
        // unit below that base's x; the height ranges are drawn once per unit.
        var data = new DataCreateUnit
        {
            id = configUnit.id,
            totalHP = configLevel.health,
            damage = configLevel.damage,
            attackRange = configUnit.attack_range,
            attackSpeed = configUnit.attack_speed,
            speedMove = configUnit.move_speed,
            zoneType = configUnit.zone_type,
            listAttackZoneType = configUnit.GetListTargetType(),

            isPlayer = false,

            posBase = enemyLogic.transTargetBase.position,
            posTargetBase = controlLogic.transTargetBase.position,
            listComradeUnit = controlLogic.listUnit,
            listTargetUnit = enemyLogic.listUnit,
            checkPosXLeftRight = -1,
            logicComrade = controlLogic,
            logicEnemy = enemyLogic,

            rangeAttackY = UnityEngine.Random.Range(configUnit.minAttackRangeY, configUnit.maxAttackRangeY),
            rangeDetectY = UnityEngine.Random.Range(configUnit.minDetectRangeY, configUnit.maxDetectRangeY),

            unitType = configUnit.unit_type,
            classType = configUnit.class_type,
            attackType = configUnit.attack_type,
            attackTargetType = configUnit.attack_target_type,
            defendLost = configUnit.defend_lost,
            rangeDetect = configUnit.range_detect,
            prefabName = configUnit.prefab_name,
            radiusEffect = configUnit.radius_effect,
            numberTarget = configUnit.number_target,
            nameAttackClipSFX = configUnit.nameAttackClipSFX,
            nameDieClipSFX = configUnit.nameDieClipSFX,

            isEnemy = true,
            level = level,
            isMonster = false
        };
        // The prefab is loaded from the character folder, and every unit gets a newly allocated
        // network view id.
        controlLogic.OnDeployUnit(configUnit.unit_type, configUnit.zone_type, SingletonMono<GameManager>.instance.CharacterFolderName + "/" + configUnit.prefab_name, data, pos, PhotonNetwork.AllocateViewID(), true, colorCircleEnemy);
    }

    private void Spawn(ConfigEnemyRecord configEnemy, Vector3 posSpawn, int level, bool isForceIdle)
    {
        var pos = posSpawn == Vector3.zero ? controlLogic.transPosSpawnUnit.position : posSpawn;
        if (configEnemy.enemy_type == UnitType.Attack)
            pos = new Vector3(pos.x, UnityEngine.Random.Range(GetMinY, GetMaxY), pos.z);

        // Level stats for enemies come from the enemy level table, not the unit level table.
        var configLevel = ConfigManager.configEnemyLevel.GetConfigEnemyLevel(configEnemy.id, level);
        // Beyond what unit cards carry, enemies get a second attack range and speed, walk and wait
        // time ranges, and isForceIdle, and they are marked isMonster.
        var data = new DataCreateEnemy
        {
            id = configEnemy.id,
            totalHP = configLevel.health,
            damage = configLevel.damage,
            attackRange = configEnemy.attack_range,
            attackSpeed = configEnemy.attack_speed,
            attack_range_2 = configEnemy.attack_range_2,
            attack_speed_2 = configEnemy.attack_speed_2,
            speedMove = configEnemy.move_speed,
            zoneType = configEnemy.zone_type,
            listAttackZoneType = configEnemy.GetListTargetType(),

            isPlayer = false,

            posBase = enemyLogic.transTargetBase.position,
            posTargetBase = controlLogic.transTargetBase.position,
            listComradeUnit = controlLogic.listUnit,
            listTargetUnit = enemyLogic.listUnit,
            checkPosXLeftRight = -1,
            logicComrade = controlLogic,
            logicEnemy = enemyLogic,

            rangeAttackY = UnityEngine.Random.Range(configEnemy.minAttackRangeY, configEnemy.maxAttackRangeY),
            rangeDetectY = UnityEngine.Random.Range(configEnemy.minDetectRangeY, configEnemy.maxDetectRangeY),
            minTimeMove = configEnemy.minTimeMove,
            maxTimeMove = configEnemy.maxTimeMove,
            minTimeWait = configEnemy.minTimeWait,
            maxTimeWait = configEnemy.maxTimeWait,

            unitType = configEnemy.enemy_type,
            classType = configEnemy.class_type,
            attackType = configEnemy.attack_type,
            attackTargetType = configEnemy.attack_target_type,
            defendLost = configEnemy.defend_lost,
            rangeDetect = configEnemy.range_detect,
            prefabName = configEnemy.prefab_name,
            radiusEffect = configEnemy.radius_effect,
            numberTarget = configEnemy.number_target,
            nameAttackClipSFX = configEnemy.nameAttackClipSFX,
            nameDieClipSFX = configEnemy.nameDieClipSFX,

            isEnemy = true,
            level = level,
            isMonster = true,
            isForceIdle = isForceIdle
        };
        controlLogic.OnDeployUnit(configEnemy.enemy_type, configEnemy.zone_type, SingletonMono<GameManager>.instance.CharacterFolderName + "/" + configEnemy.prefab_name, data, pos, PhotonNetwork.AllocateViewID(), true, colorCircleEnemy);
    }
}
