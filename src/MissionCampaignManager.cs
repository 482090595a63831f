/*
 * Runs a single-player campaign or event-campaign match against a bot, built on the shared
 * MissionManager base. Setup builds the player's base HP, name and commander from saved player
 * data and configs. It then spawns the player control, the enemy troop control and a bot
 * controller, and links each side's logic to the other before the bot's first wave. Update counts
 * match time. Near the limit it starts an on-screen countdown, and a few seconds before the limit
 * it runs a flashing end sequence that calls the enemy troop timeout. Player deployments are built
 * into a DataCreateUnit from unit configs, and the end dialog depends on the result and the
 * mission type.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MissionCampaignManager : MissionManager
{
    [SerializeField] GameObject goTimeLimit;
    [SerializeField] Text txtTimeLimit;
    [SerializeField] Image imgEndGame;
    [SerializeField] Text txtFinalWave;
    /// <summary>
    /// Seconds left on the final-wave countdown, set by StartTimeLimit and decremented once a
    /// second by StartTime.
    /// </summary>
    float second;
    /// <summary>
    /// Latch so the end-of-match flash sequence in Update starts only once.
    /// </summary>
    bool isTimeLimit;
    /// <summary>
    /// Latch so the final-wave countdown is started only once.
    /// </summary>
    bool isWarning;
    /// <summary>
    /// Match time in seconds accumulated by Update and compared against limit_time_match from the
    /// default config.
    /// </summary>
    float timeLimit;

    public override void Setup()
    {
        // The base resets isBattleEnd, assigns each side's base and spawn transforms, and starts
        // the audio blend coroutine.
        base.Setup();

        cooldownMultiple = 1f;

        imgEndGame.gameObject.SetActive(false);

        //Init player
        var playerHP = ConfigManager.configUserLevel.GetConfigUserLevel(SingletonMono<DataManager>.instance.PlayerData.playerInfoData.playerCurrentLevel).health;
        // Base HP is the health of the user-level config row for the player's current level.
        playerLogic.SetupBaseHP(playerHP);

        playerLogic.SetPlayerName(SingletonMono<DataManager>.instance.PlayerData.playerInfoData.playerName);
        var weaponPlayerInfo = SingletonMono<DataManager>.instance.PlayerData.playerWeaponData.currentWeapon;
        var config = ConfigManager.configWeapon.GetRecord(weaponPlayerInfo.id);
        var commanderSkills = ConfigManager.configWeaponLevel.GetConfig(config.weapon_level, weaponPlayerInfo.level);
        // The commander uses the equipped weapon's record and its skills at the weapon's level,
        // and gets a freshly allocated Photon view ID.
        playerLogic.SetupCommander(enemyLogic, config, commanderSkills, PhotonNetwork.AllocateViewID(), 1);

        // Waits for the player's ship to finish moving before raising the arrival event and
        // sliding the UI in.
        StartCoroutine("ShipPlayerArrive");

        //Init screen control, input
        var mainControlObject = Instantiate(Resources.Load("Mission/PlayerControl", typeof(GameObject))) as GameObject;
        // The PlayerControl prefab is instantiated on the line above, before its singleton is read
        // here.
        SingletonMono<PlayerControl>.instance.SetLogicPlayer(playerLogic);
        // PlayerControl.MissionEnd runs when EndMission raises the event.
        endMissionEvent += SingletonMono<PlayerControl>.instance.MissionEnd;

        //Init bot logic
        var missionType = SingletonMono<GameManager>.instance.missionType;
        // Both branches wire things identically. The event branch takes base HP, name and bot
        // setup from the event bot detail, while the campaign branch reads the mission record and
        // looks up the bot by bot_id.
        switch (missionType)
        {
            case MissionType.EventCampaign:
                SingletonMono<DataManager>.instance.LoseEvent();
                enemyLogic.SetupBaseHP(configEventMission.base_hp);
                enemyLogic.SetEnemyColorOutline();
                enemyLogic.SetPlayerName(configEventMission.name);
                enemyLogic.SetPlayerAvatar(HelperMethods.GetRandomObjectInList(arraySpriteAvatar));

                var enemyTroopObj = Instantiate(Resources.Load("Mission/EnemyTroopControl", typeof(GameObject))) as GameObject;
                SingletonMono<EnemyTroopControl>.instance.SetControlLogic(enemyLogic);
                var botControlObj = Instantiate(Resources.Load("Ingame/BotControlCampaign", typeof(GameObject)), transform, false) as GameObject;
                var botControl = botControlObj.GetComponent<BotControl>();
                botControl.Setup(SingletonMono<EventGameManager>.instance.eventGameInfo.GetBotCampaignMission(configEventMission.id));
                // The bot subscribes to the enemy troop controller's attack point, defense point
                // and timeout events.
                SingletonMono<EnemyTroopControl>.instance.changeAttackPointEvent += botControl.OnAttackPointIncrease;
                SingletonMono<EnemyTroopControl>.instance.changeDefensePointEvent += botControl.OnDefensePointIncrease;
                SingletonMono<EnemyTroopControl>.instance.missionTimeOutEvent += botControl.OnMissionTimeOut;
                // Each controller is given its opponent: player control targets the enemy logic,
                // and enemy troop control targets the player logic.
                SingletonMono<PlayerControl>.instance.SetLogicEnemy(enemyLogic);
                SingletonMono<EnemyTroopControl>.instance.SetEnemyLogic(playerLogic);
                botControl.OnFirstWave();
                break;

            // default is campaign
            default:
                enemyLogic.SetupBaseHP(configMission.base_hp);
                enemyLogic.SetEnemyColorOutline();
                enemyLogic.SetPlayerName(ConfigManager.configBot.GetRecord(configMission.bot_id).name);
                enemyLogic.SetPlayerAvatar(HelperMethods.GetRandomObjectInList(arraySpriteAvatar));

                var _enemyTroopObj = Instantiate(Resources.Load("Mission/EnemyTroopControl", typeof(GameObject))) as GameObject;
                SingletonMono<EnemyTroopControl>.instance.SetControlLogic(enemyLogic);
                var _botControlObj = Instantiate(Resources.Load("Ingame/BotControlCampaign", typeof(GameObject)), transform, false) as GameObject;
                var _botControl = _botControlObj.GetComponent<BotControl>();
                _botControl.Setup(ConfigManager.configBot.GetRecord(configMission.bot_id));
                SingletonMono<EnemyTroopControl>.instance.changeAttackPointEvent += _botControl.OnAttackPointIncrease;
                SingletonMono<EnemyTroopControl>.instance.changeDefensePointEvent += _botControl.OnDefensePointIncrease;
                SingletonMono<EnemyTroopControl>.instance.missionTimeOutEvent += _botControl.OnMissionTimeOut;
                SingletonMono<PlayerControl>.instance.SetLogicEnemy(enemyLogic);
                SingletonMono<EnemyTroopControl>.instance.SetEnemyLogic(playerLogic);
                _botControl.OnFirstWave();
                break;
        }

        // Applies to both mission types, since it runs after the switch.
        SingletonMono<EnemyTroopControl>.instance.maxCostAttack = 10;
        SingletonMono<EnemyTroopControl>.instance.maxCostDefend = 10;
    }

    IEnumerator ShipPlayerArrive()
    {
        // WaitUntil re-checks the flag every frame.
        yield return new WaitUntil(() => playerLogic.isMoveDone);
        OnPlayerShipArrived();
        SingletonMono<IngameUIControl>.instance.MoveRectTopUIIngame();
        SingletonMono<PlayerControl>.instance.MoveBottomUIIngame();
    }

    void Update()
    {
        // No match timer runs once the battle has ended or when the mission id is 1.
        if (isBattleEnd || SingletonMono<GameManager>.instance.idMission == 1)
            return;

        timeLimit += Time.deltaTime;

        //Check if time warning
        if (!isWarning & timeLimit >= ConfigManager.configDefault.limit_time_match - ConfigManager.configDefault.time_warning)
        {
            // Example: with limit_time_match 180 and time_warning 30, this fires when timeLimit
            // reaches 150 and counts down from 30.
            isWarning = true;
            StartTimeLimit(ConfigManager.configDefault.time_warning);
        }

        //End mission
        if (!isTimeLimit && timeLimit >= ConfigManager.configDefault.limit_time_match - 3)
        {
            // The end sequence starts 3 s before the limit. The flash is 8 yoyo loops of 0.5 s,
            // about 4 s, so with a limit of 180 it begins at 177 s and the timeout fires near 181
            // s.
            isTimeLimit = true;
            imgEndGame.gameObject.SetActive(true);
            imgEndGame.DOFade(.4f, .5f).SetLoops(8, LoopType.Yoyo).OnComplete(()=> {
                imgEndGame.gameObject.SetActive(false);
                // If the battle ended while the overlay was flashing, the timeout and final-wave
                // banner are skipped.
                if (isBattleEnd)
                    return;
                SingletonMono<EnemyTroopControl>.instance.MissionTimeOut();
                txtFinalWave.gameObject.SetActive(true);
                // The camera shakes for 4 s, mostly horizontally. The banner fades over 6 loops of
                // 0.6 s, 3.6 s in all, then is hidden.
                Camera.main.DOShakePosition(4, new Vector3(.2f, .02f), 10, 90, true);
                txtFinalWave.DOFade(.4f, .6f).SetLoops(6, LoopType.Yoyo).OnComplete(()=> {
                    txtFinalWave.gameObject.SetActive(false);
                });
            });
            // The alert sound plays when flashing starts, not when the timeout fires.
            SingletonMono<SoundManager>.instance.AlertSFX();
        }
    }

    /// <summary>
    /// Shows the countdown box, writes the starting mm:ss, and schedules StartTime every second
    /// beginning 1 s later.
    /// </summary>
    void StartTimeLimit(int _second)
    {
        second = _second;
        goTimeLimit.SetActive(true);
        var str = "Final wave\n";
        var ts = System.TimeSpan.FromSeconds(second);
        // Argument 0 is formatted with "0#", which pads to two digits, so 90 seconds shows
        // "01:30". ts.Minutes is the minutes component, not total minutes.
        txtTimeLimit.text = str + string.Format("{00:0#;0}", ts.Minutes) + ":" + string.Format("{00:0#;00}", ts.Seconds);
        InvokeRepeating("StartTime", 1, 1);
    }

    void StartTime()
    {
        second--;
        // Clamps at zero so the display stops at 00:00, and hides the box.
        if (second <= 0)
        {
            second = 0;
            goTimeLimit.SetActive(false);
        }
        var str = "Final wave\n";
        var ts = System.TimeSpan.FromSeconds(second);
        txtTimeLimit.text = str + string.Format("{00:0#;0}", ts.Minutes) + ":" + string.Format("{00:0#;00}", ts.Seconds);
    }

    public override void OnPlayerDeployUnit(int idUnit, int levelUnit, Vector3 posSpawn, int indexCard, System.Action<bool> callbackDeploy)
    {
        var configRecord = ConfigManager.configUnit.GetRecord(idUnit);
        // Vector3.zero means no position was chosen, so the player's spawn transform is used.
        var pos = posSpawn == Vector3.zero ? playerLogic.transPosSpawnUnit.position : posSpawn;
        // Attack units keep x and z but get a random Y inside the player's spawn band.
        if (configRecord.unit_type == UnitType.Attack)
            pos = new Vector3(pos.x, UnityEngine.Random.Range(playerLogic.minYSpawn, playerLogic.maxYSpawn), pos.z);

        // Only health and damage come from the per-level config; the other stats come from the
        // unit record.
        var config = ConfigManager.configUnitLevel.GetConfigUnitLevel(configRecord.id, levelUnit);
        // posBase is the enemy's target base, which the base Setup sets to the left base, the
        // player's own. posTargetBase is the right base the player attacks. rangeAttackY and
        // rangeDetectY are rolled once per unit.
        var data = new DataCreateUnit
        {
            id = configRecord.id,
            totalHP = config.health,
            damage = config.damage,
            attackRange = configRecord.attack_range,
            attackSpeed = configRecord.attack_speed,
            speedMove = configRecord.move_speed,
            zoneType = configRecord.zone_type,
            listAttackZoneType = configRecord.GetListTargetType(),

            isPlayer = true,

            posBase = enemyLogic.transTargetBase.position,
            posTargetBase = playerLogic.transTargetBase.position,
            listComradeUnit = playerLogic.listUnit,
            listTargetUnit = enemyLogic.listUnit,
            checkPosXLeftRight = 1,
            logicComrade = playerLogic,
            logicEnemy = enemyLogic,

            rangeAttackY = UnityEngine.Random.Range(configRecord.minAttackRangeY, configRecord.maxAttackRangeY),
            rangeDetectY = UnityEngine.Random.Range(configRecord.minDetectRangeY, configRecord.maxDetectRangeY),

            unitType = configRecord.unit_type,
            classType = configRecord.class_type,
            attackType = configRecord.attack_type,
            attackTargetType = configRecord.attack_target_type,
            defendLost = configRecord.defend_lost,
            rangeDetect = configRecord.range_detect,
            prefabName = configRecord.prefab_name,
            radiusEffect = configRecord.radius_effect,
            numberTarget = configRecord.number_target,
            nameAttackClipSFX = configRecord.nameAttackClipSFX,
            nameDieClipSFX = configRecord.nameDieClipSFX,

            isEnemy = false,
            level = levelUnit,
            isMonster = false
        };

        // The unit's cost is subtracted before deployment. The callback always reports success
        // because this path has no failure branch.
        SingletonMono<PlayerControl>.instance.SubtractPoint(configRecord);
        SingletonMono<PlayerControl>.instance.DeployUnit(configRecord, data, pos, PhotonNetwork.AllocateViewID(), false);
        callbackDeploy(true);
    }

    public override void OnShowEndDialog(bool isLocalPlayerWin)
    {
        if (isLocalPlayerWin)
        {
            var missionType = SingletonMono<GameManager>.instance.missionType;
            switch (missionType)
            {
                case MissionType.EventCampaign:
                    SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.WinEventDialog);
                    break;

                // default is campaign
                default:
                    // hpPercent rounds up, so 37 of 120 HP gives 30.83 and then 31.
                    SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.WinDialog, new WinDialogParam
                    {
                        hpPercent = Mathf.CeilToInt(100f * playerLogic.CurrentBaseHP / playerLogic.TotalHP)
                    });
                    break;
            }
        }
        else
        {
            // A loss shows the same dialog for both mission types.
            SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.LoseDialog);
        }
    }
}
