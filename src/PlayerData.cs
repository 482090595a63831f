/*
 * Serializable root of the player's saved state, with one sub-record for each area such as
 * weapons, inventory, missions, market, tutorial and events. Every field is given a new instance
 * here, so a newly constructed PlayerData has no null sections.
 */
using UnityEngine;
using System;

[Serializable]
public class PlayerData
{
    public PlayerWeaponData playerWeaponData = new PlayerWeaponData();
    public PlayerInfo playerInfoData = new PlayerInfo();
    public PlayerInventory playerInventoryData = new PlayerInventory();
    public PlayerMissionMapData playerMissionMapData = new PlayerMissionMapData();
    public PlayerQuestObjectData playerQuestObjectData = new PlayerQuestObjectData();
    public PlayerMarketData playerMarketData = new PlayerMarketData();
    public PlayerDateTimeData playerDateTimeData = new PlayerDateTimeData();
    public PlayerDailyLoginData playerDailyLoginData = new PlayerDailyLoginData();
    public PlayerMultiPlayData playerMultiPlayerData = new PlayerMultiPlayData();
    public PlayerTutorialData playerTutorialData = new PlayerTutorialData();
    public PlayerMissionData playerMissionData = new PlayerMissionData(false);
    public PlayerEventData playerEventData = new PlayerEventData(null);
}
