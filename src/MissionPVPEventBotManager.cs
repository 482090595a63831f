/*
 * Runs a timed PvP event match against a bot opponent. Setup prepares both commanders from the
 * player's data and the bot record, creates the player, enemy-troop and bot controllers, and
 * subscribes to network changes. Update runs only after the player's ship has arrived. It counts a
 * first phase up to timeSuddenDead, then a second phase up to timeEndBattle; at that point a score
 * lead ends the match at once and a tie switches to overtime with cooldownMultiple doubled. In
 * overtime OnPlayerLoseScore ends the match on the next point, and a tie when time runs out ends
 * it as a draw; each ending records the result with DataManager and restarts
 * DelayShowDialogResult. Losing the network, or staying paused for five seconds or more, sends the
 * game back to the Buffer scene and the event view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using DG.Tweening;
using System.Net.NetworkInformation;

public class MissionPVPEventBotManager : MissionManager
{
    /// <summary>
    /// Seconds of play since the player's ship arrived. Update adds Time.deltaTime to it and
    /// compares the total against timeSuddenDead and timeEndBattle.
    /// </summary>
    private float timerBattle = 0;
    /// <summary>
    /// Setup overwrites both serialized limits with the values in ConfigManager.configDefault, so
    /// the inspector values apply only until Setup runs.
    /// </summary>
    [SerializeField]
    private float timeSuddenDead = 180f;
    [SerializeField]
    private float timeEndBattle = 300f;

    public Text txtTimeLimit;
    public Text txtCountEnd;

    public GameObject goMatchOver;

    private ConfigBotPvPRecord configBotPvP;
    private BotControl botControl;

    /// <summary>
    /// Label placed before the countdown text. It switches from time-left to overtime wording when
    /// CheckSuddenDead enters sudden death.
    /// </summary>
    private string currentMatchStateName;
    /// <summary>
    /// lastSecond keeps the previous frame's seconds component, so the final countdown shows each
    /// number once, only when that component drops. tempSecond is the current frame's value.
    /// </summary>
    private int lastSecond;
    private int tempSecond;

    private bool isStart = false;

    private ConfigUserRankRecord currentConfigUserRank;

    /// <summary>
    /// Moment the connection was last known to be good, compared against now to decide whether the
    /// five second grace has run out. The pause path stores DateTime.UtcNow, while Setup and the
    /// IsConnect setter use GameTimestampManager time.
    /// </summary>
    private DateTime lastTimeHaveConnect;

    public bool IsConnect
    {
        get => isConnect;
        set
        {
            // Bot deployment follows connectivity only when the state changes, so repeated reports
            // of the same state do not reset lastTimeHaveConnect.
            if (isConnect != value)
            {
                if (value)//trạng thái có mạng
                {
                    botControl.isCanDeploy = true;
                }
                else //trạng thái mất mạng
                {
                    lastTimeHaveConnect = SingletonMono<GameTimestampManager>.instance.GetCurrentTime();
                    botControl.isCanDeploy = false;
                }
            }
            isConnect = value;
            // Runs on every false report, including the one that just recorded the drop, where the
            // span is zero. Only a later false report at least five seconds after the drop leaves
            // the match; for example, a drop at 10.0 s and a report at 15.2 s give 5.2 s and
            // trigger the exit.
            if (!isConnect)//không có mạng thì check lần cuối có mạng là khi nào
            {
                DateTime timeNow = SingletonMono<GameTimestampManager>.instance.GetCurrentTime();
                TimeSpan span = timeNow - lastTimeHaveConnect;
                if (span.TotalSeconds >= 5)
                {
                    // Unsubscribing before the scene load keeps further reports from reaching this
                    // handler.
                    SingletonMono<CheckNetworkConnection>.instance.NetworkChangeEvent -= CheckNetwork;
                    SingletonMono<LoadSceneManager>.instance.LoadScence("Buffer", () =>
                    {
                        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.EventView);
                    });
                }
            }
        }
    }

    private PVPMatchState currentMatchState = PVPMatchState.Normal;
    private bool isConnect = true;
    private bool isHasFocus = true;

    /// <summary>
    /// Khởi tạo mission
    /// </summary>
    public override void Setup()
    {
        // The casts require playerLogic and enemyLogic to be LogicPlayerPVP. Only the local
        // player's wifi indicator is shown.
        base.Setup();
        ((LogicPlayerPVP)playerLogic).IsPlayWithBot = true;
        ((LogicPlayerPVP)playerLogic).ToggleShowWifiObject(true);
        ((LogicPlayerPVP)enemyLogic).ToggleShowWifiObject(false);

        // Rank record looked up from the player's current rank points. InitMission uses its
        // rankLevel to pick the player's avatar sprite.
        currentConfigUserRank = ConfigManager.configUserRank.GetCurrentRank(SingletonMono<DataManager>.instance.PlayerData.playerMultiPlayerData.rankPoint);
        int rankLose = currentConfigUserRank.pointLose;
        int rankWin = currentConfigUserRank.pointWin;
        lastTimeHaveConnect = SingletonMono<GameTimestampManager>.instance.GetCurrentTime();
        isStart = false;
        txtCountEnd.gameObject.SetActive(false);
        timeSuddenDead = ConfigManager.configDefault.timeSuddenDeadPvP;
        timeEndBattle = ConfigManager.configDefault.limitTimeMatchPvP;
        currentMatchState = PVPMatchState.Normal;
        currentMatchStateName = "Time left\n";
        // The countdown starts at the first-phase length. For 180 seconds Minutes is 3 and Seconds
        // is 0, and both formats pad to two digits, giving 03:00.
        TimeSpan time = TimeSpan.FromSeconds(timeSuddenDead);

        txtTimeLimit.text = currentMatchStateName + string.Format("{00:0#;0}", time.Minutes) + ":" + string.Format("{00:0#;00}", time.Seconds);// minute/second

        // InitMission reads configBotPvP, so SetConfigBotPVP must have run before Setup.
        InitMission();
        // Subscribing after InitMission means botControl already exists when the IsConnect setter
        // first touches it.
        SingletonMono<CheckNetworkConnection>.instance.NetworkChangeEvent += CheckNetwork;
    }

    private void CheckNetwork(bool isHaveNetwork)
    {
        IsConnect = isHaveNetwork;
    }

    private void OnDestroy()
    {
        // Setup's handler goes with this manager, so a later network change reaches neither it nor its bot.
        SingletonMono<CheckNetworkConnection>.instance.NetworkChangeEvent -= CheckNetwork;
    }

    /// <summary>
    /// Khởi tạo mission
    /// </summary>
    private void InitMission()
    {
        SingletonMono<DataManager>.instance.LoseEvent(false, 0);

        //player
        int playerHealth = ConfigManager.configUserLevel.GetConfigUserLevel(SingletonMono<DataManager>.instance.PlayerData.playerInfoData.playerCurrentLevel).health;
        playerLogic.SetupBaseHP(playerHealth);
        playerLogic.SetPlayerName(SingletonMono<DataManager>.instance.PlayerData.playerInfoData.playerName, SingletonMono<DataManager>.instance.PlayerData.playerInfoData.playerCurrentLevel);
        // Avatar sprites are loaded from Resources by appending a rank level to the path. The
        // bot's avatar uses its configured userRank the same way.
        playerLogic.imgPlayerAvatar.sprite = Resources.Load<Sprite>("Image/ImageRank/userRank_" + currentConfigUserRank.rankLevel);

        //enemy
        int enemyHealth = ConfigManager.configUserLevel.GetConfigUserLevel(configBotPvP.botLevel).health;
        enemyLogic.SetupBaseHP(enemyHealth);
        enemyLogic.SetPlayerName(configBotPvP.botName, configBotPvP.botLevel);
        enemyLogic.imgPlayerAvatar.sprite = Resources.Load<Sprite>("Image/ImageRank/userRank_" + configBotPvP.userRank);


        //Player Control
        Instantiate(Resources.Load("Mission/PlayerControl", typeof(GameObject)));
        SingletonMono<PlayerControl>.instance.SetLogicPlayer(playerLogic);
        // endMissionEvent lets the player controller react when the mission ends.
        endMissionEvent += SingletonMono<PlayerControl>.instance.MissionEnd;

        SingletonMono<PlayerControl>.instance.SetLogicEnemy(enemyLogic);

        //Enemy Troop Control
        Instantiate(Resources.Load("Mission/EnemyTroopControl", typeof(GameObject)));
        SingletonMono<EnemyTroopControl>.instance.SetControlLogic(enemyLogic);

        SingletonMono<EnemyTroopControl>.instance.SetEnemyLogic(playerLogic);

        // The bot controller is parented to this manager's transform, so it is destroyed along
        // with it. Setup then hands it the bot record.
        GameObject goBotControl = Instantiate(Resources.Load("Ingame/BotControlPVP", typeof(GameObject)), transform, false) as GameObject;
        botControl = goBotControl.GetComponent<BotControl>();
        botControl.Setup(configBotPvP);
        // The bot is driven by EnemyTroopControl's attack-point, defense-point and time-out
        // events.
        SingletonMono<EnemyTroopControl>.instance.changeAttackPointEvent += botControl.OnAttackPointIncrease;
        SingletonMono<EnemyTroopControl>.instance.changeDefensePointEvent += botControl.OnDefensePointIncrease;
        SingletonMono<EnemyTroopControl>.instance.missionTimeOutEvent += botControl.OnMissionTimeOut;

        ConfigWeaponRecord configWeapon = ConfigManager.configWeapon.GetRecord(SingletonMono<DataManager>.instance.PlayerData.playerWeaponData.currentWeapon.id);

        ConfigWeaponLevelRecord weaponLevelConfig = ConfigManager.configWeaponLevel.GetConfig(configWeapon.weapon_level, SingletonMono<DataManager>.instance.PlayerData.playerWeaponData.currentWeapon.level);

        // Each commander gets the other as its opponent, its weapon config at its level and a
        // fresh Photon view ID. The final argument is 1 for the player and -1 for the bot.
        playerLogic.SetupCommander(enemyLogic, configWeapon, weaponLevelConfig, PhotonNetwork.AllocateViewID(), 1);

        // Started by name, so it could be stopped by name. Update stays idle until this coroutine
        // sets isStart.
        StartCoroutine("ShipPlayerArrive");

        ConfigWeaponRecord configWeaponEnemy = ConfigManager.configWeapon.GetRecord(configBotPvP.weaponId);

        ConfigWeaponLevelRecord weaponLevelConfigEnemy = ConfigManager.configWeaponLevel.GetConfig(configWeaponEnemy.weapon_level, configBotPvP.weaponLevel);

        enemyLogic.SetupCommander(playerLogic, configWeaponEnemy, weaponLevelConfigEnemy, PhotonNetwork.AllocateViewID(), -1);
    }

    /// <summary>
    ///chờ đến khi player move xong
    /// </summary>
    /// <returns></returns>
    private IEnumerator ShipPlayerArrive()
    {
        // Checks each frame until the player's commander finishes its entry move.
        yield return new WaitUntil(() => playerLogic.isMoveDone);

        OnPlayerShipArrived();
        SingletonMono<IngameUIControl>.instance.MoveRectTopUIIngame();
        SingletonMono<PlayerControl>.instance.MoveBottomUIIngame();

        // The battle timer starts only after both UI bars have been moved into place.
        isStart = true;
    }

    #region Survival Battle

    /// <summary>
    /// Nhận thông tin config bot pvp
    /// </summary>
    public override void SetConfigBotPVP(ConfigBotPvPRecord configBotPvP)
    {
        // Only stored here. InitMission reads it during Setup, and DelayShowDialogResult uses its
        // botName.
        this.configBotPvP = configBotPvP;

    }
    #endregion

    #region GamePlay

    /// <summary>
    /// Player tạo unit
    /// </summary>
    /// <param name="idUnit"></param>
    /// <param name="levelUnit"></param>
    public override void OnPlayerDeployUnit(int idUnit, int levelUnit, Vector3 posSpawn, int indexCard, Action<bool> callbackDeploy)
    {
        ConfigUnitRecord unitConfig = ConfigManager.configUnit.GetRecord(idUnit);
        // Vector3.zero means no point was chosen, so the player's default spawn position is used.
        Vector3 posSpawnUnit = (posSpawn == Vector3.zero) ? playerLogic.transPosSpawnUnit.position : posSpawn;

        if (unitConfig.unit_type == UnitType.Attack)
        {
            // Attack units keep the x and z of the spawn point but get a random y inside the
            // player's spawn band.
            posSpawnUnit = new Vector3(posSpawnUnit.x, UnityEngine.Random.Range(playerLogic.minYSpawn, playerLogic.maxYSpawn), posSpawnUnit.z);
        }
        ConfigUnitLevelRecord unitLevelConfig = ConfigManager.configUnitLevel.GetConfigUnitLevel(unitConfig.id, levelUnit);

        // Stats come from the unit level record and behaviour fields from the unit record. The
        // random Y ranges are rolled once per unit, at this point.
        DataCreateUnit unitData = new DataCreateUnit
        {
            id = unitConfig.id,
            totalHP = unitLevelConfig.health,
            damage = unitLevelConfig.damage,
            attackRange = unitConfig.attack_range,
            attackSpeed = unitConfig.attack_speed,
            speedMove = unitConfig.move_speed,
            zoneType = unitConfig.zone_type,
            listAttackZoneType = unitConfig.GetListTargetType(),
            isPlayer = true,
            posBase = enemyLogic.transTargetBase.position,
            posTargetBase = playerLogic.transTargetBase.position,
            listComradeUnit = playerLogic.listUnit,
            listTargetUnit = enemyLogic.listUnit,
            checkPosXLeftRight = 1,
            logicComrade = playerLogic,
            logicEnemy = enemyLogic,
            rangeAttackY = UnityEngine.Random.Range(unitConfig.minAttackRangeY, unitConfig.maxAttackRangeY),
            rangeDetectY = UnityEngine.Random.Range(unitConfig.minDetectRangeY, unitConfig.maxDetectRangeY),
            unitType = unitConfig.unit_type,
            classType = unitConfig.class_type,
            attackType = unitConfig.attack_type,
            attackTargetType = unitConfig.attack_target_type,

            defendLost = unitConfig.defend_lost,
            rangeDetect = unitConfig.range_detect,
            prefabName = unitConfig.prefab_name,
            radiusEffect = unitConfig.radius_effect,
            numberTarget = unitConfig.number_target,
            nameAttackClipSFX = unitConfig.nameAttackClipSFX,
            nameDieClipSFX = unitConfig.nameDieClipSFX,
            isEnemy = false,
            level = levelUnit,
            isMonster = false
        };
        // Points are subtracted before deployment, and the callback always reports success in this
        // mode.
        SingletonMono<PlayerControl>.instance.SubtractPoint(unitConfig);
        SingletonMono<PlayerControl>.instance.DeployUnit(unitConfig, unitData, posSpawnUnit, PhotonNetwork.AllocateViewID(), true);
        callbackDeploy.Invoke(true);
    }

    public override void OnShowEndDialog(bool isLocalPlayerWin)
    {
        if (isLocalPlayerWin)
            SingletonMono<DataManager>.instance.WinEvent(false, playerLogic.Score);
        else
            SingletonMono<DataManager>.instance.LoseEvent(true, playerLogic.Score);

        // Stopping by name first leaves a single pending result sequence when several endings
        // arrive close together.
        StopCoroutine("DelayShowDialogResult");
        StartCoroutine("DelayShowDialogResult");
    }

    /// <summary>
    /// Logic tính điểm
    /// </summary>
    /// <returns></returns>
    public override void OnPlayerLoseScore(LogicPlayer logicLoseShield)
    {
        // A lost shield moves one shield to the other side and adds one to that side's score.
        logicLoseShield.LoseOneShield();
        LogicPlayer logicWinScore = (playerLogic == logicLoseShield) ? enemyLogic : playerLogic;
        logicWinScore.WinOneShield();
        logicWinScore.Score++;
        // In overtime the next point ends the match, and the side that scored it wins.
        if (currentMatchState == PVPMatchState.SuddenDead)
        {
            bool isWinScorePlayerLogic = playerLogic == logicWinScore;
            if (isWinScorePlayerLogic)
            {
                EndMission(BattleResult.WinLose, true);
                SingletonMono<DataManager>.instance.WinEvent(false, playerLogic.Score);
            }
            else
            {
                SingletonMono<DataManager>.instance.LoseEvent(true, playerLogic.Score);
                EndMission(BattleResult.WinLose, false);
            }

            StopCoroutine("DelayShowDialogResult");
            StartCoroutine("DelayShowDialogResult");
        }
    }
    #endregion

    #region MonoBehaviour

    private void Update()
    {
        // isStart stays false until ShipPlayerArrive finishes, so the clock does not run during
        // the entry move.
        if (isBattleEnd || !isStart)
            return;

        //Control time limit
        timerBattle += Time.deltaTime;
        //check trạng thái thi đấu
        float remainTime = 0;

        // Example with limits of 180 and 300 seconds. At 100 s the label counts down 80 s to
        // overtime. At 200 s CheckSuddenDead runs and, if the match goes on, the label shows 100
        // s. From 300 s on, CheckEndBattle runs.
        if (timerBattle < timeSuddenDead) //thời gian nửa trận đầu
        {
            remainTime = timeSuddenDead - timerBattle;
        }
        else if (timerBattle < timeEndBattle) //thời gian nửa trận sau
        {
            // Called on every frame of this phase, but CheckSuddenDead acts only while the state
            // is still Normal.
            CheckSuddenDead();
            remainTime = timeEndBattle - timerBattle;
        }
        else if (!isBattleEnd)//thời gian hết trận, check nếu bằng thì thành hòa
        {
            // remainTime stays 0 on this branch, so if the battle is still running after
            // CheckEndBattle, the label shows 00:00.
            CheckEndBattle();
        }

        //Calculate time match
        if (!isBattleEnd)
        {
            TimeSpan time = TimeSpan.FromSeconds(remainTime);
            txtTimeLimit.text = currentMatchStateName + string.Format("{00:0#;0}", time.Minutes) + ":" + string.Format("{00:0#;00}", time.Seconds);
            // The final countdown covers the last six seconds of either phase. Above that,
            // lastSecond is refreshed: 6.5 s leaves it at 6, so the first number shown is 5, just
            // under 6 s, then 4 down to 0.
            if (remainTime <= 6)
            {
                tempSecond = time.Seconds;

                if (tempSecond < lastSecond)
                {
                    lastSecond = tempSecond;
                    txtCountEnd.gameObject.SetActive(true);
                    txtCountEnd.text = lastSecond.ToString();
                    txtCountEnd.color = Color.clear;
                    txtCountEnd.DOColor(Color.yellow, 0.1f);
                    // The number fades in to yellow over 0.1 s and holds. After a 0.7 s delay it
                    // fades out over 0.2 s and is hidden, all within one second.
                    txtCountEnd.DOColor(Color.clear, 0.2f).SetDelay(0.7f).OnComplete(() =>
                    {
                        txtCountEnd.gameObject.SetActive(false);
                    });
                }

            }
            else
            {
                lastSecond = time.Seconds;
            }
        }

    }


    private void CheckSuddenDead()
    {
        // At the end of the first phase, a lead ends the match at once. Setting isBattleEnd and
        // the End state stops further checks.
        if (currentMatchState == PVPMatchState.Normal)
        {
            if (playerLogic.Score > enemyLogic.Score)
            {
                EndMission(BattleResult.WinLose, true);
                SingletonMono<DataManager>.instance.WinEvent(false, playerLogic.Score);
                isBattleEnd = true;
                currentMatchState = PVPMatchState.End;
                StopCoroutine("DelayShowDialogResult");
                StartCoroutine("DelayShowDialogResult");
            }
            else if (playerLogic.Score < enemyLogic.Score)
            {
                EndMission(BattleResult.WinLose, false);
                SingletonMono<DataManager>.instance.LoseEvent(true, playerLogic.Score);
                isBattleEnd = true;
                currentMatchState = PVPMatchState.End;
                StopCoroutine("DelayShowDialogResult");
                StartCoroutine("DelayShowDialogResult");
            }
            else
            {
                // A tie moves the match to overtime: the next point decides it, and
                // cooldownMultiple stays at 2 for the rest of the match.
                currentMatchState = PVPMatchState.SuddenDead;
                cooldownMultiple = 2f;
                currentMatchStateName = "Overtime\n";
            }
        }
    }

    private void CheckEndBattle()
    {
        // A tie is passed to EndMission as a Draw but recorded through WinEvent. When the scores
        // differ, this method does nothing.
        if (playerLogic.Score == enemyLogic.Score)//nếu hết thời gian mà hòa thì win cho bên player cho xấu
        {
            EndMission(BattleResult.Draw, false);
            SingletonMono<DataManager>.instance.WinEvent(true, playerLogic.Score);
            StopCoroutine("DelayShowDialogResult");
            StartCoroutine("DelayShowDialogResult");
        }
    }

    private void OnApplicationPause(bool isPause)
    {
        // Pausing records the time and clears the focus flag, so resuming can measure how long the
        // app was away.
        if (isPause)
        {
            isHasFocus = false;
            lastTimeHaveConnect = DateTime.UtcNow;
        }
        if (!isPause)
        {
            if (!isHasFocus)//back từ background lên
            {
                // Five seconds or more away sends the player back to the event view with a notice
                // dialog. For example, resuming 7 s after pausing exits, while 3 s resumes the
                // match.
                if ((DateTime.UtcNow - lastTimeHaveConnect).TotalSeconds >= 5)
                {
                    NetworkManager.GetInstance().isDisconnectOnPurpose = true;

                    SingletonMono<LoadSceneManager>.instance.LoadScence("Buffer", () =>
                    {
                        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.EventView);
                        SingletonMono<DialogManager>.instance.HideAllDialog();
                        SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.NotifyDialog, new NotifyDialogParam
                        {
                            notifyBanner = "KEY_UI_99",
                            notifyDetail = "KEY_UI_111",
                            callbackYes = null
                        });
                    });
                    // Returning here leaves isHasFocus false.
                    return;
                }
            }
            isHasFocus = true;
        }
    }

    #endregion

    private IEnumerator DelayShowDialogResult()
    {
        goMatchOver.SetActive(true);
        // The match-over banner stays visible for 1.5 s before the result dialog appears.
        yield return new WaitForSeconds(1.5f);
        goMatchOver.SetActive(false);

        ResultEventOnlineDialogParam resultParam = new ResultEventOnlineDialogParam();

        resultParam.SetPlayerResult(SingletonMono<DataManager>.instance.PlayerData.playerInfoData.playerName, null, playerLogic.Score);
        resultParam.SetOpponentResult(configBotPvP.botName, null, enemyLogic.Score);

        List<EventGameRewardDetail> listConfigReward = SingletonMono<EventGameManager>.instance.eventGameInfo.GetListRewardBonus();
        // When the event has no bonus list, the dialog is shown without rewards. Otherwise each
        // entry is converted to RewardData in order.
        if (listConfigReward != null)
        {
            for (int i = 0; i < listConfigReward.Count; i++)
            {
                RewardData reward = HelperMethods.GetRewardEventData(listConfigReward[i]);
                resultParam.rewards.Add(reward);
            }
        }

        SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.ResultEventOnlineDialog, resultParam);
    }
}

