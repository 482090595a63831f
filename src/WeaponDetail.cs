/*
 * Weapon tile in the ship screen. Setup loads the weapon's config, sprite and unlock caption.
 * CheckStatusWeapon reads ownership from DataManager to show the tile as locked, owned or
 * equipped, and also sets ShipView's shared equip button. OnSelected clears the new badge and,
 * unless this weapon is already current, makes it ShipView's current weapon. The unlock caption is
 * rebuilt on each language change using the config stored by Setup.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class WeaponDetail : MonoBehaviour
{
    public Image imgWeapon;
    public Image imgLock;

    public GameObject imgNotifyNew;
    public GameObject imgNotifyUpgrade;

    public Text txtLeveWeapon;
    public Text txtLevelUnclock;

    // Khai báo Data thông tin vũ khí
    private ConfigWeaponRecord configWeapon;
    private ShipView shipView;
    public WeaponLevelData weaponLevelData;
    
    public int idWeapon;

    public bool IsCanUpgrade
    {
        set
        {
            imgNotifyUpgrade.SetActive(value);
        }
    }

    /// <summary>
    /// The new badge takes precedence: setting true hides the upgrade badge, while false leaves the
    /// upgrade badge as it is.
    /// </summary>
    public bool IsNewWeapon
    {
        set
        {
            imgNotifyNew.SetActive(value);
            if (value) imgNotifyUpgrade.SetActive(false);
        }
    }

    private void Reset()
    {
        CheckStatusWeapon();
    }

    private void Start()
    {
        // Subscribing in Start and unsubscribing in OnDestroy keeps a destroyed tile from
        // receiving language events.
        LocalizationManager.OnLocalizeEvent += OnLocalizedLanguageEvent;
    }

    private void OnDestroy()
    {
        LocalizationManager.OnLocalizeEvent -= OnLocalizedLanguageEvent;
    }

    // Khởi tạo
    public void Setup(int _idWeapon, ShipView _shipView)
    {
        // The ShipView used is the one FindObjectOfType locates in the scene, and its sprite
        // dictionary is keyed by the config's prefab_name.
        shipView = (ShipView)FindObjectOfType(typeof(ShipView));
        configWeapon = ConfigManager.configWeapon.GetRecord(_idWeapon);
        idWeapon = configWeapon.id;
        imgWeapon.sprite = shipView.dicSpriteWeapon[configWeapon.prefab_name];

        txtLevelUnclock.text = ScriptLocalization.Get("KEY_UI_14") + configWeapon.user_level_unlock;
        CheckStatusWeapon();
    }

    // Khi được chọn
    public void OnSelected()
    {
        // weaponLevelData is null for weapons the player does not own, so only owned weapons can
        // clear the new flag, after which ShipView rechecks the upgrade badge.
        if (weaponLevelData != null)
        {
            if (weaponLevelData.isNew)
            {
                weaponLevelData.isNew = false;
                IsNewWeapon = false;
                shipView.CheckNotifyUpgrade(this);
            }
        }

        // Nếu là vũ khí hiện tại thì không hiển thị gì cả
        if (shipView.IdWeapon == idWeapon)
        {
            return;
        }

        // The selection highlight, current weapon, character preview and upgrade button are
        // updated in that order, and then this tile re-reads its status.
        shipView.SetRectSelected(transform);

        // Khởi tạo lại vũ khí hiện tại bằng idWeapon mới
        shipView.SetCurrentWeapon(idWeapon, this);

        shipView.SetCharacterCurrentWeapon(false);
        shipView.CheckUpgradeBtn();
        CheckStatusWeapon();
    }

    public void CheckStatusWeapon()
    {
        // There are three outcomes. A weapon not owned shows the lock and disables equip. One
        // owned but not current enables equip in cyan, and the current one disables it in black.
        // Each call overwrites the shared ShipView button, so the last tile checked decides its
        // state.
        weaponLevelData = SingletonMono<DataManager>.instance.PlayerData.playerWeaponData.listAvailableWeapon.Find(data => data.id == idWeapon);

        if (weaponLevelData != null)
        {
            if (SingletonMono<DataManager>.instance.PlayerData.playerWeaponData.currentWeapon.id != idWeapon)
            {
                shipView.txtEquip.text = (ScriptLocalization.Get("KEY_UI_5"));
                shipView.btnEquip.interactable = true;
                shipView.txtEquip.color = new Color32(84, 238, 232, 255);
                imgLock.gameObject.SetActive(false);
                txtLeveWeapon.gameObject.SetActive(true);
                imgWeapon.color = Color.white;
            }
            else
            {
                shipView.txtEquip.text = (ScriptLocalization.Get("KEY_UI_6"));
                shipView.btnEquip.interactable = false;
                shipView.txtEquip.color = Color.black;
                imgLock.gameObject.SetActive(false);
                txtLeveWeapon.gameObject.SetActive(true);
            }

            // The level is padded to two digits, so level 5 shows as 05.
            txtLeveWeapon.text = ScriptLocalization.Get("KEY_UI_4") + " " + weaponLevelData.level.ToString("00");
        }
        else
        {
            shipView.txtEquip.text = (ScriptLocalization.Get("KEY_UI_5"));
            shipView.txtEquip.color = Color.black;
            imgLock.gameObject.SetActive(true);
            txtLeveWeapon.gameObject.SetActive(false);
            shipView.btnEquip.interactable = false;
        }
    }

    private void OnLocalizedLanguageEvent()
    {
        txtLevelUnclock.text = ScriptLocalization.Get("KEY_UI_14") + configWeapon.user_level_unlock;
    }
}
