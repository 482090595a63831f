// The host's stand-in for the PvP prefabs and scenes: the network manager and the connection check that live for the
// whole run, the PvP view and its dialogs, and the two match scenes (online, and against the bot) with the PvP sides'
// logic and their shields, the opponent's and the bot's controls.
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static BattlePrefabs;

public static class PvpPrefabs
{
    public static void Register()
    {
        SceneManager.RegisterScene("MissionPVP", () => Mission<MissionPVPManager>(false));
        SceneManager.RegisterScene("MissionPVPBot", () => Mission<MissionPVPBotManager>(true));

        Resources.RegisterPrefab("View/PVPInfoView", PVPInfoView);
        Resources.RegisterPrefab("Dialog/SearchingForOpponentDialog", SearchingForOpponentDialog);
        Resources.RegisterPrefab("Dialog/RankBoardDialog", () => Dialog<RankBoardDialog>("btnClose", "OnClose", "txtRankBoard"));
        Resources.RegisterPrefab("Dialog/WinOnlineDialog", () => Dialog<WinOnlineDialog>("btnBack", "OnClickBack", "txtNumberRankWin"));
        Resources.RegisterPrefab("Dialog/LoseOnlineDialog", () => Dialog<LoseOnlineDialog>("btnBack", "OnClickBack", "txtNumberRankLose"));
        Resources.RegisterPrefab("Dialog/DrawOnlineDialog", () => Dialog<DrawOnlineDialog>("btnBack", "OnClickBack"));
        Resources.RegisterPrefab("Mission/OpponentControl", () => new GameObject("OpponentControl").AddComponent<OpponentControl>().Set("colorCircleEnemy", Color.red).gameObject);
        Resources.RegisterPrefab("Ingame/BotControlPVP", () => new GameObject("BotControlPVP").AddComponent<BotControlPVP>().gameObject);
        Resources.RegisterPrefab("Ingame/ShieldPlayer", () => Shield("ShieldPlayer", true));
        Resources.RegisterPrefab("Ingame/ShieldEnemy", () => Shield("ShieldEnemy", false));
    }

    // The objects of the boot scene: the network manager (the bot match's scene named) and the lost-connection check.
    public static void Boot(GameObject game)
    {
        new GameObject("NetworkManager").AddComponent<NetworkManager>().Set("scenePlayWithBotName", "MissionPVPBot").Set("scenePlayWithBotEventName", "MissionPVPEventBot");
        var check = Prefabs.Child<CheckNetworkConnection>(game.transform.Find("Canvas").gameObject, "CheckNetworkConnection");
        check.goLostConnect = Prefabs.Child(check.gameObject, "goLostConnect");
        check.goLostConnect.SetActive(false);
    }

    // A dialog with its button calling the handler, and the texts the code fills.
    private static GameObject Dialog<T>(string button, string handler, params string[] texts) where T : BaseDialog
    {
        var go = Prefabs.Child(null, typeof(T).Name);
        var dialog = go.AddComponent<T>();
        Ui<Button>(go, button).onClick.AddListener(() => typeof(T).GetMethod(handler).Invoke(dialog, null));
        foreach (var text in texts) dialog.Set(text, Ui<Text>(go, text));
        return go;
    }

    // The search's dialog: its cancel button goes away once the match is being made.
    private static GameObject SearchingForOpponentDialog()
    {
        var go = Dialog<SearchingForOpponentDialog>("btnCancel", "OnCancel");
        go.GetComponent<SearchingForOpponentDialog>().Set("btnCancel", go.transform.Find("btnCancel").GetComponent<Button>());
        return go;
    }

    // The PvP view: the rank, its points and icon, the four chest slots and the day's wins; play and rank-info buttons.
    private static GameObject PVPInfoView()
    {
        var go = Prefabs.Child(null, "PVPInfoView");
        var view = go.AddComponent<PVPInfoView>();
        var anim = Prefabs.Child<Animator>(go, "animRankUpDown");
        anim.AddState("Idle", 1f);
        anim.AddState("AnimRankUp", 1.8f);
        anim.AddState("AnimRankDown", 1.8f);
        view.Set("animRankUpDown", anim);
        view.Set("imgAnimation", Ui<Image>(go, "imgAnimation"));
        view.Set("txtCurrentRank", Ui<Text>(go, "txtCurrentRank"));
        view.Set("imgCurrentRank", Ui<Image>(go, "imgCurrentRank"));
        view.Set("txtCurrentPoint", Ui<Text>(go, "txtCurrentPoint"));
        view.Set("listChestInfo", Enumerable.Range(1, 4).Select(i => ChestInfo(go, "Chest" + i)).ToList());
        var daily = Prefabs.Child<PVPDailyLoginInfo>(go, "PVPDailyLoginInfo");
        daily.Set("txtNumberWin", Ui<Text>(daily.gameObject, "txtNumberWin"));
        daily.Set("goReceived", Prefabs.Child(daily.gameObject, "goReceived"));
        view.Set("pvpDailyLogin", daily);
        Ui<Button>(go, "btnPlayPVP").onClick.AddListener(view.OnPlayPVP);
        Ui<Button>(go, "btnRankInfo").onClick.AddListener(view.OnShowCurrentRankInfo);
        return go;
    }

    private static PVPChestInfo ChestInfo(GameObject parent, string name)
    {
        var chest = Prefabs.Child<PVPChestInfo>(parent, name);
        chest.Set("goEmpty", Prefabs.Child(chest.gameObject, "goEmpty"));
        var goChest = Prefabs.Child(chest.gameObject, "goChest");
        chest.Set("goChest", goChest);
        chest.Set("imgChest", Ui<Image>(goChest, "imgChest"));
        chest.Set("txtTimeOpen", Ui<Text>(goChest, "txtTime" + name));
        return chest;
    }

    // A shield marker of an HP bar (broken when that side loses a score) or a won shield; its animator plays the side's
    // colour.
    private static GameObject Shield(string name, bool isPlayer)
    {
        var go = Prefabs.Child(null, name);
        var shield = go.AddComponent<PlayerHealthUIShield>();
        shield.Set("rectTranform", go.GetComponent<RectTransform>());
        shield.Set("imgShield", Ui<Image>(go, "imgShield"));
        shield.Set("spriteShield", new Sprite { name = name });
        var anim = go.AddComponent<Animator>();
        anim.AddState("Idle", 1f);
        foreach (var state in new[] { "AnimShieldBlueLose", "AnimShieldRedLose", "AnimShieldBlueWin", "AnimShieldRedWin" }) anim.AddState(state, 0.5f);
        shield.Set("animShield", anim);
        shield.Set("isShieldPlayer", isPlayer);
        return go;
    }

    // A match scene: the battlefield of the campaign (the player's base on the left, the opponent's on the right), the
    // top bar with both sides' HP, shields and the clock, and the mission manager. Online, the manager's view has the
    // scene's ID and the sides get theirs from the room; against the bot they have views of their own.
    public static void Mission<T>(bool isBot) where T : MissionManager
    {
        var uiControl = BattlePrefabs.Battlefield();
        var ui = uiControl.gameObject;
        var top = uiControl.rectTopUiIngame.gameObject;

        var manager = Obj(null, typeof(T).Name);
        if (!isBot) manager.AddComponent<PhotonView>().viewID = 1;
        var mission = manager.AddComponent<T>();
        mission.Set("playerLogic", Logic(top, "Player", true, isBot, new Color(0.2f, 0.6f, 1f, 1f)));
        mission.Set("enemyLogic", Logic(top, "Enemy", false, isBot, new Color(1f, 0.3f, 0.3f, 1f)));
        mission.Set("txtTimeLimit", Ui<Text>(top, "txtTimeLimit"));
        mission.Set("txtCountEnd", Ui<Text>(ui, "txtCountEnd", false));
        var goMatchOver = Prefabs.Child(ui, "goMatchOver");
        goMatchOver.SetActive(false);
        mission.Set("goMatchOver", goMatchOver);
        if (!isBot) mission.Set("minYSpawn", -2.6f).Set("maxYSpawn", -1.8f);
    }

    // One side's logic: its base HP bar with the shield markers at the HP thresholds, its won shields, names and the
    // ping shown by the wifi mark.
    private static LogicPlayerPVP Logic(GameObject topBar, string side, bool isPlayer, bool isBot, Color outline)
    {
        var go = Obj(null, side + "Logic");
        if (isBot) go.AddComponent<PhotonView>();
        var logic = go.AddComponent<LogicPlayerPVP>();
        go.AddComponent<LogicPlayerNetworkBehaviour>();
        logic.isPlayer = isPlayer;
        logic.Set("colorOutline", outline);
        logic.Set("commanderScaleValue", Vector3.one);
        var hpBar = Ui<Image>(topBar, "img" + side + "BaseHP");
        ((RectTransform)hpBar.transform).sizeDelta = new Vector2(400f, 30f);
        logic.Set("imgBaseHP", hpBar);
        logic.Set("rectHpBar", hpBar.GetComponent<RectTransform>());
        logic.Set("prefabShieldUI", Resources.Load<GameObject>(isPlayer ? "Ingame/ShieldPlayer" : "Ingame/ShieldEnemy"));
        logic.Set("prefabShieldWinUI", Resources.Load<GameObject>(isPlayer ? "Ingame/ShieldPlayer" : "Ingame/ShieldEnemy"));
        logic.Set("transContainWinShields", Prefabs.Child(topBar, "trans" + side + "WinShields").GetComponent<RectTransform>());
        logic.Set("txtPlayerName", Ui<Text>(topBar, "txt" + side + "Name"));
        logic.Set("txtPlayerLevel", Ui<Text>(topBar, "txt" + side + "Level"));
        logic.Set("txtPlayerHP", Ui<Text>(topBar, "txt" + side + "HP"));
        logic.imgPlayerAvatar = Ui<Image>(topBar, "img" + side + "Avatar");
        var wifi = Prefabs.Child(topBar, "go" + side + "Wifi");
        logic.Set("goWifi", wifi);
        logic.Set("wifiImage", Ui<Image>(wifi, "img" + side + "Wifi"));
        logic.Set("currentPingTxt", Ui<Text>(wifi, "txt" + side + "Ping"));
        return logic;
    }
}
