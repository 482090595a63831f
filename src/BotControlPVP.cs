/*
 * A PVP bot spends attack and defense points on enemy units while the Photon connection is up and
 * deploying is allowed. Each handler gathers the units whose cooldown time in dicUnitTimeDeploy
 * has passed and picks one by priority. It deploys the unit through EnemyTroopControl only if the
 * unit's cost fits the current points, then stores the unit's next allowed deploy time. Defense
 * deploys also read the player's Ranger and Tanker troops to decide which unit to send and where
 * to place it.
 */
using System.Collections.Generic;
using UnityEngine;

public class BotControlPVP : BotControl
{
    /// <summary>
    /// Reused on every call and cleared first, so units that were ready on an earlier call are not
    /// carried over.
    /// </summary>
    List<EnemyBotData> listEnemyAttackNotOnCoolDown = new List<EnemyBotData>();
    List<EnemyBotData> listEnemyDefenseNotOnCoolDown = new List<EnemyBotData>();

    // Start is called before the first frame update
    void Start()
    {

    }

    public override void OnAttackPointIncrease(int currentAttackPoint)
    {
        if (!isCanDeploy || !PhotonNetwork.connected)
            return;

        listEnemyAttackNotOnCoolDown.Clear();
        // A unit is ready only when the current time is strictly past its stored next-deploy time.
        foreach (var item in dicUnitTimeDeploy)
        {
            if (Time.time > item.Value)
            {
                if (item.Key.unitType == UnitType.Attack)
                    listEnemyAttackNotOnCoolDown.Add(item.Key);
            }
        }

        if (listEnemyAttackNotOnCoolDown.Count <= 0)
            return;

        EnemyBotData unit = null;
        // Lowest priority value comes first, and ties go to the higher attackCost.
        listEnemyAttackNotOnCoolDown.Sort((EnemyBotData a, EnemyBotData b) =>
        {
            if (a.priority.CompareTo(b.priority) == 0)
                return b.attackCost.CompareTo(a.attackCost);
            else
                return a.priority.CompareTo(b.priority);
        });

        unit = listEnemyAttackNotOnCoolDown[0];

        // Only the top-ranked unit is considered, so if it costs too much nothing is deployed on
        // this call, even when a cheaper ready unit exists.
        if (unit.attackCost > currentAttackPoint)
            return;

        ConfigUnitRecord configUnit = ConfigManager.configUnit.GetRecord(unit.id);
        SingletonMono<EnemyTroopControl>.instance.DeployUnit(configUnit, Vector3.zero, unit.level, true);
        // The cooldown is shortened by the multiplier, so a deploy_time of 10 with a
        // cooldownMultiple of 2 makes the unit ready again 5 seconds later.
        dicUnitTimeDeploy[unit] = Time.time + configUnit.deploy_time / MissionManager.instance.cooldownMultiple;
    }


    public override void OnDefensePointIncrease(int currentDefensePoint)
    {
        if (!isCanDeploy || !PhotonNetwork.connected)
            return;

        listEnemyDefenseNotOnCoolDown.Clear();
        EnemyBotData unit = null;
        ConfigUnitRecord configUnit = null;
        Vector3 target = Vector3.zero;

        var listTroop = SingletonMono<PlayerControl>.instance.GetListUnit;
        int countRanger = 0;
        int countTanker = 0;
        UnitControl unitRangerClosedBase = null;
        UnitControl unitTankerClosedBase = null;


        foreach (var item in dicUnitTimeDeploy)
        {
            if (Time.time > item.Value)
            {
                if (item.Key.unitType == UnitType.Defense)
                    listEnemyDefenseNotOnCoolDown.Add(item.Key);
            }
        }

        if (listEnemyDefenseNotOnCoolDown.Count <= 0)
            return;

        // For each class this keeps the player unit with the largest x, and counts how many units
        // of that class there are.
        foreach (var item in listTroop)
        {
            var classType = item.GetClassType;

            if (classType == ClassType.Ranger)
            {
                countRanger++;
                if (unitRangerClosedBase == null)
                    unitRangerClosedBase = item;
                else
                {
                    if (unitRangerClosedBase.trans.position.x < item.trans.position.x)
                        unitRangerClosedBase = item;
                }

            }

            if (classType == ClassType.Tanker)
            {
                countTanker++;
                if (unitTankerClosedBase == null)
                    unitTankerClosedBase = item;
                else
                {
                    if (unitTankerClosedBase.trans.position.x < item.trans.position.x)
                        unitTankerClosedBase = item;
                }
            }
        }

        // Only the first ready priority-0 unit is used when the player has two Rangers, or one
        // Ranger and one Tanker; if it is then unaffordable, the call ends without any fallback.
        if (listEnemyDefenseNotOnCoolDown.Exists(data => data.priority == 0))
        {
            unit = listEnemyDefenseNotOnCoolDown.Find(data => data.priority == 0);

            if (countRanger >= 2 || (countRanger >= 1 && countTanker >= 1))
            {
                if (unit.defendCost > currentDefensePoint)
                    return;

                configUnit = ConfigManager.configUnit.GetRecord(unit.id);
            }
            else
                listEnemyDefenseNotOnCoolDown.Remove(unit);
        }

        if (configUnit == null)
        {
            if (listEnemyDefenseNotOnCoolDown.Count <= 0)
                return;

            // Ties on priority go to the lower attackCost here, while affordability is checked
            // against defendCost.
            listEnemyDefenseNotOnCoolDown.Sort((EnemyBotData a, EnemyBotData b) =>
            {
                if (a.priority.CompareTo(b.priority) == 0)
                    return a.attackCost.CompareTo(b.attackCost);
                else
                    return a.priority.CompareTo(b.priority);
            });
            unit = listEnemyDefenseNotOnCoolDown[0];

            if (unit.defendCost > currentDefensePoint)
                return;

            configUnit = ConfigManager.configUnit.GetRecord(unit.id);
        }



        switch (configUnit.zone_type)
        {
            // Offense units aim at the highest-x Ranger, or else the highest-x Tanker; with
            // neither, the target stays at the origin.
            case ZoneType.Offense: //bot offense
                {
                    if (unitRangerClosedBase != null)
                    {
                        target = unitRangerClosedBase.trans.position;
                    }
                    else if (unitTankerClosedBase != null)
                        target = unitTankerClosedBase.trans.position;
                }
                break;
            case ZoneType.Defend:// bot defend
            default:
                {
                    // Turrets and fences go to a Tanker or Ranger only when it has crossed x = 0;
                    // otherwise they get a random point with x between 0 and the right base minus
                    // 0.5.
                    if ((configUnit.class_type == ClassType.Turret || configUnit.class_type == ClassType.Fence))
                    {

                        if (unitTankerClosedBase != null && unitTankerClosedBase.trans.position.x > 0)
                        {
                            target = unitTankerClosedBase.trans.position;
                            break;
                        }

                        if (unitRangerClosedBase != null && unitRangerClosedBase.trans.position.x > 0)
                        {
                            target = unitRangerClosedBase.trans.position;
                            break;
                        }

                        target = new Vector2(Random.Range(0, SingletonMono<SceneConfig>.instance.transRightBase.position.x - 0.5f), Random.Range(SingletonMono<EnemyTroopControl>.instance.GetMinY, SingletonMono<EnemyTroopControl>.instance.GetMaxY));
                    }
                }
                break;
        }

        // A target exactly at the origin counts as unset. With the left base at -10 and the right
        // base at 10, the random x is drawn from -10 to 10.
        if (target == Vector3.zero)
        {
            float yPoint = Random.Range(SingletonMono<EnemyTroopControl>.instance.GetMinY, SingletonMono<EnemyTroopControl>.instance.GetMaxY);
            float xMin = SingletonMono<SceneConfig>.instance.transRightBase.position.x - Mathf.Abs(SingletonMono<SceneConfig>.instance.transRightBase.position.x - SingletonMono<SceneConfig>.instance.transLeftBase.position.x);
            float xMax = SingletonMono<SceneConfig>.instance.transRightBase.position.x;

            float xPoint = Random.Range(xMin, xMax);
            target = new Vector2(xPoint, yPoint);
        }

        // With the left base at -10, any x of -8 or less is rejected, and the unit's cooldown is
        // left unchanged.
        if (target.x <= SingletonMono<SceneConfig>.instance.transLeftBase.position.x + 2) // khong deploy neu chui nguoi vao ben canh quy.
            return;

        SingletonMono<EnemyTroopControl>.instance.DeployUnit(configUnit, target, unit.level, true);
        dicUnitTimeDeploy[unit] = Time.time + configUnit.deploy_time / MissionManager.instance.cooldownMultiple;

    }
}
