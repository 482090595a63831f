// The host's stand-in for the other fighters of the tables: the walking units, turrets, spells and enemies
// with their animator states and behaviours, their bullets, impacts and lingering effects; the commander's
// flamer and Zeus (and rifle bodies firing the machine-gun and exo-gun bullets, which no weapon row names
// yet); and the ships crossing the menu map.
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using static BattlePrefabs;

public static class FighterPrefabs
{
    public static void Register()
    {
        string folder = "CharacterPrefab/";
        Resources.RegisterPrefab(folder + "UnitBiker", UnitBiker);
        Resources.RegisterPrefab(folder + "UnitJumper", UnitJumper);
        Resources.RegisterPrefab(folder + "UnitSteelDoll", UnitSteelDoll);
        Resources.RegisterPrefab(folder + "AeroGun", AeroGun);
        Resources.RegisterPrefab(folder + "AIBazooka", AIBazooka);
        Resources.RegisterPrefab(folder + "SpellB52Bomb", SpellB52Bomb);
        Resources.RegisterPrefab(folder + "SpellRocket", SpellRocket);
        Resources.RegisterPrefab(folder + "SpellThunder", SpellThunder);
        Resources.RegisterPrefab(folder + "SpellThrowObject", SpellThrowObject);
        Resources.RegisterPrefab(folder + "EnemyDefender", EnemyDefender);
        Resources.RegisterPrefab(folder + "EnemyBabyZombie", EnemyBabyZombie);
        Resources.RegisterPrefab(folder + "DaddyZombie", DaddyZombie);
        Resources.RegisterPrefab(folder + "MommyZombie", MommyZombie);
        Resources.RegisterPrefab("Weapon/WeaponFlamer", WeaponFlamer);
        Resources.RegisterPrefab("Weapon/WeaponZeus", WeaponZeus);
        Resources.RegisterPrefab("Weapon/WeaponMachineGun", () => Rifle<BulletMachineGun>("WeaponMachineGun"));
        Resources.RegisterPrefab("Weapon/WeaponExoGun", () => Rifle<BulletExoGun>("WeaponExoGun"));
    }

    // The ships crossing the menu map: the mission ship runs its path once; the two others wait paused on
    // their looping paths until ShipMove sets one of them off.
    public static void MenuShips()
    {
        var go = new GameObject("ShipMove");
        var ships = go.AddComponent<ShipMove>();
        ships.shipMission = Obj(go, "shipMission", -4f, 1f).transform;
        ships.groupShip = new[] { Obj(go, "groupShip1", -9f, -1f).transform, Obj(go, "groupShip2", 9f, -3f).transform };
        foreach (var ship in ships.groupShip)
            ship.DOPath(new[] { new Vector3(-ship.position.x, ship.position.y - 1f, 1f), ship.position }, 20f, PathType.CatmullRom, PathMode.Sidescroller2D)
                .SetEase(Ease.Linear).SetLoops(-1).Pause();
    }

    // An effect that stays on the unit it hurts (burning, poison).
    private static GameObject Lingering<T>(string name, EffectOverTimeType type) where T : EffectOverTime
    {
        var effect = Obj(null, name).AddComponent<T>();
        effect.effectType = type;
        effect.Set("particle", effect.gameObject.AddComponent<ParticleSystem>());
        effect.Set("render", effect.gameObject.AddComponent<SpriteRenderer>());
        return effect.gameObject;
    }

    // A unit's body: its control and state objects, a skeleton with its gun bone and an animator, a hit box on
    // the unit layer, and the points where it is hit, where its health bar and foot circle sit.
    private static T Body<T>(string name, float gunX = 0.45f, float gunY = 0.55f) where T : UnitControl
    {
        var go = Obj(null, name);
        var unit = go.AddComponent<T>();
        NewStates(unit);
        unit.listEffectOverTime = new List<EffectOverTime>();
        unit.render = Obj(go, "render").AddComponent<SpriteRenderer>();
        var body = Obj(go, "skeleton");
        unit.skeletonAnim = body.AddComponent<SkeletonAnimator>();
        unit.skeletonAnim.skeleton.AddBone("root", null, 0f, 0f);
        unit.skeletonAnim.skeleton.AddBone("Upper_body", "root", 0f, 0.6f);
        unit.skeletonAnim.skeleton.AddBone("GunHead", "Upper_body", gunX, gunY - 0.6f);
        unit.Set("gunBoneName", "GunHead");
        unit.animator = body.AddComponent<Animator>();
        var hitbox = Obj(go, "hitbox", 0f, 0f, BattlePrefabs.LayerUnit).AddComponent<BoxCollider2D>();
        hitbox.size = new Vector2(0.6f, 1f);
        hitbox.offset = new Vector2(0f, 0.5f);
        unit.transHit = Obj(go, "transHit", 0f, 0.5f).transform;
        unit.transHealthBar = Obj(go, "transHealthBar", 0f, 1.2f).transform;
        unit.transAnchorGround = Obj(go, "transAnchorGround").transform;
        unit.transParentCircle = Obj(go, "transParentCircle").transform;
        return unit;
    }

    // Walk, attack (its behaviours given), die and stun.
    private static void Walker(Animator anim, float attackLength, params StateMachineBehaviour[] attack)
    {
        anim.AddState("Locomotion", 1f);
        anim.AddState("Attack", attackLength, attack);
        anim.AddState("Die", 1f);
        anim.AddState("Lighting", 0.5f, Mecanim<StateMecanimUnitLightState>());
    }

    private static StateMecanimUnitAttackState Blow(float timeMiddle) => Mecanim<StateMecanimUnitAttackState>(("timeMiddle", timeMiddle));

    private static void Gun(UnitControl unit, UnitBulletControl bullet)
    {
        bullet.Set("rendererArray", new Renderer[] { bullet.gameObject.AddComponent<SpriteRenderer>() });
        unit.Set("transPrebabBullet", bullet.transform);
        unit.Set("transPrefabImpact", Impact(unit.name + "Impact").transform);
    }

    private static SkeletonUtilityBone AimBone(UnitControl unit, string boneName, float x, float y)
    {
        var bone = Obj(unit.skeletonAnim.gameObject, boneName, x, y).AddComponent<SkeletonUtilityBone>();
        bone.boneName = boneName;
        bone.mode = SkeletonUtilityBone.Mode.Override;
        bone.rotation = true;
        return bone;
    }

    // The biker rears up after a while on the road and drives on faster and harder.
    private static GameObject UnitBiker()
    {
        var unit = Body<UnitBikerControl>("UnitBiker");
        unit.gameObject.AddComponent<UnitBikerDataBiding>();
        Walker(unit.animator, 0.6f, Blow(0.3f));
        unit.animator.AddState("HeadUp", 1f, Mecanim<StateMecanimBikerHeadUp>());
        return unit.gameObject;
    }

    // The jumper flies a unit above the ground with a gun in each hand; it lands when half its health is gone.
    private static GameObject UnitJumper()
    {
        var unit = Body<UnitJumperControl>("UnitJumper");
        unit.gameObject.AddComponent<UnitJumperDataBinding>();
        unit.skeletonAnim.skeleton.AddBone("GunLeft", "Upper_body", 0.3f, 0f);
        unit.skeletonAnim.skeleton.AddBone("GunRight", "Upper_body", 0.5f, 0f);
        unit.Set("gunBoneNameArray", new[] { "GunLeft", "GunRight" });
        unit.transSkeleton = unit.skeletonAnim.transform;
        unit.transSkeleton.localPosition = new Vector3(0f, 1f, 0f);
        var anim = unit.animator;
        Walker(anim, 0.6f, Mecanim<StateMecanimJumperAttack>(("timeMiddle", 0.25f)));
        anim.AddState("EndAttack", 0.1f);
        anim.AddState("IsFlying", "IsFlying", false, 5f, Mecanim<StateMecanimJumperLanding>());
        anim.AddState("Landing", 0.3f);

        var aim = unit.gameObject.AddComponent<JumperSkeletonControl>();
        var left = AimBone(unit, "GunLeft", 0.3f, 0.6f);
        var right = AimBone(unit, "GunRight", 0.5f, 0.6f);
        aim.Set("bones", new[] { left, right });
        aim.Set("skeletonAnim", unit.skeletonAnim);
        aim.Set("transGunLeft", left.transform);
        aim.Set("transGunLeftCenter", Obj(unit.skeletonAnim.gameObject, "transGunLeftCenter", 0.3f, 0.6f).transform);
        aim.Set("transGunRight", right.transform);
        aim.Set("transGunRightCenter", Obj(unit.skeletonAnim.gameObject, "transGunRightCenter", 0.5f, 0.6f).transform);
        aim.Set("transAnchorGround", unit.transAnchorGround);
        return unit.gameObject;
    }

    // The steel doll builds up energy (its charge glowing) before each shot, turns body and gun to aim, and may
    // slow the attacks of the enemies it sees.
    private static GameObject UnitSteelDoll()
    {
        var unit = Body<UnitSteelDollControl>("UnitSteelDoll");
        unit.gameObject.AddComponent<SteelDollDataBinding>();
        unit.gameObject.AddComponent<DownAttackSpeed>();
        Gun(unit, Obj(null, "UnitSteelDollBullet").AddComponent<UnitBulletControl>());
        Walker(unit.animator, 1.2f, Mecanim<StateMecanimSteelDollEffect>(("isStateEnter", true), ("isStateExit", true)), Blow(0.8f));
        unit.animator.AddState("EndBuildingUpEnergy", 0.1f);

        var effect = unit.gameObject.AddComponent<SteelDollShootEffect>();
        var charge = Obj(unit.gameObject, "particleEffect", 0.45f, 0.55f).AddComponent<ParticleSystem>();
        effect.Set("particleEffect", charge);
        effect.Set("render", new List<Renderer> { charge.gameObject.AddComponent<SpriteRenderer>() });

        var aim = unit.gameObject.AddComponent<BigGunnerSkeletonControl>();
        var upper = AimBone(unit, "Upper_body", 0f, 0.6f);
        var gun = AimBone(unit, "GunHead", 0.45f, 0.55f);
        aim.Set("bones", new[] { upper, gun });
        aim.Set("skeletonAnim", unit.skeletonAnim);
        aim.Set("transUpperBody", upper.transform);
        aim.Set("transUpperBodyCenter", Obj(unit.skeletonAnim.gameObject, "transUpperBodyCenter", 0f, 0.6f).transform);
        aim.Set("transGun", gun.transform);
        aim.Set("transGunCenter", Obj(unit.skeletonAnim.gameObject, "transGunCenter", 0.45f, 0.55f).transform);
        return unit.gameObject;
    }

    // A turret: dropped onto where it was dragged, it idles, attacks and dies on its animator.
    private static T Turret<T>(string name, float attackLength, float timeMiddle) where T : UnitControl
    {
        var go = Obj(null, name);
        var unit = go.AddComponent<T>();
        NewStates(unit);
        unit.listEffectOverTime = new List<EffectOverTime>();
        unit.render = Obj(go, "render").AddComponent<SpriteRenderer>();
        unit.animator = Obj(go, "model").AddComponent<Animator>();
        unit.animator.AddState("Idle", 1f);
        unit.animator.AddState("Attack", attackLength, Blow(timeMiddle));
        unit.animator.AddState("Dead", 1f);
        var hitbox = Obj(go, "hitbox", 0f, 0f, BattlePrefabs.LayerUnit).AddComponent<BoxCollider2D>();
        hitbox.size = new Vector2(0.8f, 1f);
        hitbox.offset = new Vector2(0f, 0.5f);
        unit.transHit = Obj(go, "transHit", 0f, 0.5f).transform;
        unit.transHealthBar = Obj(go, "transHealthBar", 0f, 1.2f).transform;
        unit.transParentCircle = Obj(go, "transParentCircle").transform;
        return unit;
    }

    // The aero gun zaps its target with a laser that stuns it for a moment.
    private static GameObject AeroGun()
    {
        var unit = Turret<AeroGunControl>("AeroGun", 0.4f, 0.1f);
        unit.gameObject.AddComponent<AeroGunDataBinding>();
        var laser = Obj(unit.gameObject, "lineRenderer").AddComponent<LineRenderer>();
        laser.enabled = false;
        unit.Set("lineRenderer", laser);
        unit.Set("transShootLaser", Obj(unit.gameObject, "transShootLaser", 0.4f, 0.8f).transform);
        return unit.gameObject;
    }

    // The bazooka fires a homing rocket that blasts an area.
    private static GameObject AIBazooka()
    {
        var unit = Turret<AIBazookaControl>("AIBazooka", 0.6f, 0.3f);
        unit.gameObject.AddComponent<AIBazookaDataBinding>();
        Gun(unit, Obj(null, "AIBazookaRocket").AddComponent<AIBazookaBullet>());
        unit.Set("transSpawnRocket", Obj(unit.gameObject, "transSpawnRocket", 0.4f, 0.8f).transform);
        unit.Set("transPosDirectionA", Obj(unit.gameObject, "transPosDirectionA", 1f, 0.9f).transform);
        unit.Set("transPosdirectionB", Obj(unit.gameObject, "transPosdirectionB", 0f, 0.8f).transform);
        return unit.gameObject;
    }

    // A spell has no health bar and nothing to hit it.
    private static T Spell<T>(string name) where T : UnitControl
    {
        var go = Obj(null, name);
        var spell = go.AddComponent<T>();
        NewStates(spell);
        spell.listEffectOverTime = new List<EffectOverTime>();
        spell.isHaveHealthBar = false;
        spell.render = Obj(go, "render").AddComponent<SpriteRenderer>();
        return spell;
    }

    // The bomb falls from six units up onto the point.
    private static GameObject SpellB52Bomb()
    {
        var spell = Spell<SpellB52BombControl>("SpellB52Bomb");
        spell.transBomb = Obj(spell.gameObject, "transBomb", 0f, 6f).transform;
        spell.transImpact = Obj(spell.gameObject, "transImpact").transform;
        spell.transImpact.gameObject.SetActive(false);
        return spell.gameObject;
    }

    // The rocket flies in from the side and explodes on the point.
    private static GameObject SpellRocket()
    {
        var spell = Spell<SpellRocketControl>("SpellRocket");
        spell.gameObject.AddComponent<SpellRocketDataBinding>();
        spell.animator = Obj(spell.gameObject, "model").AddComponent<Animator>();
        spell.animator.AddState("Fly", 1f);
        spell.animator.AddState("Explode", 0.5f, Blow(0.05f));
        return spell.gameObject;
    }

    private static GameObject SpellThunder()
    {
        var spell = Spell<SpellThunderControl>("SpellThunder");
        spell.particleSys = Obj(spell.gameObject, "particleSys").AddComponent<ParticleSystem>();
        return spell.gameObject;
    }

    // The grenade is thrown from the side; its blast sets what it hits burning.
    private static GameObject SpellThrowObject()
    {
        var spell = Spell<SpellThrowObjectControl>("SpellThrowObject");
        spell.goThrow = Obj(spell.gameObject, "goThrow");
        spell.goImpact = Obj(spell.gameObject, "goImpact");
        spell.goImpact.SetActive(false);
        spell.damageEffectPrefab = Lingering<EffectOverTime>("EffectBurn", spell.effectOvertimeType);
        return spell.gameObject;
    }

    private static GameObject EnemyDefender()
    {
        var unit = Body<EnemyDefenderControl>("EnemyDefender");
        unit.gameObject.AddComponent<EnemyDefenderDataBinding>();
        Walker(unit.animator, 0.8f, Blow(0.5f));
        unit.animator.AddState("DropShield", 0.5f, Mecanim<StateMecanimEnemyDefenderDropShield>());
        return unit.gameObject;
    }

    // The baby zombie lobs poison that slows and weakens what it splashes.
    private static GameObject EnemyBabyZombie()
    {
        var unit = Body<EnemyBabyZombieControl>("EnemyBabyZombie");
        unit.gameObject.AddComponent<EnemyBabyZombieDataBinding>();
        Gun(unit, Obj(null, "BabyZombieBullet").AddComponent<BabyZombieBulletControl>());
        unit.damageEffectPrefab = Lingering<BabyZombieEffectOverTime>("BabyZombiePoison", EffectOverTimeType.BabyZombieEffect);
        Walker(unit.animator, 0.8f, Blow(0.4f));

        var aim = unit.gameObject.AddComponent<SkeletonCommanderControl>();
        var upper = AimBone(unit, "Upper_body", 0f, 0.6f);
        aim.Set("bones", new[] { upper });
        aim.Set("skeletonAnim", unit.skeletonAnim);
        aim.Set("transUpperBody", upper.transform);
        aim.Set("transUpperBodyCenter", Obj(unit.skeletonAnim.gameObject, "transUpperBodyCenter", 0f, 0.6f).transform);
        return unit.gameObject;
    }

    // The daddy zombie leaps at targets out of its reach (attack index 3).
    private static GameObject DaddyZombie()
    {
        var unit = Body<DaddyZombieControl>("DaddyZombie");
        unit.gameObject.AddComponent<DaddyZombieDataBinding>();
        unit.animator.AddState("Locomotion", 1f);
        unit.animator.AddState("Attack", "AttackIndex", 3, 0.8f, Mecanim<StateMecanimDaddyZombieAttackJump>(("timeMiddle", 0.4f)));
        unit.animator.AddState("Attack", 0.8f, Blow(0.5f));
        unit.animator.AddState("Die", 1f);
        unit.animator.AddState("Lighting", 0.5f);
        return unit.gameObject;
    }

    // The mommy zombie builds up energy before each shot and carries a baby zombie that jumps off when she dies.
    private static GameObject MommyZombie()
    {
        var unit = Body<MommyZombieControl>("MommyZombie");
        unit.gameObject.AddComponent<MommyZombieDataBinding>();
        Gun(unit, Obj(null, "MommyZombieBullet").AddComponent<UnitBulletControl>());
        Walker(unit.animator, 1.2f, Mecanim<StateMecanimMommyZombieEffect>(("isStateEnter", true)), Blow(0.8f));
        unit.animator.AddState("EndBuildingUpEnergy", 0.1f);

        var aim = unit.gameObject.AddComponent<UpperBodySkeletonControl>();
        var upper = AimBone(unit, "Upper_body", 0f, 0.6f);
        aim.Set("bones", new[] { upper });
        aim.Set("skeletonAnim", unit.skeletonAnim);
        aim.Set("transUpperBody", upper.transform);
        aim.Set("transUpperBodyCenter", Obj(unit.skeletonAnim.gameObject, "transUpperBodyCenter", 0f, 0.6f).transform);

        var baby = Obj(unit.gameObject, "BabyOnBack", -0.3f, 0.8f);
        var rider = baby.AddComponent<AttachedUnitControl>();
        var anim = baby.AddComponent<Animator>();
        anim.AddState("Idle", 1f);
        anim.AddState("Lighting", 0.5f);
        rider.Set("anim", anim);
        rider.Set("idUnit", 3);
        rider.Set("unitHost", unit);
        rider.Set("transCreateUnit", Obj(baby, "transCreateUnit").transform);
        rider.Set("transPosJumpBack", Obj(unit.gameObject, "transPosJumpBack", -1f, 0f).transform);
        rider.Set("render", Obj(baby, "render").AddComponent<SpriteRenderer>());
        return unit.gameObject;
    }

    // The flamer's stream reaches its aim point and sets what is there burning.
    private static GameObject WeaponFlamer()
    {
        var go = Obj(null, "WeaponFlamer");
        var weapon = go.AddComponent<WeaponShootParticleSystem>();
        var flame = Obj(go, "particleShoot").AddComponent<ParticleSystem>();
        var main = flame.main;
        main.startSpeedMultiplier = 12f;
        weapon.Set("particleShoot", flame);
        weapon.damageEffectPrefab = Lingering<EffectOverTime>("EffectBurnFlamer", weapon.effectOvertimeType);
        return go;
    }

    // The Zeus's bolt blasts an area and knocks back what it hits.
    private static GameObject WeaponZeus()
    {
        var go = Obj(null, "WeaponZeus");
        var weapon = go.AddComponent<WeaponZeus>();
        weapon.Set("bulletTrans", Obj(null, "BulletZeus").AddComponent<BulletBumGun>().transform);
        weapon.Set("impactTrans", Impact("ImpactZeus").transform);
        weapon.Set("parSysMuzzle", Obj(go, "parSysMuzzle").AddComponent<ParticleSystem>());
        return go;
    }
}
