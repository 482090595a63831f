/*
 * Runs a two-player online match over Photon on top of MissionManager: Setup starts a readiness
 * handshake that either times out, reacts to a killed room, or, once both players are ready, sends
 * RpcSetup to configure both sides and then RpcOnStart to start the clock. Local actions such as
 * deploying a unit or firing the commander skill are not applied directly; they are broadcast as
 * buffered RPCs, and each client applies them on receipt, mirroring the opponent's positions and
 * skipping those whose view ID already exists. The master client decides scoring, sudden death and
 * draws and stores the match state in the room, which the result handlers read to ignore late
 * messages. A once-per-second ping lets a remote client take the master role when the master stops
 * answering, and SyncState copies the master's clock and state to a joining or refocused client.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class MissionPVPManager : MissionManager
{
    #region Variables
    /// <summary>
    /// Set in SwitchEmptyView before RpcSetup is sent; the win, score and deploy handlers compare
    /// an RPC's sender with these to tell whose action it was.
    /// </summary>
    private PhotonPlayer localPlayer;
    private PhotonPlayer opponentPlayer;

    /// <summary>
    /// Seconds between ping checks in Update; timer accumulates frame time toward it and is reset
    /// to 0 at each check.
    /// </summary>
    private float timeLoopCheckPing = 1f;
    private float timer;

    /// <summary>
    /// Bounds for the random spawn height given to Attack-type units in OnPlayerDeployUnit.
    /// </summary>
    [SerializeField]
    private float minYSpawn;
    [SerializeField]
    private float maxYSpawn;

    /// <summary>
    /// Both defaults are replaced from the config in Setup; the battle runs in normal time until
    /// timerBattle reaches timeSuddenDead, in overtime until timeEndBattle, and after that
    /// CheckEndBattle decides.
    /// </summary>
    private float timeSuddenDead = 180;
    private float timeEndBattle = 300;
    /// <summary>
    /// Seconds since RpcOnStart, advanced only by CheckTimeBattle and overwritten by SyncState with
    /// the master's value.
    /// </summary>
    private float timerBattle;
    public Text txtTimeLimit;
    public Text txtCountEnd;
    public GameObject goMatchOver;
    /// <summary>
    /// Prefix of txtTimeLimit, switched between normal time and overtime by RpcOnChangeMatchState
    /// and SyncState.
    /// </summary>
    private string currentMatchStateName;

    /// <summary>
    /// lastSecond holds the last whole second shown by the end countdown, so the pop animation
    /// plays once per second change rather than every frame.
    /// </summary>
    private int lastSecond;
    private int tempSecond;

    /// <summary>
    /// Completion callbacks of pending deploy requests keyed by card index; added in
    /// OnPlayerDeployUnit, resolved with true when the request comes back through the server, or
    /// with false in OnJoinedRoom.
    /// </summary>
    private Dictionary<int, Action<bool>> dicCallbackDeployLocals = new Dictionary<int, Action<bool>>();
    private PVPMatchState currentMatchState = PVPMatchState.Normal;

    /// <summary>
    /// isStart gates the battle clock; isSetup makes RpcSetup run only once although both clients
    /// send it.
    /// </summary>
    private bool isStart;
    private bool isSetup;

    /// <summary>
    /// Rank record chosen from the player's rank points; supplies the points lost and won and the
    /// avatar for this match.
    /// </summary>
    private ConfigUserRankRecord currentConfigUserRank;
    #endregion

    #region Setup
    /// <summary>
    /// Resets the per-match flags, reads the timing from the config, shows the time until sudden
    /// death and starts three named coroutines; whichever finishes its wait first stops the other
    /// two by name, so the names must stay in step.
    /// </summary>
    public override void Setup()
    {
        base.Setup();

        isSetup = false;

        currentConfigUserRank = ConfigManager.configUserRank.GetCurrentRank(SingletonMono<DataManager>.instance.PlayerData.playerMultiPlayerData.rankPoint);

        FirebaseAnalytics.LogEvent("PlayPVP_User", "Rank", currentConfigUserRank.rankLevel);
			
        isStart = false;
        txtCountEnd.gameObject.SetActive(false);

        timeSuddenDead = ConfigManager.configDefault.timeSuddenDeadPvP;
        timeEndBattle = ConfigManager.configDefault.limitTimeMatchPvP;
        currentMatchState = PVPMatchState.Normal;
        currentMatchStateName = "Time left\n";

        // Example: with timeSuddenDead 180 the TimeSpan splits into 3 minutes and 0 seconds for
        // the label.
        TimeSpan t = TimeSpan.FromSeconds(timeSuddenDead);
        txtTimeLimit.text = currentMatchStateName + string.Format("{00:0#;0}", t.Minutes)
                                        + ":" + string.Format("{00:0#;00}", t.Seconds);
        StartCoroutine("SwitchEmptyView");
        StartCoroutine("WaitPlayerConnect");
        StartCoroutine("WaitRoomKilled");
    }
    /// <summary>
    /// Timeout branch: if both players are not ready within 60 seconds, marks the room as killed so
    /// the other client's WaitRoomKilled also reacts, waits until the room reports the flag, then
    /// disconnects and shows a dialog whose confirm button loads the Buffer scene and opens
    /// PVPInfoView.
    /// </summary>
    private IEnumerator WaitPlayerConnect()
    {
        yield return new WaitForSeconds(60);

        StopCoroutine("SwitchEmptyView");
        StopCoroutine("WaitRoomKilled");

        PhotonNetwork.room.SetKillRoom();
        yield return new WaitUntil(() => PhotonNetwork.room.GetRoomKilled());
        // The flag is raised before Disconnect so the coming disconnect is marked as intentional
        // in NetworkManager.
        NetworkManager.GetInstance().isDisconnectOnPurpose = true;
        PhotonNetwork.Disconnect();

        SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.NotifyDialog, new NotifyDialogParam()
        {
            notifyBanner = "KEY_UI_99",
            notifyDetail = "KEY_UI_110",
            callbackYes = () =>
            {
                SingletonMono<LoadSceneManager>.instance.LoadScence("Buffer", () =>
                {
                    SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.PVPInfoView);
                });
            }
        });
    }
    /// <summary>
    /// Reacts to the room being killed by either client before the match starts, disconnecting and
    /// showing the same dialog as the timeout path.
    /// </summary>
    private IEnumerator WaitRoomKilled()
    {
        yield return new WaitUntil(() => PhotonNetwork.room.GetRoomKilled());

        StopCoroutine("SwitchEmptyView");
        StopCoroutine("WaitPlayerConnect");
        
        NetworkManager.GetInstance().isDisconnectOnPurpose = true;
        PhotonNetwork.Disconnect();
        
        SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.NotifyDialog, new NotifyDialogParam()
        {
            notifyBanner = "KEY_UI_99",
            notifyDetail = "KEY_UI_110",
            callbackYes = () =>
            {
                SingletonMono<LoadSceneManager>.instance.LoadScence("Buffer", () =>
                {
                    SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.PVPInfoView);
                });
            }
        });
    }
    /// <summary>
    /// Marks this client ready, caches both players and waits for both ready flags; once they are
    /// set, the timeout and room-killed coroutines are no longer needed.
    /// </summary>
    private IEnumerator SwitchEmptyView()
    {
        PhotonNetwork.player.SetReady();

        localPlayer = PhotonNetwork.player;
        // Takes the first entry of otherPlayers as the opponent; the match is built for exactly
        // two players.
        opponentPlayer = PhotonNetwork.otherPlayers[0];

        yield return new WaitUntil(() => localPlayer.GetPlayerIsReady() && opponentPlayer.GetPlayerIsReady());

        StopCoroutine("WaitPlayerConnect");
        StopCoroutine("WaitRoomKilled");

        // Repeats the view switch each frame until the view manager reports EmptyView as current.
        while (SingletonMono<ViewManager>.instance.CurrentView.viewIndex != ViewIndex.EmptyView)
        {
            SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.EmptyView);

            yield return null;
        }

        // Each client sends this to everyone, so every client receives RpcSetup twice and isSetup
        // drops the second.
        photonView.RPC("RpcSetup", PhotonTargets.AllViaServer);
    }
    /// <summary>
    /// Builds the match once: charges the rank-point loss up front, fills both LogicPlayers from
    /// the Photon player properties, attaches PhotonViews with the shared view IDs, creates the two
    /// control objects and sets up both commanders.
    /// </summary>
    [PunRPC]
    private void RpcSetup()
    {
        if (isSetup) return;
        
        isSetup = true;

        int pointLose = currentConfigUserRank.pointLose;
        int pointWin = currentConfigUserRank.pointWin;

        // Posts a change of minus pointLose; on success the reply is parsed as a point total and
        // stored with pointWin as this player's win/lose points. Example: pointLose 10 and a
        // returned total of 490 store pointWin and 500.
        SingletonMono<FireBaseFunctionControl>.instance.OnPost(URLConfig.POST_CHANGEPOINTRANK, new PointRankUpdateServer()
        {
            pointChange = -pointLose
        }, false, res =>
        {
            if (res.IsSuccess)
            {
                int totalPoint = int.Parse(res.DataAsText);
                   
                PhotonNetwork.player.SetWinLosePoint(pointWin, pointLose + totalPoint);
            }
        });

        ((LogicPlayerPVP)playerLogic).IsPlayWithBot = false;
        ((LogicPlayerPVP)playerLogic).ToggleShowWifiObject(true);

        ((LogicPlayerPVP)enemyLogic).ToggleShowWifiObject(false);

        playerLogic.SetupBaseHP(localPlayer.GetPlayerHealth());
        playerLogic.SetPlayerName(localPlayer.GetPlayerName(), localPlayer.GetPlayerCurrentLevel());
        playerLogic.gameObject.AddComponent<PhotonView>().viewID = localPlayer.GetLogicPlayerViewId(); // phai add sau khi setup logic o tren
        playerLogic.imgPlayerAvatar.sprite = Resources.Load<Sprite>("Image/ImageRank/userRank_" + currentConfigUserRank.rankLevel);

        enemyLogic.SetupBaseHP(opponentPlayer.GetPlayerHealth());
        enemyLogic.SetPlayerName(opponentPlayer.GetPlayerName(), opponentPlayer.GetPlayerCurrentLevel());
        enemyLogic.gameObject.AddComponent<PhotonView>().viewID = opponentPlayer.GetLogicPlayerViewId(); // phai add sau khi setup logic o tren
        enemyLogic.imgPlayerAvatar.sprite = Resources.Load<Sprite>("Image/ImageRank/userRank_" + opponentPlayer.GetPlayerRank());
        
        // The prefab is instantiated before SingletonMono<PlayerControl>.instance is used on the
        // following lines.
        var playerControl = Instantiate(Resources.Load("Mission/PlayerControl", typeof(GameObject))) as GameObject;
        SingletonMono<PlayerControl>.instance.SetLogicPlayer(playerLogic);
        endMissionEvent += SingletonMono<PlayerControl>.instance.MissionEnd; // phai add event sau khi instance o tren

        SingletonMono<PlayerControl>.instance.SetLogicEnemy(enemyLogic);

        // Same pattern for OpponentControl, which drives enemyLogic against playerLogic and is
        // also hooked to endMissionEvent.
        var opponentControl = Instantiate(Resources.Load("Mission/OpponentControl", typeof(GameObject))) as GameObject;
        SingletonMono<OpponentControl>.instance.SetControlledLogic(enemyLogic);
        endMissionEvent += SingletonMono<OpponentControl>.instance.MissionEnd;
        SingletonMono<OpponentControl>.instance.SetLogicEnemy(playerLogic);
        

        ConfigWeaponRecord configWeaponRecord = ConfigManager.configWeapon.GetRecord(localPlayer.GetPlayerWeaponID());
        ConfigWeaponLevelRecord weaponLevelConfig = ConfigManager.configWeaponLevel.GetConfig(configWeaponRecord.weapon_level, localPlayer.GetPlayerWeaponLevel());
        // The last argument is a side sign, 1 for the local commander and -1 for the opponent,
        // matching checkPosXLeftRight in the unit data.
        playerLogic.SetupCommander(enemyLogic, configWeaponRecord, weaponLevelConfig, localPlayer.GetCommanderViewId(), 1);

        // Waits for the local ship to finish moving; started between the two commander setups.
        StartCoroutine("ShipPlayerArrive");

        ConfigWeaponRecord opwConfigWeaponRecord = ConfigManager.configWeapon.GetRecord(opponentPlayer.GetPlayerWeaponID());
        ConfigWeaponLevelRecord opweaponLevelConfig = ConfigManager.configWeaponLevel.GetConfig(opwConfigWeaponRecord.weapon_level, opponentPlayer.GetPlayerWeaponLevel());
        enemyLogic.SetupCommander(playerLogic, opwConfigWeaponRecord, opweaponLevelConfig, opponentPlayer.GetCommanderViewId(), -1);

    }
    /// <summary>
    /// Once the local ship has arrived, slides in the in-game UI; only the master then broadcasts
    /// RpcOnStart, buffered so a client joining later also starts its clock.
    /// </summary>
    private IEnumerator ShipPlayerArrive()
    {
        yield return new WaitUntil(()=>playerLogic.isMoveDone);

        SingletonMono<IngameUIControl>.instance.MoveRectTopUIIngame();
        SingletonMono<PlayerControl>.instance.MoveBottomUIIngame();

        if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("RpcOnStart", PhotonTargets.AllBufferedViaServer);
        }
    }
    /// <summary>
    /// Enables CheckTimeBattle, which counts match time from this point.
    /// </summary>
    [PunRPC]
    private void RpcOnStart()
    {
        isStart = true;
    }
    #endregion

    #region Deploy Unit
    /// <summary>
    /// Requests a deploy for a card; a second request for the same card index is ignored while one
    /// is pending. Random attack and detect heights, and for Attack units a random spawn height,
    /// are rolled here once and sent in the RPC so both clients build the unit with the same
    /// values; a ySpawn of 0 means keep the given position's height. The allocated view ID names
    /// the unit on both clients.
    /// </summary>
    public override void OnPlayerDeployUnit(int idUnit, int levelUnit, Vector3 posSpawn, int indexCard, Action<bool> callbackDeploy)
    {
        if (dicCallbackDeployLocals.ContainsKey(indexCard)) return;
        dicCallbackDeployLocals.Add(indexCard, callbackDeploy);

        ConfigUnitRecord record = ConfigManager.configUnit.GetRecord(idUnit);
        float _rangeAttackY = UnityEngine.Random.Range(record.minAttackRangeY, record.maxAttackRangeY);
        float _rangeDetectY = UnityEngine.Random.Range(record.minDetectRangeY, record.maxDetectRangeY);
        float ySpawn = 0;

        if (record.unit_type == UnitType.Attack)
        {
            ySpawn = UnityEngine.Random.Range(minYSpawn, maxYSpawn);
        }

        int photonViewID = PhotonNetwork.AllocateViewID();
        // Buffered and routed via the server, so this client too creates its own unit only when
        // the message returns, in RpcOnOpponentDeployUnit.
        photonView.RPC("RpcOnOpponentDeployUnit", PhotonTargets.AllBufferedViaServer, indexCard, idUnit, levelUnit, posSpawn, ySpawn, _rangeAttackY, _rangeDetectY, photonViewID);
    }
    /// <summary>
    /// Applies a deploy as the local player's: returns when a view with the ID already exists, uses
    /// the player's default spawn point for a zero position, replaces the height with ySpawn when
    /// nonzero, subtracts the unit's points through PlayerControl and creates the unit.
    /// </summary>
    [PunRPC]
    private void RpcOnLocalPlayerDeployUnit(int idUnit, int levelUnit, Vector3 posSpawn, float ySpawn, float _rangeAttackY, float _rangeDetectY, int photonViewID, PhotonMessageInfo info)
    {
        if (PhotonView.Find(photonViewID)) return;

        // Example: posSpawn (2, 1, 0) with ySpawn 3 becomes (2, 3, 0); a zero posSpawn uses
        // transPosSpawnUnit.
        Vector3 _spawnPos = posSpawn == Vector3.zero ? playerLogic.transPosSpawnUnit.position : posSpawn;
        if (ySpawn != 0) _spawnPos = new Vector3(_spawnPos.x, ySpawn);

        ConfigUnitRecord record = ConfigManager.configUnit.GetRecord(idUnit);

        SingletonMono<PlayerControl>.instance.SubtractPoint(record);
        PlayerDeployUnit(idUnit, levelUnit, _spawnPos, _rangeAttackY, _rangeDetectY, photonViewID);
    }

    /// <summary>
    /// Builds the unit data for the local side from the unit record and its level record and hands
    /// it to PlayerControl with the shared view ID; comrades are playerLogic's units, targets are
    /// enemyLogic's, and checkPosXLeftRight is 1.
    /// </summary>
    private void PlayerDeployUnit(int idUnit, int levelUnit, Vector3 posSpawn, float _rangeAttackY, float _rangeDetectY, int photonViewID)
    {
        ConfigUnitRecord record = ConfigManager.configUnit.GetRecord(idUnit);
        ConfigUnitLevelRecord recordLevelConfig = ConfigManager.configUnitLevel.GetConfigUnitLevel(record.id, levelUnit);

        DataCreateUnit data = new DataCreateUnit()
        {
            id = record.id,
            totalHP = recordLevelConfig.health,
            damage = recordLevelConfig.damage,
            attackRange = record.attack_range,
            attackSpeed = record.attack_speed,
            speedMove = record.move_speed,
            zoneType = record.zone_type,
            listAttackZoneType = record.GetListTargetType(),
            isPlayer = true,

            posBase = enemyLogic.transTargetBase.position,
            posTargetBase = playerLogic.transTargetBase.position,
            listComradeUnit = playerLogic.listUnit,
            listTargetUnit = enemyLogic.listUnit,
            checkPosXLeftRight = 1,
            logicComrade = playerLogic,
            logicEnemy = enemyLogic,
            rangeAttackY = _rangeAttackY,
            rangeDetectY = _rangeDetectY,
            unitType = record.unit_type,
            classType = record.class_type,
            attackType = record.attack_type,
            attackTargetType = record.attack_target_type,
            defendLost = record.defend_lost,
            rangeDetect = record.range_detect,
            prefabName = record.prefab_name,
            radiusEffect = record.radius_effect,
            numberTarget = record.number_target,
            nameAttackClipSFX = record.nameAttackClipSFX,
            nameDieClipSFX = record.nameDieClipSFX,
            isEnemy = false,
            level = levelUnit,
            isMonster = false
        };
        SingletonMono<PlayerControl>.instance.DeployUnit(record, data, posSpawn, photonViewID, true);
    }

    /// <summary>
    /// Receives every deploy, including this client's own. An existing view with the ID means the
    /// unit was already created, for example when a buffered RPC is replayed, so the call is
    /// dropped. The sender decides the side: the local player's units use the sent position, the
    /// opponent's are mirrored in x.
    /// </summary>
    [PunRPC]
    private void RpcOnOpponentDeployUnit(int indexCard, int idUnit, int levelUnit, Vector3 posSpawn, float ySpawn, float _rangeAttackY, float _rangeDetectY, int photonViewID, PhotonMessageInfo info)
    {
        if (PhotonView.Find(photonViewID)) return;

        if (info.sender == localPlayer)
        {
            Vector3 _spawnPos = posSpawn == Vector3.zero ? playerLogic.transPosSpawnUnit.position : posSpawn;
            if (ySpawn != 0) _spawnPos = new Vector3(_spawnPos.x, ySpawn);

            ConfigUnitRecord record = ConfigManager.configUnit.GetRecord(idUnit);

            SingletonMono<PlayerControl>.instance.SubtractPoint(record);
            PlayerDeployUnit(idUnit, levelUnit, _spawnPos, _rangeAttackY, _rangeDetectY, photonViewID);


            // execute callback
            if (dicCallbackDeployLocals.ContainsKey(indexCard))
            {
                // Only the client that requested the deploy has an entry for the card; it is told
                // the deploy succeeded and the card index is freed for the next request.
                dicCallbackDeployLocals[indexCard](true);
                dicCallbackDeployLocals.Remove(indexCard);
            }
        }
        else
        {
            // Mirrors the opponent's x so its units come from the other side. Example: posSpawn
            // (3, 2) with ySpawn 0 becomes (-3, 2), and with ySpawn 1.5 it becomes (-3, 1.5); a
            // zero position uses enemyLogic's spawn point.
            Vector3 _spawnPos = posSpawn == Vector3.zero ? enemyLogic.transPosSpawnUnit.position : new Vector3(-posSpawn.x, ySpawn != 0 ? ySpawn : posSpawn.y);
            OpponentDeployUnit(idUnit, levelUnit, _spawnPos, _rangeAttackY, _rangeDetectY, photonViewID);
        }
    }
    /// <summary>
    /// Same as PlayerDeployUnit for the opponent's side: the two logics are swapped,
    /// checkPosXLeftRight is -1, isEnemy is true and OpponentControl creates the unit.
    /// </summary>
    private void OpponentDeployUnit(int idUnit, int levelUnit, Vector3 posSpawn, float _rangeAttackY, float _rangeDetectY, int photonViewID)
    {
        ConfigUnitRecord record = ConfigManager.configUnit.GetRecord(idUnit);
        ConfigUnitLevelRecord recordLevelConfig =ConfigManager.configUnitLevel.GetConfigUnitLevel(record.id, levelUnit);

        DataCreateUnit data = new DataCreateUnit()
        {
            id = record.id,
            totalHP = recordLevelConfig.health,
            damage = recordLevelConfig.damage,
            attackRange = record.attack_range,
            attackSpeed = record.attack_speed,
            speedMove = record.move_speed,
            zoneType = record.zone_type,
            listAttackZoneType = record.GetListTargetType(),
            isPlayer = false,

            posBase = playerLogic.transTargetBase.position,
            posTargetBase = enemyLogic.transTargetBase.position,
            listComradeUnit = enemyLogic.listUnit,
            listTargetUnit = playerLogic.listUnit,
            checkPosXLeftRight = -1,
            logicComrade = enemyLogic,
            logicEnemy = playerLogic,
            rangeAttackY = _rangeAttackY,
            rangeDetectY = _rangeDetectY,
            unitType = record.unit_type,
            classType = record.class_type,
            attackType = record.attack_type,
            attackTargetType = record.attack_target_type,
            defendLost = record.defend_lost,
            rangeDetect = record.range_detect,
            prefabName = record.prefab_name,
            radiusEffect = record.radius_effect,
            numberTarget = record.number_target,
            nameAttackClipSFX = record.nameAttackClipSFX,
            nameDieClipSFX = record.nameDieClipSFX,
            isEnemy = true,
            level = levelUnit,
            isMonster = false
        };
        SingletonMono<OpponentControl>.instance.DeployUnit(record, data, posSpawn, photonViewID, true);
    }
    #endregion

    #region End Game
    /// <summary>
    /// Results are announced by the master; a non-master waits in WaitShowEndDialog until it
    /// becomes master, for example after the master leaves, and then announces.
    /// </summary>
    public override void OnShowEndDialog(bool isLocalPlayerWin)
    {
        if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("RpcOnShowEndDialog", PhotonTargets.AllBufferedViaServer, isLocalPlayerWin);
        }
        else
        {
            StartCoroutine("WaitShowEndDialog", isLocalPlayerWin);
        }
    }
    /// <summary>
    /// Stopped by RpcOnShowEndDialog when an announcement arrives first.
    /// </summary>
    private IEnumerator WaitShowEndDialog(bool isLocalPlayerWin)
    {
        yield return new WaitUntil(() => PhotonNetwork.isMasterClient);
        photonView.RPC("RpcOnShowEndDialog", PhotonTargets.AllBufferedViaServer, isLocalPlayerWin);
    }
    /// <summary>
    /// The flag is relative to the sender. Example: if the sender says it won, the sender sees a
    /// win and the other client a loss; if it says it lost, only the other client sees a win. A
    /// room already in End state ignores the call.
    /// </summary>
    [PunRPC]
    private void RpcOnShowEndDialog(bool isLocalPlayerWin, PhotonMessageInfo info)
    {
        StopCoroutine("WaitShowEndDialog");

        if (PhotonNetwork.room.GetMatchState() == PVPMatchState.End) return;

        bool isWin = isLocalPlayerWin ? info.sender == localPlayer : info.sender == opponentPlayer;
        isBattleEnd = true;
        if (isWin)
        {
            // The winner records its own ID in the room, which SyncState reads to rebuild the
            // result for a resyncing client.
            PhotonNetwork.room.SetPlayerWin(localPlayer.ID);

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
    /// Only the master reports a lost shield; the flag is true when the side that lost it is not
    /// the master's own, meaning the master scored.
    /// </summary>
    public override void OnPlayerLoseScore(LogicPlayer logicLoseScore)
    {
        if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("RpcOnPlayerScore", PhotonTargets.AllBufferedViaServer, logicLoseScore != playerLogic);
        }
    }
    /// <summary>
    /// Reads the flag relative to the sender as RpcOnShowEndDialog does, then moves one shield from
    /// loser to scorer; only the scoring client raises its own score property. In overtime the
    /// first score ends the match on both clients and the master sets the End state.
    /// </summary>
    [PunRPC]
    private void RpcOnPlayerScore(bool isLocalPlayerScore, PhotonMessageInfo info)
    {
        if (isBattleEnd || 
            PhotonNetwork.room.GetMatchState() == PVPMatchState.End) return;

        bool isSenderScore = isLocalPlayerScore ? info.sender == localPlayer : info.sender == opponentPlayer;
        if (isSenderScore)
        {
            localPlayer.PlusPlayerScore();
            enemyLogic.LoseOneShield();
            playerLogic.WinOneShield();
        }
        else
        {
            playerLogic.LoseOneShield();
            enemyLogic.WinOneShield();
        }

        PVPMatchState matchState = PhotonNetwork.room.GetMatchState();
        if (currentMatchState == PVPMatchState.SuddenDead)
        {
            if (isSenderScore)
            {
                StopCoroutine("DelayShowDialogResult");
                StartCoroutine("DelayShowDialogResult", DialogIndex.WinOnlineDialog);
                EndMission(BattleResult.WinLose, true);

                PhotonNetwork.room.SetPlayerWin(localPlayer.ID);
            }
            else
            {
                StopCoroutine("DelayShowDialogResult");
                StartCoroutine("DelayShowDialogResult", DialogIndex.LoseOnlineDialog);
                EndMission(BattleResult.WinLose, false);
            }

            if (PhotonNetwork.isMasterClient)
            {
                photonView.RPC("RpcOnChangeMatchState", PhotonTargets.AllBuffered, (int)PVPMatchState.End);
            }
        }
    }
    #endregion

    #region Commander Skill
    public override void OnPlayerCommanderActiveSkill()
    {
        int photonViewID = PhotonNetwork.AllocateViewID();
        photonView.RPC("RPCOnOpponentCommanderActiveSkill", PhotonTargets.AllBufferedViaServer, photonViewID);
    }
    /// <summary>
    /// The view ID allocated in OnPlayerCommanderActiveSkill serves only this check: the skill is
    /// skipped if a PhotonView with that ID exists, otherwise the sender's commander fires on each
    /// client.
    /// </summary>
    [PunRPC]
    private void RPCOnOpponentCommanderActiveSkill(int photonViewID, PhotonMessageInfo info)
    {
        if (PhotonView.Find(photonViewID)) return;

        if (info.sender == localPlayer)
        {
            playerLogic.CommanderActiveSkill();
        }
        else
        {
            enemyLogic.CommanderActiveSkill();
        }
    }
    #endregion

    /// <summary>
    /// The battle clock runs every frame, the ping check only while connected and once per
    /// timeLoopCheckPing.
    /// </summary>
    private void Update()
    {
        CheckTimeBattle();
    
        if (PhotonNetwork.connectionState != ConnectionState.Connected) return;

        timer += Time.deltaTime;
        
        if (timer >= timeLoopCheckPing)
        {
            timer = 0;

            RemoteClientPingToMasterClient();
        }
    }

    /// <summary>
    /// A non-master client with ping under 300 ms pings the master and restarts a 0.75 second
    /// takeover timer; a reply in MasterClientPingRemoteClient cancels it, otherwise this client
    /// makes itself master. With the one-second check, each cycle starts a fresh timer.
    /// </summary>
    private void RemoteClientPingToMasterClient()
    {
        if (!PhotonNetwork.isMasterClient && PhotonNetwork.GetPing() < 300 && PhotonNetwork.connectionState == ConnectionState.Connected)
        {
            photonView.RPC("RPCPingToMasterClient", PhotonTargets.MasterClient);
            StopCoroutine("SwitchMasterClientCoroutine");
            StartCoroutine("SwitchMasterClientCoroutine");
        }
    }

    /// <summary>
    /// The master answers only the sender of the ping.
    /// </summary>
    [PunRPC]
    private void RPCPingToMasterClient(PhotonMessageInfo info)
    {
        if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("MasterClientPingRemoteClient", info.sender);
        }
    }
    [PunRPC]
    private void MasterClientPingRemoteClient()
    {
        StopCoroutine("SwitchMasterClientCoroutine");
    }
    /// <summary>
    /// Reaches SetMasterClient only if no reply stopped it within 0.75 seconds.
    /// </summary>
    private IEnumerator SwitchMasterClientCoroutine()
    {
        yield return new WaitForSeconds(0.75f);
        Debug.LogError("Change Master Client to this");
        PhotonNetwork.SetMasterClient(PhotonNetwork.player);
    }

    #region Time and Match State
    /// <summary>
    /// Advances the clock and picks the phase: before timeSuddenDead it counts down to overtime,
    /// until timeEndBattle it checks for a leader and counts down to the end, and after that it
    /// calls CheckEndBattle every frame until the battle ends. Example: limits 180 and 300 at
    /// timerBattle 200 leave 100 seconds, shown as 1 minute 40 seconds.
    /// </summary>
    private void CheckTimeBattle()
    {
        if (isBattleEnd || !isStart) return;

        timerBattle += Time.deltaTime;

        float timeToEnd = 0;
        if (timerBattle < timeSuddenDead)
        {
            timeToEnd = timeSuddenDead - timerBattle;
        }
        else if (timerBattle < timeEndBattle)
        {
            CheckSuddenDead();
            timeToEnd = timeEndBattle - timerBattle;
        }
        else if (isBattleEnd == false)
        {
            // timeToEnd stays 0 in this phase.
            CheckEndBattle();
        }

        if (isBattleEnd == false)
        {
            TimeSpan t = TimeSpan.FromSeconds(timeToEnd);
            txtTimeLimit.text = currentMatchStateName + string.Format("{00:0#;0}", t.Minutes)
                            + ":" + string.Format("{00:0#;00}", t.Seconds);

            // In the last six seconds of either countdown, each drop of the whole second shows
            // that digit with a short yellow flash. Example: at 6.5 s lastSecond is 6; at 5.9 s
            // the seconds fall to 5, so 5 is shown, then 4 down to 0.
            if (timeToEnd <= 6)
            {
                tempSecond = t.Seconds;
                if (tempSecond < lastSecond)
                {
                    
                    lastSecond = tempSecond;
                    txtCountEnd.gameObject.SetActive(true);
                    txtCountEnd.text = lastSecond.ToString();
                    txtCountEnd.color = Color.clear;
                    // Fades in over 0.1 s, then after a 0.7 s delay fades out over 0.2 s and hides
                    // the text.
                    txtCountEnd.DOColor(Color.yellow, 0.1f);
                    txtCountEnd.DOColor(Color.clear, 0.2f).SetDelay(0.7f).OnComplete(()=>
                        {
                            txtCountEnd.gameObject.SetActive(false);
                        });
                }
            }
            else
            {
                // Above six seconds the current second is tracked so the first drop into the
                // window triggers; when overtime starts and timeToEnd jumps back up, this also
                // resets lastSecond.
                lastSecond = t.Seconds;
            }
        }
    }

    /// <summary>
    /// Master only, while the state is still Normal, once overtime begins: a leader wins at once
    /// and the state becomes End; a tie moves the match into SuddenDead, where RpcOnPlayerScore
    /// ends it on the next score.
    /// </summary>
    private void CheckSuddenDead()
    {
        if (currentMatchState != PVPMatchState.Normal) return;

        if (PhotonNetwork.isMasterClient == false) return;

        int localPlayerScore = localPlayer.GetPlayerScore();
        int opponentScore = opponentPlayer.GetPlayerScore();

        PVPMatchState state = PVPMatchState.SuddenDead;
        if (localPlayerScore > opponentScore)
        {
            photonView.RPC("RPCOnCheckSuddenDead", PhotonTargets.AllBufferedViaServer, true);
            state = PVPMatchState.End;
        }
        else if (localPlayerScore < opponentScore)
        {
            photonView.RPC("RPCOnCheckSuddenDead", PhotonTargets.AllBufferedViaServer, false);
            state = PVPMatchState.End;
        }

        // Sent to all and buffered; the handler updates currentMatchState, which makes this method
        // return early on later frames.
        photonView.RPC("RpcOnChangeMatchState", PhotonTargets.AllBuffered, (int)state);
    }
    /// <summary>
    /// The flag is relative to the master who sent it, read as in RpcOnShowEndDialog; each client
    /// shows its own result and ends the mission.
    /// </summary>
    [PunRPC]
    private void RPCOnCheckSuddenDead(bool isSenderWin, PhotonMessageInfo info)
    {
        if (PhotonNetwork.room.GetMatchState() == PVPMatchState.End) return;

        bool isWin = isSenderWin ? info.sender == localPlayer : info.sender == opponentPlayer;
        if (isWin)
        {
            StopCoroutine("DelayShowDialogResult");
            StartCoroutine("DelayShowDialogResult", DialogIndex.WinOnlineDialog);
            EndMission(BattleResult.WinLose, true);
            isBattleEnd = true;
        }
        else
        {
            StopCoroutine("DelayShowDialogResult");
            StartCoroutine("DelayShowDialogResult", DialogIndex.LoseOnlineDialog);
            EndMission(BattleResult.WinLose, false);
            isBattleEnd = true;
        }
    }

    /// <summary>
    /// Runs every frame after timeEndBattle and waits while any dialog other than the surrender
    /// dialog is topmost; on equal scores the master broadcasts a draw.
    /// </summary>
    private void CheckEndBattle()
    {
        if (SingletonMono<DialogManager>.instance.CurrentHighestOrderDialog && !(SingletonMono<DialogManager>.instance.CurrentHighestOrderDialog is SurrenderOnlineDialog)) return;

        int localPlayerScore = localPlayer.GetScore();
        int opponentScore = opponentPlayer.GetScore();

        if (localPlayerScore == opponentScore)
        {
            if(PhotonNetwork.isMasterClient)
                photonView.RPC("RpcOnDraw", PhotonTargets.AllBuffered);
        }
    }
    /// <summary>
    /// Repeats the dialog check on the receiver and ignores a match already in End state, then
    /// shows the draw result and ends the mission as a draw.
    /// </summary>
    [PunRPC]
    private void RpcOnDraw()
    {
        if(SingletonMono<DialogManager>.instance.CurrentHighestOrderDialog && !(SingletonMono<DialogManager>.instance.CurrentHighestOrderDialog is SurrenderOnlineDialog)) return;

        if (PhotonNetwork.room.GetMatchState() == PVPMatchState.End) return;

        StopCoroutine("DelayShowDialogResult");
        StartCoroutine("DelayShowDialogResult", DialogIndex.DrawOnlineDialog);
        EndMission(BattleResult.Draw, false);
    }

    /// <summary>
    /// Applies a state sent by the master: overtime doubles cooldownMultiple and relabels the
    /// clock. Only the master writes the state to the room, where the result handlers read it to
    /// drop late messages.
    /// </summary>
    [PunRPC]
    private void RpcOnChangeMatchState(int _matchState)
    {
        currentMatchState = (PVPMatchState)_matchState;

        if (currentMatchState == PVPMatchState.Normal)
        {
            currentMatchStateName = "Time left\n";
        }
        else if (currentMatchState == PVPMatchState.SuddenDead)
        {
            cooldownMultiple = 2;

            currentMatchStateName = "Overtime\n";
        }

        if (PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.room.SetMatchState(currentMatchState);    
        }
    }

    /// <summary>
    /// Every deploy still waiting for its server echo when the room is joined is reported as failed
    /// and forgotten, so its card index can be requested again.
    /// </summary>
    public override void OnJoinedRoom()
    {
        foreach (var item in dicCallbackDeployLocals)
        {
            item.Value(false);
        }
        dicCallbackDeployLocals.Clear();
    }

    // Share state
    public override void OnPhotonPlayerConnected(PhotonPlayer playerRejoin)
    {
        // The master sends a newly connected player its clock and match state.
        if (PhotonNetwork.isMasterClient)
            photonView.RPC("SyncState", playerRejoin, timerBattle, (int)currentMatchState);
    }
    /// <summary>
    /// A non-master regaining focus asks the master to resend its clock and state.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (focus && PhotonNetwork.isMasterClient == false)
        {
            photonView.RPC("AskMasterClientSyncInfo", PhotonNetwork.masterClient);
        }
    }
    /// <summary>
    /// Replies only to the asking client.
    /// </summary>
    [PunRPC]
    private void AskMasterClientSyncInfo(PhotonMessageInfo info)
    {
        photonView.RPC("SyncState", info.sender, timerBattle, (int)currentMatchState);
    }
    /// <summary>
    /// Overwrites the clock and state with the master's. If the match has ended, or a dialog other
    /// than surrender is topmost, the result is rebuilt from the winner ID in the room: the local
    /// ID means a win, the opponent's a loss, anything else a draw.
    /// </summary>
    [PunRPC]
    private void SyncState(float timeBattle, int matchState)
    {
        timerBattle = timeBattle;
        currentMatchState = (PVPMatchState)matchState;
        if (currentMatchState == PVPMatchState.Normal)
        {
            currentMatchStateName = "Time left\n";
        }
        else if (currentMatchState == PVPMatchState.SuddenDead)
        {
            cooldownMultiple = 2;
            currentMatchStateName = "Overtime\n";
        }
        else if (currentMatchState == PVPMatchState.End || (SingletonMono<DialogManager>.instance.CurrentHighestOrderDialog && !(SingletonMono<DialogManager>.instance.CurrentHighestOrderDialog is SurrenderOnlineDialog)))
        {
            int player_winID = PhotonNetwork.room.GetPlayerWinID();

            if (player_winID == localPlayer.ID)
            {
                StopCoroutine("DelayShowDialogResult");
                StartCoroutine("DelayShowDialogResult", DialogIndex.WinOnlineDialog);
            }
            else if (player_winID == opponentPlayer.ID)
            {
                StopCoroutine("DelayShowDialogResult");
                StartCoroutine("DelayShowDialogResult", DialogIndex.LoseOnlineDialog);
            }
            else
            {
                StopCoroutine("DelayShowDialogResult");
                StartCoroutine("DelayShowDialogResult", DialogIndex.DrawOnlineDialog);
            }
        }
    }
    #endregion
    
    /// <summary>
    /// Shows the match-over banner for 1.5 seconds, then the result dialog; callers stop a running
    /// copy first so only the latest result is shown.
    /// </summary>
    private IEnumerator DelayShowDialogResult(DialogIndex dialogInDex)
    {
        goMatchOver.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        goMatchOver.SetActive(false);
        
        SingletonMono<DialogManager>.instance.ShowDialog(dialogInDex);
    }
}
