using System;

/// <summary>
/// Where the online data lives. The player's record sits under the user's node: each path below
/// PLAYER_DATA or PLAYER_UNIT_DATA is that field of PlayerData / PlayerUnitData, so a subtree write
/// lands inside the whole record. The cloud functions are at the address the GAME_FUNCTIONS_URL
/// setting names, by default the in-process stand-in of the game's server.
/// </summary>
public static class URLConfig
{
    public const string USERS = "users";

    public const string PLAYER_DATA = "playerData";
    public const string PLAYER_WEAPON_DATA = PLAYER_DATA + "/playerWeaponData";
    public const string PLAYER_INFO_DATA = PLAYER_DATA + "/playerInfoData";
    public const string PLAYER_QUEST_DATA = PLAYER_DATA + "/playerQuestObjectData";
    public const string PLAYER_MARKET_DATA = PLAYER_DATA + "/playerMarketData";
    public const string PLAYER_DATETIME_DATA = PLAYER_DATA + "/playerDateTimeData";
    public const string PLAYER_DAILYLOGIN = PLAYER_DATA + "/playerDailyLoginData";
    public const string PLAYER_MISSION_DATA = PLAYER_DATA + "/playerMissionData";
    public const string PLAYER_EVENT_DATA = PLAYER_DATA + "/playerEventData";
    public const string PLAYER_MULTIPLAYER_DATA = PLAYER_DATA + "/playerMultiPlayerData";
    public const string PLAYER_RANK_POINT = PLAYER_MULTIPLAYER_DATA + "/rankPoint";
    public const string PLAYER_MULTIPLAYER_CHESTDATA = PLAYER_MULTIPLAYER_DATA + "/chestRewardMultiPlayData";
    public const string PLAYER_MULTIPLAYER_DAILYLOGINDATA = PLAYER_MULTIPLAYER_DATA + "/dailyLoginMultiPlayData";
    public const string PLAYER_BOTDIFFICULT_DATA = PLAYER_MULTIPLAYER_DATA + "/botDifficultData";

    public const string PLAYER_UNIT_DATA = "unitData";
    public const string PLAYER_LIST_CURRENT_UNIT = PLAYER_UNIT_DATA + "/objectListCurrentUnit";

    public static string FUNCTIONS_URL
    {
        get { return Environment.GetEnvironmentVariable("GAME_FUNCTIONS_URL") ?? "local://functions/"; }
    }

    public static string POST_ITEM
    {
        get { return FUNCTIONS_URL + "postItem"; }
    }

    public static string POST_CHANGEPOINTRANK
    {
        get { return FUNCTIONS_URL + "changePointRank"; }
    }
}
