/*
 * Keeps the player's profile and unit collection in the Firebase Realtime Database, on top of the
 * DataManager game logic. InitData blocks UI touch and loads the profile and then the unit
 * collection. It writes a new player only when the profile read is neither a success nor a
 * failure, and then subscribes to rank point changes. Most gameplay overrides let the base class
 * change the in-memory PlayerData or PlayerListUnitData first, then write just the sub-path that
 * changed; chained writes run one after another through completion callbacks. Item amounts go
 * through a server function instead and change locally only when it succeeds.
 */
using System;
using UnityEngine;
using Firebase.Database;
using Firebase.Auth;
using Newtonsoft.Json;
using BestHTTP;

public class DataBaseFirebaseAction : DataManager
{
    private bool isFirstLogin;
    public DataBaseFirebaseAction(){
    }

    /// <summary>
    /// Touch stays blocked until GetPlayerData's callback fires. That is after both reads for an
    /// existing player, and right after the writes start for a new one. Only then is the rank
    /// listener registered, null entries removed from listUnitAvailable, touch released and
    /// callBack run.
    /// </summary>
    public override void InitData(Action callBack, bool isFirstLogin)
    {
        this.isFirstLogin = isFirstLogin;
        Debug.Log("Database init data");
        SingletonMono<SystemUIController>.instance.ToggleBlockUITouch(true);
        GetPlayerData(() => {
            SingletonMono<FirebaseDB>.instance.RegisterOnlineDataValueChanged(URLConfig.PLAYER_RANK_POINT, HandlePointRankChange);
            PlayerListUnitData.listUnitAvailable.RemoveAll(data => data == null);
            SingletonMono<SystemUIController>.instance.ToggleBlockUITouch(false);
            Debug.Log("callback initData: " + callBack);
            if(callBack != null)
                callBack();
        });
    }

    /// <summary>
    /// Runs for each change at the rank point path. A database error or a missing value is logged
    /// and leaves rankPoint as it was.
    /// </summary>
    private void HandlePointRankChange(object sender, ValueChangedEventArgs args)
    {
        Debug.Log($"-------------------------- Rank point change --------------------");
        if (args.DatabaseError != null)
        {
            Debug.LogError(args.DatabaseError.Message);
            return;
        }
        if (args.Snapshot == null || !args.Snapshot.Exists)
        {
            Debug.Log("Snapshot doesnt exist!!!");
            return;
        }

        // The raw JSON must be a bare integer, so 1520 becomes rankPoint 1520; a quoted or
        // fractional value makes int.Parse throw.
        PlayerData.playerMultiPlayerData.rankPoint = int.Parse(args.Snapshot.GetRawJsonValue());
    }
    public override void SignOutAuthentication()
    {
        FirebaseAuth.DefaultInstance.SignOut();
    }

    /// <summary>
    /// The response has three outcomes. Success loads the profile and then the unit collection
    /// before _callback. Failure repeats the read with the same callback. Anything else counts as a
    /// missing record. So _callback runs once, after the first response that is not a failure.
    /// </summary>
    private void GetPlayerData(Action _callback)
    {
        Debug.Log("Get PlayerData");
        SingletonMono<FirebaseDB>.instance.SetDatabaseUserReference();

                SingletonMono<FirebaseDB>.instance.GetUserObjectData(URLConfig.PLAYER_DATA, (response) =>
        {
            if (response.isSuccess)
            {
                Debug.Log("GetUserObjectData Succes " + response.rawData);
                PlayerData = JsonConvert.DeserializeObject<PlayerData>(response.rawData);
                // A Count of zero replaces the whole mission data with a fresh
                // PlayerMissionData(true), not just the notified list, so stored mission progress
                // is dropped in that case.
                if(PlayerData.playerMissionData.listMissionNotified.Count <= 0){
                    PlayerData.playerMissionData = new PlayerMissionData(true);
                }
                GetListUnitData(() => {
                    Debug.Log("_callback: " + _callback);
                    if(_callback != null)
                        _callback();
                });
            }
            else if (response.isFailed)
            {
                // A failed read says nothing of the stored record, so nothing is written over it: the
                // profile is read again.
                GetPlayerData(_callback);
            }
            else
            {
                Debug.Log("GetUserObjectData Not Success");
                // Only a missing record creates a brand-new player and saves it.
                WriteNewPlayer();
                // _callback runs as soon as WriteNewPlayer has started the writes, without waiting
                // for their completion callbacks.
                if(_callback != null)
                    _callback();
            }
        });
    }

    
    
    /// <summary>
    /// Mirrors GetPlayerData for the unit collection, and runs only after a profile has been read.
    /// </summary>
    void GetListUnitData(Action callbackGetListUnit)
    {
        SingletonMono<FirebaseDB>.instance.GetUserObjectData(URLConfig.PLAYER_UNIT_DATA, (response) =>
        {
            Debug.Log("GetListUnitData: " + response.rawData);
            if (response.isSuccess)
            {
                PlayerListUnitData = JsonConvert.DeserializeObject<PlayerUnitData>(response.rawData);
            }
            else if (response.isFailed)
            {
                // A failed read is not a missing collection: the units are read again, so a later
                // unit save can't write the default collection over the stored one.
                GetListUnitData(callbackGetListUnit);
                // Without this return the callback would run now and again after the retry.
                return;
            }
            else
            {
                // A missing unit collection falls back to a default one, which is not saved until a
                // later unit save.
                PlayerListUnitData = CreatePlayerUnitData();
            }
            if (callbackGetListUnit != null)
                callbackGetListUnit();
        });
    }

    /// <summary>
    /// Both objects are replaced before SaveAllData, so the profile and its matching default units
    /// are written together, profile first.
    /// </summary>
    void WriteNewPlayer()
    {
        PlayerData = CreateNewPlayerData();
        PlayerListUnitData = CreatePlayerUnitData();
        SaveAllData();
    }
    public override void SaveUnitData()
    {
        SingletonMono<FirebaseDB>.instance.SaveUserObjectData(URLConfig.PLAYER_UNIT_DATA, PlayerListUnitData);
    }
    /// <summary>
    /// The unit collection is written only from the profile write's callback, whatever isSuccess
    /// is. The two writes never overlap, and unit data still follows a failed profile write.
    /// </summary>
    public override void SaveAllData()
    {
        Debug.Log("Save data, Player data: " + JsonConvert.SerializeObject(PlayerData));

        SingletonMono<FirebaseDB>.instance.SaveUserObjectData(URLConfig.PLAYER_DATA, PlayerData, (isSuccess) => 
        {
            SaveUnitData();
        });
        
    }
    public override void RemoveOldData()
    {
        SingletonMono<FirebaseDB>.instance.SetDatabaseUserReference();
        SingletonMono<FirebaseDB>.instance.SaveUserObjectData(string.Empty, null);
    }
    public override void OverwriteOldData()
    {
        SingletonMono<FirebaseDB>.instance.SetDatabaseUserReference();
        SaveAllData();
    }

    public override void WinMission(int idMission, int numberStar)
    {
        base.WinMission(idMission, numberStar);

        // Quest data is written from the mission write's callback, so the two writes go out in
        // that order.
        SingletonMono<FirebaseDB>.instance.SaveUserObjectData(URLConfig.PLAYER_MISSION_DATA, PlayerData.playerMissionData, (isSuccess) => 
        {
            SingletonMono<FirebaseDB>.instance.SaveUserObjectData(URLConfig.PLAYER_QUEST_DATA, PlayerData.playerQuestObjectData);
        });
    }

    /// <summary>
    /// Does not call the base LoseMission; it only writes quest data.
    /// </summary>
    public override void LoseMission()
    {
        SingletonMono<FirebaseDB>.instance.SaveUserObjectData(URLConfig.PLAYER_QUEST_DATA, PlayerData.playerQuestObjectData);
    }

    public override void ChangeStage(int stage_id, Action callback = null)
    {
        base.ChangeStage(stage_id, callback);

        SingletonMono<FirebaseDB>.instance.SaveUserObjectData(URLConfig.PLAYER_MISSION_DATA, PlayerData.playerMissionData);
    }
    
    public override void ClaimClearedAward(int stage_id)
    {
        base.ClaimClearedAward(stage_id);

        SingletonMono<FirebaseDB>.instance.SaveUserObjectData(URLConfig.PLAYER_MISSION_DATA, PlayerData.playerMissionData);
    }

    /// <summary>
    /// Unlike most overrides this does not call the base method. It logs a CollectCard quest action
    /// with the unit's rarity from configUnit, then adds the cards and writes the whole unit
    /// collection. GetRecord(idUnit) is read before any card is added.
    /// </summary>
    public override void AddUnitCard(int idUnit, int amount)
    {
        SingletonMono<QuestController>.instance.LogQuest(new QuestActionTypeRareCardData() 
            { questActionType = QuestActionType.CollectCard, 
                typeUnitRare = ConfigManager.configUnit.GetRecord(idUnit).unit_rare,
                amountCard = amount});

        PlayerListUnitData.AddUnitCard(idUnit, amount);
        SaveUnitData();
    }

    /// <summary>
    /// Same pattern as AddUnitCard: the UpgradeCard quest action is logged before the card is
    /// upgraded, and the base method is not called.
    /// </summary>
    public override void UpgradeCard(int idUnit)
    {
        SingletonMono<QuestController>.instance.LogQuest(new QuestActionTypeRareCardData()
            { questActionType = QuestActionType.UpgradeCard, 
                typeUnitRare = ConfigManager.configUnit.GetRecord(idUnit).unit_rare});
        PlayerListUnitData.UpgradeUnitCard(idUnit);
        SaveUnitData();
    }

    public override void AddUnit(int idUnit)
    {
        base.AddUnit(idUnit);

        // Only the current-unit list is written, not the whole unit collection.
        SingletonMono<FirebaseDB>.instance.SaveUserObjectData(URLConfig.PLAYER_LIST_CURRENT_UNIT, PlayerListUnitData.objectListCurrentUnit);
    }

    public override void ReplaceUnit(int idUnitAdd, int idUnitReplace)
    {
        base.ReplaceUnit(idUnitAdd, idUnitReplace);

        SingletonMono<FirebaseDB>.instance.SaveUserObjectData(URLConfig.PLAYER_LIST_CURRENT_UNIT, PlayerListUnitData.objectListCurrentUnit);
    }

    public override void EquipWeapon(int weaponID, System.Action callback = null)
    {
        base.EquipWeapon(weaponID, callback);

        SingletonMono<FirebaseDB>.instance.SaveUserObjectData(URLConfig.PLAYER_WEAPON_DATA, PlayerData.playerWeaponData);
    }

    public override void UpgradeWeapon(int weaponID, System.Action callback = null)
    {
        base.UpgradeWeapon(weaponID, callback);

        SingletonMono<FirebaseDB>.instance.SaveUserObjectData(URLConfig.PLAYER_WEAPON_DATA, PlayerData.playerWeaponData, (isSuccess) => 
        {
            SingletonMono<FirebaseDB>.instance.SaveUserObjectData(URLConfig.PLAYER_QUEST_DATA, PlayerData.playerQuestObjectData);
        });
    }

    /// <summary>
    /// newAmount comes from GetItemAmountLocal on the DataManager singleton and is returned at
    /// once. Before the tutorial ends nothing is posted or written and the base change is not
    /// applied.
    /// </summary>
    public override int ChangeItemAmount(ItemType itemType, int amount, Action callback = null)
    {
        var newAmount = SingletonMono<DataManager>.instance.GetItemAmountLocal(itemType, amount);
        if(!PlayerData.playerTutorialData.isEndTutorial) {
            return newAmount;
        }
        // The computed amount is posted to POST_ITEM. base.ChangeItemAmount runs only when the
        // post succeeds, so a rejected post leaves local items as they were, although the caller
        // already got newAmount.
        SingletonMono<FireBaseFunctionControl>.instance.OnPost(URLConfig.POST_ITEM, 
            new ItemUpdateServer() { itemType = (int)itemType, amount = newAmount }, 
            false,
            res => {
                if(res.IsSuccess) {
                    base.ChangeItemAmount(itemType, amount, callback);
                }
            },
            null);

        // Written right away, without waiting for the item post.
        SingletonMono<FirebaseDB>.instance.SaveUserObjectData(URLConfig.PLAYER_QUEST_DATA, PlayerData.playerQuestObjectData);

        return newAmount;
    }

    /// <summary>
    /// Writes form a chain: player info, then quest data. After those, the exp total read from the
    /// inventory is posted to POST_ITEM and weapon data is written alongside. The post therefore
    /// sends the value as base.IncreaseExp left it.
    /// </summary>
    public override void IncreaseExp(int amount, Action<float, int> callback)
    {
        base.IncreaseExp(amount, callback);

        SingletonMono<FirebaseDB>.instance.SaveUserObjectData(URLConfig.PLAYER_INFO_DATA, PlayerData.playerInfoData, (isSuccess) => 
        {
            SingletonMono<FirebaseDB>.instance.SaveUserObjectData(URLConfig.PLAYER_QUEST_DATA, PlayerData.playerQuestObjectData, (isFinish) => 
            {
                SingletonMono<FireBaseFunctionControl>.instance.OnPost(URLConfig.POST_ITEM, 
                    new ItemUpdateServer() { itemType = (int)ItemType.exp, amount = PlayerData.playerInventoryData.GetAmount(ItemType.exp) }, 
                    false,
                    null, null);
                SingletonMono<FirebaseDB>.instance.SaveUserObjectData(URLConfig.PLAYER_WEAPON_DATA, PlayerData.playerWeaponData);
            });
        });
    }
    public override void SetTimeGetGachaFree(int chestID)
    {
        base.SetTimeGetGachaFree(chestID);

        SingletonMono<FirebaseDB>.instance.SaveUserObjectData(URLConfig.PLAYER_DATETIME_DATA, PlayerData.playerDateTimeData);
    }

    /// <summary>
    /// The base result is returned unchanged once the quest write has been started;
    /// DoneOneDailyQuest below works the same way.
    /// </summary>
    public override bool DoneOneMainQuest()
    {
        var isDoneSumQuest = base.DoneOneMainQuest();

        SingletonMono<FirebaseDB>.instance.SaveUserObjectData(URLConfig.PLAYER_QUEST_DATA, PlayerData.playerQuestObjectData);
        return isDoneSumQuest;
    }

    public override bool DoneOneDailyQuest()
    {   
        var isDoneSumQuest = base.DoneOneDailyQuest();

        SingletonMono<FirebaseDB>.instance.SaveUserObjectData(URLConfig.PLAYER_QUEST_DATA, PlayerData.playerQuestObjectData);
        return isDoneSumQuest;
    }

    public override void SaveMarketData()
    {
        SingletonMono<FirebaseDB>.instance.SaveUserObjectData(URLConfig.PLAYER_MARKET_DATA, PlayerData.playerMarketData);
    }

    public override void SaveDailyLogin()
    {
        SingletonMono<FirebaseDB>.instance.SaveUserObjectData(URLConfig.PLAYER_DAILYLOGIN, PlayerData.playerDailyLoginData);
    }

    public override void SaveMultiPlayerChestData()
    {
        SingletonMono<FirebaseDB>.instance.SaveUserObjectData(URLConfig.PLAYER_MULTIPLAYER_CHESTDATA, 
            PlayerData.playerMultiPlayerData.chestRewardMultiPlayData);
    }

    public override void SaveMultiPlayerDailyLoginData()
    {
        SingletonMono<FirebaseDB>.instance.SaveUserObjectData(URLConfig.PLAYER_MULTIPLAYER_DAILYLOGINDATA, 
            PlayerData.playerMultiPlayerData.dailyLoginMultiPlayData);
    }

    /// <summary>
    /// Tutorial changes go out through a full SaveAllData rather than a single sub-path.
    /// </summary>
    public override void SaveTutorialData()
    {
        base.SaveTutorialData();
        SaveAllData();
    }

    public override void SaveInfoData()
    {
        base.SaveInfoData();

        SingletonMono<FirebaseDB>.instance.SaveUserObjectData(URLConfig.PLAYER_INFO_DATA, PlayerData.playerInfoData);
    }

    public override void SaveDifficultData()
    {
        base.SaveDifficultData();

        SingletonMono<FirebaseDB>.instance.SaveUserObjectData(URLConfig.PLAYER_BOTDIFFICULT_DATA, PlayerData.playerMultiPlayerData.botDifficultData);
    }

    public override void SaveQuestData()
    {
        base.SaveQuestData();

        SingletonMono<FirebaseDB>.instance.SaveUserObjectData(URLConfig.PLAYER_QUEST_DATA, PlayerData.playerQuestObjectData);
    }

    public override void CreateNewPlayerEventData(string event_id = null)
    {
        base.CreateNewPlayerEventData(event_id);
        SaveEventData();
    }

    public override void WinEvent(bool _isDraw = false, int numShield = 0)
    {
        base.WinEvent(_isDraw, numShield);
        SaveEventData();
    }

    public override void LoseEvent(bool _isEndGame = false, int numShield = 0)
    {
        base.LoseEvent(_isEndGame, numShield);
        SaveEventData();
    }

    public override void ClaimRewardEvent(int reward_index, Action callback = null)
    {
        base.ClaimRewardEvent(reward_index, callback);
        SaveEventData();
    }

    /// <summary>
    /// Every event override reaches the database through here: base.SaveEventData runs first, then
    /// playerEventData is written.
    /// </summary>
    public override void SaveEventData()
    {
        base.SaveEventData();
        SingletonMono<FirebaseDB>.instance.SaveUserObjectData(URLConfig.PLAYER_EVENT_DATA, 
            PlayerData.playerEventData);
    }
}
