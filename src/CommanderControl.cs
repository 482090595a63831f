/*
 * Moves a commander between two points of its ship, picks enemy targets, aims its upper body and
 * gun at them and fires its weapon, with a timed skill that swaps to a second weapon. Setup must
 * run first: it reads the weapon config, builds the weapon and hooks UpdateLocal onto the Spine
 * skeleton's world update, where aiming and the gun attachment are applied after the bones are
 * posed. Each frame Update runs either the normal detect-and-attack pair or the free-fight pair,
 * chosen by isFreeFight. Shoot, stop and reload requests go to networkBehaviour, and Animator
 * state behaviours call back into the StateMecanim methods, which set isShooting and isReloading
 * and fire non-looping weapons. The normal and skill weapon instances are pooled in listWeapon and
 * reactivated by name once both exist.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CommanderControl : MonoBehaviour
{

    [Header("Object References")]
    public CommanderDataBiding dataBinding;
    public Transform trans;

    [SerializeField]
    CommanderNetworkBehaviour networkBehaviour;

    [Space]
    [SpineBone, SerializeField] string headBoneName;

    [SpineBone, SerializeField] string gunBoneName;
    public Renderer rend;

    /// <summary>
    /// Enemies found by the last detection pass; it is cleared and rebuilt on each pass, so it only
    /// holds candidates for the current scan.
    /// </summary>
    List<UnitControl> listDetectUnit = new List<UnitControl>();

    /// <summary>
    /// Spine bone named by the weapon config's nameHeadGun; its world position is copied onto
    /// transSpawnBullet on every skeleton update while shooting.
    /// </summary>
    private Bone gunBone;
    /// <summary>
    /// Seconds since the last shot or reload start, compared against timeRateOfFire.
    /// </summary>
    public float timeCheckAttack;
    /// <summary>
    /// Countdown to the next detection pass; a pass runs once it drops below zero.
    /// </summary>
    float timeCheckDetectUnit;
    float timeRateOfFire;

    LogicPlayer logicPlayer;
    LogicPlayer logicEnemy;

    ShipCommanderControl shipCommander;

    public Vector3 posBarrier; //position x của ShipControl (Commander không thể đi ngang qua position này)

    /// <summary>
    /// Target being aimed at; it is cleared on mission end, on reload end and when free fight ends,
    /// so the next detection pass picks again.
    /// </summary>
    public UnitControl currentUnit;
    Vector3 posShow;

    [SpineAttachment(slotField: "Guns_All", currentSkinOnly: true)]
    public string currentWeaponAttachmentName;

    [SpineSlot]
    public string gunSlot = "Guns_All";

    [SerializeField] Transform[] transGunHeadArray;
    /// <summary>
    /// Gun-head transforms keyed by GameObject name, filled in Awake; a config nameHeadGun must
    /// match one of these keys or the dictionary lookup throws.
    /// </summary>
    Dictionary<string, Transform> dicTransGunHead = new Dictionary<string, Transform>();

    /// <summary>
    /// Bullet origin handed to the weapon in Setup.
    /// </summary>
    Transform transSpawnBullet;

    [SerializeField] Spine.Unity.SkeletonAnimator skeletonAnim;
    [SerializeField] Animator anim;

    public WeaponObject currentWeapon;

    ConfigWeaponRecord configWeapon;
    DataCreateWeapon dataCreateWeapon;

    ConfigWeaponSkillRecord configWeaponSkill;
    DataCreateWeapon dataCreateWeaponSkill;

    bool isShooting;
    bool isAnimShootLoop; //Bow and Sniper if true;

    bool isReloading; //Animation is reloading, not include other state such as Moving...

    public bool isProcessAnimAttack; //animation đang xử lý attack + reload

    float timeScaleWhenShoot;

    int weaponAnimIndex;


    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so every entry in transGunHeadArray needs a
    /// distinct name.
    /// </summary>
    private void Awake()
    {
        trans = transform;

        foreach (var transGunHead in transGunHeadArray)
        {
            dicTransGunHead.Add(transGunHead.name, transGunHead);
        }
    }


    /// <summary>
    /// Sets the references, spawn point, weapon and timers that the detection, attack and aiming
    /// code reads, so it has to run before Update does anything useful.
    /// </summary>
    public void Setup(LogicPlayer _logicPlayer, LogicPlayer _enemyLogic, DataCreateWeapon dataCreateWeapon, ShipCommanderControl _shipCommander)
    {
        MissionManager.instance.endMissionEvent += OnMissionEnding;
        isMissionEnd = false;

        this.dataCreateWeapon = dataCreateWeapon;
        configWeapon = ConfigManager.configWeapon.GetRecord(dataCreateWeapon.id);

        // A name missing from dicTransGunHead throws KeyNotFoundException here.
        transSpawnBullet = dicTransGunHead[configWeapon.nameHeadGun];
        weaponAnimIndex = configWeapon.indexAnim;
        dataBinding.WeaponIndex = weaponAnimIndex;
        dataBinding.Idle = true;

        logicPlayer = _logicPlayer;
        logicEnemy = _enemyLogic;

        shipCommander = _shipCommander;
        trans.position = shipCommander.transPointB.position; //start position.

        timeRateOfFire = dataCreateWeapon.rateOfFire;

        currentWeaponAttachmentName = configWeapon.nameImageGun;

        headBoneName = "Upper_body";
        gunBoneName = configWeapon.nameHeadGun;

        gunBone = skeletonAnim.skeleton.FindBone(configWeapon.nameHeadGun);

        // Rest angles are read before UpdateLocal is hooked, so aim offsets are added to the pose
        // the commander has at setup.
        ogrinAngle = transUpperBody.rotation.eulerAngles.z;
        originAngleGun = transGun.rotation.eulerAngles.z;
        skeletonAnim.UpdateWorld += UpdateLocal;

        CreateWeapon();

        // Rotating weapons let UpdateLocal drive only the gun bone's rotation; position and scale
        // keep following the animation.
        if (currentWeapon.isRotateWeapon)
        {
            boneGun = transGun.GetComponent<SkeletonUtilityBone>();
            boneGun.mode = SkeletonUtilityBone.Mode.Override;
            boneGun.position = false;
            boneGun.scale = false;
            boneGun.zPosition = false;
            boneGun.rotation = true;
        }

        isAnimShootLoop = configWeapon.isShootLoop;

        // The weapon's reloadEvent is routed to Reload, which passes it on to networkBehaviour.
        currentWeapon.reloadEvent += Reload;
        currentWeapon.SetCommanderAnim(anim);

        isMoving = false;
        canShoot = false;

        // Keeps the stay at the front between 10 and 15 seconds: reloadTime 2 gives 12, reloadTime
        // 8 gives 18 clamped to 15.
        timeWaitToMoveBack = Mathf.Clamp(dataCreateWeapon.reloadTime + 10, 10, 15);

        // Runs last because the skill data copies isLeft from dataCreateWeapon.
        CreateDataWeaponSkill();
    }

    private void OnDestroy()
    {
        // Removes the handler so the mission manager keeps no reference to a destroyed commander.
        MissionManager.instance.endMissionEvent -= OnMissionEnding;
    }

    bool isMissionEnd;

    private void OnMissionEnding(BattleResult battleResult, bool isLeftWin)
    {
        // From here on Update returns at once, so no detection, attack or body easing happens.
        isMissionEnd = true;

        currentUnit = null;

        currentWeapon.StopShooting();
        networkBehaviour.OnCommanderIdle();
    }

    /// <summary>
    /// Weapon instance pool; calls made while it holds fewer than two instances create a new one,
    /// and later calls reactivate the instance whose name matches the prefab.
    /// </summary>
    List<GameObject> listWeapon = new List<GameObject>();

    void CreateWeapon()
    {
        // Every pooled weapon is hidden first so only the chosen one ends up active.
        listWeapon.ForEach(x => x.SetActive(false));

        // The prefab is loaded from Resources under Weapon/ and parented here; worldPositionStays
        // false plus the resets put it at the commander's local origin.
        if (listWeapon.Count < 2)
        {
            var weapon = Instantiate(Resources.Load("Weapon/" + configWeapon.prefab_name, typeof(GameObject)), transform, false) as GameObject;
            weapon.transform.localPosition = Vector3.zero;
            weapon.transform.localScale = Vector3.one;
            currentWeapon = weapon.GetComponent<WeaponObject>();
            currentWeapon.Setup(dataCreateWeapon, transSpawnBullet);
            listWeapon.Add(weapon);
        }
        else
        {
            // Unity names instances as the prefab name plus (Clone), which is what this lookup
            // matches.
            listWeapon.Find(x => x.name == configWeapon.prefab_name + "(Clone)").SetActive(true);
            currentWeapon = listWeapon.Find(x => x.name == configWeapon.prefab_name + "(Clone)").GetComponent<WeaponObject>();
            currentWeapon.Setup(dataCreateWeapon, transSpawnBullet);
        }
    }

    /// <summary>
    /// Hooked to the skeleton's UpdateWorld, so it runs after Spine has computed bone world
    /// transforms for the frame.
    /// </summary>
    public void UpdateLocal(ISkeletonAnimation skeletonRenderer)
    {
        // The attachment is set on every update, so a name changed through ChangeWeaponAttachment
        // shows on the next skeleton update.
        SetWeaponAttachment();

        if (!isShooting) return;

        Vector3 posShoot = Vector3.zero;

        if (currentUnit != null && !currentUnit.isDie)
        {
            float distance = Vector2.Distance(currentUnit.transHit.position, transSpawnBullet.position);

            // Spread grows with distance and shrinks with accuracy: accuracy 90, distance 5 and
            // multiFactor 100 give (100 - 90) * 5 / 100 = 0.5, so each axis is offset by up to
            // 0.5; accuracy 100 gives no spread.
            float _accuracy = (100 - currentWeapon.accuracy) * distance / currentWeapon.multiFactor;
            float accuracyX = 0;
            float accuracyY = 0;

            accuracyX += Random.Range(-_accuracy, _accuracy);
            accuracyY += Random.Range(-_accuracy, _accuracy);

            posShoot = new Vector3(currentUnit.transHit.position.x + accuracyX, currentUnit.transHit.position.y + accuracyY);

            currentWeapon.SetPosShoot(posShoot);
        }
        else if (currentUnit == null || currentUnit.isDie)
        {
            // Without a live target the shot goes to a random world point: x from 0 to 4 for the
            // player side or -4 to 0 otherwise, y from -1.3 to -0.5.
            posShoot = new Vector3(logicPlayer.isPlayer ? Random.Range(0, 4f) : Random.Range(-4f, 0), Random.Range(-1.3f, -0.5f));
            currentWeapon.SetPosShoot(posShoot);
        }

        // The angle is measured in the upper body center's local space, so it is relative to the
        // body's current facing.
        Vector3 localPosShootHead = transUpperBodyCenter.InverseTransformPoint(posShoot);

        float extraRotationHead = Mathf.Atan2(localPosShootHead.y, localPosShootHead.x) * Mathf.Rad2Deg;

        // The sign flips for the non-player side and the offset is held within 45 degrees: a local
        // point (1, 1) gives 45 for the player and -45 for the enemy.
        extraRotation = Mathf.Clamp(extraRotationHead * (logicPlayer.isPlayer ? 1 : -1), -45, 45);

        // Lerp by 15 * deltaTime eases toward the aim instead of snapping.
        transUpperBody.rotation = Quaternion.Lerp(transUpperBody.rotation, Quaternion.Euler(transUpperBody.rotation.eulerAngles.x, transUpperBody.rotation.eulerAngles.y , ogrinAngle + extraRotation), 15 * Time.deltaTime);

        // Keeps the bullet origin on the gun bone while the body turns.
        transSpawnBullet.position = gunBone.GetWorldPosition(skeletonAnim.transform);

        if (!currentWeapon.isRotateWeapon) return;
        Vector3 localPosShootGun = transGunCenter.InverseTransformPoint(posShoot);

        // Atan gives -90 to 90 degrees; the same side flip then applies and the gun offset is held
        // within 30 degrees.
        float extraRotationGun = Mathf.Atan(localPosShootGun.y / localPosShootGun.x) * Mathf.Rad2Deg;

        extraRotationGun = Mathf.Clamp(extraRotationGun * (logicPlayer.isPlayer ? 1 : -1), -30, 30);

        transGun.rotation = Quaternion.Lerp(transGun.rotation, Quaternion.Euler(transGun.rotation.eulerAngles.x, transGun.rotation.eulerAngles.y, originAngleGun + extraRotationGun), Time.deltaTime * 10);
    }

    /// <summary>
    /// Converts a world direction into the given transform's space and returns its angle in
    /// degrees, counterclockwise from the local x axis.
    /// </summary>
    private float DirectionToRotation(Vector3 direction, Transform transform)
    {
        Vector3 directionTransformSpace = transform.InverseTransformDirection(direction);
        float rotation = Mathf.Atan2(directionTransformSpace.y, directionTransformSpace.x) * Mathf.Rad2Deg;
        return rotation;
    }

    /// <summary>
    /// Seconds each DOMove between point A and point B takes.
    /// </summary>
    float timeMoving = 2;
    /// <summary>
    /// Overwritten in Setup and on each weapon change.
    /// </summary>
    float timeWaitToMoveBack = 10;

    bool isMoving;
    bool canShoot;

    /// <summary>
    /// Time of arrival at the front or of the last shot; a retreat waits timeWaitToMoveBack seconds
    /// past it.
    /// </summary>
    float timeAppear;
    /// <summary>
    /// True only while the retreat tween runs; skill activation waits on it.
    /// </summary>
    bool isMovingBack;

    private void Update()
    {
        if (isMissionEnd) return;

        // isFreeFight is true only during the FreeFight coroutine's shooting window.
        if (!isFreeFight)
        {
            DetectUnit();

            CheckAttack();
        }
        else
        {
            DetectUnitFreeFight();

            CheckAttackFree();
        }

        // Outside the shoot animation the upper body eases back to its rest angle, slower than the
        // aim rate.
        if (!isShooting)
        {
            transUpperBody.rotation = Quaternion.Lerp(transUpperBody.rotation, Quaternion.Euler(transUpperBody.rotation.eulerAngles.x, transUpperBody.rotation.eulerAngles.y, ogrinAngle), 3.5f * Time.deltaTime);
        }
    }

    private void DetectUnit()
    {
        timeCheckDetectUnit -= Time.deltaTime;

        // Limits scans to one per 0.1 second.
        if (timeCheckDetectUnit >= 0) return;

        timeCheckDetectUnit = 0.1f;

        listDetectUnit.Clear();

        float xPos = 0;

        for (int i = 0; i < logicEnemy.listUnit.Count; i++)
        {
            UnitControl unit = logicEnemy.listUnit[i];

            // Skips destroyed or missing units, units flagged isVisbile, dead units and Defense
            // units.
            if (!unit || !unit.trans || unit.isVisbile || unit.isDie || unit.dataCreateUnit.unitType == UnitType.Defense) continue;

            // Range is horizontal distance from the barrier: with posBarrier.x 0 and rangeAttack
            // 6, a unit at x 3 is kept and one at x 7 is not.
            xPos = Mathf.Abs(posBarrier.x - unit.trans.position.x);

            if (xPos <= dataCreateWeapon.rangeAttack)
            {
                listDetectUnit.Add(unit);
            }
        }

        if (listDetectUnit.Count > 0)
        {
            // A target in range first sends the commander forward; targeting starts on a later
            // scan once it has arrived.
            if (!canShoot)
            {
                //di chuyển đến xạ kích
                CommanderMoveForward();
                return;
            }

            // Sorts by 2D distance from the barrier, nearest first; the Vector2 conversion drops
            // z.
            listDetectUnit.Sort((unitA, unitB) => Vector2.Distance(posBarrier, unitA.trans.position).CompareTo(Vector2.Distance(posBarrier, unitB.trans.position)));//find min distance other units to ship commander

            currentUnit = listDetectUnit[0];

            // Looping weapons re-request the shoot animation on every scan; other weapons request
            // it once per shot in CheckAttack.
            if (isAnimShootLoop)
            {
                networkBehaviour.OnCommanderShoot();
            }

            currentWeapon.SetUnit(currentUnit);
        }
        else
        {//move back

            // A retreat waits for the timeout since timeAppear and for any attack animation to
            // finish.
            if (canShoot && Time.time - timeAppear >= timeWaitToMoveBack && !isProcessAnimAttack)
            {
                CommanderMoveBack();
            }
        }
    }

    /// <summary>
    /// The timer keeps counting while firing is blocked, so the first shot after a block goes out
    /// at once if a full interval has passed.
    /// </summary>
    void CheckAttack()
    {
        timeCheckAttack += Time.deltaTime;

        // Non-looping weapons wait for their attack animation to end before the next request.
        if (isProcessAnimAttack && !isAnimShootLoop) return;

        if (isReloading || isMoving || !canShoot) return;

        if (currentUnit != null && !currentUnit.isDie && canShoot)
        {//attack

            if (isAnimShootLoop)
            {
                // Looping weapons fire directly once the animation state has set isShooting.
                if (isShooting && timeCheckAttack >= timeRateOfFire)
                {
                    timeCheckAttack = 0;

                    timeAppear = Time.time;

                    currentWeapon.Shoot();
                }
            }
            else
            {
                if (timeCheckAttack >= timeRateOfFire)
                {
                    timeCheckAttack = 0;

                    timeAppear = Time.time;

                    // Non-looping weapons only request the animation here; the bullet leaves in
                    // StateMecanimMiddleShoot.
                    networkBehaviour.OnCommanderShoot();
                }
            }
        }
        else
        {
            // A missing or dead target ends the shooting state.
            StopShooting();
        }
    }

    public void StopShooting()
    {
        // The guard makes repeated calls send a single stop to the network.
        if (!isShooting) return;
        isShooting = false;
        networkBehaviour.OnCommanderStopShooting();

        currentWeapon.StopShooting();
    }

    /// <summary>
    /// Handler for the weapon's reloadEvent, attached in Setup and OnChangeWeapon.
    /// </summary>
    private void Reload()
    {
        networkBehaviour.OnCommanderReload();
    }

    /// <summary>
    /// Resetting timeCheckAttack makes the fire interval count from the start of the reload.
    /// </summary>
    public void Reloading()
    {//play animation

        isReloading = true;

        timeCheckAttack = 0;

        currentWeapon.Reloading();
    }

    private void SetWeaponAttachment()
    {
        skeletonAnim.skeleton.SetAttachment(gunSlot, currentWeaponAttachmentName);
    }

    public void ChangeWeaponAttachment(string attachmentName)
    {
        currentWeaponAttachmentName = attachmentName;
    }

    /// <summary>
    /// Called when the attack state is entered; isShooting turns on aiming in UpdateLocal, and
    /// Override lets its gun rotation take effect.
    /// </summary>
    public void StateMecanimStartShooting()
    {
        isShooting = true;

        if (currentWeapon.isRotateWeapon)
        {
            boneGun.mode = SkeletonUtilityBone.Mode.Override;
        }
    }

    public void StateMecanimMiddleShoot()
    {
        // Only non-looping weapons fire here, and not during a reload.
        if (!isAnimShootLoop && !isReloading)
        {
            currentWeapon.Shoot();
        }
    }

    public void StateMecanimEndShooting()
    {
        if (currentWeapon.isRotateWeapon)
        {
            // Follow hands the gun bone back to the animation.
            boneGun.mode = SkeletonUtilityBone.Mode.Follow;
        }

        isShooting = false;
    }

    public void StateMecanimEnterReload(float timeAnimReload)
    {
        isReloading = true;

        // Stretches the reload clip to the configured reload time: a 2 second clip with
        // reload_time 4 gives speed 0.5, so the clip lasts 4 seconds.
        float scale = timeAnimReload / configWeapon.reload_time;

        dataBinding.ScaleAnim(scale);
    }

    /// <summary>
    /// Also called on each weapon swap to end any reload and restore animator speed; clearing
    /// currentUnit makes the next scan choose afresh.
    /// </summary>
    public void StateMecanimEndReload()
    {
        isReloading = false;

        currentWeapon.ReloadComplete();

        currentUnit = null;

        dataBinding.ScaleAnim(1);
    }

    public void CommanderMoveForward()
    {
        // Ignored while a tween runs or when already in position.
        if (isMoving || canShoot) return;

        isMoving = true;
        trans.DOMove(shipCommander.transPointA.position, timeMoving).OnComplete(() =>
        {
            isMoving = false;
            // Arrival enables firing and starts the stay timer.
            canShoot = true;
            timeAppear = Time.time;
            currentWeapon.currentBullet = dataCreateWeapon.clipSize; //auto reload
        });
    }

    public void CommanderMoveBack()
    {
        // canShoot drops before the tween so firing stops during the retreat; arriving at point B
        // leaves shooting disabled.
        if (isMoving || !canShoot) return;

        isMoving = true;
        isMovingBack = true;
        canShoot = false;
        trans.DOMove(shipCommander.transPointB.position, timeMoving).OnComplete(() =>
        {
            isMoving = false;
            isMovingBack = false;
        });
    }

    /// <summary>
    /// Set by the FreeFight coroutine; switches Update to the free-fight detect and attack pair.
    /// </summary>
    public bool isFreeFight;

    /// <summary>
    /// A skill card used during a retreat defers activation until the retreat ends, and restarting
    /// the coroutine keeps a single waiter; the string forms of StopCoroutine and StartCoroutine
    /// are used together as a pair.
    /// </summary>
    public void OnCommanderAttackSkillCard()
    {
        if (isMovingBack)
        {
            StopCoroutine("WaitMoveBack");
            StartCoroutine("WaitMoveBack");
        }
        else
        {
            ActiveSkill();
        }
    }

    void ActiveSkill()
    {
        // Detaches the reload handler from the normal weapon and gives it a large bullet count
        // before the swap.
        currentWeapon.reloadEvent -= Reload;
        currentWeapon.currentBullet = 10000;

        StopShooting();

        OnChangeWeaponSkill();

        // Set again because currentWeapon now refers to the skill weapon.
        currentWeapon.currentBullet = 10000;

        // From point B the commander moves forward first and FreeFight starts on arrival with
        // isShooting already on; otherwise FreeFight starts at once and waits for arrival itself.
        if (!canShoot && !isMoving)
        {//move

            isMoving = true;
            trans.DOMove(shipCommander.transPointA.position, timeMoving).OnComplete(() =>
            {
                isMoving = false;
                canShoot = true;
                isShooting = true;
                timeAppear = Time.time;

                StopCoroutine("FreeFight");
                StartCoroutine("FreeFight");
            });
        }
        else
        {

            StopCoroutine("FreeFight");
            StartCoroutine("FreeFight");
        }
    }

    /// <summary>
    /// Restores the normal weapon after the skill; CreateWeapon reactivates the pooled instance and
    /// calls Setup on it again with dataCreateWeapon.
    /// </summary>
    void OnChangeWeapon(int idWeapon)
    {
        StateMecanimEndReload();

        configWeapon = ConfigManager.configWeapon.GetRecord(idWeapon);

        transSpawnBullet = dicTransGunHead[configWeapon.nameHeadGun];
        weaponAnimIndex = configWeapon.indexAnim;
        dataBinding.WeaponIndex = weaponAnimIndex;
        dataBinding.Idle = true;

        // The rate here comes from the config record, while Setup takes it from dataCreateWeapon.
        timeRateOfFire = configWeapon.rate_of_fire;

        currentWeaponAttachmentName = configWeapon.nameImageGun;

        gunBoneName = configWeapon.nameHeadGun;

        gunBone = skeletonAnim.skeleton.FindBone(configWeapon.nameHeadGun);

        CreateWeapon();

        isAnimShootLoop = configWeapon.isShootLoop;

        // Re-attaches the reload handler that ActiveSkill removed.
        currentWeapon.reloadEvent += Reload;

        timeWaitToMoveBack = Mathf.Clamp(dataCreateWeapon.reloadTime + 10, 10, 15);
    }

    IEnumerator WaitMoveBack()
    {
        // Polls each frame until the retreat tween completes.
        yield return new WaitUntil(() => !isMovingBack);
        ActiveSkill();
    }

    void CreateDataWeaponSkill()
    {
        // Skill data is built from the first skill config record; isLeft follows the normal
        // weapon.
        configWeaponSkill = ConfigManager.configWeaponSkill.records[0];
        dataCreateWeaponSkill = new DataCreateWeapon()
        {
            id = configWeaponSkill.id,
            damage = configWeaponSkill.damage,
            rateOfFire = configWeaponSkill.rate_of_fire,
            radiusEffect = configWeaponSkill.radius_effect,
            clipSize = configWeaponSkill.clip_size,
            bulletSpeed = configWeaponSkill.bullet_speed,
            isLeft = dataCreateWeapon.isLeft
        };
    }

    /// <summary>
    /// Same pooling as CreateWeapon, using the skill prefab and data.
    /// </summary>
    void CreateWeaponSkill()
    {
        listWeapon.ForEach(x => x.SetActive(false));

        if (listWeapon.Count < 2)
        {
            var weapon = Instantiate(Resources.Load("Weapon/" + configWeaponSkill.prefab_name, typeof(GameObject)), transform, false) as GameObject;
            weapon.transform.localPosition = Vector3.zero;
            weapon.transform.localScale = Vector3.one;
            currentWeapon = weapon.GetComponent<WeaponObject>();
            currentWeapon.Setup(dataCreateWeaponSkill, transSpawnBullet);
            listWeapon.Add(weapon);
        }
        else
        {
            listWeapon.Find(x => x.name == configWeaponSkill.prefab_name + "(Clone)").SetActive(true);
            currentWeapon = listWeapon.Find(x => x.name == configWeaponSkill.prefab_name + "(Clone)").GetComponent<WeaponObject>();
            currentWeapon.Setup(dataCreateWeaponSkill, transSpawnBullet);
        }
    }

    /// <summary>
    /// Same swap sequence as OnChangeWeapon but for the skill weapon; no reload handler is
    /// attached, and the move-back wait still uses the normal weapon's reloadTime.
    /// </summary>
    void OnChangeWeaponSkill()
    {
        StateMecanimEndReload();

        transSpawnBullet = dicTransGunHead[configWeaponSkill.nameHeadGun];
        weaponAnimIndex = configWeaponSkill.indexAnim;
        dataBinding.WeaponIndex = weaponAnimIndex;
        dataBinding.Idle = true;

        timeRateOfFire = configWeaponSkill.rate_of_fire;

        currentWeaponAttachmentName = configWeaponSkill.nameImageGun;

        gunBoneName = configWeaponSkill.nameHeadGun;

        gunBone = skeletonAnim.skeleton.FindBone(configWeaponSkill.nameHeadGun);

        CreateWeaponSkill();

        isAnimShootLoop = configWeaponSkill.isShootLoop;

        timeWaitToMoveBack = Mathf.Clamp(dataCreateWeapon.reloadTime + 10, 10, 15);
    }

    /// <summary>
    /// Skill timeline: wait until in position, shoot freely for timeShoot seconds, stop, pause one
    /// second, then switch back to the normal weapon.
    /// </summary>
    IEnumerator FreeFight()
    {
        yield return new WaitUntil(() => !isMoving && canShoot == true);

        isFreeFight = true;

        yield return new WaitForSeconds(configWeaponSkill.timeShoot);

        isFreeFight = false;

        currentUnit = null;

        listDetectUnit.Clear();

        StopShooting();

        yield return new WaitForSeconds(1f);

        OnChangeWeapon(dataCreateWeapon.id);
    }

    /// <summary>
    /// Scans once per skill fire interval and takes any enemy flagged IsInAttackZone, with no range
    /// or type filter.
    /// </summary>
    void DetectUnitFreeFight()
    {
        timeCheckDetectUnit -= Time.deltaTime;

        if (timeCheckDetectUnit >= 0) return;

        timeCheckDetectUnit = configWeaponSkill.rate_of_fire;

        listDetectUnit.Clear();
        

        for (int i = 0; i < logicEnemy.listUnit.Count; i++)
        {
            UnitControl unit = logicEnemy.listUnit[i];

            if (!unit.IsInAttackZone) continue;
 
            listDetectUnit.Add(unit);
        }

        // Looping skill weapons re-request the shoot animation on every scan, whether or not a
        // target was found.
        if(isAnimShootLoop)
        networkBehaviour.OnCommanderShoot();

        if (listDetectUnit.Count > 0)
        {
            // The target is random; Random.Range with ints excludes the upper bound, so the index
            // stays within the list.
            currentUnit = listDetectUnit[Random.Range(0, listDetectUnit.Count)];            

            currentWeapon.SetUnit(currentUnit);
        }
        else
        {//move back

            // Unlike DetectUnit, this retreat does not wait for an attack animation to finish.
            if (canShoot && Time.time - timeAppear >= timeWaitToMoveBack)
            {
                CommanderMoveBack();
            }
        }
    }

    /// <summary>
    /// Only looping weapons fire in free fight, through ShootFree at timeRateOfFire intervals.
    /// </summary>
    void CheckAttackFree()
    {
        timeCheckAttack += Time.deltaTime;

        if (isAnimShootLoop)
        {
            if (isShooting && timeCheckAttack >= timeRateOfFire)
            {
                timeCheckAttack = 0;

                timeAppear = Time.time;

                currentWeapon.ShootFree();
            }
        }
    }

    [SerializeField] Transform transUpperBody; //Body upper (from art, upper body is splitted into two parts)
    [SerializeField] Transform transUpperBodyCenter;
    /// <summary>
    /// Rest z angle of transUpperBody, read in Setup.
    /// </summary>
    [SerializeField] float ogrinAngle;

    /// <summary>
    /// Last clamped upper-body offset, serialized so it can be watched in the Inspector.
    /// </summary>
    [SerializeField, Range(-180, 180)] float extraRotation;

    [SerializeField] Transform transGun; //gun upper body (from art, upper body is splitted into two parts)
    [SerializeField] Transform transGunCenter;
    /// <summary>
    /// Rest z angle of transGun, read in Setup.
    /// </summary>
    [SerializeField] float originAngleGun;
    /// <summary>
    /// Assigned only for rotating weapons, so its uses sit behind isRotateWeapon checks.
    /// </summary>
    SkeletonUtilityBone boneGun;
}
