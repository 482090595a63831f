/*
 * Runs the weapon screen: ShipView builds one row per configured weapon, shows the selected
 * weapon's stats and upgrade cost, and sends equip and upgrade requests to DataManager, refreshing
 * rows and buttons in the callbacks. A character preview loaded from Resources is drawn by its own
 * camera into rectImgCharacter, and ShipView passes it the selected weapon. PrefabCharacterUI
 * holds the gun being drawn apart from a staged one, and the animator state behaviours below
 * commit the staged gun partway through the ChangeWeapon state. They also reapply the Spine gun
 * attachment every frame, trigger Attack and Reload, and play shot sounds. Setup has to run before
 * ShowDone, which reads the weapon Setup selects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the selected weapon in configWeapon, configWeaponLevel and weaponDetail; SetCurrentWeapon
/// writes them, and CheckUpgradeBtn, Upgrade and Equip read them.
/// </summary>
public class ShipView : BaseView
{
    private Canvas canvas;

    public RectTransform rectImgCharacter;
    public Sprite[] spriteWeaponArray;
    /// <summary>
    /// Filled in Awake with each sprite's name as the key. Dictionary.Add throws on a repeated key,
    /// so every sprite in spriteWeaponArray needs a distinct name.
    /// </summary>
    public Dictionary<string, Sprite> dicSpriteWeapon = new Dictionary<string, Sprite>();

    public RectTransform weaponContainer;
    public GameObject weaponObject;
    /// <summary>
    /// One row per weapon config record, in record order. It is built only on the first Setup and
    /// reused afterwards.
    /// </summary>
    private List<WeaponDetail> listWeaponDetail = new List<WeaponDetail>();
    [SerializeField]
    private RectTransform equippedGO;
    [SerializeField]
    private RectTransform rectImgSelectGun;
    public Text txtNameWeapon;
    public Text txtDescription;
    public Text txtRange;
    public Text txtRateOfFire;
    public Text txtDamage;
    public Text txtClipSize;
    public Text txtReloadTime;

    public Text txtEquip;
    public Image imgUpgradeItem;
    public Text txtUpgradeCost;
    public Text txtUpgradeLevelRequire;
    public Text txtBtnUpgrade;

    public Button btnEquip;
    public Button btnUpgrade;

    private ConfigWeaponRecord configWeapon;
    private WeaponDetail weaponDetail;
    private ConfigWeaponLevelRecord configWeaponLevel;
    private ConfigWeaponSkillRecord configWeaponSkill;

    private int idWeapon;
    public int IdWeapon { get { return idWeapon; } }

    private GameObject goCharacter;
    private PrefabCharacterUI characterUI;

    /// <summary>
    /// A reference to the player's owned-weapon list, taken on the first Setup only. A row whose id
    /// is missing from it counts as not owned.
    /// </summary>
    private List<WeaponLevelData> listAvailableWeapon;
    /// <summary>
    /// Refreshed on every Setup and compared against each level's user_level_upgrade requirement.
    /// </summary>
    private int userLevel;

    [SerializeField]
    private Sprite goldIconSprite;
    [SerializeField]
    private Sprite cashIconSprite;
    public Scroll scroll;

    protected override void Awake()
    {
        foreach (var item in spriteWeaponArray)
        {
            dicSpriteWeapon.Add(item.name, item);
        }

        // The preview is created unparented, survives scene loads and stays hidden until ShowDone
        // turns it on.
        goCharacter = Instantiate(Resources.Load("InGame/ModelShowControl", typeof(GameObject)), null, false) as GameObject;
        GameObject.DontDestroyOnLoad(goCharacter);
        goCharacter.SetActive(false);
        // This is the ViewManager's shared canvas. ShowDone switches it to camera mode and OnHide
        // sets it back to overlay.
        canvas = SingletonMono<ViewManager>.instance.GetComponent<Canvas>();
        base.Awake();
    }

    public override void Setup(ViewParam viewParams)
    {
        // Cleared so the selection comes only from the SetCurrentWeapon call below.
        configWeapon = null;
        if (listAvailableWeapon == null)
        {
            listAvailableWeapon = SingletonMono<DataManager>.instance.PlayerData.playerWeaponData.listAvailableWeapon;
        }

        userLevel = SingletonMono<DataManager>.instance.PlayerData.playerInfoData.playerCurrentLevel;

        SingletonMono<SystemUIController>.instance.ToggleBlockUITouch(false);

        // Rows are created only while the container is empty. Each row gets the id of the record
        // at the same index.
        if (weaponContainer.childCount <= 0)
        {
            for (int i = 0; i < ConfigManager.configWeapon.records.Count; i++)
            {
                GameObject go = Instantiate<GameObject>(weaponObject, weaponContainer, false);
                go.transform.position = Vector3.zero;
                weaponDetail = go.GetComponent<WeaponDetail>();
                weaponDetail.Setup(ConfigManager.configWeapon.records[i].id, this);
                listWeaponDetail.Add(weaponDetail);
            }
        }

        // Every row rechecks its status on each Setup, because ownership may have changed since
        // the last visit.
        foreach (WeaponDetail weapon in listWeaponDetail)
        {
            weapon.CheckStatusWeapon();
        }

        // The row index is the weapon id minus one, so ids must start at 1 and follow row order.
        // For example, the equipped id 3 puts the marker on child 2, the third row.
        equippedGO.SetParent(weaponContainer.GetChild(SingletonMono<DataManager>.instance.PlayerData.playerWeaponData.currentWeapon.id - 1));
        equippedGO.anchoredPosition = Vector2.zero;

        // Selects the equipped weapon's row so the panel opens on it.
        weaponDetail = listWeaponDetail.Find(weaponDt => weaponDt.idWeapon == SingletonMono<DataManager>.instance.PlayerData.playerWeaponData.currentWeapon.id);
        SetCurrentWeapon(SingletonMono<DataManager>.instance.PlayerData.playerWeaponData.currentWeapon.id, weaponDetail);
        weaponDetail.CheckStatusWeapon();

        CheckUpgradeBtn();
        CheckNotifyUpgrade();
        CheckNotifyNew();

        // There is one scroll page per weapon. IndexOf on the record set by SetCurrentWeapon gives
        // the page to jump to.
        scroll.SetNumberPage(ConfigManager.configWeapon.records.Count);
        int index = ConfigManager.configWeapon.records.IndexOf(configWeapon);
        scroll.JumpToIndex(index);
        base.Setup(viewParams);
    }

    public override void PreShow()
    {
        // The selection frame stays hidden until SetupPosRectSelect has moved it under a row.
        equippedGO.gameObject.SetActive(true);
        rectImgSelectGun.gameObject.SetActive(false);
        base.PreShow();
    }

    public override void ShowDone()
    {
        // An existing preview is reused, and a new one is loaded if the reference is gone. Both
        // branches reset the transform and aim the preview camera's viewport at rectImgCharacter.
        if (goCharacter != null)
        {
            goCharacter.SetActive(true);
            goCharacter.transform.position = Vector3.zero;
            goCharacter.transform.rotation = Quaternion.identity;
            goCharacter.transform.localScale = Vector3.one;
            characterUI = goCharacter.GetComponentInChildren<PrefabCharacterUI>();
            characterUI.cam.GetComponent<CameraViewport>().SetViewport(rectImgCharacter);
        }
        else
        {
            goCharacter = Instantiate(Resources.Load("InGame/ModelShowControl", typeof(GameObject)), null, false) as GameObject;
            goCharacter.SetActive(true);
            goCharacter.transform.position = Vector3.zero;
            goCharacter.transform.rotation = Quaternion.identity;
            goCharacter.transform.localScale = Vector3.one;
            characterUI = goCharacter.GetComponentInChildren<PrefabCharacterUI>();
            characterUI.cam.GetComponent<CameraViewport>().SetViewport(rectImgCharacter);
        }

        // Passing true makes the character drop into place and then attack, instead of playing the
        // weapon-change animation.
        SetCharacterCurrentWeapon(true);

        // Camera mode with the UI camera lasts only while this view is open. OnHide restores
        // overlay mode.
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = SingletonMono<SystemUIController>.instance.viewCamera;


        // This needs configWeapon, which Setup sets; with no selected weapon, Find has nothing to
        // match.
        Transform weaponSelected = listWeaponDetail.Find(weaponDetail => weaponDetail.idWeapon == configWeapon.id).transform;
        SetRectSelected(weaponSelected);
    }

    public override void OnHide()
    {
        base.OnHide();
        goCharacter.SetActive(false);
        SingletonMono<ViewManager>.instance.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;

        // The equipped marker goes back under the view itself while hidden, and Setup reparents it
        // to the equipped row.
        equippedGO.SetParent(this.transform);
        equippedGO.gameObject.SetActive(false);

        // Hiding this view always switches to the home view.
        BackToHomeView();
    }

    /// <summary>
    /// Selects a weapon and fills the stat panel. An unowned weapon (no weaponLevelData) shows
    /// level 1 stats and has its equip and upgrade buttons hidden.
    /// </summary>
    public void SetCurrentWeapon(int id, WeaponDetail _weaponDetail)
    {
        idWeapon = id;
        weaponDetail = _weaponDetail;

        configWeapon = ConfigManager.configWeapon.GetRecord(idWeapon);
        configWeaponSkill = ConfigManager.configWeaponSkill.GetRecord(configWeapon.skill_id);

        if (weaponDetail.weaponLevelData == null)
        {
            configWeaponLevel = ConfigManager.configWeaponLevel.GetConfig(configWeapon.weapon_level, 1);
        }
        else
        {
            configWeaponLevel = ConfigManager.configWeaponLevel.GetConfig(configWeapon.weapon_level, weaponDetail.weaponLevelData.level);
        }
        txtNameWeapon.text = configWeapon.weapon_name;
        txtRange.text = configWeapon.range.ToString();
        txtDamage.text = configWeaponLevel.damage.ToString();
        // Shown as 60 divided by rate_of_fire and floored. For example, 2 gives 30 RPM.
        txtRateOfFire.text = Mathf.FloorToInt(60 / configWeapon.rate_of_fire).ToString() + " RPM";
        txtClipSize.text = configWeapon.clip_size.ToString();
        txtReloadTime.text = configWeapon.reload_time.ToString() + " SEC";

        txtDescription.text = I2.Loc.ScriptLocalization.Get(configWeapon.description);

        if (weaponDetail.weaponLevelData != null)
        {
            btnEquip.gameObject.SetActive(true);
            btnUpgrade.gameObject.SetActive(true);
            CheckUpgradeBtn();
        }
        else
        {
            btnEquip.gameObject.SetActive(false);
            btnUpgrade.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Refreshes the panel for the weapon already selected, after Equip or Upgrade. It also writes
    /// the row's level label from weaponLevelData, so it is meant for owned weapons, and it does
    /// not change button visibility.
    /// </summary>
    public void SetCurrentWeapon()
    {
        if (weaponDetail.weaponLevelData == null)
        {
            configWeaponLevel = ConfigManager.configWeaponLevel.GetConfig(configWeapon.weapon_level, 1);
        }
        else
        {
            configWeaponLevel = ConfigManager.configWeaponLevel.GetConfig(configWeapon.weapon_level, weaponDetail.weaponLevelData.level);
        }
        // The level is padded to two digits, so level 7 shows as the localized prefix followed by
        // "07".
        weaponDetail.txtLeveWeapon.text = I2.Loc.ScriptLocalization.Get("KEY_UI_4") + " " + weaponDetail.weaponLevelData.level.ToString("00");
        txtNameWeapon.text = configWeapon.weapon_name;
        txtRange.text = configWeapon.range.ToString();
        txtRateOfFire.text = Mathf.FloorToInt(60 / configWeapon.rate_of_fire).ToString() + " RPM";
        txtDamage.text = configWeaponLevel.damage.ToString();
        txtClipSize.text = configWeapon.clip_size.ToString();
        txtReloadTime.text = configWeapon.reload_time.ToString() + " SEC";

        txtDescription.text = I2.Loc.ScriptLocalization.Get(configWeapon.description);

        CheckUpgradeBtn();
    }

    public void SetCharacterCurrentWeapon(bool isFirst = false)
    {
        // The weapon is pushed only after ShowDone has found characterUI and a weapon is selected.
        if (characterUI && configWeapon != null)
        {
            characterUI.SetCurrentWeapon(configWeapon, isFirst);
        }
    }

    public void SetRectSelected(Transform transParent)
    {
        StopCoroutine(SetupPosRectSelect(transParent));
        StartCoroutine(SetupPosRectSelect(transParent));
    }

    /// <summary>
    /// At the end of the frame, the selection frame moves under the chosen row, is centred and is
    /// placed behind the row's other children. It becomes visible only one frame later.
    /// </summary>
    private IEnumerator SetupPosRectSelect(Transform transParent)
    {
        yield return new WaitForEndOfFrame();
        rectImgSelectGun.SetParent(transParent);
        rectImgSelectGun.anchoredPosition = Vector3.zero;
        rectImgSelectGun.SetAsFirstSibling();

        yield return new WaitForEndOfFrame();
        rectImgSelectGun.gameObject.SetActive(true);
    }

    /// <summary>
    /// The panel refreshes first. The equip state and marker change only in DataManager's success
    /// callback.
    /// </summary>
    public void Equip()
    {
        SetCurrentWeapon();
        SingletonMono<DataManager>.instance.EquipWeapon(idWeapon, () =>
        {
            txtEquip.text = I2.Loc.ScriptLocalization.Get("KEY_UI_6");
            txtEquip.color = Color.black;
            btnEquip.interactable = false;
            // Uses the same id minus one row mapping as Setup to move the marker to the newly
            // equipped weapon.
            equippedGO.SetParent(weaponContainer.GetChild(SingletonMono<DataManager>.instance.PlayerData.playerWeaponData.currentWeapon.id - 1));
            equippedGO.transform.localPosition = Vector3.zero;
        });
    }

    /// <summary>
    /// The cost comes from the current level's config. The currency is spent first, with a negative
    /// amount, and UpgradeWeapon runs only from that spend's callback; after that the badges and
    /// panel refresh.
    /// </summary>
    public void Upgrade()
    {
        SingletonMono<SoundManager>.instance.ButtonUpgradeSFX();

        ConfigItemRecord configItem = ConfigManager.configItem.GetRecord(configWeaponLevel.item_upgrade);

        SingletonMono<DataManager>.instance.ChangeItemAmount(configItem.item_type, -configWeaponLevel.num_item_upgrade, () =>
        {
            SingletonMono<DataManager>.instance.UpgradeWeapon(idWeapon, () =>
            {
                CheckNotifyUpgrade();
                SetCurrentWeapon();
            });
        });
    }

    /// <summary>
    /// Sets the upgrade button state. The cost and its icon are set first; checks run in this
    /// order: currency, user level, lock, then max level. Any failure disables the button.
    /// </summary>
    public void CheckUpgradeBtn()
    {
        bool isCanUpgrade = true;

        txtUpgradeCost.text = configWeaponLevel.num_item_upgrade.ToString();
        ConfigItemRecord configItem = ConfigManager.configItem.GetRecord(configWeaponLevel.item_upgrade);

        // Item types other than gold and cash set no icon and run no funds check.
        switch (configItem.item_type)
        {
            case ItemType.gold:
                imgUpgradeItem.sprite = goldIconSprite;
                if (SingletonMono<DataManager>.instance.PlayerData.playerInventoryData.Gold < configWeaponLevel.num_item_upgrade)
                {
                    isCanUpgrade = false;
                }
                break;
            case ItemType.cash:
                imgUpgradeItem.sprite = cashIconSprite;
                if (SingletonMono<DataManager>.instance.PlayerData.playerInventoryData.Cash < configWeaponLevel.num_item_upgrade)
                {
                    isCanUpgrade = false;

                }
                break;
        }

        if (userLevel < configWeaponLevel.user_level_upgrade)
        {
            isCanUpgrade = false;
            txtUpgradeLevelRequire.gameObject.SetActive(true);
            txtUpgradeLevelRequire.text = I2.Loc.ScriptLocalization.Get("KEY_UI_14") + " (" + configWeaponLevel.user_level_upgrade + ")";
        }
        else
        {
            txtUpgradeLevelRequire.gameObject.SetActive(false);

            // A locked row only blocks the upgrade here, once the level requirement is met.
            if (weaponDetail.imgLock.gameObject.activeSelf)
            {
                isCanUpgrade = false;
            }
        }

        string upgradeUnitDamage = string.Empty;

        // No next-level config means the top level, and the damage text gets a MAX tag. Otherwise
        // the gain is shown: damage 10 now and 14 next gives "10 +4" in green.
        if (weaponDetail.weaponLevelData != null)
        {
            ConfigWeaponLevelRecord configNextWeaponLevel = ConfigManager.configWeaponLevel.GetConfig(configWeapon.weapon_level, weaponDetail.weaponLevelData.level + 1);
            if (configNextWeaponLevel == null)
            {
                isCanUpgrade = false;
                txtDamage.text = configWeaponLevel.damage + "<color=green> (MAX)</color>";
            }
            else
            {
                upgradeUnitDamage = "<color=green> +" + (configNextWeaponLevel.damage - configWeaponLevel.damage) + "</color>";
            }

        }

        if (isCanUpgrade)
        {
            btnUpgrade.interactable = true;
            txtBtnUpgrade.color = new Color32(84, 238, 232, 255);
            txtUpgradeCost.color = Color.yellow;
            imgUpgradeItem.color = new Color32(255, 255, 255, 255);
            // Damage text is rewritten only when upgradable. Otherwise it keeps what
            // SetCurrentWeapon or the MAX branch wrote.
            txtDamage.text = configWeaponLevel.damage + upgradeUnitDamage;
        }
        else
        {
            btnUpgrade.interactable = false;
            txtUpgradeCost.color = Color.black;
            imgUpgradeItem.color = new Color32(28, 28, 28, 255);
            txtBtnUpgrade.color = Color.black;
        }
    }

    public void BackToHomeView()
    {
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.HomeView);
    }

    /// <summary>
    /// Recomputes the upgrade badge on every owned row. Weapons still flagged new or at their top
    /// level never show the badge, and unowned rows are skipped.
    /// </summary>
    public void CheckNotifyUpgrade()
    {
        foreach (WeaponDetail weaponDetail in listWeaponDetail)
        {
            if (listAvailableWeapon.Find(data => weaponDetail.idWeapon == data.id) != null)
            {
                CheckNotifyUpgrade(weaponDetail);
            }
        }
    }

    /// <summary>
    /// The caller must pass an owned row, because the found level data is used without a null
    /// check. The local configWeapon hides the field, so the selected weapon does not change.
    /// </summary>
    public void CheckNotifyUpgrade(WeaponDetail weaponDetail)
    {
        WeaponLevelData weaponLevelData = listAvailableWeapon.Find(data => weaponDetail.idWeapon == data.id);
        ConfigWeaponRecord configWeapon = ConfigManager.configWeapon.GetRecord(weaponLevelData.id);
        ConfigWeaponLevelRecord configCurrentWeaponLevel = ConfigManager.configWeaponLevel.GetConfig(configWeapon.id, weaponLevelData.level);
        ConfigItemRecord configItem = ConfigManager.configItem.GetRecord(configCurrentWeaponLevel.item_upgrade);
        bool isCanUpgrade = false;

        // The badge needs the level requirement met and a next level to exist. After that it gets
        // the same funds check as CheckUpgradeBtn.
        if (configCurrentWeaponLevel.user_level_upgrade <= userLevel && ConfigManager.configWeaponLevel.GetConfig(configWeapon.id, weaponLevelData.level + 1) != null)
        {
            if (!weaponLevelData.isNew)
            {

                isCanUpgrade = true;
                switch (configItem.item_type)
                {
                    case ItemType.gold:
                        if (SingletonMono<DataManager>.instance.PlayerData.playerInventoryData.Gold < configCurrentWeaponLevel.num_item_upgrade)
                        {
                            isCanUpgrade = false;
                        }
                        break;
                    case ItemType.cash:
                        if (SingletonMono<DataManager>.instance.PlayerData.playerInventoryData.Cash < configCurrentWeaponLevel.num_item_upgrade)
                        {
                            isCanUpgrade = false;
                        }
                        break;
                }
            }
            else
            {
                isCanUpgrade = false;
            }

        }

        weaponDetail.IsCanUpgrade = isCanUpgrade;
    }

    /// <summary>
    /// Copies each owned weapon's isNew flag onto its row. Rows for unowned weapons keep whatever
    /// flag they already had.
    /// </summary>
    public void CheckNotifyNew()
    {
        foreach (WeaponDetail weaponDetail in listWeaponDetail)
        {
            WeaponLevelData weaponLevelData = listAvailableWeapon.Find(data => weaponDetail.idWeapon == data.id);

            if (weaponLevelData == null)
            {
                continue;
            }
            weaponDetail.IsNewWeapon = weaponLevelData.isNew;
        }
    }

    public override void OnBackAndroid()
    {
        base.OnBackAndroid();
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.HomeView);
    }
}

/// <summary>
/// Drives the preview character. weaponIndex and previousWeaponAttachmentName are what the animator
/// and skeleton show now, while previousWeaponIndex and currentWeaponAttachmentName hold the staged
/// weapon until SetNewWeapon commits it.
/// </summary>
public class PrefabCharacterUI : MonoBehaviour
{
    public Camera cam;
    [SerializeField]
    private Spine.Unity.SkeletonAnimator skeletonAnim;
    [SerializeField]
    private Animator anim;
    public Renderer render;
    public Transform transCharacter;
    public ConfigWeaponRecord configWeapon;

    [Spine.Unity.SpineSlot]
    public string gunSlot = "Guns_All";
    [Spine.Unity.SpineAttachment(currentSkinOnly: true, slotField: "Guns_All")]
    public string currentWeaponAttachmentName;

    private int weaponIndex;

    private DG.Tweening.Tweener twr;
    private DG.Tweening.Tween tween;

    private int countLoop;

    [Spine.Unity.SpineAttachment(currentSkinOnly: true, slotField: "Guns_All")]
    private string previousWeaponAttachmentName;

    private int previousWeaponIndex;

    private bool tweenFirst;

    /// <summary>
    /// Reapplies the shown weapon index each time ShipView turns the preview back on.
    /// </summary>
    private void OnEnable()
    {
        anim.SetInteger("WeaponIndex", weaponIndex);
    }

    /// <summary>
    /// When not first, the old gun stays shown and the new one is staged for ChangeWeapon to
    /// commit. For example, switching from index 1 to 3 keeps WeaponIndex at 1 and stages 3.
    /// </summary>
    public void SetCurrentWeapon(ConfigWeaponRecord configWeapon_, bool isFirst)
    {
        configWeapon = configWeapon_;
        previousWeaponAttachmentName = currentWeaponAttachmentName;

        currentWeaponAttachmentName = configWeapon.nameImageGun;
        weaponIndex = previousWeaponIndex;

        previousWeaponIndex = configWeapon.indexAnim;

        anim.SetInteger("WeaponIndex", weaponIndex);
        // The tween callbacks read this flag, so a later non-first call, which sets it false,
        // cancels the pending Attack.
        tweenFirst = isFirst;

        if (twr != null)
        {
            twr.Kill();
        }

        if (isFirst)
        {
            // On the first show, the new gun is applied at once rather than staged.
            previousWeaponAttachmentName = configWeapon.nameImageGun;
            weaponIndex = configWeapon.indexAnim;
            anim.SetInteger("WeaponIndex", weaponIndex);
            anim.SetTrigger("Idle");
            // The character starts 2.5 units up and drops to the origin in 0.1 seconds.
            transCharacter.localPosition = Vector3.up * 2.5f;
            if (twr != null)
            {
                twr.Kill();
            }
            twr = transCharacter.DOLocalMove(Vector3.zero, 0.1f).OnComplete(() =>
            {
                if (tweenFirst)
                {
                    float timeCount = 0;
                    // This tween only animates a local float and serves as a 0.5 second delay
                    // before Attack.
                    DOTween.To(() => timeCount, x => timeCount = x, 0.5f, 0.5f).OnComplete(() =>
                    {
                        if (tweenFirst)
                            anim.SetTrigger("Attack");
                    });
                }
            }).SetEase(Ease.Linear);
        }
        else
        {
            anim.SetTrigger("Idle");
            anim.SetTrigger("ChangeWeapon");
            transCharacter.localPosition = Vector3.zero;
            if (tween != null)
            {
                tween.Kill();
            }
        }
    }

    /// <summary>
    /// Sets the gun slot to the committed attachment. The state behaviours call it every frame.
    /// </summary>
    public void SetWeaponAttachment()
    {
        skeletonAnim.skeleton.SetAttachment(gunSlot, previousWeaponAttachmentName);
    }

    /// <summary>
    /// Commits the staged gun: the attachment name and WeaponIndex take the staged values.
    /// </summary>
    public void SetNewWeapon()
    {
        previousWeaponAttachmentName = currentWeaponAttachmentName;
        weaponIndex = previousWeaponIndex;
        anim.SetInteger("WeaponIndex", weaponIndex);
    }
}

/// <summary>
/// Finds the preview through the animator's parents on first entry. It then reapplies the gun
/// attachment on every update of its state.
/// </summary>
public class StateMecanimCharacterUIAction : StateMachineBehaviour
{
    private PrefabCharacterUI characterUI;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (characterUI == null)
        {
            characterUI = animator.GetComponentInParent<PrefabCharacterUI>();
        }
        base.OnStateEnter(animator, stateInfo, layerIndex);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        characterUI.SetWeaponAttachment();
        base.OnStateUpdate(animator, stateInfo, layerIndex);
    }
}

/// <summary>
/// Plays shot sounds during the attack state. After timeExit seconds it triggers Reload once and
/// stops any looping sound, which also stops if the state is left before then.
/// </summary>
public class StateMecanimCharacterUIAttack : StateMachineBehaviour
{
    [SerializeField]
    private string weaponName;
    [SerializeField]
    private float timeExit;
    [SerializeField]
    private float timeAudioShoot;
    [SerializeField]
    private bool isLoop;
    [SerializeField]
    private bool isPlayOneTime;

    private float timerCountAudioShoot;
    private float timeCount;
    private float timer;
    private bool isExit;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        timeCount = timeExit;
        isExit = false;
        timerCountAudioShoot = timeAudioShoot;
        timer = 0;

        // In one-time mode, a single sound plays on entry and the timed repeats below are skipped.
        if (isPlayOneTime)
        {
            SingletonMono<SoundManager>.instance.PlayShootSFXUI(weaponName, isLoop);
        }
        base.OnStateEnter(animator, stateInfo, layerIndex);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        timeCount -= Time.deltaTime;
        if (timeCount <= 0 && !isExit)
        {
            isExit = true;
            animator.SetTrigger("Reload");
            if (isLoop)
            {
                SingletonMono<SoundManager>.instance.StopShootSFXUI();
            }
        }

        timer += Time.deltaTime;
        timerCountAudioShoot += Time.deltaTime;
        // timerCountAudioShoot starts at timeAudioShoot, so the first update fires. With 0.2 and a
        // timeExit of 1, shots fire near 0, 0.2, 0.4 and 0.6, and stop once timer plus 0.2 reaches
        // 1.
        if (timerCountAudioShoot >= timeAudioShoot && timer + timeAudioShoot < timeExit && !isPlayOneTime)
        {
            timerCountAudioShoot = 0f;
            SingletonMono<SoundManager>.instance.PlayShootSFXUI(weaponName, isLoop);
        }



        base.OnStateUpdate(animator, stateInfo, layerIndex);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Stops a looping sound only if the Reload branch has not already stopped it.
        if (isLoop && !isExit)
        {
            SingletonMono<SoundManager>.instance.StopShootSFXUI();
        }
        base.OnStateExit(animator, stateInfo, layerIndex);
    }
}

/// <summary>
/// Commits the staged weapon after timeChangeDone seconds and triggers Attack on each update once
/// 0.66 seconds have passed and the weapon is committed. With timeChangeDone at 0.3, the gun swaps
/// at 0.3 and Attack starts at 0.66.
/// </summary>
public class StateMecanimCharacterUIChangeWeapon : StateMachineBehaviour
{
    [SerializeField]
    private float timeChangeDone;

    private float timeFinish = 0.66f;
    private float timer;
    private bool isChangeDone;
    private PrefabCharacterUI characterUI;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (characterUI == null)
        {
            characterUI = animator.GetComponentInParent<PrefabCharacterUI>();
        }
        isChangeDone = false;
        timer = 0;
        base.OnStateEnter(animator, stateInfo, layerIndex);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        timer += Time.deltaTime;
        if (timer >= timeChangeDone && !isChangeDone)
        {
            isChangeDone = true;
            characterUI.SetNewWeapon();
        }
        // If timeChangeDone is above 0.66, Attack starts as soon as the swap is committed.
        if (timer >= timeFinish && isChangeDone)
        {
            animator.SetTrigger("Attack");
        }
        // Keeps the gun slot showing the committed attachment throughout the state.
        characterUI.SetWeaponAttachment();
        base.OnStateUpdate(animator, stateInfo, layerIndex);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Leaving the state early still commits the staged weapon, so the preview never stays on
        // the old gun.
        if (!isChangeDone)
        {
            characterUI.SetNewWeapon();
        }
        timer = 0;
        base.OnStateExit(animator, stateInfo, layerIndex);
    }
}
