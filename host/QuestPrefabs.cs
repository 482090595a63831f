// The host's stand-in for the quest prefabs: the quest view with its two tabs and their rows, and
// the bonus dialog with its reward slots.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class QuestPrefabs
{
    public static void Register()
    {
        Resources.RegisterPrefab("View/QuestView", QuestView);
        Resources.RegisterPrefab("Dialog/BigRewardDialog", BigRewardDialog);
    }

    /// <summary>
    /// Builds the reward slots as children named in order from 1, so a count of 3 gives reward1,
    /// reward2 and reward3.
    /// </summary>
    private static List<RewardUI> Rewards(GameObject parent, int count) =>
        Enumerable.Range(1, count).Select(i => Prefabs.Child<RewardUI>(parent, "reward" + i)).ToList();

    private static GameObject QuestView()
    {
        var go = Prefabs.Child(null, "QuestView");
        var view = go.AddComponent<QuestView>();

        // The main tab sits five levels deep, under AnimationContainer, Content, Background,
        // Content and Middle. The daily tab, built below, sits directly under the view's root.
        var middle = Prefabs.Child(Prefabs.Child(Prefabs.Child(Prefabs.Child(Prefabs.Child(go, "AnimationContainer"), "Content"), "Background"), "Content"), "Middle");
        var mainGo = Prefabs.Child(middle, "mainQuestTab");
        var main = view.mainQuestTab = mainGo.AddComponent<QuestViewMainQuestTab>();
        // Each tab is given its view by name, so the tab can reach the view that holds it.
        main.Set("questView", view);
        main.container = Prefabs.Child(mainGo, "Right").transform;
        // Each row template is built once per view and has no parent. The tab copies it into its
        // container for each quest.
        main.prefabQuestUI = QuestRow();
        main.prefabSumQuestReward = Prefabs.Child<PrefabSumQuestReward>(null, "prefabSumQuestReward").gameObject;
        main.containerSumQuestReward = Prefabs.Child(mainGo, "containerSumQuestReward").transform;
        // There is one sprite per weapon record, in the config's record order and named by its
        // prefab name, so an image can be found by that name.
        main.spriteWeaponArray = ConfigManager.configWeapon.records.Select(w => new Sprite { name = w.prefab_name }).ToArray();
        var weaponUnlocked = Prefabs.Child(mainGo, "goWeaponUnlocked");
        main.Set("goWeaponUnlocked", weaponUnlocked);
        // Two image slots for the weapons shown as unlocked, held inside goWeaponUnlocked.
        main.Set("arrayImgWeaponUnlock", new[] { Prefabs.Child<Image>(weaponUnlocked, "imgWeaponUnlock1"), Prefabs.Child<Image>(weaponUnlocked, "imgWeaponUnlock2") });

        var dailyGo = Prefabs.Child(go, "dailyQuestTab");
        var daily = view.dailyQuestTab = dailyGo.AddComponent<QuestViewDailyQuestTab>();
        daily.Set("questView", view);
        daily.container = Prefabs.Child(dailyGo, "container").transform;
        daily.prefabQuestUI = DailyQuestRow();
        daily.prefabSumQuestReward = Prefabs.Child<PrefabSumQuestReward>(null, "prefabSumQuestReward").gameObject;
        daily.containerSumQuestReward = Prefabs.Child(dailyGo, "containerSumQuestReward").transform;
        return go;
    }

    // A main quest row: it fades as a group; its reward slots, and the two slots of the kill info.
    private static GameObject QuestRow()
    {
        var go = Prefabs.Child(null, "prefabQuestUI");
        go.AddComponent<CanvasGroup>();
        var row = go.AddComponent<PrefabQuestUI>();
        row.listPrefabQuestUI = Rewards(go, 3);
        row.goContainerInfo = Prefabs.Child(go, "goContainerInfo");
        row.goRewardBtn = Prefabs.Child<Button>(go, "goRewardBtn").gameObject;
        // The button is found again on goRewardBtn because only its game object is stored on the
        // row.
        row.goRewardBtn.GetComponent<Button>().onClick.AddListener(row.RewardQuest);
        var info = new[] { Prefabs.Child(row.goContainerInfo, "goUnitInfo1"), Prefabs.Child(row.goContainerInfo, "goUnitInfo2") };
        row.Set("arrayGoUnitInfo", info);
        // Each info slot gets its own imgUnitInfo image, so the two arrays line up by index.
        row.Set("arrayImageUnitInfo", info.Select(g => Prefabs.Child<Image>(g, "imgUnitInfo")).ToArray());
        return go;
    }

    /// <summary>
    /// The daily row has the same fading group and three reward slots as the main row, but no info
    /// slots and no reward button.
    /// </summary>
    private static GameObject DailyQuestRow()
    {
        var go = Prefabs.Child(null, "prefabDailyQuestUI");
        go.AddComponent<CanvasGroup>();
        var row = go.AddComponent<PrefabDailyQuestUI>();
        row.listRewardUI = Rewards(go, 3);
        return go;
    }

    private static GameObject BigRewardDialog()
    {
        var go = Prefabs.Child(null, "BigRewardDialog");
        // The big reward dialog has four reward slots, one more than a quest row.
        go.AddComponent<BigRewardDialog>().listRewardUI = Rewards(go, 4);
        return go;
    }
}
