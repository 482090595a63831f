/*
 * Drives an enemy bot that spends attack and defense points on units. Setup fills each bot unit
 * entry with type, class, costs and priority from the config records, and gives it a first ready
 * time. The campaign and event overloads also fill the final-wave and first-wave lists.
 * BotControlCampaign's point callbacks then pick one ready unit by priority and cost, deploy it
 * through EnemyTroopControl, and push its ready time forward by deploy_time. After
 * OnMissionTimeOut, attack picks ignore cooldowns or switch to the final-wave list and choose at
 * random. Setup must run before the callbacks, because they read the collections it fills.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable, so Unity can store and show this id and deploy-time pair in inspector fields and
/// lists.
/// </summary>
[System.Serializable]
public class TimeDeployUnit
{
    public int idUnit;
    public float timeDeploy;
}
/// <summary>
/// Base bot that holds the unit collections Setup fills. Its four callbacks do nothing here and are
/// overridden by BotControlCampaign.
/// </summary>
public class BotControl : MonoBehaviour
{
    /* Enemy Default */
    protected Dictionary<string, GameObject> dicEnemyUnit = new Dictionary<string, GameObject>();

    /* Enemy Time deploy */
    protected Dictionary<EnemyBotData, float> dicUnitTimeDeploy = new Dictionary<EnemyBotData, float>();
    //Unit Final Wave
    protected List<EnemyBotData> listUnitFinalWave = new List<EnemyBotData>();

    /// <summary>
    /// Units that OnFirstWave deploys together. Only the campaign and event Setup overloads fill
    /// this list.
    /// </summary>
    protected List<EnemyBotData> listUnitFirstWave = new List<EnemyBotData>();

    public bool isCanDeploy = true;
    private void Awake()
    {

    }
    /// <summary>
    /// Setup bot
    /// </summary>
    /// <param name="configBot"></param>
    public void Setup(ConfigBotRecord configBot)
    {
        isCanDeploy = true;

        // Each entry from the config is filled from its enemy record and added to
        // dicUnitTimeDeploy. That dictionary maps each entry to the Time.time after which it may
        // deploy.
        var listEnemyBotData = configBot.GetListEnemyBotData();
        foreach (var enemyBotData in listEnemyBotData)
        {
            var enemy = ConfigManager.configEnemy.GetRecord(enemyBotData.id);
            enemyBotData.unitType = enemy.enemy_type;
            enemyBotData.classtType = enemy.class_type;
            enemyBotData.attackCost = enemy.attack_cost;
            enemyBotData.defendCost = enemy.defend_cost;
            enemyBotData.priority = ConfigManager.configPriority.GetPriority(enemy.enemy_type, enemy.class_type);
            // The first deploy waits only half of deploy_time: deploy_time 10 at Time.time 4 gives
            // a ready time of 9. Dictionary.Add throws if an equal key is already present, and
            // nothing here clears the dictionary first.
            dicUnitTimeDeploy.Add(enemyBotData, Time.time + enemy.deploy_time / 2f);
        }

        var listEnemyFinalWaveData = configBot.GetListEnemyFinalWaveData();
        // Final and first waves are optional; a null list leaves the matching collection as it
        // was.
        if (listEnemyFinalWaveData != null)
        {
            foreach (var enemyBotData in listEnemyFinalWaveData)
            {
                var enemy = ConfigManager.configEnemy.GetRecord(enemyBotData.id);
                enemyBotData.unitType = enemy.enemy_type;
                enemyBotData.classtType = enemy.class_type;
                enemyBotData.attackCost = enemy.attack_cost;
                enemyBotData.defendCost = enemy.defend_cost;
                enemyBotData.priority = ConfigManager.configPriority.GetPriority(enemy.enemy_type, enemy.class_type);
                // Final-wave units get no entry in dicUnitTimeDeploy, so they carry no cooldown.
                listUnitFinalWave.Add(enemyBotData);
            }
        }
        var listEnemyFirstWaveData = configBot.GetListEnemyFirstWaveData();
        if (listEnemyFirstWaveData != null)
        {
            foreach (var enemyBotData in listEnemyFirstWaveData)
            {
                var enemy = ConfigManager.configEnemy.GetRecord(enemyBotData.id);
                enemyBotData.unitType = enemy.enemy_type;
                enemyBotData.classtType = enemy.class_type;
                enemyBotData.attackCost = enemy.attack_cost;
                enemyBotData.defendCost = enemy.defend_cost;
                enemyBotData.priority = ConfigManager.configPriority.GetPriority(enemy.enemy_type, enemy.class_type);
                listUnitFirstWave.Add(enemyBotData);
            }
        }
    }
    /// <summary>
    /// Same steps as the ConfigBotRecord overload, but the lists come from an event campaign
    /// detail.
    /// </summary>
    public void Setup(EventGameBotCampaignDetail configBot)
    {
        isCanDeploy = true;

        var listEnemyBotData = configBot.GetListEnemyBotData();
        foreach (var enemyBotData in listEnemyBotData)
        {
            var enemy = ConfigManager.configEnemy.GetRecord(enemyBotData.id);
            enemyBotData.unitType = enemy.enemy_type;
            enemyBotData.classtType = enemy.class_type;
            enemyBotData.attackCost = enemy.attack_cost;
            enemyBotData.defendCost = enemy.defend_cost;
            enemyBotData.priority = ConfigManager.configPriority.GetPriority(enemy.enemy_type, enemy.class_type);
            dicUnitTimeDeploy.Add(enemyBotData, Time.time + enemy.deploy_time / 2f);
        }

        var listEnemyFinalWaveData = configBot.GetListEnemyFinalWaveData();
        if (listEnemyFinalWaveData != null)
        {
            foreach (var enemyBotData in listEnemyFinalWaveData)
            {
                var enemy = ConfigManager.configEnemy.GetRecord(enemyBotData.id);
                enemyBotData.unitType = enemy.enemy_type;
                enemyBotData.classtType = enemy.class_type;
                enemyBotData.attackCost = enemy.attack_cost;
                enemyBotData.defendCost = enemy.defend_cost;
                enemyBotData.priority = ConfigManager.configPriority.GetPriority(enemy.enemy_type, enemy.class_type);
                listUnitFinalWave.Add(enemyBotData);
            }
        }

        var listEnemyFirstWaveData = configBot.GetListEnemyFirstWaveData();
        if (listEnemyFirstWaveData != null)
        {
            foreach (var enemyBotData in listEnemyFirstWaveData)
            {
                var enemy = ConfigManager.configEnemy.GetRecord(enemyBotData.id);
                enemyBotData.unitType = enemy.enemy_type;
                enemyBotData.classtType = enemy.class_type;
                enemyBotData.attackCost = enemy.attack_cost;
                enemyBotData.defendCost = enemy.defend_cost;
                enemyBotData.priority = ConfigManager.configPriority.GetPriority(enemy.enemy_type, enemy.class_type);
                listUnitFirstWave.Add(enemyBotData);
            }
        }
    }
    /// <summary>
    /// PvP bots read their stats from configUnit rather than configEnemy, and they fill no first or
    /// final wave.
    /// </summary>
    public void Setup(ConfigBotPvPRecord configBotPvP)
    {
        isCanDeploy = true;

        var listEnemyBotData = configBotPvP.GetListEnemyBotData();
        foreach (var enemyBotData in listEnemyBotData)
        {
            var enemy = ConfigManager.configUnit.GetRecord(enemyBotData.id);
            enemyBotData.unitType = enemy.unit_type;
            enemyBotData.classtType = enemy.class_type;
            enemyBotData.attackCost = enemy.attack_cost;
            enemyBotData.defendCost = enemy.defend_cost;
            enemyBotData.priority = ConfigManager.configPriority.GetPriority(enemy.unit_type, enemy.class_type);
            // Unlike campaign and event setup, the first deploy here waits the full deploy_time.
            dicUnitTimeDeploy.Add(enemyBotData, Time.time + enemy.deploy_time);
        }
    }
    /// <summary>
    /// On attack point increase
    /// </summary>
    public virtual void OnAttackPointIncrease(int currentAttackPoint)
    {

    }
    /// <summary>
    /// On defense point increase
    /// </summary>
    public virtual void OnDefensePointIncrease(int currentDefensePoint)
    {

    }
    /// <summary>
    /// On Mission TimeOut
    /// </summary>
    public virtual void OnMissionTimeOut()
    {

    }
    /// <summary>
    /// First wave
    /// </summary>
    public virtual void OnFirstWave()
    {
    }
}
/// <summary>
/// Campaign bot. Each callback deploys at most one unit: a ready attack unit, or a ready defense
/// unit placed against the player's front units.
/// </summary>
public class BotControlCampaign : BotControl
{
    /// <summary>
    /// Set by OnMissionTimeOut and reset in Start. Only the attack choice reads it.
    /// </summary>
    private bool isMissionTimeOut;
    /// <summary>
    /// List enemy attack not in cooldown
    /// </summary>
    private List<EnemyBotData> listEnemyAttackNotOnCoolDown = new List<EnemyBotData>();
    /// <summary>
    /// List enemy defense not in cooldown
    /// </summary>
    private List<EnemyBotData> listEnemyDefenseNotOnCoolDown = new List<EnemyBotData>();

    private void Start()
    {
        isMissionTimeOut = false;
    }
    /// <summary>
    /// Picks one attack unit per call and deploys it only if its attackCost fits
    /// currentAttackPoint. Otherwise nothing happens and the points are left for a later call.
    /// </summary>
    public override void OnAttackPointIncrease(int currentAttackPoint)
    {
        listEnemyAttackNotOnCoolDown.Clear();
        //Get list enemy that not in cooldown
        if (isMissionTimeOut == false || listUnitFinalWave.Count <= 0)
        {
            // Before timeout, only units whose ready time has passed qualify. After timeout with
            // an empty final wave, every attack unit in the dictionary qualifies whatever its
            // cooldown.
            foreach (var item in dicUnitTimeDeploy)
            {
                if (Time.time > item.Value || isMissionTimeOut)
                {
                    if (item.Key.unitType == UnitType.Attack)
                    {
                        listEnemyAttackNotOnCoolDown.Add(item.Key);
                    }
                }
            }
        }
        else
        {
            // After timeout with a final wave, attack units come only from that list and their
            // cooldowns are not checked.
            foreach (var item in listUnitFinalWave)
            {
                if (item.unitType == UnitType.Attack)
                {
                    listEnemyAttackNotOnCoolDown.Add(item);
                }
            }
        }
        if (listEnemyAttackNotOnCoolDown.Count <= 0)
            return;
        //Sort priority
        EnemyBotData enemyBotData = null;
        // Lower priority value comes first, and on ties the higher attackCost comes first. For
        // example, (priority 1, cost 5), (1, 8), (0, 3) sorts to (0, 3), (1, 8), (1, 5).
        listEnemyAttackNotOnCoolDown.Sort((a, b) => {
            return a.priority.CompareTo(b.priority) == 0 ? b.attackCost.CompareTo(a.attackCost) : a.priority.CompareTo(b.priority);
        });
        //Get unit
        if (isMissionTimeOut == false)
            enemyBotData = listEnemyAttackNotOnCoolDown[0];
        else
            enemyBotData = listEnemyAttackNotOnCoolDown[Random.Range(0, listEnemyAttackNotOnCoolDown.Count)];
        //Check cost
        if (enemyBotData.attackCost > currentAttackPoint)
            return;
        // Before timeout the pick is the first sorted unit; after it, any index from 0 to Count -
        // 1, since int Random.Range excludes the upper bound. A pick that costs too much has
        // already ended the call above, without trying a cheaper unit. Cooldown is only pushed
        // forward before timeout.
        var enemyUnitData = ConfigManager.configEnemy.GetRecord(enemyBotData.id);
        //Deploy Unit
        SingletonMono<EnemyTroopControl>.instance.DeployUnit(enemyUnitData, Vector3.zero, enemyBotData.level, enemyBotData.maxNumberSpawn);
        //Set cool down
        if (isMissionTimeOut == false)
            dicUnitTimeDeploy[enemyBotData] = Time.time + enemyUnitData.deploy_time;
    }

    /// <summary>
    /// Deploys at most one ready defense unit, placed using the player's units and the unit's
    /// zone_type. Any failed check returns with nothing deployed and the cooldown unchanged.
    /// </summary>
    public override void OnDefensePointIncrease(int currentDefensePoint)
    {
        listEnemyDefenseNotOnCoolDown.Clear();
        EnemyBotData enemyDefenseBotData = null;
        ConfigEnemyRecord configDefense = null;
        Vector3 vectorDefense = Vector3.zero;
        //khai bao
        List<UnitControl> listPlayerUnit = SingletonMono<PlayerControl>.instance.GetListUnit;
        int num_ranger = 0;
        int num_tanker = 0;
        // These end up holding the player ranger and the player tanker with the largest x
        // position. Each stays null when the player has no unit of that class.
        UnitControl unitRangerClosedBase = null, unitTankerClosedBase = null;
        //get enemy defense is not on cooldown
        foreach (var item in dicUnitTimeDeploy)
        {
            // Defense units get no timeout override: only entries whose ready time has passed
            // qualify.
            if (Time.time > item.Value && item.Key.unitType == UnitType.Defense)
            {
                listEnemyDefenseNotOnCoolDown.Add(item.Key);
            }
        }

        if (listEnemyDefenseNotOnCoolDown.Count <= 0)
            return;


        //get position of defense
        foreach (var unit in listPlayerUnit)
        {
            if (unit.GetClassType == ClassType.Ranger)
            {
                num_ranger += 1;
                if (!unitRangerClosedBase)
                    unitRangerClosedBase = unit;
                else
                {
                    // Ties keep the earlier unit, since only a strictly larger x replaces it.
                    if (unitRangerClosedBase.trans.position.x < unit.trans.position.x)
                        unitRangerClosedBase = unit;
                }
            }
            if (unit.GetClassType == ClassType.Tanker)
            {
                num_tanker += 1;
                if (!unitTankerClosedBase)
                    unitTankerClosedBase = unit;
                else
                {
                    if (unitTankerClosedBase.trans.position.x < unit.trans.position.x)
                        unitTankerClosedBase = unit;
                }
            }
        }
        // A priority-0 unit is used only when the player has two rangers, or a ranger and a
        // tanker. Otherwise the first such entry is dropped from this call's candidates, and any
        // other priority-0 entries stay in the list.
        if (listEnemyDefenseNotOnCoolDown.Exists(data => data.priority == 0))
        {
            //exsit turret
            enemyDefenseBotData = listEnemyDefenseNotOnCoolDown.Find(data => data.priority == 0);
            if (num_ranger >= 2 || (num_ranger >= 1 && num_tanker >= 1))
            {
                // An affordable priority-0 unit skips the sort below. An unaffordable one ends the
                // call with no fallback.
                if (enemyDefenseBotData.defendCost > currentDefensePoint)
                    return;
                configDefense = ConfigManager.configEnemy.GetRecord(enemyDefenseBotData.id);
            }
            else //remove turret from list
            {
                listEnemyDefenseNotOnCoolDown.Remove(enemyDefenseBotData);
            }
        }

        // Reached when no priority-0 unit was picked.
        if (configDefense == null)
        {
            if (listEnemyDefenseNotOnCoolDown.Count <= 0)
                return;
            //Sort priority
            listEnemyDefenseNotOnCoolDown.Sort((a, b) => {
                // Lower priority comes first, and ties go to the lower attackCost, the opposite
                // tie order to the attack sort. Only the chosen unit's defendCost is checked.
                return a.priority.CompareTo(b.priority) == 0 ? a.attackCost.CompareTo(b.attackCost) : a.priority.CompareTo(b.priority);
            });
            //Get unit
            enemyDefenseBotData = listEnemyDefenseNotOnCoolDown[0];
            //Check cost
            if (enemyDefenseBotData.defendCost > currentDefensePoint)
                return;
            configDefense = ConfigManager.configEnemy.GetRecord(enemyDefenseBotData.id);
        }
        //get positionUnit (spawn in default)
        
        switch (configDefense.zone_type)
        {
            case ZoneType.None:
                 // Placed on the front ranger, else on the front tanker; with neither, nothing is
                 // deployed.
                 if (unitRangerClosedBase)
                    vectorDefense = unitRangerClosedBase.trans.position;
                else if (unitTankerClosedBase)
                    vectorDefense = unitTankerClosedBase.trans.position;
                else return;
                break;
            case ZoneType.Defense:
                // Placed attack_range to the right of the front tanker: tanker x 3 and range 2
                // give x 5. Without a tanker the position stays zero and is randomized below.
                if (unitTankerClosedBase)
                    vectorDefense = unitTankerClosedBase.trans.position + Vector3.right * configDefense.attack_range; break;
            default:
                // Turrets and fences go on the front tanker, then on the front ranger, taking only
                // one whose x is above 0. Other classes in this branch keep a zero position.
                if (configDefense.class_type == ClassType.Turret || configDefense.class_type == ClassType.Fence)
                {
                    if (unitTankerClosedBase)
                    {
                        if (unitTankerClosedBase.trans.position.x >0)
                        {
                            vectorDefense = unitTankerClosedBase.trans.position;
                            break;
                        }
                    } 
                    if (unitRangerClosedBase)
                    {
                        if (unitRangerClosedBase.trans.position.x > 0)
                        {
                            vectorDefense = unitRangerClosedBase.trans.position;
                            break;
                        }
                    }
                    // With the right base at x 8, x falls in [0, 7.5]. The y stays 0 because
                    // vectorDefense is still zero at this point.
                    vectorDefense = new Vector2(Random.Range(0, SingletonMono<SceneConfig>.instance.transRightBase.position.x - 0.5f), vectorDefense.y);
                }
                break;
        }
        // A zero position is replaced by a random point up to one base-to-base width left of the
        // right base, e.g. right 8 and left -8 give x in [-8, 8]; then positions within 2 of the
        // left base x cancel the deploy.
        if (vectorDefense==Vector3.zero)
        {
            float yRandom = Random.Range(SingletonMono<EnemyTroopControl>.instance.GetMinY, SingletonMono<EnemyTroopControl>.instance.GetMaxY);
            float minBaseX = SingletonMono<SceneConfig>.instance.transRightBase.position.x - Mathf.Abs(SingletonMono<SceneConfig>.instance.transRightBase.position.x - SingletonMono<SceneConfig>.instance.transLeftBase.position.x);
            float maxBaseX = SingletonMono<SceneConfig>.instance.transRightBase.position.x;
            float xRandom = Random.Range(minBaseX, maxBaseX);
            vectorDefense = new Vector2(xRandom, yRandom);
        }
        //check position Defense
        //check enemy in base
        if (vectorDefense.x <=SingletonMono<SceneConfig>.instance.transLeftBase.position.x + 2)
            return;
        
        // Defense units always spawn one at a time, and their cooldown restarts from the full
        // deploy_time.
        SingletonMono<EnemyTroopControl>.instance.DeployUnit(configDefense, vectorDefense, enemyDefenseBotData.level, 1);
        dicUnitTimeDeploy[enemyDefenseBotData] = Time.time + configDefense.deploy_time;
    }

    /// <summary>
    /// Defense deploys keep their cooldowns after this; only attack selection changes.
    /// </summary>
    public override void OnMissionTimeOut()
    {
        isMissionTimeOut = true;

    }
    /// <summary>
    /// Deploys every first-wave unit at once through DeployUnitFirstWave, with no cost check and no
    /// cooldown. Calling it again deploys the list again.
    /// </summary>
    public override void OnFirstWave()
    {
        foreach (var enemyBotData in listUnitFirstWave)
        {
            var enemyUnitData = ConfigManager.configEnemy.GetRecord(enemyBotData.id);
            //Deploy Unit
            SingletonMono<EnemyTroopControl>.instance.DeployUnitFirstWave(enemyUnitData, enemyBotData.level, enemyBotData.maxNumberSpawn);
        }
    }
}
