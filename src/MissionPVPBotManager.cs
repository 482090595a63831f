/*
 * Runs a match between the local player and a bot. Setup charges the rank-point loss to the server
 * before play, builds both sides and the bot in InitMission, and subscribes to network changes.
 * Update runs the match clock only after ShipPlayerArrive sets isStart. When the normal phase runs
 * out, CheckSuddenDead either decides the match on score or switches to overtime, where
 * OnPlayerLoseScore ends it on the next shield lost. A lost connection or a pause of five seconds
 * or more sends the player back to the Buffer scene, and results appear through
 * DelayShowDialogResult.
 */
using System;
using BestHTTP;
using DG.Tweening;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class MissionPVPBotManager : MissionManager
{
    /// <summary>
    /// Length of the normal phase in seconds. Setup overwrites both timers from configDefault, so
    /// these serialized values only matter before Setup runs.
    /// </summary>
    [SerializeField] private float timeSuddenDead = 180;
    [SerializeField] private float timeEndBattle = 300;
    /// <summary>
    /// Seconds of play since isStart became true, built up from Time.deltaTime in Update. No shown
    /// code resets it.
    /// </summary>
    private float timerBattle;
    public Text txtTimeLimit;
    public Text txtCountEnd;
    public GameObject goMatchOver;

    private PVPMatchState currentMatchState = PVPMatchState.Normal;
    private ConfigBotPvPRecord configBotPvP;
    private BotControl botControl;
    /// <summary>
    /// Text placed above the countdown: "Time left" in the normal phase, "Overtime" once sudden
    /// death begins.
    /// </summary>
    private string currentMatchStateName;
    /// <summary>
    /// The seconds value seen on the last frame with more than six seconds left, or the last digit
    /// flashed. The final countdown uses it to spot each drop to a new whole second.
    /// </summary>
    private int lastSecond = 0;
    private int tempSecond = 0;

    private bool isConnect = true;
    private bool isStart = false;
    /// <summary>
    /// Cleared when the app pauses. OnApplicationPause reads it on resume to know a pause was
    /// recorded.
    /// </summary>
    private bool isHasFocus = true;
    private ConfigUserRankRecord currentConfigUserRank;

    /// <summary>
    /// IsConnect writes this with GameTimestampManager time, and OnApplicationPause writes it with
    /// DateTime.UtcNow.
    /// </summary>
    private DateTime lastTimeHaveConnect;

    private DateTime lastTimeLostFocus;

    public bool IsConnect
    {
        get { return this.isConnect; }
        // Only a change of value toggles bot deployment, and only a change to false stamps the
        // time. A repeated false report while still offline keeps the first stamp, so the
        // five-second check below can pass. For example, loss at t=0 gives elapsed 0 and the
        // player stays; another false report at t=6 leaves the match. A true value never clears
        // the stamp.
        set
        {
            if (isConnect != value)
            {
                if (value)
                {
                    botControl.isCanDeploy = true;
                }
                else
                {
                    lastTimeHaveConnect = SingletonMono<GameTimestampManager>.instance.GetCurrentTime();
                    botControl.isCanDeploy = false;
                }
            }

            isConnect = value;
            if (!isConnect)
            {
                if ((SingletonMono<GameTimestampManager>.instance.GetCurrentTime() - lastTimeHaveConnect).TotalSeconds >=
                    5)
                {
                    // Unsubscribes before leaving so no further network event reaches this handler
                    // during the scene change.
                    SingletonMono<CheckNetworkConnection>.instance.NetworkChangeEvent -= CheckNetwork;
                    SingletonMono<LoadSceneManager>.instance.LoadScence("Buffer", () =>
                    {
                        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.PVPInfoView);
                    });
                }
            }
        }
    }

    public override void Setup()
    {
        base.Setup();
        ((LogicPlayerPVP)playerLogic).IsPlayWithBot = true;
        ((LogicPlayerPVP)playerLogic).ToggleShowWifiObject(true);
        ((LogicPlayerPVP)enemyLogic).ToggleShowWifiObject(false);
        currentConfigUserRank =
            ConfigManager.configUserRank.GetCurrentRank(SingletonMono<DataManager>.instance.PlayerData
                .playerMultiPlayerData.rankPoint);
        FirebaseAnalytics.LogEvent("PlayPVP_Bot", "Rank", currentConfigUserRank.rankLevel);
        int pointLose = currentConfigUserRank.pointLose;
        int pointWin = currentConfigUserRank.pointWin;
        // The loss is posted as a negative change before the match starts. On success the reply
        // text is parsed as an int and added to pointLose, so pointLose 10 and reply "5" give
        // SetWinLosePoint(pointWin, 15). int.Parse throws if the reply is not numeric. The failure
        // callback leaves to Buffer and shows a notify dialog.
        SingletonMono<FireBaseFunctionControl>.instance.OnPost(URLConfig.POST_CHANGEPOINTRANK,
            new PointRankUpdateServer() {pointChange = -pointLose}, false, (res) =>
            {
                if (res.IsSuccess)
                {
                    PhotonNetwork.player.SetWinLosePoint(pointWin,
                        pointLose + int.Parse(res.DataAsText));
                }
            }, (req) =>
            {
                NetworkManager.GetInstance().isDisconnectOnPurpose = true;
                SingletonMono<SoundManager>.instance.MuteAudioSourceIngame();
                SingletonMono<LoadSceneManager>.instance.LoadScence("Buffer", () =>
                {
                    SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.PVPInfoView);
                    SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.NotifyDialog,
                        new NotifyDialogParam()
                        {
                            notifyBanner = "KEY_UI_99",
                            notifyDetail = "KEY_UI_111",
                            callbackYes = null
                        });
                });
            });
        // Starting point for the disconnect timing in IsConnect.
        lastTimeHaveConnect = SingletonMono<GameTimestampManager>.instance.GetCurrentTime();
        isStart = false;
        txtCountEnd.gameObject.SetActive(false);
        timeSuddenDead = ConfigManager.configDefault.timeSuddenDeadPvP;
        timeEndBattle = ConfigManager.configDefault.limitTimeMatchPvP;
        currentMatchState = PVPMatchState.Normal;
        currentMatchStateName = "Time left" + "\n";
        TimeSpan t = TimeSpan.FromSeconds(timeSuddenDead);
        // Shows the full normal phase before the clock runs: 180 seconds gives "Time left", a line
        // break, then "03:00".
        txtTimeLimit.text = currentMatchStateName + string.Format("{00:0#;0}", t.Minutes) + ":" +
                            string.Format("{00:0#;00}", t.Seconds);
        // InitMission reads configBotPvP, so SetConfigBotPVP must run before Setup.
        InitMission();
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
    /// Sets up HP, names and avatars for both sides. It creates the player, enemy-troop and bot
    /// controllers, routes EnemyTroopControl events to the bot, and gives each side a commander
    /// built from its weapon config. The player's weapon comes from saved data and the bot's from
    /// configBotPvP.
    /// </summary>
    private void InitMission()
    {
        //Setup Player
        int playerHealth =
            ConfigManager.configUserLevel.GetConfigUserLevel(SingletonMono<DataManager>.instance.PlayerData
                .playerInfoData.playerCurrentLevel).health;
        playerLogic.SetupBaseHP(playerHealth);
        playerLogic.SetPlayerName(SingletonMono<DataManager>.instance.PlayerData.playerInfoData.playerName,
            SingletonMono<DataManager>.instance.PlayerData.playerInfoData.playerCurrentLevel);
        // Both avatars use the local player's rank level; the bot has no rank of its own here.
        playerLogic.imgPlayerAvatar.sprite = Resources.Load<Sprite>("Image/ImageRank/userRank_"+ currentConfigUserRank.rankLevel);
        //Setup Enemy
        int enemyHealth =
            ConfigManager.configUserLevel.GetConfigUserLevel(configBotPvP.botLevel).health;
        enemyLogic.SetupBaseHP(enemyHealth);

        enemyLogic.SetPlayerName(configBotPvP.botName, configBotPvP.botLevel);
        enemyLogic.imgPlayerAvatar.sprite = Resources.Load<Sprite>("Image/ImageRank/userRank_" + currentConfigUserRank.rankLevel);
        //Instance Player
        GameObject goPlayerControl =
            Instantiate(Resources.Load("Mission/PlayerControl", typeof(GameObject))) as GameObject;
        SingletonMono<PlayerControl>.instance.SetLogicPlayer(playerLogic);
        endMissionEvent += SingletonMono<PlayerControl>.instance.MissionEnd;
        SingletonMono<PlayerControl>.instance.SetLogicEnemy(enemyLogic);
        //Instance Enemy
        GameObject goEnemyControl =
            Instantiate(Resources.Load("Mission/EnemyTroopControl", typeof(GameObject))) as GameObject;
        SingletonMono<EnemyTroopControl>.instance.SetControlLogic(enemyLogic);
        SingletonMono<EnemyTroopControl>.instance.SetEnemyLogic(playerLogic);
        //Instance Bot
        GameObject goBotControl =
            Instantiate(Resources.Load("Ingame/BotControlPVP", typeof(GameObject)), transform, false) as GameObject;
        botControl = goBotControl.GetComponent<BotControl>();
        botControl.Setup(configBotPvP);
        //Listen In and Enemy Event
        SingletonMono<EnemyTroopControl>.instance.changeAttackPointEvent += botControl.OnAttackPointIncrease;
        SingletonMono<EnemyTroopControl>.instance.changeDefensePointEvent += botControl.OnDefensePointIncrease;
        SingletonMono<EnemyTroopControl>.instance.missionTimeOutEvent += botControl.OnMissionTimeOut;
        //Setup Commander for Player
        ConfigWeaponRecord playerConfigWeapon =
            ConfigManager.configWeapon.GetRecord(SingletonMono<DataManager>.instance.PlayerData.playerWeaponData
                .currentWeapon.id);
        ConfigWeaponLevelRecord playerConfigWeaponLevel = ConfigManager.configWeaponLevel.GetConfig(
            playerConfigWeapon.weapon_level,
            SingletonMono<DataManager>.instance.PlayerData.playerWeaponData.currentWeapon.level);
        playerLogic.SetupCommander(enemyLogic, playerConfigWeapon, playerConfigWeaponLevel,
            PhotonNetwork.AllocateViewID(), 1);
        // Started by name, between the two commander setups. It waits for the player's ship and
        // then lets the clock run.
        StartCoroutine("ShipPlayerArrive");
        //Setup Commander for Bot
        ConfigWeaponRecord botConfigWeapon =
            ConfigManager.configWeapon.GetRecord(configBotPvP.weaponId);
        ConfigWeaponLevelRecord botConfigWeaponLevel = ConfigManager.configWeaponLevel.GetConfig(
            botConfigWeapon.weapon_level,
            configBotPvP.weaponLevel);
        enemyLogic.SetupCommander(playerLogic, botConfigWeapon, botConfigWeaponLevel, PhotonNetwork.AllocateViewID(),
            -1);
    }

    System.Collections.IEnumerator ShipPlayerArrive()
    {
        // Update does nothing until this sets isStart, so the timer only counts once the ship has
        // finished moving.
        yield return new WaitUntil(() => playerLogic.isMoveDone);
        OnPlayerShipArrived();
        SingletonMono<IngameUIControl>.instance.MoveRectTopUIIngame();
        SingletonMono<PlayerControl>.instance.MoveBottomUIIngame();
        isStart = true;
    }


    public override void SetConfigBotPVP(ConfigBotPvPRecord configBotPvP)
    {
        this.configBotPvP = configBotPvP;
    }

    public override void OnPlayerDeployUnit(int idUnit, int levelUnit, Vector3 posSpawn, int indexCard,
        Action<bool> callbackDeploy)
    {
        ConfigUnitRecord unitRecord = ConfigManager.configUnit.GetRecord(idUnit);
        // A zero position means the player's default spawn point. Attack units then get a random
        // height between minYSpawn and maxYSpawn, keeping the given x and z.
        Vector3 spawnPos = (posSpawn == Vector3.zero) ? playerLogic.transPosSpawnUnit.position : posSpawn;
        if (unitRecord.unit_type == UnitType.Attack)
        {
            spawnPos = new Vector3(spawnPos.x, UnityEngine.Random.Range(playerLogic.minYSpawn, playerLogic.maxYSpawn),
                spawnPos.z);
        }

        ConfigUnitLevelRecord unitLevelRecord =
            ConfigManager.configUnitLevel.GetConfigUnitLevel(unitRecord.id, levelUnit);
        DataCreateUnit dataCreateUnit = new DataCreateUnit()
        {
            id = unitRecord.id,
            totalHP = unitLevelRecord.health,
            damage = unitLevelRecord.damage,
            attackRange = unitRecord.attack_range,
            attackSpeed = unitRecord.attack_speed,
            speedMove = unitRecord.move_speed,
            zoneType = unitRecord.zone_type,
            listAttackZoneType = unitRecord.GetListTargetType(),
            isPlayer = true,
            posBase = enemyLogic.transTargetBase.position,
            posTargetBase = playerLogic.transTargetBase.position,
            listComradeUnit = playerLogic.listUnit,
            listTargetUnit = enemyLogic.listUnit,
            checkPosXLeftRight = 1.0f,
            logicComrade = playerLogic,
            logicEnemy = enemyLogic,
            rangeAttackY = UnityEngine.Random.Range(unitRecord.minAttackRangeY, unitRecord.maxAttackRangeY),
            rangeDetectY = UnityEngine.Random.Range(unitRecord.minDetectRangeY, unitRecord.maxDetectRangeY),

            unitType = unitRecord.unit_type,
            classType = unitRecord.class_type,
            attackType = unitRecord.attack_type,
            attackTargetType = unitRecord.attack_target_type,
            defendLost = unitRecord.defend_lost,
            rangeDetect = unitRecord.range_detect,
            prefabName = unitRecord.prefab_name,
            radiusEffect = unitRecord.radius_effect,
            numberTarget = unitRecord.number_target,

            nameAttackClipSFX = unitRecord.nameAttackClipSFX,
            nameDieClipSFX = unitRecord.nameDieClipSFX,
            isEnemy = false,
            level = levelUnit,
            isMonster = false
        };
        // Points are taken before the unit is deployed. The callback always reports success
        // because this method has no failure branch.
        SingletonMono<PlayerControl>.instance.SubtractPoint(unitRecord);
        SingletonMono<PlayerControl>.instance.DeployUnit(unitRecord, dataCreateUnit, spawnPos,
            PhotonNetwork.AllocateViewID(), true);
        callbackDeploy(true);
    }

    #region EndGame

    public override void OnShowEndDialog(bool isLocalPlayerWin)
    {
        if (isLocalPlayerWin)
        {
            // Each result sequence stops any running one first, so only one match-over banner and
            // dialog run at a time.
            StopCoroutine("DelayShowDialogResult");
            StartCoroutine("DelayShowDialogResult", DialogIndex.WinOnlineDialog);
        }
        else
        {
            StopCoroutine("DelayShowDialogResult");
            StartCoroutine("DelayShowDialogResult", DialogIndex.LoseOnlineDialog);
        }
    }

    /// <summary>
    /// Moves one shield from the loser to the opponent and raises the opponent's score. In sudden
    /// death that first point ends the match in the opponent's favour.
    /// </summary>
    public override void OnPlayerLoseScore(LogicPlayer logicLoseShield)
    {
        logicLoseShield.LoseOneShield();
        LogicPlayer oponent = playerLogic == logicLoseShield ? enemyLogic : playerLogic;
        oponent.WinOneShield();
        oponent.Score++;
        //Sudden Dead check end game
        if (currentMatchState == PVPMatchState.SuddenDead)
        {
            bool isOpponentIsPlayer = playerLogic == oponent;
            if (isOpponentIsPlayer)
            {
                EndMission(BattleResult.WinLose, true);
                StopCoroutine("DelayShowDialogResult");
                StartCoroutine("DelayShowDialogResult", DialogIndex.WinOnlineDialog);
            }
            else
            {
                EndMission(BattleResult.WinLose, false);
                StopCoroutine("DelayShowDialogResult");
                StartCoroutine("DelayShowDialogResult", DialogIndex.LoseOnlineDialog);
            }
        }
    }

    #endregion

    private void Update()
    {
        // isBattleEnd belongs to the base class; once it is set, the clock and countdown freeze.
        if (isBattleEnd || !isStart) return;
        timerBattle += Time.deltaTime;
        //Match Timer
        float matchRemaining = 0;
        // With timeSuddenDead 180 and timeEndBattle 300: at 100 s the clock shows 80 left; at 200
        // s CheckSuddenDead runs and the clock shows 100 left.
        if (timerBattle < timeSuddenDead)
        {
            matchRemaining = timeSuddenDead - timerBattle;
        }
        else if (timerBattle < timeEndBattle)
        {
            // Called on every frame of this phase, but it only acts while the state is still
            // Normal.
            CheckSuddenDead();
            matchRemaining = timeEndBattle - timerBattle;
        }
        else
        {
            // Past timeEndBattle, matchRemaining stays 0. Only a tie is handled here.
            if (!isBattleEnd)
            {
                CheckEndBattle();
            }
        }

        if (!isBattleEnd)
        {
            TimeSpan t = TimeSpan.FromSeconds(matchRemaining);
            txtTimeLimit.text = currentMatchStateName + string.Format("{00:0#;0}", t.Minutes) + ":" +
                                string.Format("{00:0#;00}", t.Seconds);
            // The final countdown starts at six seconds. For example, 6.1 s left records
            // lastSecond 6, and 5.9 s left gives Seconds 5, so "5" flashes. The digit fades in
            // yellow over 0.1 s, fades out over 0.2 s after a 0.7 s delay, and is then hidden.
            if (matchRemaining <= 6)
            {
                tempSecond = t.Seconds;
                if (tempSecond < lastSecond)
                {
                    lastSecond = tempSecond;
                    txtCountEnd.gameObject.SetActive(true);
                    txtCountEnd.text = lastSecond.ToString();
                    txtCountEnd.color = Color.clear;
                    txtCountEnd.DOColor(Color.yellow, 0.1f);
                    txtCountEnd.DOColor(Color.clear, 0.2f).SetDelay(0.7f).OnComplete(() => { txtCountEnd.gameObject.SetActive(false); });
                }
            }
            else
            {
                // Because this keeps running during the long part of each phase, the jump from the
                // last seconds of the normal phase to the start of overtime resets lastSecond
                // before the next countdown.
                lastSecond = t.Seconds;
            }
        }
    }

    #region Check End Game

    private void CheckSuddenDead()
    {
        // The leader at the end of the normal phase wins at once. A tie switches to SuddenDead,
        // sets the base class's cooldownMultiple to 2 and relabels the clock "Overtime".
        if (currentMatchState == PVPMatchState.Normal)
        {
            if (playerLogic.Score > enemyLogic.Score)
            {
                EndMission(BattleResult.WinLose, true);
                isBattleEnd = true;
                currentMatchState = PVPMatchState.End;
                StopCoroutine("DelayShowDialogResult");
                StartCoroutine("DelayShowDialogResult", DialogIndex.WinOnlineDialog);
            }
            else if (playerLogic.Score < enemyLogic.Score)
            {
                EndMission(BattleResult.WinLose, false);

                isBattleEnd = true;
                currentMatchState = PVPMatchState.End;
                StopCoroutine("DelayShowDialogResult");
                StartCoroutine("DelayShowDialogResult", DialogIndex.LoseOnlineDialog);
            }
            else
            {
                currentMatchState = PVPMatchState.SuddenDead;
                cooldownMultiple = 2f;
                currentMatchStateName = "Overtime" + "\n";
            }
        }
    }

    private void CheckEndBattle()
    {
        // Reached only after timeEndBattle, and it ends the match as a draw only when the scores
        // are equal.
        if (playerLogic.Score == enemyLogic.Score)
        {
            EndMission(BattleResult.Draw, false);
            StopCoroutine("DelayShowDialogResult");
            StartCoroutine("DelayShowDialogResult", DialogIndex.DrawOnlineDialog);
        }
    }

    #endregion

    #region Application Pause

    /// <summary>
    /// Pausing stamps UtcNow into the same field the connection check uses. On resume, a pause of
    /// five seconds or more leaves to Buffer, closes all dialogs and shows the notify dialog. A
    /// shorter pause just restores focus.
    /// </summary>
    private void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            isHasFocus = false;
            lastTimeHaveConnect = DateTime.UtcNow;
        }

        if (!isPause)
        {
            if (!isHasFocus)
            {
                if ((DateTime.UtcNow - lastTimeHaveConnect).TotalSeconds >= 5)
                {
                    NetworkManager.GetInstance().isDisconnectOnPurpose = true;
                    SingletonMono<LoadSceneManager>.instance.LoadScence("Buffer", () =>
                    {
                        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.PVPInfoView);
                        SingletonMono<DialogManager>.instance.HideAllDialog();
                        SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.NotifyDialog,
                            new NotifyDialogParam()
                            {
                                notifyBanner = "KEY_UI_99",
                                notifyDetail = "KEY_UI_111",
                                callbackYes = null
                            });
                    });
                }
                else
                {
                    isHasFocus = true;
                }
            }
            else
            {
                isHasFocus = true;
            }
           
        }
    }

    #endregion

    #region victoryaCrown

    /// <summary>
    /// Shows the match-over object for 1.5 seconds, then hides it and opens the given result
    /// dialog.
    /// </summary>
    System.Collections.IEnumerator DelayShowDialogResult(DialogIndex dialogInDex)
    {
        goMatchOver.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        goMatchOver.SetActive(false);
        SingletonMono<DialogManager>.instance.ShowDialog(dialogInDex);
    }

    #endregion
}
