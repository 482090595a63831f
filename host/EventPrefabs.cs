// The host's stand-in for the event prefabs and scenes: the event view with its play buttons,
// backgrounds, loss ticks, progress bar and reward nodes (each with its detail popup), the event PvP
// match scenes (online, and against the bot, laid out as the ranked ones) and the event PvP result
// dialog with its reward slots.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class EventPrefabs
{
    public static void Register()
    {
        SceneManager.RegisterScene("MissionPVPEvent", () => PvpPrefabs.Mission<MissionPVPEventManager>(false));
        SceneManager.RegisterScene("MissionPVPEventBot", () => PvpPrefabs.Mission<MissionPVPEventBotManager>(true));
        Resources.RegisterPrefab("View/EventView", EventView);
        Resources.RegisterPrefab("Dialog/ResultEventOnlineDialog", ResultEventOnlineDialog);
    }

    private static GameObject Inactive(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    // One play button per event mode and one background per progress kind, in the enums' order; a
    // tick per loss the event allows; the bar's cells and the reward nodes go along its 600 width.
    private static GameObject EventView()
    {
        var info = SingletonMono<EventGameManager>.instance.eventGameInfo;
        var go = Prefabs.Child(null, "EventView");
        var view = go.AddComponent<EventView>();
        view.lsGoButton = new List<GameObject>
        {
            Prefabs.Child<Button>(go, "btnCampaignEvent").gameObject,
            Prefabs.Child<Button>(go, "btnPvPEvent").gameObject
        };
        view.lsGoBackground = new List<GameObject> { Prefabs.Child(go, "bgWin"), Prefabs.Child(go, "bgShield") };
        view.goTick = Inactive(Prefabs.Child(go, "goTick"));
        view.lsGoTick = Enumerable.Range(1, info.event_punish_num).Select(i => Inactive(Prefabs.Child(view.goTick, "tick" + i))).ToList();
        view.goProgressCell = Prefabs.Child(null, "ProgressCell");
        var progress = Prefabs.Child(go, "transProgressContain");
        ((RectTransform)progress.transform).sizeDelta = new Vector2(600f, 20f);
        view.transProgressContain = progress.transform;
        view.goRewardItem = RewardItem();
        view.transRewardContain = Prefabs.Child(go, "transRewardContain").transform;
        view.btnHideRewardDetail = Inactive(Prefabs.Child(go, "btnHideRewardDetail"));
        view.btnHideRewardDetail.AddComponent<Image>();
        view.btnHideRewardDetail.AddComponent<Button>();
        return go;
    }

    // A reward node: its icon, or a tick once claimed, and its detail popup with the reward's
    // picture (item, card frame by rarity, unit), amount and claim label.
    private static GameObject RewardItem()
    {
        var go = Prefabs.Child(null, "RewardItem");
        go.AddComponent<Button>();
        var node = go.AddComponent<EventRewardDetail>();
        node.Set("lsSpriteCard", new List<Sprite> { new Sprite { name = "card_brone" }, new Sprite { name = "card_silver" }, new Sprite { name = "card_gold" } });
        node.imgReward = Prefabs.Child<Image>(go, "imgReward");
        node.goTick = Inactive(Prefabs.Child(go, "goTick"));
        node.goRewardDetail = Inactive(Prefabs.Child(go, "goRewardDetail"));
        node.imgRewardItemDetail = Inactive(Prefabs.Child(node.goRewardDetail, "imgRewardItemDetail")).AddComponent<Image>();
        node.imgRewardCardDetail = Inactive(Prefabs.Child(node.goRewardDetail, "imgRewardCardDetail")).AddComponent<Image>();
        node.imgRewardUnitDetail = Prefabs.Child<Image>(node.imgRewardCardDetail.gameObject, "imgRewardUnitDetail");
        node.txtNumReward = Prefabs.Child<Text>(node.goRewardDetail, "txtNumReward");
        node.txtClaim = Inactive(Prefabs.Child(node.goRewardDetail, "txtClaim")).AddComponent<Text>();
        node.txtClaim.text = "CLAIM";
        return go;
    }

    private static GameObject ResultEventOnlineDialog()
    {
        var go = Prefabs.Child(null, "ResultEventOnlineDialog");
        var dialog = go.AddComponent<ResultEventOnlineDialog>();
        dialog.transRewardContain = Prefabs.Child(go, "transRewardContain").transform;
        dialog.prefabReward = Resources.Load<RewardUI>("Home/RewardUI");
        return go;
    }
}
