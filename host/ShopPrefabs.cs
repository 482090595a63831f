// The host's stand-in for the shop and gacha prefabs: the gacha view, its chest, and the open chest
// dialog with its reward card.
using System.Collections.Generic;
using UnityEngine;

public static class ShopPrefabs
{
    public static void Register()
    {
        Resources.RegisterPrefab("View/GachaView", GachaView);
        Resources.RegisterPrefab("View/GachaView/Chest", () => Prefabs.Child(null, "Chest").AddComponent<ChestControl>().gameObject);
        Resources.RegisterPrefab("Dialog/OpenChestDialog", OpenChestDialog);
    }

    private static Sprite Sprite(string name) => new Sprite { name = name };

    private static GameObject GachaView()
    {
        var go = Prefabs.Child(null, "GachaView");
        go.AddComponent<GachaView>().listChestControl = new List<ChestControl>();
        return go;
    }

    // The reward card is its own prefab; its frames are indexed by unit rarity (0 for items).
    private static GameObject OpenChestDialog()
    {
        var go = Prefabs.Child(null, "OpenChestDialog");
        var dialog = go.AddComponent<OpenChestDialog>();
        dialog.prefabChestReward = Prefabs.Child(null, "ChestReward").AddComponent<ChestRewardControl>();
        dialog.prefabChestReward.spriteitemArray = new[] { Sprite("frame_item"), Sprite("frame_brone"), Sprite("frame_silver"), Sprite("frame_gold") };
        return go;
    }
}
