// The host's stand-in for the ship view's prefabs: the view with its weapon row and paged scroll, and
// the preview model (InGame/ModelShowControl): a skeleton whose gun slot holds every weapon's gun
// image, and an animator with the preview's states (Idle, Attack, Reload, ChangeWeapon).
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using static BattlePrefabs;

public static class ShipPrefabs
{
    public static void Register()
    {
        Resources.RegisterPrefab("View/ShipView", ShipView);
        Resources.RegisterPrefab("InGame/ModelShowControl", ModelShowControl);
    }

    private static GameObject ShipView()
    {
        var go = Prefabs.Child(null, "ShipView");
        var view = go.AddComponent<ShipView>();
        // Each row's image is looked up by the weapon's prefab name.
        view.spriteWeaponArray = ConfigManager.configWeapon.records.Select(w => new Sprite { name = w.prefab_name }).ToArray();
        view.scroll = Prefabs.Child<Scroll>(go, "Scroll");
        view.weaponContainer = (RectTransform)Prefabs.Child(view.scroll.gameObject, "Content").transform;
        view.scroll.content = view.weaponContainer;
        view.scroll.pageWidth = 220f;
        view.weaponObject = WeaponRow();
        view.btnEquip = Prefabs.Child<Button>(go, "btnEquip");
        view.btnEquip.onClick.AddListener(view.Equip);
        view.btnUpgrade = Prefabs.Child<Button>(go, "btnUpgrade");
        view.btnUpgrade.onClick.AddListener(view.Upgrade);
        return go;
    }

    // One row of the weapon list; tapping it selects the weapon.
    private static GameObject WeaponRow()
    {
        var go = Prefabs.Child(null, "WeaponDetail");
        var row = go.AddComponent<WeaponDetail>();
        go.AddComponent<Button>().onClick.AddListener(row.OnSelected);
        return go;
    }

    private static GameObject ModelShowControl()
    {
        var root = new GameObject("ModelShowControl");
        var character = new GameObject("Character");
        character.transform.SetParent(root.transform, false);
        var ui = character.AddComponent<PrefabCharacterUI>();
        ui.cam = new GameObject("Camera").AddComponent<Camera>();
        ui.cam.transform.SetParent(character.transform, false);
        ui.cam.gameObject.AddComponent<CameraViewport>();
        ui.transCharacter = new GameObject("transCharacter").transform;
        ui.transCharacter.SetParent(character.transform, false);

        var model = new GameObject("Model");
        model.transform.SetParent(ui.transCharacter, false);
        var skeletonAnim = model.AddComponent<SkeletonAnimator>();
        skeletonAnim.skeleton.AddBone("root", null, 0f, 0f);
        skeletonAnim.skeleton.AddBone("Upper_body", "root", 0f, 1.2f);
        skeletonAnim.skeleton.AddSlot("Guns_All", "Upper_body", ConfigManager.configWeapon.records.Select(w => w.nameImageGun).Distinct().ToArray());

        var anim = model.AddComponent<Animator>();
        anim.AddState("Idle", 0f, Mecanim<StateMecanimCharacterUIAction>());
        anim.AddState("Attack", 2f, Mecanim<StateMecanimCharacterUIAttack>(("weaponName", "Gun"), ("timeExit", 1.5f), ("timeAudioShoot", 0.25f)),
            Mecanim<StateMecanimCharacterUIAction>());
        anim.AddState("Reload", 1f, Mecanim<StateMecanimCharacterUIAction>());
        anim.AddState("ChangeWeapon", 1f, Mecanim<StateMecanimCharacterUIChangeWeapon>(("timeChangeDone", 0.3f)));

        ui.Set("skeletonAnim", skeletonAnim);
        ui.Set("anim", anim);
        return root;
    }
}
