/*
 * UI tests for the weapon upgrade screen. Each test boots the game, opens the screen with a tap on
 * the bottom bar, then acts on it and checks several things: the weapon rows, the stat texts, the
 * gun slot of the preview character, and the player data both in memory and as saved. Helpers find
 * a weapon's row by its position in the list, read an owned weapon's level from DataManager, and
 * deserialize the "PlayerData" pref, so a test can compare live state with what was written. Every
 * test ends by asserting that no exception was logged.
 */
using Newtonsoft.Json;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShipTests : GameTest
{
    private static DataManager Data => SingletonMono<DataManager>.instance;

    /// <summary>
    /// Taps the "OnShowUpgradeShip" handler of the object named "Bottom" and lets one second of
    /// game time pass so the view can open. It then returns the first ShipView that GameHost finds.
    /// </summary>
    private static ShipView OpenShipView()
    {
        GameHost.Tap("Bottom", "OnShowUpgradeShip");
        GameHost.Wait(1f);
        return GameHost.Find<ShipView>();
    }

    /// <summary>
    /// Rows are looked up by child position, so weapon id n is child n-1 (id 3 gives child 2). This
    /// only holds while the container lists weapons in id order starting at 1.
    /// </summary>
    private static WeaponDetail Row(ShipView view, int id) => view.weaponContainer.GetChild(id - 1).GetComponent<WeaponDetail>();

    /// <summary>
    /// Reads the name of the attachment in the preview skeleton's "Guns_All" slot. That name is how
    /// the tests tell which gun the preview character holds.
    /// </summary>
    private static string PreviewGun() =>
        GameHost.Find<PrefabCharacterUI>().GetComponentInChildren<SkeletonAnimator>().skeleton.FindSlot("Guns_All").Attachment.Name;

    /// <summary>
    /// Find returns null for a weapon the player does not own, so reading .level for such an id
    /// throws a NullReferenceException.
    /// </summary>
    private static int Level(int id) => Data.PlayerData.playerWeaponData.listAvailableWeapon.Find(w => w.id == id).level;

    /// <summary>
    /// Reads the saved copy rather than the live one, so assertions on it prove the change was
    /// written to PlayerPrefs.
    /// </summary>
    private static PlayerData Saved() => JsonConvert.DeserializeObject<PlayerData>(PlayerPrefs.GetString("PlayerData"));

    [Fact]
    public void TheShipViewListsEveryWeaponAndShowsTheEquippedOneWithItsStatsAndPreview()
    {
        Boot();
        var view = OpenShipView();

        var weapons = ConfigManager.configWeapon.records;
        // There must be one row per weapon config record.
        Assert.Equal(weapons.Count, view.weaponContainer.childCount);
        foreach (var weapon in weapons)
        {
            var row = Row(view, weapon.id);
            Assert.Equal("Unlock at level " + weapon.user_level_unlock, row.txtLevelUnclock.text);
            // The lock icon shows exactly when the weapon needs a user level above 1.
            Assert.Equal(weapon.user_level_unlock > 1, row.imgLock.gameObject.activeSelf);
        }
        Assert.Equal("Level 01", Row(view, 1).txtLeveWeapon.text);

        // The equipped rifle is marked equipped and selected, with its stats and in the preview.
        Assert.NotNull(Row(view, 1).transform.Find("equippedGO"));
        Assert.NotNull(Row(view, 1).transform.Find("rectImgSelectGun"));
        Assert.Equal("Rifle", view.txtNameWeapon.text);
        Assert.Equal("10", view.txtDamage.text);
        Assert.Equal("8", view.txtRange.text);
        Assert.Equal("300 RPM", view.txtRateOfFire.text);
        Assert.Equal("10", view.txtClipSize.text);
        Assert.Equal("2 SEC", view.txtReloadTime.text);
        Assert.Equal("A quick rifle that hits one target.", view.txtDescription.text);
        Assert.Equal("Equipped", view.txtEquip.text);
        Assert.False(view.btnEquip.interactable);
        Assert.Equal("gun_rifle", PreviewGun());
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void SelectingAnotherWeaponShowsItsStatsAndThePreviewChangesWeapon()
    {
        Boot();
        var view = OpenShipView();

        Row(view, 3).GetComponent<Button>().Press();
        GameHost.Wait(1f);

        Assert.Equal("Zeus", view.txtNameWeapon.text);
        Assert.Equal("40", view.txtDamage.text);
        Assert.Equal("10", view.txtRange.text);
        Assert.Equal("40 RPM", view.txtRateOfFire.text);
        Assert.Equal("3", view.txtClipSize.text);
        Assert.Equal("4 SEC", view.txtReloadTime.text);
        Assert.NotNull(Row(view, 3).transform.Find("rectImgSelectGun"));
        // Zeus is not owned yet, so it can be neither equipped nor upgraded.
        Assert.False(view.btnEquip.gameObject.activeSelf);
        Assert.False(view.btnUpgrade.gameObject.activeSelf);
        Assert.Equal("gun_zeus", PreviewGun());
        // Besides the skeleton attachment, the preview Animator's "WeaponIndex" parameter follows
        // the selected weapon id, 3 here.
        Assert.Equal(3, GameHost.Find<PrefabCharacterUI>().GetComponentInChildren<Animator>().GetInteger("WeaponIndex"));
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void EquippingAnOwnedWeaponMakesItCurrentAndSavesIt()
    {
        Boot();
        Data.SaveTutorialData();
        // User level 2 unlocks the flamer.
        Data.IncreaseExp(ConfigManager.configUserLevel.GetConfigUserLevel(1).exp, null);
        var view = OpenShipView();

        Row(view, 2).GetComponent<Button>().Press();
        // The flamer is unlocked and owned after the exp gain, so unlike Zeus its equip button can
        // be used.
        Assert.True(view.btnEquip.interactable);
        GameHost.Tap("ShipView", "Equip");

        Assert.Equal(2, Data.PlayerData.playerWeaponData.currentWeapon.id);
        // Checks the saved copy as well as memory, so equipping must also write PlayerData.
        Assert.Equal(2, Saved().playerWeaponData.currentWeapon.id);
        Assert.Equal("Equipped", view.txtEquip.text);
        Assert.False(view.btnEquip.interactable);
        Assert.NotNull(Row(view, 2).transform.Find("equippedGO"));
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void UpgradingSpendsTheItemOfTheLevelTableAndRaisesTheLevel()
    {
        Boot();
        Data.SaveTutorialData();
        // Gives 150 gold, enough for the first rifle upgrade.
        Data.ChangeItemAmount(ItemType.gold, 150);
        var view = OpenShipView();
        Assert.True(view.btnUpgrade.interactable);

        GameHost.Tap("ShipView", "Upgrade");

        // The rifle's level 1 row asks 100 gold.
        Assert.Equal(2, Level(1));
        // 150 gold minus the 100 the level 1 row asks leaves 50.
        Assert.Equal(50, Data.GetItemAmount(ItemType.gold));
        Assert.Equal(2, Saved().playerWeaponData.listAvailableWeapon.Find(w => w.id == 1).level);
        Assert.Equal(50, Saved().playerInventoryData.GetAmount(ItemType.gold));
        Assert.Equal("Level 02", Row(view, 1).txtLeveWeapon.text);
        // Rifle damage goes from 10 at level 1 to 13 at level 2.
        Assert.Equal("13", view.txtDamage.text);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void UpgradeIsRefusedWithoutTheItemBelowTheUserLevelAndAtMax()
    {
        Boot();
        Data.SaveTutorialData();

        // Without the item: the first upgrade asks 100 gold and the player has none.
        var view = OpenShipView();
        // With no gold the button is disabled. The Press that follows checks that the handler also
        // refuses when called directly.
        Assert.False(view.btnUpgrade.interactable);
        view.btnUpgrade.Press();
        Assert.Equal(1, Level(1));

        // Below the user level: level 2's upgrade asks user level 2.
        Data.ChangeItemAmount(ItemType.gold, 1000);
        view = OpenShipView();
        // This upgrade succeeds at user level 1 and costs 100 of the 1000 gold, which leaves the
        // 900 checked below.
        GameHost.Tap("ShipView", "Upgrade");
        Assert.Equal(2, Level(1));
        // Level 2 has enough gold, but the user level is too low, so the button is disabled and
        // shows the level requirement text.
        Assert.False(view.btnUpgrade.interactable);
        Assert.Equal("Unlock at level  (2)", view.txtUpgradeLevelRequire.text);
        view.btnUpgrade.Press();
        Assert.Equal(2, Level(1));
        Assert.Equal(900, Data.GetItemAmount(ItemType.gold));

        // At max: level 3 has no next row.
        Data.IncreaseExp(ConfigManager.configUserLevel.GetConfigUserLevel(1).exp + ConfigManager.configUserLevel.GetConfigUserLevel(2).exp, null);
        view = OpenShipView();
        GameHost.Tap("ShipView", "Upgrade");
        Assert.Equal(3, Level(1));
        Assert.False(view.btnUpgrade.interactable);
        // At max level the damage text carries a green MAX marker; damage has risen by 3 per
        // level, 10 to 13 to 16.
        Assert.Equal("16<color=green> (MAX)</color>", view.txtDamage.text);
        view.btnUpgrade.Press();
        Assert.Equal(3, Level(1));
        // The refused press must leave the saved level at 3 too.
        Assert.Equal(3, Saved().playerWeaponData.listAvailableWeapon.Find(w => w.id == 1).level);
        Assert.Equal(0, Debug.exceptionCount);
    }
}
