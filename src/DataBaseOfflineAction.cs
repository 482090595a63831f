/*
 * Keeps the player's profile and unit collection on the device in PlayerPrefs, as JSON strings
 * under the keys PlayerData and UnitData, on top of the DataManager game logic. Each gameplay
 * override lets the base method change the in-memory data and then calls SaveAllData, which
 * rewrites both keys in full once the tutorial has ended. The three save-only overrides skip the
 * base and just call SaveAllData.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;

public class DataBaseOfflineAction : DataManager
{
    public DataBaseOfflineAction()
    {
    }

    /// <summary>
    /// Loads synchronously and calls callBack before returning. With no PlayerData key, a new
    /// player and default units are built and SaveAllData is called, which writes nothing until the
    /// tutorial has ended. A stored UnitData key then replaces PlayerListUnitData, including one
    /// just created.
    /// </summary>
    public override void InitData(Action callBack, bool isFirstLogin)
    {
        if (PlayerPrefs.HasKey("PlayerData"))
        {
            var playerData = PlayerPrefs.GetString("PlayerData");
            PlayerData = JsonConvert.DeserializeObject<PlayerData>(playerData);
            // An empty notified list resets all mission data to a fresh PlayerMissionData(true).
            if(PlayerData.playerMissionData.listMissionNotified.Count <= 0){
                PlayerData.playerMissionData = new PlayerMissionData(true);
            }
        }
        else
        {
            PlayerData = CreateNewPlayerData();
            PlayerListUnitData = CreatePlayerUnitData();
            SaveAllData();
        }

        if (PlayerPrefs.HasKey("UnitData"))
        {
            var playerUnitData = PlayerPrefs.GetString("UnitData");
            PlayerListUnitData = JsonConvert.DeserializeObject<PlayerUnitData>(playerUnitData);
        }

        if(callBack != null)
            callBack();
    }

    /// <summary>
    /// Goes through SaveAllData, so it is held back by the same tutorial check.
    /// </summary>
    private void OnApplicationQuit()
    {
        SaveAllData();
    }

    /// <summary>
    /// Before the tutorial ends this returns without writing or calling the base, so progress stays
    /// only in memory. After that, both objects are serialized whole on every call and
    /// base.SaveAllData runs last.
    /// </summary>
    public override void SaveAllData()
    {   
        if(!PlayerData.playerTutorialData.isEndTutorial) {
            return;
        }
        PlayerPrefs.SetString("PlayerData", JsonConvert.SerializeObject(PlayerData));
        PlayerPrefs.SetString("UnitData", JsonConvert.SerializeObject(PlayerListUnitData));
        base.SaveAllData();
    }

    void SaveAllUnitData()
    {
    }


    public override void WinMission(int idMission, int numberStar)
    {
        base.WinMission(idMission, numberStar);
        SaveAllData();
    }


    public override void ChangeStage(int stage_id, Action callback = null)
    {
        base.ChangeStage(stage_id, callback);
        SaveAllData();
    }

    public override void ClaimClearedAward(int stage_id)
    {
        base.ClaimClearedAward(stage_id);
        SaveAllData();
    }

    public override void AddUnitCard(int idUnit, int amount)
    {
        base.AddUnitCard(idUnit, amount);
        SaveAllData();
    }

    public override void UpgradeCard(int idUnit)
    {
        base.UpgradeCard(idUnit);
        SaveAllData();
    }

    public override void EquipWeapon(int weaponID, System.Action callback = null)
    {
        base.EquipWeapon(weaponID, callback);
        SaveAllData();
    }

    public override void UpgradeWeapon(int weaponID, System.Action callback = null)
    {
        base.UpgradeWeapon(weaponID, callback);
        SaveAllData();
    }

    /// <summary>
    /// The base result is returned after the save, so callers get the same amount DataManager
    /// computed.
    /// </summary>
    public override int ChangeItemAmount(ItemType itemType, int amount, Action callback = null)
    {
        var newAmount = base.ChangeItemAmount(itemType, amount, callback);
        SaveAllData();
        return newAmount;
    }

    public override void IncreaseExp(int amount, Action<float, int> callback)
    {
        base.IncreaseExp(amount, callback);
        SaveAllData();
    }

    public override void SetTimeGetGachaFree(int chestID)
    {
        base.SetTimeGetGachaFree(chestID);
        SaveAllData();
    }

    public override bool DoneOneMainQuest()
    {
        var isDoneSumQuest = base.DoneOneMainQuest();
        SaveAllData();
        return isDoneSumQuest;
    }

    public override bool DoneOneDailyQuest()
    {   
        var isDoneSumQuest = base.DoneOneDailyQuest();
        SaveAllData();
        return isDoneSumQuest;
    }

    /// <summary>
    /// The daily login and both multiplayer saves don't call their base methods; they only run the
    /// full save.
    /// </summary>
    public override void SaveDailyLogin()
    {
        SaveAllData();
    }

    public override void SaveMultiPlayerChestData()
    {
        SaveAllData();
    }

    public override void SaveMultiPlayerDailyLoginData()
    {
        SaveAllData();
    }

    public override void SaveTutorialData()
    {
        base.SaveTutorialData();
        SaveAllData();
    }

    public override void SaveInfoData()
    {
        base.SaveInfoData();
        SaveAllData();
    }

    public override void SaveDifficultData()
    {
        base.SaveDifficultData();
        SaveAllData();
    }

    public override void SaveQuestData()
    {
        base.SaveQuestData();
        SaveAllData();
    }
    
    public override void CreateNewPlayerEventData(string event_id = null)
    {
        base.CreateNewPlayerEventData(event_id);
        SaveAllData();
    }

    public override void WinEvent(bool _isDraw = false, int numShield = 0)
    {
        base.WinEvent(_isDraw, numShield);
        SaveAllData();
    }

    public override void LoseEvent(bool _isEndGame = false, int numShield = 0)
    {
        base.LoseEvent(_isEndGame, numShield);
        SaveAllData();
    }

    public override void ClaimRewardEvent(int reward_index, Action callback = null)
    {
        base.ClaimRewardEvent(reward_index, callback);
        SaveAllData();
    }

    public override void SaveEventData()
    {
        base.SaveEventData();
        SaveAllData();
    }
}
