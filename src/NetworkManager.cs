/*
 * Runs two-player matchmaking over Photon PUN. StartMatch or StartEvent stores room options and
 * then either connects or switches to offline mode. OnConnectedToMaster joins a random room whose
 * custom properties match those options; if no room is found, a room is created and a timer starts
 * that switches to a bot match if no opponent arrives. When a player enters, the master client
 * asks that player by RPC to publish its data, and when the room is full it tells every client to
 * load the play scene. Unplanned disconnects try a reconnect-and-rejoin, with a five-second
 * fallback to the home scene; isDisconnectOnPurpose separates these from disconnects the code
 * starts itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon;

/// <summary>
/// Persistent singleton: the first instance survives scene loads and any later copy destroys its
/// own GameObject.
/// </summary>
public class NetworkManager : PunBehaviour
{
    /// <summary>
    /// Set by the first Awake; GetInstance returns null until then.
    /// </summary>
    private static NetworkManager instance;

    public const string appVersion = "1.0";
    /// <summary>
    /// Used as the room capacity, as the size passed to JoinRandomRoom, and as the "room full"
    /// threshold. The player-ID array made by SetStartMatch has two slots, indexed by PlayerCount -
    /// 1 in AddPlayer.
    /// </summary>
    public byte maxPlayers = 2;

    public NetworkMode networkMode;
    /// <summary>
    /// Set by StartMatch and StartEvent and cleared in OnConnectedToMaster, so only the first
    /// master connection after a start request goes on to join a room.
    /// </summary>
    private bool isStartGame;

    /// <summary>
    /// Rebuilt on each start. Its CustomRoomProperties also serve as the JoinRandomRoom filter, so
    /// rooms this client creates and rooms it searches for match on the same keys.
    /// </summary>
    private RoomOptions roomOptions;

    private SearchingForOpponentDialog searchingDialog;

    /// <summary>
    /// True marks a disconnect that this code started itself. OnDisconnectedFromPhoton attempts a
    /// rejoin only while it is false, and OnConnectedToMaster clears it when a join begins.
    /// </summary>
    public bool isDisconnectOnPurpose;

    /// <summary>
    /// Chosen from the player's rank points at start; its rankLevel feeds the room filter, bot
    /// selection and the published player data.
    /// </summary>
    private ConfigUserRankRecord currentConfigUserRank;


    [SerializeField]
    private string scenePlayWithBotName;
    [SerializeField]
    private string scenePlayWithBotEventName;
    /// <summary>
    /// Seconds spent in a self-created room before the bot-match coroutines give up on a human
    /// opponent.
    /// </summary>
    [SerializeField]
    private float timeWaitPlayWithBot = 10;
    /// <summary>
    /// Raised on a failed connect, a lost connection and a failed room creation.
    /// </summary>
    public event Action connectionFailedEvent;
    public event Action onCountDownStartEvent;
    public event Action onStartmatchEvent;
    public event Action onOnlineSceneLoadedEvent;

    /// <summary>
    /// Yields the dialog only while a SearchingForOpponentDialog is the top dialog, caching the
    /// reference. Callers treat a null result as "search no longer shown", which stops the bot
    /// fallback and player registration.
    /// </summary>
    public SearchingForOpponentDialog SearchingDialog
    {
        get
        {
            if (SingletonMono<DialogManager>.instance.CurrentHighestOrderDialog && SingletonMono<DialogManager>.instance.CurrentHighestOrderDialog is SearchingForOpponentDialog)
            {
                if (!searchingDialog)
                {
                    searchingDialog = SingletonMono<DialogManager>.instance.CurrentHighestOrderDialog as SearchingForOpponentDialog;
                }
                return searchingDialog;
            }
            else
            {
                return null;
            }
        }
    }

    private void Awake()
    {
        // A duplicate returns right after Destroy, so only the surviving instance changes PUN
        // settings or adds a PhotonView.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }
        // Lobby join, scene sync and cleanup of player objects are all turned off; rooms are
        // entered with JoinRandomRoom and scenes are loaded by ChangeLoadingView or the bot
        // coroutines.
        PhotonNetwork.autoJoinLobby = false;
        PhotonNetwork.automaticallySyncScene = false;
        PhotonNetwork.autoCleanUpPlayerObjects = false;

        // The RPCs in this class travel on this view. Every client assigns the same fixed view ID,
        // so a call sent from one client reaches the same component on the others.
        PhotonView photonView = gameObject.AddComponent<PhotonView>();
        photonView.viewID = 999;

    }

    public static NetworkManager GetInstance()
    {
        return instance;
    }

    string playSceneName = string.Empty;

    /// <summary>
    /// For ranked play: the room carries the player's rank level, so random joins only pair players
    /// of equal rank. Online mode shows the searching dialog and connects from its callback;
    /// offline mode sets PUN offline mode, which OnConnectedToMaster also accepts.
    /// </summary>
    public void StartMatch(NetworkMode mode, string onlineScene)
    {
        // Cached on first use. GetConfigBot later changes and saves its bot difficulty data.
        if (playerMultiData == null)
        {
            playerMultiData = SingletonMono<DataManager>.instance.PlayerData.playerMultiPlayerData;
        }
        
        this.networkMode = mode;
        this.playSceneName = onlineScene;
        this.isStartGame = true;

        currentConfigUserRank = ConfigManager.configUserRank.GetCurrentRank(playerMultiData.rankPoint);

        ExitGames.Client.Photon.Hashtable roomCustomProperties = new ExitGames.Client.Photon.Hashtable { { RoomExtensions.roomRank, currentConfigUserRank.rankLevel } };
        // PlayerTtl and EmptyRoomTtl, in milliseconds, keep a dropped player's slot and an empty
        // room for 5 s. That window is what ReconnectAndRejoin needs, and WaitDisconnect waits the
        // same length.
        this.roomOptions = new RoomOptions()
        {
            MaxPlayers = maxPlayers,
            PlayerTtl = 5000,
            EmptyRoomTtl = 5000,
            CustomRoomProperties = roomCustomProperties,
            CustomRoomPropertiesForLobby = new string[] { RoomExtensions.roomRank, "rank" }
        };


        switch (this.networkMode) 
        {
            case NetworkMode.Online:
                SingletonMono<DialogManager>.instance.HideAllDialog();
                SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.SearchingForOpponentDialog, () =>
                {
                    PhotonNetwork.ConnectUsingSettings(NetworkManager.appVersion);
                });
                break;
            case NetworkMode.Offline:
                PhotonNetwork.offlineMode = true;
                break;
        }
    }


    /// <summary>
    /// Same flow as StartMatch, but the room and its filter are keyed on the current event's id, so
    /// only players in the same event meet. The rank is still computed for bot choice and
    /// AddPlayer.
    /// </summary>
    public void StartEvent(NetworkMode mode, string onlineScene)
    {
        if (playerMultiData == null)
        {
            playerMultiData = SingletonMono<DataManager>.instance.PlayerData.playerMultiPlayerData;
        }
        currentConfigUserRank = ConfigManager.configUserRank.GetCurrentRank(playerMultiData.rankPoint);

        this.networkMode = mode;
        this.playSceneName = onlineScene;
        this.isStartGame = true;
        this.roomOptions = new RoomOptions()
        {
            MaxPlayers = maxPlayers,
            PlayerTtl = 5000,
            EmptyRoomTtl = 5000,
            CustomRoomProperties = new ExitGames.Client.Photon.Hashtable()
            {
                { "EventID",SingletonMono<EventGameManager>.instance.eventGameInfo.event_id }
            },
            CustomRoomPropertiesForLobby = new string[] { "EventID" }
        };

        switch (this.networkMode)
        {
            case NetworkMode.Online:
                SingletonMono<DialogManager>.instance.HideAllDialog();
                SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.SearchingForOpponentDialog, () =>
                {
                    PhotonNetwork.ConnectUsingSettings(NetworkManager.appVersion);
                });
                break;
            case NetworkMode.Offline:
                PhotonNetwork.offlineMode = true;
                break;
        }
    }

    /// <summary>
    /// Both failure callbacks only notify subscribers; no retry is made here.
    /// </summary>
    public override void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        if (connectionFailedEvent != null)
        {
            connectionFailedEvent.Invoke();
        }
    }

    public override void OnConnectionFail(DisconnectCause cause)
    {
        if (connectionFailedEvent != null)
        {
            connectionFailedEvent.Invoke();
        }
    }

    /// <summary>
    /// Example: after StartMatch, isStartGame is true, so the flag is cleared and a random join
    /// starts. A later master connection with the flag false and not offline is closed with
    /// isDisconnectOnPurpose set, so no rejoin follows.
    /// </summary>
    public override void OnConnectedToMaster()
    {
        if (isStartGame || PhotonNetwork.offlineMode)
        {
            isStartGame = false;
            isDisconnectOnPurpose = false;
            // Matches on the stored custom properties and maxPlayers; if no room fits,
            // OnPhotonRandomJoinFailed runs.
            PhotonNetwork.JoinRandomRoom(roomOptions.CustomRoomProperties, maxPlayers);
        }
        else
        {
            if (PhotonNetwork.connectionState == ConnectionState.Connected)
            {
                isDisconnectOnPurpose = true;
                PhotonNetwork.Disconnect();
            }
        }
    }


    /// <summary>
    /// Creates a room with the same options. For PVP and EventPvP it also starts a bot timer,
    /// started by name so the string-based StopCoroutine calls elsewhere can cancel it; other
    /// mission types only create.
    /// </summary>
    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        switch (SingletonMono<GameManager>.instance.missionType)
        {
            case MissionType.PVP:
                PhotonNetwork.CreateRoom(null, this.roomOptions, null);
                StartCoroutine("WaitPlayWithBot");
                break;
            case MissionType.EventPvP:
                PhotonNetwork.CreateRoom(null, this.roomOptions, null);
                StartCoroutine("WaitPlayWithBotEvent");
                break;
            default:
                PhotonNetwork.CreateRoom(null, this.roomOptions, null);
                break;
        }


    }

    /// <summary>
    /// Runs unless the room fills first, since OnJoinedRoom and OnPhotonPlayerConnected stop it.
    /// With no bot config it ends and the search continues. Otherwise it locks cancel, closes the
    /// room to joiners, disconnects and waits for the disconnect to finish. Only if the searching
    /// dialog is still on top does it go offline, load the bot scene and start a PVE mission.
    /// </summary>
    IEnumerator WaitPlayWithBot()
    {
        yield return new WaitForSeconds(timeWaitPlayWithBot);
        ConfigBotPvPRecord configBot = GetConfigBot();
        if (configBot == null)
        {
            yield break;
        }
        if (SearchingDialog)
        {
            SearchingDialog.DisableCancel();
        }


        // Set before Disconnect so OnDisconnectedFromPhoton does not try to rejoin this room.
        isDisconnectOnPurpose = true;
        PhotonNetwork.room.IsOpen = false;
        PhotonNetwork.Disconnect();
        yield return new WaitUntil(() =>
        {
            return !PhotonNetwork.connected;
        });

        // Checked again after the wait; if the dialog was replaced meanwhile, nothing loads and
        // the client stays disconnected.
        if (SearchingDialog != null)
        {
            PhotonNetwork.offlineMode = true;
            SingletonMono<DialogManager>.instance.HideAllDialog();
            SingletonMono<LoadSceneManager>.instance.LoadScence(scenePlayWithBotName, () =>
            {
                MissionManager.instance.SetConfigBotPVP(configBot);
                SingletonMono<GameManager>.instance.missionType = MissionType.PVE;
                SingletonMono<GameManager>.instance.LoadMission();
            });
        }
    }


    /// <summary>
    /// Event version of WaitPlayWithBot: it uses the event bot scene, picks the bot by the event's
    /// required user level and sets mission type EventPvE.
    /// </summary>
    IEnumerator WaitPlayWithBotEvent()
    {
        yield return new WaitForSeconds(timeWaitPlayWithBot);
        ConfigBotPvPRecord configBot = GetConfigBotEvent();
        if (configBot == null)
        {
            yield break;
        }
        if (SearchingDialog)
        {
            SearchingDialog.DisableCancel();
        }


        isDisconnectOnPurpose = true;
        PhotonNetwork.room.IsOpen = false;
        PhotonNetwork.Disconnect();
        yield return new WaitUntil(() =>
        {
            return !PhotonNetwork.connected;
        });

        if (SearchingDialog != null)
        {
            PhotonNetwork.offlineMode = true;
            SingletonMono<DialogManager>.instance.HideAllDialog();
            SingletonMono<LoadSceneManager>.instance.LoadScence(scenePlayWithBotEventName, () =>
            {
                MissionManager.instance.SetConfigBotPVP(configBot);
                SingletonMono<GameManager>.instance.missionType = MissionType.EventPvE;
                SingletonMono<GameManager>.instance.LoadMission();
            });
        }
    }


    PlayerMultiPlayData playerMultiData;
    PlayerInfo playerInfo;
    /// <summary>
    /// Draws a difficulty and redraws while the draw repeats a difficulty already chosen three
    /// times in a row. Example: last 2 with count 3, a draw of 2 redraws, a draw of 1 sets last 1
    /// and count 1; last 2 with count 1, a draw of 2 sets count 2. The streak is saved, then a
    /// random bot matching rank and difficulty is returned, or null if none exists.
    /// </summary>
    ConfigBotPvPRecord GetConfigBot()
    {
        int diff = 0;

        while (true)
        {
            diff = ConfigManager.configBotDifficultRate.GetDifficult();
            if (diff == playerMultiData.botDifficultData.theLastDifficult)
            {
                if (playerMultiData.botDifficultData.countNumber >= 3)
                {
                    continue;
                }
                else
                {
                    playerMultiData.botDifficultData.countNumber++;
                }
            }
            else
            {
                playerMultiData.botDifficultData.theLastDifficult = diff;
                playerMultiData.botDifficultData.countNumber = 1;
            }
            break;
        }
        SingletonMono<DataManager>.instance.SaveDifficultData();

        List<ConfigBotPvPRecord> listConfig = ConfigManager.configBotPvP.GetListConfig(currentConfigUserRank.rankLevel, diff);

        if (listConfig.Count > 0)
        {
            return HelperMethods.GetRandomObjectInList(listConfig);
        }
        return null;
    }

    /// <summary>
    /// Returns a random bot record for the event's required user level, or null when the list is
    /// empty; the drawn difficulty does not take part in the lookup.
    /// </summary>
    ConfigBotPvPRecord GetConfigBotEvent()
    {
        int diff = 0;

        diff = ConfigManager.configBotDifficultRate.GetDifficult();

        List<ConfigBotPvPRecord> listConfig = ConfigManager.configBotPvP.GetListConfig(SingletonMono<EventGameManager>.instance.eventGameInfo.event_require_user_level);

        if (listConfig.Count > 0)
        {
            return HelperMethods.GetRandomObjectInList(listConfig);
        }
        return null;
    }


    /// <summary>
    /// Scans both the code and the message entries for the string "32758"; any other join failure
    /// gets no handling here.
    /// </summary>
    public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        foreach (var item in codeAndMsg)
        {
            if(item.ToString().Equals("32758"))
            {
                // A rejoin that failed goes home here, not again when WaitDisconnect ends.
                StopCoroutine("WaitDisconnect");
                PhotonNetwork.Disconnect();
                LoadOfflineScene();
                break;
            }
        }
    }

    /// <summary>
    /// Sets the flag first so the disconnect that led here does not start a rejoin. Then it loads
    /// the "Buffer" scene and, once loaded, switches to the home view with a notify dialog whose
    /// text comes from the two keys.
    /// </summary>
    void LoadOfflineScene()
    {
        isDisconnectOnPurpose = true;
        SingletonMono<LoadSceneManager>.instance.LoadScence("Buffer", () =>
        {
            SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.HomeView);
            SingletonMono<DialogManager>.instance.HideAllDialog();
            SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.NotifyDialog, new NotifyDialogParam()
            {
                notifyBanner = "KEY_UI_99",
                notifyDetail = "KEY_UI_111",
                callbackYes = null
            });
        });
    }


    public override void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
        if (connectionFailedEvent != null)
        {
            connectionFailedEvent.Invoke();
        }
    }

    /// <summary>
    /// Writes the room's initial match properties, including the zeroed player-ID array, which
    /// SetArrayPlayerID and OnPhotonPlayerConnected read later. In offline mode there is no
    /// opponent to wait for, so the play scene and mission load at once.
    /// </summary>
    public override void OnCreatedRoom()
    {
        PhotonNetwork.room.SetStartMatch();

        if (networkMode == NetworkMode.Offline)
        {
            SingletonMono<LoadSceneManager>.instance.LoadScence(playSceneName, () =>
            {
                SingletonMono<GameManager>.instance.LoadMission();
            });
        }
    }

    /// <summary>
    /// With autoJoinLobby off, this runs only if a lobby is joined some other way.
    /// </summary>
    public override void OnJoinedLobby()
    {
        PhotonNetwork.JoinRandomRoom();
    }

    public override void OnLeftRoom()
    {
        base.OnLeftRoom();
    }

    /// <summary>
    /// A successful rejoin also lands here, so the pending WaitDisconnect fallback is cancelled.
    /// When the room is full, cancel is locked and the bot timers stop. Only the master goes on and
    /// registers itself through the same path used for arriving players.
    /// </summary>
    public override void OnJoinedRoom()
    {
        StopCoroutine("WaitDisconnect");

        if (PhotonNetwork.room.PlayerCount >= maxPlayers)
        {
            if (SearchingDialog)
            {
                SearchingDialog.DisableCancel();
            }
            StopCoroutine("WaitPlayWithBot");
            StopCoroutine("WaitPlayWithBotEvent");
        }

        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }

        OnPhotonPlayerConnected(PhotonNetwork.player);
    }

    /// <summary>
    /// Photon calls this on the master for each arriving player, and OnJoinedRoom calls it for the
    /// master itself. It returns when no search dialog is shown or when the player's ID, cast to a
    /// byte, is already in the room's ID array, so a rejoining player is not registered twice.
    /// </summary>
    public override void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        if (SearchingDialog == null)
        {
            return;
        }
        byte[] arrayPlayerID = PhotonNetwork.room.GetArrayPlayerID();

        foreach (byte playerID in arrayPlayerID)
        {
            if (playerID == (byte)player.ID)
            {
                return;
            }
        }

        if (PhotonNetwork.room.PlayerCount >= maxPlayers)
        {
            if (SearchingDialog)
            {
                SearchingDialog.DisableCancel();
            }
            StopCoroutine("WaitPlayWithBot");
            StopCoroutine("WaitPlayWithBotEvent");
        }

        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }

        // Sent only to that player, who then publishes its own data.
        photonView.RPC("AddPlayer", player, new object[0]);
    }

    /// <summary>
    /// Runs on the target client. It writes its ID into slot PlayerCount - 1 (the master alone
    /// fills slot 0, the second player slot 1), publishes name, health, level, rank, weapon and
    /// units, then confirms to the master.
    /// </summary>
    [PunRPC]
    void AddPlayer()
    {
        PhotonNetwork.room.SetArrayPlayerID(PhotonNetwork.room.PlayerCount - 1, PhotonNetwork.player.ID);
        PhotonNetwork.player.SetPlayerData(SingletonMono<DataManager>.instance.PlayerData.playerInfoData.playerName, PhotonNetwork.room.PlayerCount - 1, ConfigManager.configUserLevel.GetConfigUserLevel(SingletonMono<DataManager>.instance.PlayerData.playerInfoData.playerCurrentLevel).health, SingletonMono<DataManager>.instance.PlayerData.playerInfoData.playerCurrentLevel, currentConfigUserRank.rankLevel, SingletonMono<DataManager>.instance.PlayerData.playerWeaponData.currentWeapon, SingletonMono<DataManager>.instance.PlayerListUnitData.ListPlayerCurrentUnit);
        photonView.RPC("RpcAddPlayerDone", PhotonTargets.MasterClient);
    }

    /// <summary>
    /// On each confirmation, once the room is full, the master hides the room from the lobby and
    /// has every client, itself included, load the play scene through a server-routed RPC.
    /// </summary>
    [PunRPC]
    void RpcAddPlayerDone()
    {
        if (PhotonNetwork.room.PlayerCount >= maxPlayers && PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.room.IsVisible = false;
            photonView.RPC("ChangeLoadingView", PhotonTargets.AllViaServer);
        }
    }

    [PunRPC]
    void ChangeLoadingView()
    {
        SingletonMono<DialogManager>.instance.HideAllDialog();
        SingletonMono<LoadSceneManager>.instance.LoadScence(playSceneName, () =>
        {
            MissionManager.instance.Setup();
        });
    }

    public override void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }
    }

    /// <summary>
    /// Reacts only to unplanned disconnects in online mode. If a rejoin cannot start, it
    /// disconnects any remaining connection and goes home. The lost-connection indicator is shown
    /// in both cases. If a rejoin did start, WaitDisconnect gives it five seconds.
    /// </summary>
    public override void OnDisconnectedFromPhoton()
    {
        if (networkMode != NetworkMode.Offline && !isDisconnectOnPurpose)
        {
            // StopSearching sets isDisconnectOnPurpose. Any later disconnect callback therefore
            // skips this branch and does not start WaitDisconnect a second time. It runs before the
            // rejoin, whose connecting its disconnect would end.
            StopSearching();
            bool isRejoining = PhotonNetwork.ReconnectAndRejoin();
            if (!isRejoining)
            {
                if (PhotonNetwork.connected)
                {
                    PhotonNetwork.Disconnect();
                }
                LoadOfflineScene();
            }
            SingletonMono<CheckNetworkConnection>.instance.goLostConnect.SetActive(true);
            if (isRejoining)
                StartCoroutine("WaitDisconnect");
        }
    }

    /// <summary>
    /// Fallback for a rejoin that has not finished in 5 s; OnJoinedRoom and OnPhotonJoinRoomFailed
    /// stop it first when they handle the outcome.
    /// </summary>
    IEnumerator WaitDisconnect()
    {
        yield return new WaitForSeconds(5);
        PhotonNetwork.Disconnect();
        LoadOfflineScene();
    }

    /// <summary>
    /// Sets the flag before disconnecting so no rejoin follows, and stops both bot timers by name.
    /// It disconnects during a connect attempt as well as after one.
    /// </summary>
    public void StopSearching()
    {
        isDisconnectOnPurpose = true;
        StopCoroutine("WaitPlayWithBot");
        StopCoroutine("WaitPlayWithBotEvent");
        if (PhotonNetwork.connected || PhotonNetwork.connecting)
        {
            PhotonNetwork.Disconnect();
        }
    }
}

/// <summary>
/// Short keys for room custom properties, plus typed setters and getters. The getters cast the
/// stored value directly and expect SetStartMatch or the matching setter to have stored it.
/// </summary>
public static class RoomExtensions
{
    public static string arrayPlayerID = "p_ID";
    public static string roomRank = "r";
    public static string playerWinID = "p_w_ID";
    public static string matchState = "m_s";
    public static string isRoomKilled = "rK";

    /// <summary>
    /// Resets the winner to 0, sets the state to Started, stores a zeroed two-slot player-ID array
    /// and clears the killed flag in a single update.
    /// </summary>
    public static void SetStartMatch(this Room room)
    {
        ExitGames.Client.Photon.Hashtable roomCustomProperties = new ExitGames.Client.Photon.Hashtable();
        roomCustomProperties[RoomExtensions.playerWinID] = 0;

        roomCustomProperties[RoomExtensions.matchState] = (int)PVPMatchState.Started;

        byte[] arrayPlayerID = new byte[2];
        roomCustomProperties[RoomExtensions.arrayPlayerID] = arrayPlayerID;

        roomCustomProperties[RoomExtensions.isRoomKilled] = false;

        room.SetCustomProperties(roomCustomProperties, null, false);
    }


    public static void SetMatchState(this Room room,PVPMatchState matchState)
    {
        ExitGames.Client.Photon.Hashtable roomCustomProperties = new ExitGames.Client.Photon.Hashtable();
        roomCustomProperties[RoomExtensions.matchState] = (int)matchState;

        room.SetCustomProperties(roomCustomProperties, null, false);
    }

    public static PVPMatchState GetMatchState(this Room room)
    {
        return (PVPMatchState)(int)room.CustomProperties[RoomExtensions.matchState];
    }

    /// <summary>
    /// Sets the winner and the Player_Win state in one update, so clients receive both together.
    /// </summary>
    public static void SetPlayerWin(this Room room, int id)
    {
        ExitGames.Client.Photon.Hashtable roomCustomProperties = new ExitGames.Client.Photon.Hashtable();
        roomCustomProperties[RoomExtensions.playerWinID] = id;
        roomCustomProperties[RoomExtensions.matchState] = (int)PVPMatchState.Player_Win;

        room.SetCustomProperties(roomCustomProperties, null, false);
    }

    public static int GetPlayerWinID(this Room room)
    {
        return (int)room.CustomProperties[RoomExtensions.playerWinID];
    }

    /// <summary>
    /// Changes the room's current array in place and writes the whole array back. The index must be
    /// 0 or 1, and the ID is stored as a byte.
    /// </summary>
    public static void SetArrayPlayerID(this Room room, int index, int playerID)
    {
        byte[] arrayPlayerID = (byte[])room.CustomProperties[RoomExtensions.arrayPlayerID];
        arrayPlayerID[index] = (byte)playerID;

        ExitGames.Client.Photon.Hashtable roomCustomProperties = new ExitGames.Client.Photon.Hashtable();
        roomCustomProperties[RoomExtensions.arrayPlayerID] = arrayPlayerID;
        room.SetCustomProperties(roomCustomProperties, null, false);
    }

    public static void SetKillRoom(this Room room)
    {
        room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable() { { isRoomKilled, true } }, null, false);
    }
    


    public static byte[] GetArrayPlayerID(this Room room)
    {
        return (byte[])room.CustomProperties[RoomExtensions.arrayPlayerID];
    }

    public static bool GetRoomKilled(this Room room)
    {
        return (bool)room.CustomProperties[RoomExtensions.isRoomKilled];
    }
}



/// <summary>
/// Short keys for per-player custom properties, with typed accessors that cast the stored value
/// directly.
/// </summary>
public static class PlayerExtensions
{
    public static string indexTeam = "index";
    public static string playerListUnitID = "u_id";
    public static string playerListUnitLevel = "u_level";
    public static string playerName = "p_name";
    public static string playerShipHealth = "p_hp";
    public static string playerRank = "l_r";
    public static string playerWeaponID = "p_w_id";
    public static string playerWeaponLevel = "p_w_lvl";
    public static string playerCurrentLevel = "p_lvl";
    public static string playerCommanderViewId = "c_v_id";
    public static string playerLogicViewId = "l_v_id";
    public static string playerIsReadyInGame = "p_iR";
    public static string isShipArrived = "s_a";
    public static string playerScore = "p_s";
    public static string playerWinPoint = "w_p";
    public static string playerLosePoint = "l_p";

    /// <summary>
    /// Sends units as two parallel byte arrays, ids and levels, aligned by index, with each value
    /// cast to a byte. It allocates two fresh view IDs, for commander and logic, and starts ready
    /// and ship-arrived at false and score at 0. Win and lose points are not set here.
    /// </summary>
    public static void SetPlayerData(this PhotonPlayer player, string _playerName, int indexTeam, int health, int currentLevel, int currentRank, WeaponLevelData wpData, List<UnitData> listUnitData)
    {
        byte[] unitIDs = new byte[listUnitData.Count];
        byte[] unitLevels = new byte[listUnitData.Count];

        for (int i = 0; i < listUnitData.Count; i++)
        {
            unitIDs[i] = (byte)(listUnitData[i].id);
            unitLevels[i] = (byte)(listUnitData[i].currentLevel);
        }

        ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable { { PlayerExtensions.playerListUnitID, unitIDs }, { PlayerExtensions.playerListUnitLevel, unitLevels }, { PlayerExtensions.indexTeam, indexTeam }, { PlayerExtensions.playerShipHealth, health }, { PlayerExtensions.playerName, _playerName }, { PlayerExtensions.playerWeaponID, wpData.id }, { PlayerExtensions.playerWeaponLevel, wpData.level }, { PlayerExtensions.playerCurrentLevel, currentLevel }, { PlayerExtensions.playerRank, currentRank }, { PlayerExtensions.playerCommanderViewId, PhotonNetwork.AllocateViewID() }, { PlayerExtensions.playerLogicViewId, PhotonNetwork.AllocateViewID() }, { PlayerExtensions.playerIsReadyInGame, false }, { PlayerExtensions.isShipArrived, false }, { PlayerExtensions.playerScore, 0 } };
        player.SetCustomProperties(customProperties);
    }

    /// <summary>
    /// The win key stores winPoint + losePoint, not winPoint alone. Example: win 10 and lose 4
    /// store 14 and 4.
    /// </summary>
    public static void SetWinLosePoint(this PhotonPlayer player, int winPoint, int losePoint)
    {
        player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { PlayerExtensions.playerWinPoint, winPoint + losePoint }, { PlayerExtensions.playerLosePoint, losePoint } });
    }

    /// <summary>
    /// Reads this client's copy of the score, adds one and writes it back. Example: 2 becomes 3.
    /// </summary>
    public static void PlusPlayerScore(this PhotonPlayer player)
    {
        int score = (int)player.CustomProperties[PlayerExtensions.playerScore];
        score++;
        ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable
        {
            {PlayerExtensions.playerScore,score }
        };
        player.SetCustomProperties(properties, null, false);
    }

    public static void SetReady(this PhotonPlayer player)
    {
        ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable
        {
            {playerIsReadyInGame,true }
        };

        player.SetCustomProperties(properties, null, false);
    }

    public static void SetShipArrived(this PhotonPlayer player)
    {
        ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable
        {
            {isShipArrived,true }
        };
        player.SetCustomProperties(properties, null, false);
    }

    /// <summary>
    /// Rebuilds the units from the two parallel arrays, looping over the ids array's length, so the
    /// levels array must be at least as long.
    /// </summary>
    public static List<UnitData> GetListUnitData(this PhotonPlayer player)
    {
        List<UnitData> list = new List<UnitData>();
        byte[] unitIDs = (byte[])player.CustomProperties[PlayerExtensions.playerListUnitID];
        byte[] unitLevels = (byte[])player.CustomProperties[PlayerExtensions.playerListUnitLevel];

        for (int i = 0; i < unitIDs.Length; i++)
        {
            list.Add(new UnitData()
            {
                id = unitIDs[i],
                currentLevel = unitLevels[i]
            });
        }
        return list;
    }

    public static string GetPlayerName(this PhotonPlayer player)
    {
        return player.CustomProperties[PlayerExtensions.playerName].ToString();
    }

    public static int GetPlayerHealth(this PhotonPlayer player)
    {
        return (int)player.CustomProperties[PlayerExtensions.playerShipHealth];
    }

    public static int GetPlayerWeaponID(this PhotonPlayer player)
    {
        return (int)player.CustomProperties[PlayerExtensions.playerWeaponID];
    }

    public static int GetPlayerWeaponLevel(this PhotonPlayer player)
    {
        return (int)player.CustomProperties[PlayerExtensions.playerWeaponLevel];
    }

    public static int GetPlayerCurrentLevel(this PhotonPlayer player)
    {
        return (int)player.CustomProperties[PlayerExtensions.playerCurrentLevel];
    }



    public static int GetCommanderViewId(this PhotonPlayer player)
    {
        return (int)player.CustomProperties[PlayerExtensions.playerCommanderViewId];
    }

    public static int GetLogicPlayerViewId(this PhotonPlayer player)
    {
        return (int)player.CustomProperties[PlayerExtensions.playerLogicViewId];
    }

    public static bool GetPlayerIsReady(this PhotonPlayer player)
    {
        return (bool)player.CustomProperties[PlayerExtensions.playerIsReadyInGame];
    }

    public static bool GetShipIsArrived(this PhotonPlayer player)
    {
        return (bool)player.CustomProperties[PlayerExtensions.isShipArrived];
    }

    public static int GetPlayerRank(this PhotonPlayer player)
    {
        return (int)player.CustomProperties[PlayerExtensions.playerRank];
    }

	public static int GetPlayerScore(this PhotonPlayer player)
	{
		return (int)player.CustomProperties[PlayerExtensions.playerScore];
	}

    /// <summary>
    /// Present only after SetWinLosePoint; this value already includes the lose points.
    /// </summary>
    public static int GetPlayerWinPoint(this PhotonPlayer player)
    {
        return (int)player.CustomProperties[PlayerExtensions.playerWinPoint];
    }

    public static int GetPlayerLosePoint(this PhotonPlayer player)
    {
        return (int)player.CustomProperties[PlayerExtensions.playerLosePoint];
    }
}
