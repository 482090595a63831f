// The host's stand-in for the deck screen's prefabs: the deck view with its scrolled content, the
// three sections and their unit cards, and the unit info dialog with its stat rows.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class DeckPrefabs
{
    private static readonly string[] rarities = { "Brone", "Silver", "Gold" };

    public static void Register()
    {
        Resources.RegisterPrefab("View/DeckView", DeckView);
        Resources.RegisterPrefab("View/DeckView/BattleDeck", () => Prefabs.Child<BattleDeckControl>(null, "BattleDeck").gameObject);
        Resources.RegisterPrefab("View/DeckView/CollectDeck", () => Prefabs.Child<CollectDeckControl>(null, "CollectDeck").gameObject);
        Resources.RegisterPrefab("View/DeckView/LockDeck", () => Prefabs.Child<LockDeckControl>(null, "LockDeck").gameObject);
        Resources.RegisterPrefab("View/DeckView/BattleUnit", () => Prefabs.Child<BattleUnitControl>(null, "BattleUnit").gameObject);
        Resources.RegisterPrefab("View/DeckView/CollectUnit", CollectUnit);
        Resources.RegisterPrefab("View/DeckView/LockUnit", () => Prefabs.Child<LockUnitControl>(null, "LockUnit").gameObject);
        Resources.RegisterPrefab("Dialog/InfoUnitDialog", InfoUnitDialog);
    }

    private static GameObject DeckView()
    {
        var go = Prefabs.Child(null, "DeckView");
        var view = go.AddComponent<DeckView>();
        var scroll = Prefabs.Child(Prefabs.Child(Prefabs.Child(go, "AnimationContainer"), "Content"), "Scroll");
        view.scrollRect = scroll.AddComponent<ScrollRect>();
        view.transContent = Prefabs.Child(Prefabs.Child(scroll, "Viewport"), "Content").transform;
        view.goCover = Prefabs.Child<Image>(go, "goCover").gameObject;
        view.Set("spriteFrameArray", Sprites(rarities.SelectMany(r => new[] { "BGFrame" + r, "Frame" + r, "bg_progress_" + r + "_0" }).ToArray()));
        return go;
    }

    // The card's background, copied over the cover while the card is being placed.
    private static GameObject CollectUnit()
    {
        var unit = Prefabs.Child<CollectUnitControl>(null, "CollectUnit");
        unit.goBGUnit = Prefabs.Child(unit.gameObject, "goBGUnit");
        unit.goUse = Prefabs.Child(unit.gameObject, "goUse");
        unit.goBGUnit.AddComponent<Canvas>();
        return unit.gameObject;
    }

    private static GameObject InfoUnitDialog()
    {
        var dialog = Prefabs.Child<InfoUnitDialog>(null, "InfoUnitDialog");
        dialog.Set("spriteArray", Sprites("icon_Attack", "icon_Defend", "bg_Frame_brown_0", "bg_Frame_silver_0", "bg_Frame_yellow_0",
            "bg_progress_Brone_0", "bg_progress_Silver_0", "bg_progress_Gold_0", "icon_hitpoint", "icon_attackdamage", "icon_aoedamage",
            "icon_targets", "icon_attackspeed", "icon_speed", "icon_prepair", "icon_range", "icon_radius"));
        dialog.Set("lstRareUnit", new[] { "KEY_UNIT_RARE_1", "KEY_UNIT_RARE_2", "KEY_UNIT_RARE_3" });
        dialog.Set("lstTypeUnit", new[] { "KEY_UNIT_TYPE_1", "KEY_UNIT_TYPE_2" });
        var left = Prefabs.Child<DetailCardLeftSide>(dialog.gameObject, "DetailCardLeftSide");
        left.rectContainer = (RectTransform)Prefabs.Child(left.gameObject, "rectContainer").transform;
        left.arrayInfoUnit = Enumerable.Range(0, 8).Select(i => Prefabs.Child<InfomationUnit>(left.rectContainer.gameObject, "InfomationUnit" + i).gameObject).ToArray();
        dialog.detailCardLeftSide = left;
        dialog.detailCardRightSide = Prefabs.Child<DetailCardRightSide>(dialog.gameObject, "DetailCardRightSide");
        dialog.btnUpgrade = Prefabs.Child<Button>(dialog.gameObject, "btnUpgrade");
        dialog.btnUpgrade.onClick.AddListener(dialog.OnUpgrade);
        return dialog.gameObject;
    }

    private static Sprite[] Sprites(params string[] names) => names.Select(n => new Sprite { name = n }).ToArray();
}
