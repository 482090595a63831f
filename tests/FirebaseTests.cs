using System;
using System.Linq;
using BestHTTP;
using Firebase.Database;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// The online save: started with the GAME_ONLINE setting, the cloud functions at the in-process stand-in.
public class FirebaseTests : OnlineGameTest
{
    private static DataManager Data => SingletonMono<DataManager>.instance;

    private static void SetInTree(string path, string json) =>
        FirebaseDatabase.DefaultInstance.GetReference(UserPath + path).SetRawJsonValueAsync(json);

    [Fact]
    public void FirstStartCreatesThePlayerInTheTreeAChangeWritesItsSubtreeAndTheNextStartReadsItBack()
    {
        Boot();
        Assert.IsType<DataBaseFirebaseAction>(Data);
        Assert.Equal(1, (int)Player()["playerData"]["playerInfoData"]["playerCurrentLevel"]);
        Assert.Equal(Data.PlayerListUnitData.objectListCurrentUnit, Player()["unitData"]["objectListCurrentUnit"].ToObject<int[]>());

        Data.SaveTutorialData();
        int weapon = Data.PlayerData.playerWeaponData.currentWeapon.id;
        Data.UpgradeWeapon(weapon);
        Data.WinMission(1, 3);
        Assert.Equal(50, Data.ChangeItemAmount(ItemType.gold, 50));
        GameHost.Wait(0.2f);
        Assert.Equal(50, Data.GetItemAmount(ItemType.gold));
        JToken player = Player()["playerData"];
        Assert.Equal(2, (int)player["playerWeaponData"]["listAvailableWeapon"].Single(w => (int)w["id"] == weapon)["level"]);
        Assert.Equal(3, (int)player["playerMissionData"]["listMissionData"].Single(m => (int)m["id"] == 1)["numberStar"]);
        Assert.Equal(50, (int)player["playerInventoryData"]["items"]["gold"]);

        Engine.Reset();
        Boot();
        Assert.True(Data.PlayerData.playerTutorialData.isEndTutorial);
        Assert.Equal(50, Data.GetItemAmount(ItemType.gold));
        Assert.Equal(2, Data.PlayerData.playerWeaponData.listAvailableWeapon.Single(w => w.id == weapon).level);
        Assert.Equal(3, Data.PlayerData.playerMissionData.listMissionData.Single(m => m.id == 1).numberStar);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void ARankPointChangeInTheTreeReachesThePlayersDataThroughTheListener()
    {
        Boot();
        SetInTree(URLConfig.PLAYER_RANK_POINT, "1250");
        Assert.Equal(1250, Data.PlayerData.playerMultiPlayerData.rankPoint);

        // The server's point change lands in the tree, and from there in the player's data.
        string answer = null;
        SingletonMono<FireBaseFunctionControl>.instance.OnPost(URLConfig.POST_CHANGEPOINTRANK,
            new PointRankUpdateServer { pointChange = -30 }, false, res => answer = res.DataAsText);
        GameHost.Wait(0.1f);
        Assert.Equal("0", answer);
        Assert.Equal(1220, Data.PlayerData.playerMultiPlayerData.rankPoint);
        Assert.Equal(1220, (int)Player()["playerData"]["playerMultiPlayerData"]["rankPoint"]);

        // A loss larger than the points takes them to 0 and answers the part it could not take.
        SingletonMono<FireBaseFunctionControl>.instance.OnPost(URLConfig.POST_CHANGEPOINTRANK,
            new PointRankUpdateServer { pointChange = -1300 }, false, res => answer = res.DataAsText);
        GameHost.Wait(0.1f);
        Assert.Equal("-80", answer);
        Assert.Equal(0, Data.PlayerData.playerMultiPlayerData.rankPoint);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void FailedLoadsAndFailedPosts()
    {
        Boot();
        Data.SaveTutorialData();
        Data.AddUnitCard(Data.PlayerListUnitData.objectListCurrentUnit[0], 3);
        GameHost.Wait(0.1f);
        var defaultDeck = Data.CreatePlayerUnitData().objectListCurrentUnit;

        // Units that cannot be read fall back to the default ones, which are not saved.
        SetInTree(URLConfig.PLAYER_UNIT_DATA, "null");
        Engine.Reset();
        Boot();
        Assert.True(Data.PlayerData.playerTutorialData.isEndTutorial);
        Assert.Equal(defaultDeck, Data.PlayerListUnitData.objectListCurrentUnit);
        Assert.Null(Player()["unitData"]);

        // A profile that cannot be read makes a new player, saved over the stored units.
        Data.AddUnitCard(Data.PlayerListUnitData.objectListCurrentUnit[0], 3);
        SetInTree(URLConfig.PLAYER_DATA, "null");
        Engine.Reset();
        Boot();
        Assert.False(Data.PlayerData.playerTutorialData.isEndTutorial);
        Assert.False(Player()["playerData"]["playerTutorialData"].Value<bool>("isEndTutorial"));
        Assert.All(Player()["unitData"]["listUnitAvailable"], unit => Assert.Equal(0, (int)unit["currentCardCollect"]));

        // During the tutorial an item change is not posted: only the amount it would make is returned.
        Assert.Equal(40, Data.ChangeItemAmount(ItemType.gold, 40));
        GameHost.Wait(0.1f);
        Assert.Equal(0, Data.GetItemAmount(ItemType.gold));

        // A post that reaches no server changes nothing; its error callback runs and the loading
        // image goes away.
        Data.SaveTutorialData();
        Environment.SetEnvironmentVariable("GAME_FUNCTIONS_URL", "local://nowhere/");
        Assert.Equal(40, Data.ChangeItemAmount(ItemType.gold, 40));
        HTTPRequest failed = null;
        SingletonMono<FireBaseFunctionControl>.instance.OnPost(URLConfig.POST_CHANGEPOINTRANK,
            new PointRankUpdateServer { pointChange = 5 }, true, null, req => failed = req);
        Assert.True(SingletonMono<SystemUIController>.instance.goLoadingImage.activeSelf);
        GameHost.Wait(0.1f);
        Assert.Equal(0, Data.GetItemAmount(ItemType.gold));
        Assert.Equal(0, (int)Player()["playerData"]["playerInventoryData"]["items"]["gold"]);
        Assert.Equal(HTTPRequestStates.Error, failed.State);
        Assert.False(SingletonMono<SystemUIController>.instance.goLoadingImage.activeSelf);
        Assert.Equal(0, Debug.exceptionCount);
    }
}
