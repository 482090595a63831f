/*
 * Base unit behaviour built on the FSM system: Setup copies a DataCreateUnit's stats, allies,
 * enemies and base position into the unit, faces it by checkPosXLeftRight, and prepares bullet
 * pools and a health bar. Most stats are read from that data through virtual properties, with
 * damage and attack speed scaled by additive buff factors. Attacks go through AttackUnit or
 * AttackBase, which hit at once, fire pooled bullets that apply damage when they arrive, or call
 * MakeDamageAOE. OnHit, OnTakeDamage and the Mecanim hooks are left for subclasses to fill in, and
 * OnDead raises unitDieEvent once and schedules destruction.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Spine;
using Spine.Unity;
using System;

public class UnitControl : FSMSystem {
    public DataCreateUnit dataCreateUnit;

	[NonSerialized]
	public Transform trans;
	[NonSerialized]
	public HpControl hpControl;
	public bool isHaveHealthBar = true;
	public Renderer render;

    public SkeletonAnimator skeletonAnim;
	public Animator animator;

	/// <summary>
	/// Seconds between OnDead and the delayed OnDestroyImmediately call.
	/// </summary>
	[SerializeField]
	private float timeDestroyAfterDead = 1f;
	/// <summary>
	/// Uniform scale given to each foot circle that SetCircle creates.
	/// </summary>
	[SerializeField]
	private float circleScale = 1f;

	public Transform transAnchorGround;
	public Transform transHit;
	public Transform transHealthBar;
	public Transform transParentCircle;
	/// <summary>
	/// Speed handed to every bullet spawned by SpawnBullet and SpawnShotgunBullet.
	/// </summary>
	[SerializeField]
	private float bulletSpeed = 20f;

	/// <summary>
	/// Both factors start at 1 and grow additively through ChangeIncreaseAttackTime and
	/// ChangeIncreaseAttackDamage; AttackSpeed and Damage multiply by them.
	/// </summary>
	private float increaseAttackTimeFactor = 1f;
	private float increaseAttackDamageFactor = 1f;

    [Header("Attack KnockBack Value")]
    public int indexAttackKnockBack = 1;
    public float distanceKnockBack = 0.5f;
    public float powerKnockBack = 0.3f;
    /// <summary>
    /// Damage multiplier for melee and AOE hits while isAttackKnockBack is true; single-target
    /// ranged hits do not use it.
    /// </summary>
    public float powerDamage = 1f;

    public int percentKnockBack;
    public bool isAttackKnockBack;
    /// <summary>
    /// The running knockback jump, kept so that a new knockback can kill it before starting
    /// another.
    /// </summary>
    private Tween knockBackTween;
    protected float tempAnimSpeed;

    public int currentHp;
	public bool isDie;
	public bool isAttackingBase;
	public float timeAttack;
    [SerializeField]
    protected bool isCanKnockBack = true;
    public bool isSuicide;
    public bool isVisbile;

    public virtual int ID {
		get {
			return dataCreateUnit.id;
		}
	}
	public virtual int HP {
		get { 
			return dataCreateUnit.totalHP;
		}
	}
	/// <summary>
	/// Floors the scaled damage: 15 base damage with a factor of 1.1 gives 16.5, which is returned
	/// as 16.
	/// </summary>
	public virtual int Damage {
		get { 
			return Mathf.FloorToInt(dataCreateUnit.damage * increaseAttackDamageFactor);
		}
	}
	public virtual float SpeedMove {
		get { 
			return dataCreateUnit.speedMove;
		}
	}
	public virtual float AttackRange {
		get { 
			return dataCreateUnit.attackRange;
		}
	}
	public virtual float AttackSpeed {
		get { 
			return dataCreateUnit.attackSpeed * increaseAttackTimeFactor;
		}
	}
	public virtual ZoneType ZoneActiveType {
		get { 
			return dataCreateUnit.zoneType;
		}
	}
	public virtual UnitType GetUnitType {
		get { 
			return dataCreateUnit.unitType;
		}
    }

    public virtual ClassType GetClassType
    {
        get
        {
            return dataCreateUnit.classType;
        }
    }
    public virtual List<ZoneType> ListZoneCanAttack {
		get { 
			return dataCreateUnit.listAttackZoneType;
		}
	}
	public virtual bool IsLeft {
		get { 
			return dataCreateUnit.isPlayer;
		}
	}
	public virtual bool IsEnemy {
		get { 
			return dataCreateUnit.isEnemy;
		}
	}
	/// <summary>
	/// True once the unit is no more than half a unit short of the base's x, or past it, in its
	/// facing direction; with facing 1 and base x 10, any x of 9.5 or more counts.
	/// </summary>
	public virtual bool IsInAttackZone {
		get { 
			return (trans.position.x - dataCreateUnit.posBase.x + 0.5f * checkPosXLeftRight) * checkPosXLeftRight >= 0f;
		}
	}
	public virtual AttackType AttackType {
		get { 
			return dataCreateUnit.attackType;
		}
	}
	public virtual bool IsAttack {
		get { 
			return false;
		}
	}

	public bool isAttacking;
	public List<EffectOverTime> listEffectOverTime;
	protected Vector3 originScale;
    [NonSerialized]
	public LogicPlayer logicComrade;
	[NonSerialized]
	public LogicPlayer logicEnemy;
	[NonSerialized]
	public List<UnitControl> listUnitEnemy;
	[NonSerialized]
	public List<UnitControl> listUnitComrade;
    public Vector3 posBase;
    /// <summary>
    /// Facing sign from the creation data; scale, knockback direction, the base strike point and
    /// shotgun aim are all multiplied by it.
    /// </summary>
    public float checkPosXLeftRight;
	/// <summary>
	/// The prefab's own x scale, captured in Awake before Setup multiplies it by the facing sign,
	/// so calling Setup again does not compound the flip.
	/// </summary>
	[NonSerialized]
	public float prefabScaleX;
	[SerializeField][SpineBone()]
	protected string gunBoneName;
	/// <summary>
	/// Looked up by gunBoneName in Setup when a skeleton is assigned; ranged attacks use its world
	/// position as the muzzle.
	/// </summary>
	protected Bone gunHeadBone;
	[SerializeField]
	protected Transform transPrebabBullet;
	[SerializeField]
	protected Transform transPrefabImpact;

	public event Action unitDieEvent;

    public event Action<bool> unitLightingStateEvent;

	public event DetectUnitHandle detectUnitTargetEvent;

	public event DetectUnitHandle detectUnitAttackEvent;

    public bool forceIdle;

    private IngameUIControl ingameUIControl;

	public int GetSortingOrder
	{
		get { return render.sortingOrder; }
	}

	/// <summary>
	/// Caches the transform, the UI singleton and the prefab x scale, all of which Setup reads, so
	/// Awake must run before Setup.
	/// </summary>
	protected virtual void Awake() {
		trans = transform;
		ingameUIControl = SingletonMono<IngameUIControl>.instance;
		prefabScaleX = trans.localScale.x;
	}

	public virtual void Setup(DataCreateUnit _dataCreateUnit, Vector2 posSpawn) {
		isDie = false;
		// Removed again in OnMissionEnding or OnDead.
		MissionManager.instance.endMissionEvent += OnMissionEnding;
		dataCreateUnit = _dataCreateUnit;
		logicComrade = dataCreateUnit.logicComrade;
		logicEnemy = dataCreateUnit.logicEnemy;
		posBase = dataCreateUnit.posTargetBase;
		listUnitComrade = dataCreateUnit.listComradeUnit;
		listUnitEnemy = dataCreateUnit.listTargetUnit;
        checkPosXLeftRight = dataCreateUnit.checkPosXLeftRight;
        forceIdle = dataCreateUnit.isForceIdle;

		// Mirrors the prefab horizontally when the facing sign is negative; originScale records
		// the mirrored result.
		trans.localScale = new Vector3 (prefabScaleX * checkPosXLeftRight, trans.localScale.y, trans.localScale.z);
		originScale = trans.localScale;

		currentHp = dataCreateUnit.totalHP;
		// Pools the bullet and impact prefabs up front so that SpawnBullet can later spawn them
		// from the BulletUnit pool.
		if (transPrebabBullet) { 
			PoolBullet (transPrebabBullet);
		}
		if (skeletonAnim) {
			gunHeadBone = skeletonAnim.skeleton.FindBone (gunBoneName);
		}
		if (transPrefabImpact) { 
			PoolBullet (transPrefabImpact);
		}
		if (isHaveHealthBar) {
			hpControl = ingameUIControl.SpawnHealthBar (transHealthBar, 2f, IsEnemy, dataCreateUnit.level);
		}
	}

	public void SetCircle(Color? color){
		if (!transParentCircle) {
			return;
		}
		// Loads and instantiates a new circle prefab on each call and places it at the origin of
		// transParentCircle; a null color falls back to white.
		GameObject _goCircle = Instantiate(Resources.Load ("InGame/unitFootCircle", typeof(GameObject))) as GameObject;
		_goCircle.transform.SetParent (transParentCircle);
		_goCircle.transform.localPosition = Vector3.zero;
		_goCircle.transform.localRotation = Quaternion.identity;
		_goCircle.transform.localScale = Vector3.one * circleScale;
		if (color != null) {
			_goCircle.GetComponent<SpriteRenderer> ().color = (Color)color;
		} else {
			_goCircle.GetComponent<SpriteRenderer> ().color = Color.white;
		}
	}

	public void PoolBullet(Transform transPrefab){
		// Creates at most one prefab pool per prefab name in the shared BulletUnit pool, so later
		// calls with the same name do nothing. Each pool preloads 10 instances and is capped at
		// 100, and limitFIFO lets the oldest instance be reused once the cap is reached.
		var _pool = PathologicalGames.PoolManager.Pools ["BulletUnit"];
		if (!_pool.prefabPools.ContainsKey (transPrefab.name)) {
			PathologicalGames.PrefabPool _prePool = new PathologicalGames.PrefabPool (transPrefab);
			_prePool.preloadAmount = 10;
			_prePool.limitAmount = 100;
			_prePool.limitInstances = true;
			_prePool.limitFIFO = true;
			_prePool.cullDespawned = false;
			_pool.CreatePrefabPool (_prePool);
		}
	}

	public virtual void OnSyncState() { }
	public virtual void SetUnitAttackTarget(UnitControl unitControl) { }

	/// <summary>
	/// Marks the unit dead when the mission ends and unsubscribes, so a later OnDead no longer
	/// raises unitDieEvent.
	/// </summary>
	public virtual void OnMissionEnding(BattleResult battelRs, bool isLeftWin) {
		MissionManager.instance.endMissionEvent -= OnMissionEnding;
		isDie = true;
	}

	/// <summary>
	/// Adds to the factor instead of replacing it: two calls with 0.2 take it from 1 to 1.4.
	/// </summary>
	public void ChangeIncreaseAttackTime(float _increaseAttackTime) {
		increaseAttackTimeFactor += _increaseAttackTime;
	}

	public void ChangeIncreaseAttackDamage(float _increaseAttackDamage) {
		increaseAttackDamageFactor += _increaseAttackDamage;
	}

	public virtual void OnLocomotionState(bool isMoving) { }

	public virtual void OnAttack() { }

	/// <summary>
	/// The base hit applies no damage. It only logs a kill quest when a monster enemy takes a
	/// lethal hit, judged before any subtraction, so 10 HP against 10 damage counts. The attacker
	/// id stays -1 when there is no attacker or the attacker is itself an enemy.
	/// </summary>
	public virtual void OnHit(int damageTaken, UnitControl unitAttack = null) {
		if (isDie) {
			return;
		}
		if (dataCreateUnit.isMonster) {
			if (currentHp <= damageTaken) {
				int unitID = -1;
				int enemyID = -1;
				if (unitAttack && !unitAttack.IsEnemy) {
					unitID = unitAttack.ID;
				}
				if (IsEnemy) {
					enemyID = ID;
					SingletonMono<QuestController>.instance.LogQuest(new QuestActionKillEnemyData {
						questActionType = QuestActionType.KillEnemy,
						idUnit = unitID,
						idEnemy = enemyID
					});
				}
			}
		}
	}

	public virtual void OnTakeDamage(int damage) { }

	public virtual void OnLightState(float timeLight) { }

	/// <summary>
	/// Kills any running knockback first so jumps never stack, then hops the unit distanceKnockBack
	/// backwards against its facing, power high, in a single 0.25 second jump.
	/// </summary>
	public virtual void OnKnockBack(float power, float distanceKnockBack) {
		if (!isCanKnockBack) {
			return;
		}
		if (knockBackTween != null) {
			knockBackTween.Kill ();
		}
		knockBackTween = trans.DOJump (trans.position - Vector3.right * checkPosXLeftRight * distanceKnockBack, power, 1, 0.25f, false).SetEase (Ease.OutQuad);
	}

	/// <summary>
	/// Performs the same jump as OnKnockBack but cannot be overridden.
	/// </summary>
	public void OnSyncKnockBack(float power, float distanceKnockBack) {
		if (!isCanKnockBack) {
			return;
		}
		if (knockBackTween != null) {
			knockBackTween.Kill ();
		}
		knockBackTween = trans.DOJump (trans.position - Vector3.right * checkPosXLeftRight * distanceKnockBack, power, 1, 0.25f, false).SetEase (Ease.OutQuad);
	}

	/// <summary>
	/// unitDieEvent fires only on the first death, because isDie is checked before it is set. The
	/// unit then leaves its comrade list, reports defendLost to its side's logic, plays its death
	/// sound and schedules OnDestroyImmediately by name, so a subclass override is the method that
	/// runs.
	/// </summary>
	public virtual void OnDead() {
		if (unitDieEvent != null && !isDie) {
			unitDieEvent ();
		}
		isDie = true;
		listUnitComrade.Remove (this);
		logicComrade.UnitDie(dataCreateUnit.defendLost);
		SingletonMono<SoundManager>.instance.UnitDieSFX (dataCreateUnit.nameDieClipSFX);
		MissionManager.instance.endMissionEvent -= OnMissionEnding;
		if (gameObject != null) {
			Invoke ("OnDestroyImmediately", timeDestroyAfterDead);
		}
	}

	public virtual void OnDestroyImmediately() {
		Destroy (gameObject);
	}

	protected void OnDetectUnitTarget(UnitControl  unit) {
		if (detectUnitTargetEvent != null) {
			detectUnitTargetEvent.Invoke (unit);
		}
	}

	protected void OnDetectUnitAttack(UnitControl  unit) {
		if (detectUnitAttackEvent != null) {
			detectUnitAttackEvent.Invoke (unit);
		}
	}

    /// <summary>
    /// Reused overlap buffer, so each AOE sees at most 10 colliders.
    /// </summary>
    protected Collider2D[] colliderArrayDetectAOE = new Collider2D[10];
    public virtual void MakeDamageAOE(Vector2 position)
    {
		// Cleared first because the loop walks the whole buffer, not only the returned count, and
		// would otherwise revisit colliders from an earlier call.
		Array.Clear (colliderArrayDetectAOE, 0, colliderArrayDetectAOE.Length);
		// The mask gathers colliders on physics layer 10 only.
		int numberCollider = Physics2D.OverlapCircleNonAlloc (position, dataCreateUnit.radiusEffect, colliderArrayDetectAOE, 1 << 10);
		if (numberCollider > 0) {
			foreach (Collider2D _collider2d in colliderArrayDetectAOE) {
				if (!_collider2d) {
					continue;
				}
				var unit = _collider2d.GetComponentInParent<UnitControl> ();
				if (!unit) {
					continue;
				}
				// A unit is hit only if it is in this unit's enemy list and its zone is one this
				// unit can attack.
				if (listUnitEnemy.Contains (unit) && ListZoneCanAttack.Contains (unit.ZoneActiveType)) {
					// Distance is measured from the impact x at this unit's own height, so a
					// target inside the physics circle can still be skipped.
					if (Vector2.Distance (new Vector2 (position.x, trans.position.y), unit.trans.position) > dataCreateUnit.radiusEffect) {
						continue;
					}
					// With knockback on, a damage of 10 and a powerDamage of 1.5 deal 15.
					unit.OnHit ((int)(Damage * (isAttackKnockBack ? powerDamage : 1f)), this);
					if (isAttackKnockBack) {
						unit.OnKnockBack (powerKnockBack, distanceKnockBack);
					}
				}
			}
		}
    }
		
	/// <summary>
	/// Sets the sorting order from the unit's y on each update and writes it only when it changes;
	/// dead units stop updating it.
	/// </summary>
	public override void UpdateSystem() {
		if (isDie) {
			return;
		}
		var _layerOrder = HelperMethods.GetLayerOrder (trans.position.y);
		if (render.sortingOrder != _layerOrder) {
			render.sortingOrder = _layerOrder;
		}
	}

	/// <summary>
	/// Spawns a pooled bullet at position and turns its right axis toward posTarget. When the
	/// bullet arrives, the impact effect is spawned at the target and then callback runs.
	/// </summary>
	public void SpawnBullet(Vector2 position, string bulletName, Vector2 posTarget, Action callback) {
		Transform _trans = PathologicalGames.PoolManager.Pools ["BulletUnit"].Spawn(bulletName);
		_trans.position = position;
		Vector2 _direction = posTarget - position;
		_direction.Normalize();
		_trans.right = _direction;
		_trans.GetComponent<UnitBulletControl>().Setup(checkPosXLeftRight, posTarget, bulletSpeed, render.sortingOrder, () => {
			if (transPrefabImpact) {
				Transform _transImpact = PathologicalGames.PoolManager.Pools["BulletUnit"].Spawn(transPrefabImpact);
				_transImpact.position = posTarget;
				EffectParticlePlay _effect = _transImpact.GetComponent<EffectParticlePlay>();
				_effect.Setup(PathologicalGames.PoolManager.Pools["BulletUnit"]);
			}
			if (callback != null) {
				callback();
			}
		});
	}

	public void SpawnShotgunBullet(Vector2 position, string bulletName, Vector2 posTarget, int numberBullet, float distanceRate, float higher) {
		for (int i = 0; i < numberBullet; i++) {
			// Spreads the targets along a diagonal: 3 bullets with rate 0.5 and target (10, 0) aim
			// at (10, 0.75), (10.5, 0.25) and (11, -0.25).
			Vector2 _posTarget = new Vector2 (posTarget.x + i * distanceRate, posTarget.y + numberBullet * distanceRate / 2f - i * distanceRate);
			Transform _trans = PathologicalGames.PoolManager.Pools ["BulletUnit"].Spawn(bulletName);
			_trans.position = position;
			// Every bullet faces the unspread posTarget; only its target point differs.
			Vector2 _direction = posTarget - position;
			_direction.Normalize();
			_trans.right = _direction;
			_trans.GetComponent<UnitBulletShotgunControl>().Setup(this, _posTarget, higher, bulletSpeed, null);
		}
	}

	/// <summary>
	/// Dispatches on attack type. Melee hits at once, on the target alone or as AOE around it.
	/// Ranged fires either a spread toward a point 2 × rangeDetect ahead at muzzle height, or a
	/// single bullet that deals damage or AOE on arrival. An attack sound is played afterwards.
	/// </summary>
	protected virtual void AttackUnit(UnitControl unitAttack) {
		if (!unitAttack || isDie) {
			return;
		}
		if (dataCreateUnit.attackType == global::AttackType.Melee) {
			if (dataCreateUnit.attackTargetType == AttackTargetType.AOE) {
				MakeDamageAOE(unitAttack.trans.position);
			} else {
				unitAttack.OnHit ((int)(Damage * (isAttackKnockBack ? powerDamage : 1f)), this);
				if (isAttackKnockBack) {
					unitAttack.OnKnockBack (powerKnockBack, distanceKnockBack);
				}
			}
		} else if (dataCreateUnit.attackType == global::AttackType.Range) {
			if (dataCreateUnit.attackTargetType == AttackTargetType.Multi) {
				// The spread aims at a fixed point ahead rather than at unitAttack; higher is the
				// muzzle's height above the unit's origin.
				SpawnShotgunBullet (gunHeadBone.GetWorldPosition (skeletonAnim.transform),
					transPrebabBullet.name, gunHeadBone.GetWorldPosition (skeletonAnim.transform) + new Vector3 (dataCreateUnit.rangeDetect * 2 * checkPosXLeftRight, 0), dataCreateUnit.numberTarget, dataCreateUnit.radiusEffect, gunHeadBone.GetWorldPosition (skeletonAnim.transform).y - trans.position.y);
			} else {
				SpawnBullet (gunHeadBone.GetWorldPosition (skeletonAnim.transform),
					transPrebabBullet.name, unitAttack.transHit.position, () => {
					// Runs when the bullet arrives, using Damage as it is at that moment and
					// without the knockback multiplier.
					if(dataCreateUnit.attackTargetType == AttackTargetType.AOE){
						MakeDamageAOE(unitAttack.trans.position);
					} else {
						unitAttack.OnHit(Damage, this);
					}
				});
			}
		}

		// Melee against a Defense unit uses the object sound, a melee knockback hit on anything
		// else uses the critical sound, and every other attack uses the unit's own clip.
		if (dataCreateUnit.attackType == global::AttackType.Melee && unitAttack.GetUnitType == UnitType.Defense) {
			SingletonMono<SoundManager>.instance.UnitAttackObjectSFX ();
		} else if (dataCreateUnit.attackType == global::AttackType.Melee && isAttackKnockBack && unitAttack.GetUnitType != UnitType.Defense) {
			SingletonMono<SoundManager>.instance.UnitAttackCriticalSFX ();
		} else {
			SingletonMono<SoundManager>.instance.UnitAttackSFX (dataCreateUnit.nameAttackClipSFX);
		}
	}

	protected virtual void AttackBase() {
		// The strike point is where the walkers' locomotion stops: half a unit past the base in
		// this unit's facing direction, at the unit's own height.
		Vector3 _posAttackBase = new Vector3 (posBase.x + 0.5f * checkPosXLeftRight, trans.position.y, posBase.z);
		// Returns without attacking when the strike point is beyond AttackRange.
		float _distance = Vector2.Distance (trans.position, _posAttackBase);
		if (_distance > AttackRange) {
			return;
		}
		if (dataCreateUnit.attackType == global::AttackType.Melee) {
			// Melee damages the base at once, and an AOE melee also splashes around posBase.
			logicEnemy.OnTakeDamage (Damage);
			if(dataCreateUnit.attackTargetType == AttackTargetType.AOE){
				MakeDamageAOE (posBase);
			}
		} else if (dataCreateUnit.attackType == global::AttackType.Range) {
			if(dataCreateUnit.attackTargetType == AttackTargetType.Multi){
				SpawnShotgunBullet (gunHeadBone.GetWorldPosition(skeletonAnim.transform),
					transPrebabBullet.name, gunHeadBone.GetWorldPosition(skeletonAnim.transform) + new Vector3(dataCreateUnit.rangeDetect * 2 * checkPosXLeftRight, 0), dataCreateUnit.numberTarget, dataCreateUnit.radiusEffect, gunHeadBone.GetWorldPosition(skeletonAnim.transform).y - trans.position.y);
				// With a spread shot the base takes its damage at firing time, not when the
				// bullets land.
				logicEnemy.OnTakeDamage (Damage);
			} else {
				SpawnBullet (gunHeadBone.GetWorldPosition(skeletonAnim.transform),
					transPrebabBullet.name, new Vector2 (posBase.x, transAnchorGround ? transAnchorGround.position.y : gunHeadBone.GetWorldPosition(skeletonAnim.transform).y), () => {
					logicEnemy.OnTakeDamage (Damage);
					if(dataCreateUnit.attackTargetType == AttackTargetType.AOE){
						MakeDamageAOE (posBase);
					}
				});
			}
		}
		if (dataCreateUnit.attackType == global::AttackType.Melee) {
			SingletonMono<SoundManager>.instance.UnitAttackBaseSFX ();
		} else {
			SingletonMono<SoundManager>.instance.UnitAttackSFX (dataCreateUnit.nameAttackClipSFX);
		}
	}

	/// <summary>
	/// Hooks for Mecanim attack state behaviours; they do nothing here.
	/// </summary>
	public virtual void AttackStateMecanimOnEnter() { }
	public virtual void AttackStateMecanimOnMiddle() { }
	public virtual void AttackStateMecanimOnExit() { }

    /// <summary>
    /// Raises unitLightingStateEvent with true when the lighting animation state is entered and
    /// with false when it is left.
    /// </summary>
    public virtual void LightingStateMecanimOnEnter()
    {
        if(unitLightingStateEvent != null) {
            unitLightingStateEvent(true);
        }
    }

    public virtual void LightingStateMecanimOnExit()
    {
        if (unitLightingStateEvent != null)
        {
            unitLightingStateEvent(false);
        }
    }
}
