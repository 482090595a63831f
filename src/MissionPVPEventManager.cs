/*
 * Runs a two-player online match over Photon. Both clients first mark themselves ready, then a
 * setup RPC configures both sides, and from then on unit deploys, commander skills, scoring and
 * match-end decisions travel as RPCs so each client applies them in server order. An Update-driven
 * battle timer counts down to the overtime threshold and then to the final limit. The master
 * client decides state changes and writes the match state and winner into room properties, which
 * refocused or newly connected clients read back through SyncState. Pending local deploys wait in
 * a dictionary keyed by card index until their server echo confirms them or a rejoin cancels them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon;
using System;
using DG.Tweening;
using UnityEngine.UI;

public class MissionPVPEventManager : MissionManager
{
    /// <summary>
    /// Both are set in SwitchEmptyView, and most RPC handlers compare info.sender against them, so
    /// they must be assigned before any gameplay RPC arrives.
    /// </summary>
    PhotonPlayer localPlayer;
    PhotonPlayer opponentPlayer;

    /// <summary>
    /// Holds callbacks for deploys this client has sent but not yet seen echoed back; each card
    /// index can have only one pending request at a time.
    /// </summary>
    Dictionary<int, Action<bool>> dicCallbackDeployLocals = new Dictionary<int, Action<bool>>();

    /// <summary>
    /// Bounds for the random Y of Attack-type units. The sender rolls the value so every client
    /// receives the same number.
    /// </summary>
    [SerializeField] float minYSpawn;
    [SerializeField] float maxYSpawn;

    /// <summary>
    /// Seconds elapsed since RpcOnStart. The master sends its own value to other clients in
    /// SyncState.
    /// </summary>
    float timerBattle;
    /// <summary>
    /// These defaults are overwritten from config in Setup. With 180 and 300, the first 180 s count
    /// down from 3:00 and the next 120 s count down from 2:00 under the overtime label.
    /// </summary>
    float timeSuddenDead = 180;
    float timeEndBattle = 300;
    PVPMatchState currentMatchState = PVPMatchState.Normal;

    public Text txtTimeLimit;
    public Text txtCountEnd;
    public GameObject goMatchOver;
    string currentMatchStateName;
    /// <summary>
    /// Used for the final-seconds countdown: the number flashes only when the whole-second value
    /// drops below lastSecond.
    /// </summary>
    int lastSecond;
    int tempSecond;
    bool isStart;

    /// <summary>
    /// Interval in seconds between ping rounds to the master, measured by timer.
    /// </summary>
    float timeLoopCheckPing = 1;

    /// <summary>
    /// Prevents RpcSetup from running twice, because each client broadcasts it once.
    /// </summary>
    bool isSetup;

    ConfigUserRankRecord currentConfigUserRank;

    public override void Setup()
    {
        base.Setup();

        isSetup = false;
        // Rank derived from the stored rank points; it only picks the local avatar sprite in
        // RpcSetup.
        currentConfigUserRank = ConfigManager.configUserRank.GetCurrentRank(SingletonMono<DataManager>.instance.PlayerData.playerMultiPlayerData.rankPoint);

        isStart = false;
        txtCountEnd.gameObject.SetActive(false);

        timeSuddenDead = ConfigManager.configDefault.timeSuddenDeadPvP;
        timeEndBattle = ConfigManager.configDefault.limitTimeMatchPvP;

        currentMatchState = PVPMatchState.Normal;
        currentMatchStateName = "Time left\n";

        TimeSpan tS = TimeSpan.FromSeconds(timeSuddenDead);
        // TimeSpan splits the seconds into parts, e.g. 180 s gives Minutes 3 and Seconds 0, so the
        // label is built from those two fields.
        txtTimeLimit.text = currentMatchStateName + String.Format("{00:0#;0}", tS.Minutes) + ":" + String.Format("{00:0#;00}", tS.Seconds);

        // Started by name so the coroutines can cancel each other by name. Whichever of the
        // readiness wait, the 60 s timeout or the room-killed watcher finishes first stops the
        // other two.
        StartCoroutine("SwitchEmptyView");
        StartCoroutine("WaitPlayerConnect");
        StartCoroutine("WaitRoomKilled");
    }

    private IEnumerator WaitPlayerConnect()
    {
        // Timeout path: if both players are not ready within 60 s, this client flags the room as
        // killed and waits until the flag reads back before leaving.
        yield return new WaitForSeconds(60);
        StopCoroutine("SwitchEmptyView");
        StopCoroutine("WaitRoomKilled");
        PhotonNetwork.room.SetKillRoom();
        yield return new WaitUntil(() => PhotonNetwork.room.GetRoomKilled());

        // The flag is set before Disconnect so it is already true when the disconnect is handled.
        NetworkManager.GetInstance().isDisconnectOnPurpose = true;
        PhotonNetwork.Disconnect();

        SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.NotifyDialog,
            new NotifyDialogParam
            {
                notifyBanner = "KEY_UI_99",
                notifyDetail = "KEY_UI_110",
                callbackYes = () =>
                {
                    // Confirming the dialog loads the Buffer scene, and its completion callback
                    // then opens EventView.
                    SingletonMono<LoadSceneManager>.instance.LoadScence("Buffer", () =>
                    {
                        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.EventView);
                    });
                },
            }
        );
    }

    private IEnumerator WaitRoomKilled()
    {
        // Triggers on this client when either client has flagged the room as killed, for example
        // the other side's timeout.
        yield return new WaitUntil(() => PhotonNetwork.room.GetRoomKilled());
        StopCoroutine("SwitchEmptyView");
        StopCoroutine("WaitPlayerConnect");
        NetworkManager.GetInstance().isDisconnectOnPurpose = true;
        PhotonNetwork.Disconnect();

        SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.NotifyDialog,
            new NotifyDialogParam
            {
                notifyBanner = "KEY_UI_99",
                notifyDetail = "KEY_UI_110",
                callbackYes = () =>
                {
                    SingletonMono<LoadSceneManager>.instance.LoadScence("Buffer", () =>
                    {
                        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.EventView);
                    });
                },
            }
        );
    }

    private IEnumerator SwitchEmptyView()
    {
        // Marks this client ready, then takes otherPlayers[0] as the opponent. This assumes the
        // opponent is already in the room; with no other player the index fails.
        PhotonNetwork.player.SetReady();
        localPlayer = PhotonNetwork.player;
        opponentPlayer = PhotonNetwork.otherPlayers[0];

        // Polls both players' ready properties every frame. Once both are ready, the timeout and
        // kill watchers are no longer needed.
        yield return new WaitUntil(() => localPlayer.GetPlayerIsReady() && opponentPlayer.GetPlayerIsReady());

        StopCoroutine("WaitPlayerConnect");
        StopCoroutine("WaitRoomKilled");

        // SwitchView is retried every frame until the current view really is EmptyView.
        while (SingletonMono<ViewManager>.instance.CurrentView.viewIndex != ViewIndex.EmptyView)
        {
            SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.EmptyView);
            yield return null;
        }

        // AllViaServer delivers the call to every client, including the sender, through the
        // server. Since both clients send it, each client receives it twice and isSetup drops the
        // second copy.
        photonView.RPC("RpcSetup", PhotonTargets.AllViaServer);
    }

    [PunRPC]
    private void RpcSetup()
    {
        if (isSetup) return;
        isSetup = true;

        SingletonMono<DataManager>.instance.LoseEvent(false, 0);
        ((LogicPlayerPVP)playerLogic).IsPlayWithBot = false;
        ((LogicPlayerPVP)playerLogic).ToggleShowWifiObject(true);
        ((LogicPlayerPVP)enemyLogic).ToggleShowWifiObject(false);

        // Player Setup
        playerLogic.SetupBaseHP(localPlayer.GetPlayerHealth());
        // Each side's PhotonView ID comes from a player property, so both clients assign matching
        // IDs to the same logical player.
        playerLogic.SetPlayerName(localPlayer.GetPlayerName(), localPlayer.GetPlayerCurrentLevel());
        playerLogic.gameObject.AddComponent<PhotonView>().viewID = localPlayer.GetLogicPlayerViewId();
        // The local avatar uses the rank computed in Setup, while the opponent's avatar uses the
        // rank that opponent publishes as a player property.
        playerLogic.imgPlayerAvatar.sprite = Resources.Load<Sprite>("Image/ImageRank/userRank_" + currentConfigUserRank.rankLevel);

        // Opponent Setup
        enemyLogic.SetupBaseHP(opponentPlayer.GetPlayerHealth());
        enemyLogic.SetPlayerName(opponentPlayer.GetPlayerName(), opponentPlayer.GetPlayerCurrentLevel());
        enemyLogic.gameObject.AddComponent<PhotonView>().viewID = opponentPlayer.GetLogicPlayerViewId();
        enemyLogic.imgPlayerAvatar.sprite = Resources.Load<Sprite>("Image/ImageRank/userRank_" + opponentPlayer.GetPlayerRank());

        // Init PlayerControl
        GameObject goPlayerControl = Instantiate(Resources.Load("Mission/PlayerControl", typeof(GameObject))) as GameObject;

        // The PlayerControl singleton exists only after its prefab has been instantiated above,
        // which is why these calls come after the Instantiate.
        SingletonMono<PlayerControl>.instance.SetLogicPlayer(playerLogic);
        endMissionEvent += SingletonMono<PlayerControl>.instance.MissionEnd;

        SingletonMono<PlayerControl>.instance.SetLogicEnemy(enemyLogic);

        // Init OpponentControl
        GameObject goOpponentControl = Instantiate(Resources.Load("Mission/OpponentControl", typeof(GameObject))) as GameObject;

        // OpponentControl drives enemyLogic and targets playerLogic, mirroring PlayerControl.
        SingletonMono<OpponentControl>.instance.SetControlledLogic(enemyLogic);
        endMissionEvent += SingletonMono<OpponentControl>.instance.MissionEnd;

        SingletonMono<OpponentControl>.instance.SetLogicEnemy(playerLogic);

        // Weapon stats come from the player's weapon ID, and the level record is looked up by the
        // weapon's level group plus the player's weapon level.
        ConfigWeaponRecord configWeaponPlayer = ConfigManager.configWeapon.GetRecord(localPlayer.GetPlayerWeaponID());
        ConfigWeaponLevelRecord configWeaponLevelPlayer = ConfigManager.configWeaponLevel.GetConfig(configWeaponPlayer.weapon_level, localPlayer.GetPlayerWeaponLevel());

        // The local side passes 1f and the opponent -1f, the same sign pair the deploy methods use
        // for checkPosXLeftRight.
        playerLogic.SetupCommander(enemyLogic, configWeaponPlayer, configWeaponLevelPlayer, localPlayer.GetCommanderViewId(), 1f);
        // Started only for the local commander; it waits for that commander's arrival before
        // moving the UI.
        StartCoroutine("ShipPlayerArrive");

        ConfigWeaponRecord configWeaponOpponent = ConfigManager.configWeapon.GetRecord(opponentPlayer.GetPlayerWeaponID());
        ConfigWeaponLevelRecord configWeaponLevelOpponent = ConfigManager.configWeaponLevel.GetConfig(configWeaponOpponent.weapon_level, opponentPlayer.GetPlayerWeaponLevel());

        enemyLogic.SetupCommander(playerLogic, configWeaponOpponent, configWeaponLevelOpponent, opponentPlayer.GetCommanderViewId(), -1f);

    }

    private IEnumerator ShipPlayerArrive()
    {
        // Once the local commander has finished moving in, the top and bottom UI slide into place.
        yield return new WaitUntil(() => playerLogic.isMoveDone);
        SingletonMono<IngameUIControl>.instance.MoveRectTopUIIngame();
        SingletonMono<PlayerControl>.instance.MoveBottomUIIngame();

        // Only the master sends the start signal. Because it is buffered, a client that joins
        // later also receives it.
        if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("RpcOnStart", PhotonTargets.AllBufferedViaServer);
        }
    }

    [PunRPC]
    private void RpcOnStart()
    {
        // Gates CheckTimeBattle, so the battle timer starts on each client when this RPC arrives.
        isStart = true;
    }

    public override void OnPlayerDeployUnit(int idUnit, int levelUnit, Vector3 posSpawn, int indexCard, Action<bool> callbackDeploy)
    {
        // A repeated request from a card that already has a pending deploy is ignored, and the
        // first callback stays queued.
        if (dicCallbackDeployLocals.ContainsKey(indexCard)) return;

        dicCallbackDeployLocals.Add(indexCard, callbackDeploy);

        ConfigUnitRecord config = ConfigManager.configUnit.GetRecord(idUnit);
        // The random attack and detect ranges are rolled once here and sent in the RPC, so both
        // clients build the unit with identical values.
        float rangeAttackY = UnityEngine.Random.Range(config.minAttackRangeY, config.maxAttackRangeY);
        float rangeDetectY = UnityEngine.Random.Range(config.minDetectRangeY, config.maxDetectRangeY);

        float ySpawn = 0;
        // Non-attack units keep ySpawn at 0, which receivers read as "keep posSpawn's own y".
        if (config.unit_type == UnitType.Attack)
        {
            ySpawn = UnityEngine.Random.Range(minYSpawn, maxYSpawn);
        }

        // The freshly allocated view ID becomes the unit's network identity. Receivers also use it
        // to skip the RPC if a PhotonView with that ID already exists.
        int photonViewID = PhotonNetwork.AllocateViewID();

        // The sender deploys its own unit only when this buffered call echoes back from the
        // server, so both clients apply deploys in the same order.
        photonView.RPC("RpcOnOpponentDeployUnit", PhotonTargets.AllBufferedViaServer, indexCard, idUnit, levelUnit, posSpawn, ySpawn, rangeAttackY, rangeDetectY, photonViewID);
    }

    [PunRPC]
    private void RpcOnLocalPlayerDeployUnit(int idUnit, int levelUnit, Vector3 posSpawn, float ySpawn, float _rangeAttackY, float _rangeDetectY, int photonViewID, PhotonMessageInfo info)
    {
        // Skips an ID that already has a PhotonView, so a repeated delivery cannot create a second
        // unit.
        if (PhotonView.Find(photonViewID)) return;

        // Vector3.zero means "use the default spawn point". The two-argument Vector3 constructor
        // sets z to 0.
        Vector3 localPosSpawn = posSpawn == Vector3.zero ? playerLogic.transPosSpawnUnit.position : posSpawn;
        if (ySpawn != 0)
        {
            localPosSpawn = new Vector3(localPosSpawn.x, ySpawn);
        }

        SingletonMono<PlayerControl>.instance.SubtractPoint(ConfigManager.configUnit.GetRecord(idUnit));
        PlayerDeployUnit(idUnit, levelUnit, localPosSpawn, _rangeAttackY, _rangeDetectY, photonViewID);
    }

    /// <summary>
    /// Builds the local side's unit: stats come from the unit and level configs, and positions,
    /// ally lists and target lists come from the two logics. checkPosXLeftRight is 1 for this side.
    /// </summary>
    private void PlayerDeployUnit(int idUnit, int levelUnit, Vector3 posSpawn, float _rangeAttackY, float _rangeDetectY, int photonViewID)
    {
        ConfigUnitRecord configUnit = ConfigManager.configUnit.GetRecord(idUnit);
        ConfigUnitLevelRecord configUnitLevel = ConfigManager.configUnitLevel.GetConfigUnitLevel(configUnit.id, levelUnit);

        DataCreateUnit dataCreateUnit = new DataCreateUnit
        {
            id = configUnit.id,
            totalHP = configUnitLevel.health,
            damage = configUnitLevel.damage,
            attackRange = configUnit.attack_range,
            attackSpeed = configUnit.attack_speed,
            speedMove = configUnit.move_speed,
            zoneType = configUnit.zone_type,
            listAttackZoneType = configUnit.GetListTargetType(),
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
            isEnemy = false,
            level = levelUnit,
            isMonster = false,
        };

        // PlayerControl creates the unit with the shared view ID, so the opponent's copy of this
        // unit carries the same ID.
        SingletonMono<PlayerControl>.instance.DeployUnit(configUnit, dataCreateUnit, posSpawn, photonViewID, true);
    }

    [PunRPC]
    private void RpcOnOpponentDeployUnit(int indexCard, int idUnit, int levelUnit, Vector3 posSpawn, float ySpawn, float _rangeAttackY, float _rangeDetectY, int photonViewID, PhotonMessageInfo info)
    {
        if (PhotonView.Find(photonViewID)) return;

        // Branch for this client's own deploy, echoed back by the server.
        if (info.sender == localPlayer)
        {
            Vector3 localPosSpawn = posSpawn == Vector3.zero ? playerLogic.transPosSpawnUnit.position : posSpawn;
            if (ySpawn != 0)
            {
                localPosSpawn = new Vector3(localPosSpawn.x, ySpawn);
            }

            // Deploy points are subtracted only here, on the echo, not when the request is sent.
            SingletonMono<PlayerControl>.instance.SubtractPoint(ConfigManager.configUnit.GetRecord(idUnit));
            PlayerDeployUnit(idUnit, levelUnit, localPosSpawn, _rangeAttackY, _rangeDetectY, photonViewID);

            // Reports success and frees the card index so the card can be used again.
            if (dicCallbackDeployLocals.ContainsKey(indexCard))
            {
                dicCallbackDeployLocals[indexCard].Invoke(true);
                dicCallbackDeployLocals.Remove(indexCard);
            }
        }
        else
        {
            // The opponent's coordinates are mirrored on x. For example, (2.5, -1) with ySpawn 0
            // becomes (-2.5, -1), and with ySpawn 1.2 becomes (-2.5, 1.2). A zero position maps to
            // the enemy's own spawn point.
            Vector3 posSpawnOpponent = posSpawn == Vector3.zero ? enemyLogic.transPosSpawnUnit.position : new Vector3(-posSpawn.x, ySpawn != 0 ? ySpawn : posSpawn.y);
            OpponentDeployUnit(idUnit, levelUnit, posSpawnOpponent, _rangeAttackY, _rangeDetectY, photonViewID);
        }
    }

    /// <summary>
    /// Mirrors PlayerDeployUnit with the roles swapped: allies are enemyLogic's units, targets are
    /// playerLogic's units, and checkPosXLeftRight is -1.
    /// </summary>
    private void OpponentDeployUnit(int idUnit, int levelUnit, Vector3 posSpawn, float _rangeAttackY, float _rangeDetectY, int photonViewID)
    {
        ConfigUnitRecord configUnit = ConfigManager.configUnit.GetRecord(idUnit);
        ConfigUnitLevelRecord configUnitLevel = ConfigManager.configUnitLevel.GetConfigUnitLevel(configUnit.id, levelUnit);

        DataCreateUnit dataCreateUnit = new DataCreateUnit
        {
            id = configUnit.id,
            totalHP = configUnitLevel.health,
            damage = configUnitLevel.damage,
            attackRange = configUnit.attack_range,
            attackSpeed = configUnit.attack_speed,
            speedMove = configUnit.move_speed,
            zoneType = configUnit.zone_type,
            listAttackZoneType = configUnit.GetListTargetType(),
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
            level = levelUnit,
            isMonster = false,
        };

        SingletonMono<OpponentControl>.instance.DeployUnit(configUnit, dataCreateUnit, posSpawn, photonViewID, true);
    }

    //End Battle

    public override void OnShowEndDialog(bool isLocalPlayerWin)
    {
        // Only the master client sends the end result. A non-master keeps waiting until it becomes
        // master, and that wait is cancelled if the RPC arrives first.
        if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("RpcOnShowEndDialog", PhotonTargets.AllBufferedViaServer, isLocalPlayerWin);
        }
        else
        {
            StartCoroutine("WaitShowEndDialog", isLocalPlayerWin);
        }
    }

    private IEnumerator WaitShowEndDialog(bool isLocalPlayerWin)
    {
        yield return new WaitUntil(() => PhotonNetwork.isMasterClient);
        photonView.RPC("RpcOnShowEndDialog", PhotonTargets.AllBufferedViaServer, isLocalPlayerWin);
    }

    [PunRPC]
    private void RpcOnShowEndDialog(bool isLocalPlayerWin, PhotonMessageInfo info)
    {
        // Receiving the result from any client cancels this client's own pending wait.
        StopCoroutine("WaitShowEndDialog");
        if (PhotonNetwork.room.GetMatchState() == PVPMatchState.End) return;

        // The flag is relative to the sender. If master A sends true, A sees itself as the sender
        // and wins, while B sees the sender as its opponent and loses. If A sends false, B matches
        // sender == opponentPlayer and wins.
        bool isSenderWin = isLocalPlayerWin ? info.sender == localPlayer : info.sender == opponentPlayer;

        isBattleEnd = true;

        if (isSenderWin)
        {
            // Only the winning client writes its ID into the room, and SyncState later reads it
            // back.
            PhotonNetwork.room.SetPlayerWin(localPlayer.ID);
            SingletonMono<DataManager>.instance.WinEvent(false, PhotonNetwork.player.GetPlayerScore());
        }
        else
        {
            SingletonMono<DataManager>.instance.LoseEvent(true, PhotonNetwork.player.GetPlayerScore());
        }

        // Stopping before starting means the result sequence restarts rather than running twice.
        StopCoroutine("DelayShowDialogResult");
        StartCoroutine("DelayShowDialogResult");
    }
    //Score

    public override void OnPlayerLoseScore(LogicPlayer logicLoseScore)
    {
        if (PhotonNetwork.isMasterClient)
        {
            // Only the master decides scores. The flag is true when the side that lost a point is
            // not the master's own logic.
            photonView.RPC("RpcOnPlayerScore", PhotonTargets.AllBufferedViaServer, logicLoseScore != playerLogic);
        }
    }

    [PunRPC]
    private void RpcOnPlayerScore(bool isLocalPlayerScore, PhotonMessageInfo info)
    {
        // Uses the same sender-relative check as RpcOnShowEndDialog. Only the scoring client
        // increments its own player score, while both clients move one shield.
        bool isSenderWin = isLocalPlayerScore ? info.sender == localPlayer : info.sender == opponentPlayer;
        if (isSenderWin)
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

        // The shields are updated even after the end, but from here on a point only ends the match
        // during overtime.
        if (isBattleEnd || PhotonNetwork.room.GetMatchState() == PVPMatchState.End) return;

        PVPMatchState matchState = PhotonNetwork.room.GetMatchState();

        if (currentMatchState == PVPMatchState.SuddenDead)
        {
            if (isSenderWin)
            {
                EndMission(BattleResult.WinLose, true);
                PhotonNetwork.room.SetPlayerWin(localPlayer.ID);
                SingletonMono<DataManager>.instance.WinEvent(false, PhotonNetwork.player.GetPlayerScore());
            }
            else
            {
                EndMission(BattleResult.WinLose, false);
                SingletonMono<DataManager>.instance.LoseEvent(true, PhotonNetwork.player.GetPlayerScore());
            }
            StopCoroutine("DelayShowDialogResult");
            StartCoroutine("DelayShowDialogResult");

            // Only the master broadcasts End. AllBuffered runs the call locally at once and also
            // stores it for clients that join later.
            if (PhotonNetwork.isMasterClient)
            {
                //End battle
                photonView.RPC("RpcOnChangeMatchState", PhotonTargets.AllBuffered, (int)PVPMatchState.End);
            }
        }
    }

    //Commander Skill

    public override void OnPlayerCommanderActiveSkill()
    {
        // The allocated ID serves only as a dedupe key, so that a repeated skill RPC is ignored.
        int photonViewID = PhotonNetwork.AllocateViewID();
        photonView.RPC("RPCOnOpponentCommanderActiveSkill", PhotonTargets.AllBufferedViaServer, photonViewID);
    }

    [PunRPC]
    private void RPCOnOpponentCommanderActiveSkill(int photonViewID, PhotonMessageInfo info)
    {
        if (PhotonView.Find(photonViewID)) return;

        // The sender's own client activates the local commander, and every other client activates
        // the enemy commander.
        if (info.sender == localPlayer)
        {
            playerLogic.CommanderActiveSkill();
        }
        else
        {
            enemyLogic.CommanderActiveSkill();
        }
    }

    private void Update()
    {
        // The battle timer advances every frame, even while disconnected; the ping loop only runs
        // while connected.
        CheckTimeBattle();

        if (PhotonNetwork.connectionState != ConnectionState.Connected)
        {
            return;
        }
        timer += Time.deltaTime;

        if (timer >= timeLoopCheckPing)
        {
            timer = 0;
            RemoteClientPingToMasterClient();
        }
    }

    void RemoteClientPingToMasterClient()
    {
        // Once per second, a non-master with ping under 300 ms pings the master and starts a 0.75
        // s countdown. If the master's reply does not stop the countdown in time, this client
        // makes itself master.
        if (!PhotonNetwork.isMasterClient && PhotonNetwork.GetPing() < 300 && PhotonNetwork.connectionState == ConnectionState.Connected)
        {
            photonView.RPC("RPCPingToMasterClient", PhotonTargets.MasterClient);
            StopCoroutine("SwitchMasterClientCoroutine");
            StartCoroutine("SwitchMasterClientCoroutine");
        }
    }

    [PunRPC]
    private void RPCPingToMasterClient(PhotonMessageInfo info)
    {
        if (PhotonNetwork.isMasterClient)
        {
            // The reply goes only back to the client that pinged.
            photonView.RPC("MasterClientPingRemoteClient", info.sender);
        }
    }

    [PunRPC]
    private void MasterClientPingRemoteClient()
    {
        // The master's reply cancels the pending takeover.
        StopCoroutine("SwitchMasterClientCoroutine");
    }

    IEnumerator SwitchMasterClientCoroutine()
    {
        yield return new WaitForSeconds(0.75f);
        Debug.LogError("Change Master Client to this");
        PhotonNetwork.SetMasterClient(PhotonNetwork.player);
    }

    /// <summary>
    /// Accumulates frame time for the ping interval and resets to 0 on each ping round.
    /// </summary>
    private float timer;

    private void CheckTimeBattle()
    {
        // The timer counts only after RpcOnStart and stops once the battle has ended.
        if (isBattleEnd || !isStart) return;

        timerBattle += Time.deltaTime;

        float timeLeft = 0;

        // With 180 and 300: at timerBattle 100, timeLeft is 80 and shows 1:20. At 200,
        // CheckSuddenDead runs and timeLeft is 100. At 300 or more, CheckEndBattle runs and
        // timeLeft stays 0.
        if (timerBattle < timeSuddenDead)
        {
            timeLeft = (timeSuddenDead - timerBattle);
        }
        else if (timerBattle < timeEndBattle)
        {
            CheckSuddenDead();
            timeLeft = (timeEndBattle - timerBattle);
        }
        else if (!isBattleEnd)
        {
            //End Battle

            CheckEndBattle();

        }

        if (!isBattleEnd)
        {
            //UI sync
            TimeSpan tS = TimeSpan.FromSeconds(timeLeft);
            txtTimeLimit.text = currentMatchStateName + String.Format("{00:0#;0}", tS.Minutes) + ":" + String.Format("{00:0#;00}", tS.Seconds);

            // In the last six seconds, each drop of the whole-second value flashes the number
            // once. For example, going from 6.0 to 5.9 makes Seconds 5, which is below lastSecond
            // 6, so "5" flashes.
            if (timeLeft <= 6)
            {

                tempSecond = tS.Seconds;
                if (tempSecond < lastSecond)
                {
                    lastSecond = tempSecond;

                    txtCountEnd.gameObject.SetActive(true);
                    txtCountEnd.text = lastSecond.ToString();

                    txtCountEnd.color = Color.clear;
                    // The number fades in over 0.1 s, then after a 0.7 s delay fades out over 0.2
                    // s and is hidden.
                    txtCountEnd.DOColor(Color.yellow, 0.1f);
                    txtCountEnd.DOColor(Color.clear, 0.2f).SetDelay(0.7f).OnComplete(() =>
                    {
                        txtCountEnd.gameObject.SetActive(false);
                    });
                }
            }
            else
            {
                // Outside the final window this keeps lastSecond current, so the first drop inside
                // the window is detected.
                lastSecond = tS.Seconds;
            }
        }
    }

    private void CheckSuddenDead()
    {
        // Runs once, on the master, when the Normal phase ends. The leader wins outright; on a tie
        // the match moves to overtime.
        if (currentMatchState != PVPMatchState.Normal) return;
        if (!PhotonNetwork.isMasterClient) return;

        int currentLocalScore = localPlayer.GetPlayerScore();
        int currentOpponentScore = opponentPlayer.GetPlayerScore();

        PVPMatchState matchToChange = PVPMatchState.SuddenDead;
        if (currentLocalScore > currentOpponentScore)
        {
            //End battle
            photonView.RPC("RPCOnCheckSuddenDead", PhotonTargets.AllBufferedViaServer, true);
            matchToChange = PVPMatchState.End;
        }
        else if (currentLocalScore < currentOpponentScore)
        {
            //End battle
            photonView.RPC("RPCOnCheckSuddenDead", PhotonTargets.AllBufferedViaServer, false);
            matchToChange = PVPMatchState.End;
        }

        //Change state to sudden dead
        photonView.RPC("RpcOnChangeMatchState", PhotonTargets.AllBuffered, (int)matchToChange);
    }

    [PunRPC]
    private void RPCOnCheckSuddenDead(bool isSenderWin, PhotonMessageInfo info)
    {
        if (PhotonNetwork.room.GetMatchState() == PVPMatchState.End) return;

        // The same sender-relative check as the other result RPCs: true means the master led.
        bool isSenderWinCheck = isSenderWin ? info.sender == localPlayer : info.sender == opponentPlayer;

        if (isSenderWinCheck)
        {
            EndMission(BattleResult.WinLose, true);
            SingletonMono<DataManager>.instance.WinEvent(false, PhotonNetwork.player.GetPlayerScore());
            isBattleEnd = true;
        }
        else
        {
            EndMission(BattleResult.WinLose, false);
            SingletonMono<DataManager>.instance.LoseEvent(true, PhotonNetwork.player.GetPlayerScore());
            isBattleEnd = true;
        }
        StopCoroutine("DelayShowDialogResult");
        StartCoroutine("DelayShowDialogResult");
    }

    // Call when timer end
    private void CheckEndBattle()
    {
        // The end-of-time check is skipped while any dialog other than the surrender dialog is on
        // top. Only a tied score is handled here, and only the master sends the draw.
        var curDialog = SingletonMono<DialogManager>.instance.CurrentHighestOrderDialog;
        if (curDialog != null && !(curDialog is SurrenderOnlineDialog)) return;

        int localPlayerScore = localPlayer.GetScore();
        int opponentPlayerScore = opponentPlayer.GetScore();
        if (localPlayerScore == opponentPlayerScore && PhotonNetwork.isMasterClient)
        {
            photonView.RPC("RpcOnDraw", PhotonTargets.AllBuffered);
        }
    }

    [PunRPC]
    private void RpcOnDraw()
    {
        var curDialog = SingletonMono<DialogManager>.instance.CurrentHighestOrderDialog;
        if (curDialog != null && !(curDialog is SurrenderOnlineDialog)) return;

        if (PhotonNetwork.room.GetMatchState() == PVPMatchState.End) return;

        EndMission(BattleResult.Draw, false);
        // A draw is recorded through WinEvent with true as its first argument, the same call
        // SyncState makes when the room holds no winner.
        SingletonMono<DataManager>.instance.WinEvent(true, PhotonNetwork.player.GetPlayerScore());
        StopCoroutine("DelayShowDialogResult");
        StartCoroutine("DelayShowDialogResult");
    }

    [PunRPC]
    private void RpcOnChangeMatchState(int _matchState)
    {
        // Overtime doubles cooldownMultiple. Only the master writes the state to the room, and the
        // End checks elsewhere read that room property.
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

    public override void OnJoinedRoom()
    {
        // On joining or rejoining the room, every pending deploy is reported as failed and the
        // dictionary is cleared, so those cards become usable again.
        foreach (var item in dicCallbackDeployLocals)
        {
            item.Value.Invoke(false);
        }

        dicCallbackDeployLocals.Clear();
    }

    public override void OnPhotonPlayerConnected(PhotonPlayer playerRejoin)
    {
        // The master sends its timer and match state directly to a player who has just connected.
        if (PhotonNetwork.isMasterClient)
            photonView.RPC("SyncState", playerRejoin, timerBattle, (int)currentMatchState);
    }

    private void OnApplicationFocus(bool focus)
    {
        // When the app regains focus, a non-master asks the master for fresh timer and state
        // values.
        if (focus && !PhotonNetwork.isMasterClient)
        {
            photonView.RPC("AskMasterClientSyncInfo", PhotonNetwork.masterClient);
        }
    }

    [PunRPC]
    private void AskMasterClientSyncInfo(PhotonMessageInfo info)
    {
        photonView.RPC("SyncState", info.sender, timerBattle, (int)currentMatchState);
    }

    [PunRPC]
    private void SyncState(float timeBattle, int matchState)
    {
        // Overwrites local values with the master's. Because && binds tighter than ||, the result
        // branch runs when the state is End or when a non-surrender dialog is on top. A room
        // winner ID equal to the local ID means a win, equal to the opponent's ID means a loss,
        // and anything else is recorded as a draw.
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
        else if (currentMatchState == PVPMatchState.End || SingletonMono<DialogManager>.instance.CurrentHighestOrderDialog != null && !(SingletonMono<DialogManager>.instance.CurrentHighestOrderDialog is SurrenderOnlineDialog))
        {
            int winID = PhotonNetwork.room.GetPlayerWinID();
            if (winID == localPlayer.ID)
            {
                SingletonMono<DataManager>.instance.WinEvent(false, PhotonNetwork.player.GetPlayerScore());
            }
            else if (winID == opponentPlayer.ID)
            {
                SingletonMono<DataManager>.instance.LoseEvent(true, PhotonNetwork.player.GetPlayerScore());
            }
            else
            {
                SingletonMono<DataManager>.instance.WinEvent(true, PhotonNetwork.player.GetPlayerScore());
            }
            StopCoroutine("DelayShowDialogResult");
            StartCoroutine("DelayShowDialogResult");
        }
    }

    IEnumerator DelayShowDialogResult()
    {
        // Shows the match-over banner for 1.5 s, then opens the result dialog with both names and
        // scores. Reward entries are added only when the event's bonus list is not null.
        goMatchOver.SetActive(true);

        yield return new WaitForSeconds(1.5f);
        goMatchOver.SetActive(false);

        var resultParam = new ResultEventOnlineDialogParam();

        resultParam.SetPlayerResult(localPlayer.GetPlayerName(), null, localPlayer.GetPlayerScore());
        resultParam.SetOpponentResult(opponentPlayer.GetPlayerName(), null, opponentPlayer.GetPlayerScore());

        var listConfigReward = SingletonMono<EventGameManager>.instance.eventGameInfo.GetListRewardBonus();

        if (listConfigReward != null)
        {
            for (int i = 0; i < listConfigReward.Count; i++)
            {
                var _data = HelperMethods.GetRewardEventData(listConfigReward[i]);
                resultParam.rewards.Add(_data);
            }
        }

        SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.ResultEventOnlineDialog, resultParam);
    }
}
