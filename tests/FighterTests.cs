/*
 * Exercises the battle units, spells, enemy kinds and commander weapons, plus shared combat rules,
 * by starting mission 1, deploying units or placing enemies at chosen points and waiting in game
 * time for hits, stuns, effects and deaths. Battle boots, fills the deck, sets the commander
 * weapon, plays the first map node, then stops the bot and kills what it spawned, so only the
 * units a test places take part. Deploy and Enemy both return the newest unit on their side, so
 * each result is taken right after its own call. Most tests end by asserting no exception was
 * logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class FighterTests : GameTest
{
    private static DataManager Data => SingletonMono<DataManager>.instance;
    private static PlayerControl Player => SingletonMono<PlayerControl>.instance;
    private static EnemyTroopControl Bot => SingletonMono<EnemyTroopControl>.instance;
    private static LogicPlayer PlayerLogic => UnityEngine.Object.FindObjectsOfType<LogicPlayer>().First(l => l.isPlayer);
    private static LogicPlayer EnemyLogic => UnityEngine.Object.FindObjectsOfType<LogicPlayer>().First(l => !l.isPlayer);
    private static CommanderControl Commander => PlayerLogic.commander;

    // Plays mission 1 with these cards in the deck and this commander weapon; the bot is kept quiet.
    private void Battle(int weapon, params int[] deck) => Battle(null, weapon, deck);

    /// <summary>
    /// The beforePlay hook runs after Boot but before the deck, weapon and mission are set, so
    /// tests can change config records, as the weapon prefab tests do, in time for the battle to
    /// use them.
    /// </summary>
    private void Battle(Action beforePlay, int weapon, params int[] deck)
    {
        Boot();
        beforePlay?.Invoke();
        // One card of each id is added, then the current deck is replaced by the ids in the order
        // given; a repeated id adds two cards and two deck slots.
        foreach (int id in deck) Data.PlayerListUnitData.AddUnitCard(id, 1);
        Data.PlayerListUnitData.objectListCurrentUnit = deck.ToList();
        Data.PlayerData.playerWeaponData.currentWeapon = new WeaponLevelData { id = weapon, level = 1 };
        GameHost.Tap("MapNodeControl#0", "PlayMission");
        GameHost.Tap("PlayMissionDialog", "OnPlay");
        GameHost.Wait(3f);
        // With no attack points and a max cost of 0 the bot is kept from deploying; the enemies it
        // already placed are then killed by hits equal to their own HP.
        Bot.currentAttackPoint = 0;
        Bot.maxCostAttack = 0;
        // ToArray copies the list first because each kill removes the unit from listUnit, which
        // cannot change while it is being walked.
        foreach (var enemy in EnemyLogic.listUnit.ToArray()) enemy.OnHit(enemy.currentHp);
        GameHost.Wait(1.5f);
    }

    private static void WaitUntil(Func<bool> done, float seconds)
    {
        // Steps one frame at a time instead of half a second, so short states such as a stun are
        // sampled every frame; the final assert fails the test on timeout.
        for (float t = 0f; t < seconds && !done(); t += GameHost.FrameStep) GameHost.Wait(GameHost.FrameStep);
        Assert.True(done());
    }

    /// <summary>
    /// The tap target is the type name, '#', and the index in the FindObjectsOfType array of the
    /// first card with this unit id; with no match FindIndex gives -1.
    /// </summary>
    private static string Card(int unitId) =>
        "InGameUnitButton#" + Array.FindIndex(UnityEngine.Object.FindObjectsOfType<InGameUnitButton>(), c => c.configUnit.id == unitId);

    private static InGameUnitButton CardOf(int unitId) => UnityEngine.Object.FindObjectsOfType<InGameUnitButton>().First(c => c.configUnit.id == unitId);

    // Waits for the card's cooldown and pays for it.
    private static void Ready(int unitId)
    {
        // Ten points of each kind pay for the card; the wait then covers its cooldown, shown by
        // goBlockDragging, for up to 15 seconds.
        Player.CurrentAttackPoint = 10;
        Player.CurrentDefendPoint = 10;
        WaitUntil(() => !CardOf(unitId).goBlockDragging.activeSelf, 15f);
    }

    // Taps (attack cards) or drags (defence cards and spells) the card once it is ready.
    private static T Deploy<T>(int unitId, float x = 0f, float y = 0f) where T : UnitControl
    {
        Ready(unitId);
        // Attack cards are tapped into the lane; other cards are dragged to (x, y), which is where
        // they land.
        if (CardOf(unitId).isUnitAttack) GameHost.Tap(Card(unitId), "DeployUnitAttack");
        else GameHost.Drag(Card(unitId), x, y);
        // Last throws when the player has no unit of type T, so a deploy that failed shows up
        // here.
        return PlayerLogic.listUnit.OfType<T>().Last();
    }

    // The bot's deploy at x (it puts attack enemies at a random height on the ground).
    private static UnitControl Enemy(int enemyId, float x, float y = -2.2f, int level = 1)
    {
        // Places the enemy config record with this id at (x, y) at the given level through the
        // bot's own deploy, and returns the enemy side's newest unit, the one just placed.
        Bot.DeployUnit(ConfigManager.configEnemy.GetRecord(enemyId), new Vector3(x, y, 0f), level, 1, false);
        return EnemyLogic.listUnit.Last();
    }

    #region Jobs
    [Fact]
    public void TheBikerDrivesRearsUpFasterAndHarderAndDiesWithItsOneBlow()
    {
        Battle(1, 4);
        var biker = Deploy<UnitBikerControl>(4);
        float x = biker.trans.position.x;
        int damage = biker.Damage;
        GameHost.Wait(1f);
        // After one second it has moved its speed times one, to one decimal place.
        Assert.Equal(x + biker.SpeedMove * 1f, biker.trans.position.x, 1);
        WaitUntil(() => biker.SpeedMove > ConfigManager.configUnit.GetRecord(4).move_speed, 5f);
        // Rearing up sets the speed to 1.5 times the config move_speed and the damage to floor(1.3
        // × damage): with a damage of 15 that is 19.
        Assert.Equal(ConfigManager.configUnit.GetRecord(4).move_speed * 1.5f, biker.SpeedMove, 3);
        Assert.Equal(Mathf.FloorToInt(damage * 1.3f), biker.Damage);

        // The enemy is placed 3 ahead at the biker's height, after the rear-up, so the blow it
        // takes is the boosted one.
        var enemy = Enemy(1, biker.trans.position.x + 3f, biker.trans.position.y);
        int hp = enemy.currentHp;
        int defend = Bot.currentDefendPoint;
        WaitUntil(() => biker.isDie, 10f);
        // Its single blow costs the enemy exactly the boosted damage, after which the biker dies.
        Assert.Equal(hp - Mathf.FloorToInt(damage * 1.3f), enemy.currentHp);
        Assert.DoesNotContain(biker, PlayerLogic.listUnit);
        // The biker's death gives the bot one defend point.
        Assert.Equal(defend + 1, Bot.currentDefendPoint);
        GameHost.Wait(1.5f);
        // Unity's overloaded == treats a destroyed object as null, so this checks the biker's
        // object is destroyed within 1.5 s of dying.
        Assert.True(biker == null);
        Assert.Equal(0, Debug.exceptionCount);
    }
    [Fact]
    public void TheJumperFliesOutOfReachBlastsAGroupAndLandsAtHalfHealth()
    {
        Battle(1, 5);
        var jumper = Deploy<UnitJumperControl>(5);
        Assert.Equal(ZoneType.Flying, jumper.ZoneActiveType);
        // A ranger's shots reach it in the sky, a tanker's blows don't.
        var ranger = Enemy(3, jumper.trans.position.x + 4f, jumper.trans.position.y);
        // The unit placed 4 ahead must be able to hurt it in the air.
        WaitUntil(() => jumper.currentHp < jumper.HP, 10f);
        ranger.OnHit(ranger.currentHp);
        // Waits for any effect on the jumper to end so its HP is steady before the next two
        // enemies come in.
        WaitUntil(() => jumper.listEffectOverTime.Count == 0, 5f);
        int flying = jumper.currentHp;
        var first = Enemy(1, jumper.trans.position.x + 4f, jumper.trans.position.y);
        var second = Enemy(1, jumper.trans.position.x + 4.4f, jumper.trans.position.y);
        int hp = first.currentHp;
        WaitUntil(() => first.currentHp < hp && second.currentHp < hp, 10f);
        // Both placed enemies, 0.4 apart, lose HP, the first in whole multiples of the jumper's
        // damage, while the jumper's HP stays where it was.
        Assert.Equal(0, (hp - first.currentHp) % jumper.Damage);
        Assert.Equal(flying, jumper.currentHp);

        // Hits it for all HP above half: with HP 100 and full health that is a hit of 50, which
        // brings it down to the ground.
        jumper.OnHit(jumper.currentHp - jumper.HP / 2);
        Assert.Equal(ZoneType.Ground, jumper.ZoneActiveType);
        // Waits until the skeleton has come down to local y 0 before placing the next enemy.
        WaitUntil(() => jumper.transSkeleton.localPosition.y == 0f, 3f);
        var third = Enemy(1, jumper.trans.position.x + 1f, jumper.trans.position.y);
        // Grounded, it now takes blows from an enemy 1 ahead.
        WaitUntil(() => jumper.currentHp < jumper.HP - jumper.HP / 2, 10f);
        Assert.Equal(0, Debug.exceptionCount);
    }
    [Fact]
    public void TheSteelDollChargesAimsAndShootsAndCallsOffAChargeWhoseTargetDied()
    {
        Battle(1, 6);
        var doll = Deploy<UnitSteelDollControl>(6);
        var charge = doll.transform.Find("particleEffect").gameObject;
        var upperBody = doll.skeletonAnim.transform.Find("Upper_body");
        Assert.False(charge.activeSelf);
        var enemy = Enemy(1, doll.trans.position.x + 3.5f, doll.trans.position.y + 0.4f);
        int hp = enemy.currentHp;
        // The charge effect turns on with the build-up, and its target is the placed enemy.
        WaitUntil(() => doll.isBuildingUpEnergy, 10f);
        Assert.True(charge.activeSelf);
        Assert.Same(enemy, doll.currentUnitAttack);
        WaitUntil(() => enemy.currentHp < hp, 3f);
        // One shot costs exactly the doll's damage.
        Assert.Equal(hp - doll.Damage, enemy.currentHp);
        // A non-zero z rotation of the upper body shows it has aimed.
        Assert.NotEqual(0f, upperBody.localRotation.z);

        // A charge whose target dies before the shot is called off.
        WaitUntil(() => doll.isBuildingUpEnergy, 5f);
        enemy.OnHit(enemy.currentHp);
        // The charge must stop within 1 s of the target's death, and after 0.2 s the doll has no
        // attack and is back in its locomotion state.
        WaitUntil(() => !doll.isBuildingUpEnergy, 1f);
        Assert.False(charge.activeSelf);
        GameHost.Wait(0.2f);
        Assert.False(doll.isAttacking);
        Assert.Same(doll.locomotionState, doll.CurrentState);
        Assert.Equal(0, Debug.exceptionCount);
    }
    [Fact]
    public void TheAeroGunDropsInZapsAndStunsTheNearestEnemyAheadAndBurnsOutInTenSeconds()
    {
        Battle(1, 7);
        var gun = Deploy<AeroGunControl>(7, -4f, -2.2f);
        // Dropped from above y 0, it is at the drag point 0.6 s later.
        Assert.True(gun.trans.position.y > 0f);
        GameHost.Wait(0.6f);
        Assert.Equal(new Vector3(-4f, -2.2f, 0f), gun.trans.position);
        var far = Enemy(1, 3f);
        // The near enemy is at x 0 and the far one at x 3, both ahead of the gun at x -4.
        var near = Enemy(1, 0f, -2.5f);
        int hp = near.currentHp;
        bool stunned = false;
        // The stun flag is ORed in every frame because the stun can end before the HP drop is
        // seen; the wait needs both to have happened.
        WaitUntil(() => (stunned |= near.CurrentState == ((EnemyNormalControl)near).lightState) && near.currentHp < hp, 5f);
        Assert.Same(near, gun.currentUnitAttack);
        Assert.Equal(hp - gun.Damage, near.currentHp);
        // Only the nearest enemy is hit; the far one keeps full HP.
        Assert.Equal(far.HP, far.currentHp);

        // HP drains by HP / timeLife, floored, and at least 1: with HP 100 and timeLife 10 that is
        // 10 per step.
        int drain = Math.Max(1, Mathf.FloorToInt(gun.HP / gun.timeLife));
        Assert.True(gun.currentHp <= gun.HP - drain);
        // Twelve seconds leaves room for its ten-second life.
        WaitUntil(() => gun.isDie, 12f);
        Assert.DoesNotContain(gun, PlayerLogic.listUnit);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void TheBazookaFiresAHomingRocketThatBlastsTheGroupAroundItsTarget()
    {
        Battle(1, 8);
        var bazooka = Deploy<AIBazookaControl>(8, -4f, -2.2f);
        GameHost.Wait(0.6f);
        var first = Enemy(1, 0f);
        var second = Enemy(1, 0.5f);
        var away = Enemy(1, 5f);
        int hp = first.currentHp;
        WaitUntil(() => first.currentHp < hp, 6f);
        // The target and the enemy 0.5 from it take the same damage; the one at x 5 is outside the
        // blast.
        Assert.Equal(hp - bazooka.Damage, first.currentHp);
        Assert.Equal(hp - bazooka.Damage, second.currentHp);
        Assert.Equal(away.HP, away.currentHp);
        // The bazooka is expected to die on its own within 12 s.
        WaitUntil(() => bazooka.isDie, 12f);
        Assert.Equal(0, Debug.exceptionCount);
    }
    // Once the spell's card is ready, sends strong enemies around a point: two near it and one out of the blast.
    private static UnitControl[] Group(int spellId, float x, float away)
    {
        Ready(spellId);
        // The second is 0.4 along and 0.2 up from the first, inside a blast centred on x; the
        // third is `away` along the ground from x, outside it.
        return new[] { Enemy(1, x, -2.2f, 5), Enemy(1, x + 0.4f, -2.0f, 5), Enemy(1, x + away, -2.2f, 5) };
    }

    [Fact]
    public void TheB52DropsABombThatHitsAndStunsEveryEnemyInItsBlastAndIsGone()
    {
        Battle(1, 9);
        var enemies = Group(9, 2f, 4f);
        int hp = enemies[0].currentHp;
        var bomb = Deploy<SpellB52BombControl>(9, 2f, -2.2f);
        Assert.Equal(new Vector3(2f, -2.2f, 0f), bomb.trans.position);
        // The bomb has no health control, so it cannot be hit like a unit.
        Assert.Null(bomb.hpControl);
        var stunned = new HashSet<UnitControl>();
        // Collects the enemies seen stunned on each frame until the bomb dies, at most 2 s, since
        // a stun can be over before then.
        WaitUntil(() => { stunned.UnionWith(enemies.Where(e => e.CurrentState == ((EnemyNormalControl)e).lightState)); return bomb.isDie; }, 2f);
        Assert.Equal(hp - bomb.Damage, enemies[0].currentHp);
        Assert.Equal(hp - bomb.Damage, enemies[1].currentHp);
        Assert.Equal(hp, enemies[2].currentHp);
        // Exactly the two enemies inside the blast were stunned, and not the third.
        Assert.Equal(new HashSet<UnitControl> { enemies[0], enemies[1] }, stunned);
        // The impact object is shown once the bomb has died, and the bomb object is destroyed 1.5
        // s later.
        Assert.True(bomb.transImpact.gameObject.activeSelf);
        GameHost.Wait(1.5f);
        Assert.True(bomb == null);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void TheRocketFliesInFromThePlayersSideAndExplodesOnThePoint()
    {
        Battle(1, 10);
        var enemies = Group(10, 3f, 4f);
        int hp = enemies[0].currentHp;
        var rocket = Deploy<SpellRocketControl>(10, 3f, -2.2f);
        // It starts off to the upper left, x below -6 and y above 2, on the player's side.
        Assert.True(rocket.trans.position.x < -6f && rocket.trans.position.y > 2f);
        WaitUntil(() => rocket.isDie, 4f);
        // It dies exactly over the drop point x of 3, to three decimal places.
        Assert.Equal(3f, rocket.trans.position.x, 3);
        Assert.Equal(hp - rocket.Damage, enemies[0].currentHp);
        Assert.Equal(hp - rocket.Damage, enemies[1].currentHp);
        Assert.Equal(hp, enemies[2].currentHp);
        GameHost.Wait(1.5f);
        Assert.True(rocket == null);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void ThunderStrikesAtOnceAndStunsWhatItHits()
    {
        Battle(1, 11);
        var enemies = Group(11, 3f, 4f);
        int hp = enemies[0].currentHp;
        var thunder = Deploy<SpellThunderControl>(11, 3f, -2.2f);
        // The strike's particle system plays as soon as it is deployed.
        Assert.True(thunder.particleSys.isPlaying);
        var stunned = new HashSet<UnitControl>();
        // The one-second limit checks that the strike is over almost at once.
        WaitUntil(() => { stunned.UnionWith(enemies.Where(e => e.CurrentState == ((EnemyNormalControl)e).lightState)); return thunder.isDie; }, 1f);
        Assert.Equal(hp - thunder.Damage, enemies[0].currentHp);
        Assert.Equal(hp - thunder.Damage, enemies[1].currentHp);
        Assert.Equal(hp, enemies[2].currentHp);
        Assert.Equal(new HashSet<UnitControl> { enemies[0], enemies[1] }, stunned);
        // The stun holds them for its 0.2 s.
        GameHost.Wait(0.1f);
        Assert.All(stunned, e => Assert.Same(((EnemyNormalControl)e).lightState, e.CurrentState));
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void TheGrenadeIsThrownFromThePlayersSideAndSetsWhatItHitsBurningForAWhile()
    {
        Battle(1, 12);
        Ready(12);
        var grenade = Deploy<SpellThrowObjectControl>(12, 3f, -2.2f);
        // Thrown from the player's side, it starts left of x -6.
        Assert.True(grenade.trans.position.x < -6f);
        WaitUntil(() => grenade.trans.position.x > 2f, 3f);
        // The enemies are placed only once the grenade passes x 2, shortly before it lands at x 3.
        var enemies = new[] { Enemy(1, 3f, -2.2f, 5), Enemy(1, 3.3f, -2.0f, 5), Enemy(1, 6f, -2.2f, 5) };
        int hp = enemies[0].currentHp;
        WaitUntil(() => grenade.isDie, 1f);
        Assert.True(grenade.goImpact.activeSelf);
        Assert.Single(enemies[0].listEffectOverTime);
        Assert.Single(enemies[1].listEffectOverTime);
        Assert.Empty(enemies[2].listEffectOverTime);
        // The hit starts one burning effect on each enemy inside the blast but costs no HP at the
        // moment of impact.
        Assert.Equal(hp, enemies[0].currentHp);
        GameHost.Wait(1.05f);
        // The first burn tick comes after about a second for one grenade damage; after 1.5 s more
        // the effect has ended with two ticks dealt in all.
        Assert.Equal(hp - grenade.Damage, enemies[0].currentHp);
        GameHost.Wait(1.5f);
        Assert.Empty(enemies[0].listEffectOverTime);
        Assert.Equal(hp - 2 * grenade.Damage, enemies[0].currentHp);
        Assert.Equal(hp, enemies[2].currentHp);
        Assert.Equal(0, Debug.exceptionCount);
    }
    [Fact]
    public void TheEnemyDefendersShieldSoaksShotsUntilMeleeBlowsBreakItAndItFightsBack()
    {
        Battle(1, 1, 2);
        var rifleman = Deploy<UnitNormalControl>(1);
        var defender = (EnemyDefenderControl)Enemy(2, rifleman.trans.position.x + 6f, rifleman.trans.position.y);
        Assert.True(defender.isShield);
        WaitUntil(() => defender.currentHp < defender.HP, 10f);
        // One shot through the shield costs exactly 1 HP here.
        Assert.Equal(defender.HP - 1, defender.currentHp);

        var guard = Deploy<DefenderControl>(2);
        // The guard's melee blows are what break the shield, and it is gone by four fifths of the
        // defender's HP at the latest.
        WaitUntil(() => !defender.isShield, 30f);
        Assert.True(defender.currentHp <= defender.HP * 0.8f);
        int hp = defender.currentHp;
        WaitUntil(() => defender.currentHp <= hp - rifleman.Damage || defender.isDie, 10f);
        // With the shield down the defender fights back, so one of the player's units has lost HP.
        Assert.True(guard.currentHp < guard.HP || rifleman.currentHp < rifleman.HP);
        Assert.Equal(0, Debug.exceptionCount);
    }
    [Fact]
    public void TheBabyZombieLobsPoisonThatHurtsSlowsAndWeakensItsTargetForAWhile()
    {
        Battle(1, 1);
        var rifleman = Deploy<UnitNormalControl>(1);
        float attackSpeed = rifleman.AttackSpeed;
        int damage = rifleman.Damage;
        var baby = (EnemyBabyZombieControl)Enemy(3, rifleman.trans.position.x + 5f, rifleman.trans.position.y, 5);
        WaitUntil(() => rifleman.listEffectOverTime.Count > 0, 15f);
        Assert.IsType<BabyZombieEffectOverTime>(rifleman.listEffectOverTime.Single());
        Assert.True(rifleman.currentHp < rifleman.HP);
        // The poison doubles the attack speed value and cuts the damage by 30 %, floored: a damage
        // of 20 becomes 14.
        Assert.Equal(2f * attackSpeed, rifleman.AttackSpeed);
        Assert.Equal(Mathf.FloorToInt(damage * (1f - 0.3f)), rifleman.Damage);

        // Killing its source lets the effect run out within 3 s and restores both values.
        baby.OnHit(baby.currentHp);
        WaitUntil(() => rifleman.listEffectOverTime.Count == 0, 3f);
        Assert.Equal(attackSpeed, rifleman.AttackSpeed);
        Assert.Equal(damage, rifleman.Damage);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void TheDaddyZombieLeapsAtATargetOutOfReachAndKeepsSmashingIt()
    {
        Battle(1, 1);
        var rifleman = Deploy<UnitNormalControl>(1);
        var daddy = (DaddyZombieControl)Enemy(4, rifleman.trans.position.x + 3.8f, rifleman.trans.position.y);
        WaitUntil(() => daddy.isAttacking, 3f);
        WaitUntil(() => rifleman.currentHp < rifleman.HP, 2f);
        // The first hit costs exactly the daddy's damage.
        Assert.Equal(rifleman.HP - daddy.Damage, rifleman.currentHp);
        // It lands at its attack range in front of the rifleman, to one decimal place.
        Assert.Equal(rifleman.trans.position.x + daddy.AttackRange, daddy.trans.position.x, 1);

        int hp = rifleman.currentHp;
        // It keeps hitting the same target afterwards.
        WaitUntil(() => rifleman.currentHp < hp, 5f);
        Assert.Same(rifleman, daddy.currentUnitAttack);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void TheMommyZombieChargesEachShotAndWhenSheDiesHerBabyJumpsOffAndFights()
    {
        Battle(1, 1);
        var rifleman = Deploy<UnitNormalControl>(1);
        // Far out on the enemy's side, where the baby must see and be seen as she does.
        rifleman.trans.position = new Vector3(1.5f, rifleman.trans.position.y, 0f);
        // The mommy is level 3 so the baby's inherited level can be checked after she dies.
        var mommy = (MommyZombieControl)Enemy(5, rifleman.trans.position.x + 4f, rifleman.trans.position.y, 3);
        var upperBody = mommy.skeletonAnim.transform.Find("Upper_body");
        WaitUntil(() => mommy.isBuildingUpEnergy, 10f);
        Assert.Same(rifleman, mommy.currentUnitAttack);
        WaitUntil(() => rifleman.currentHp < rifleman.HP, 3f);
        Assert.Equal(rifleman.HP - mommy.Damage, rifleman.currentHp);
        // By the time the shot lands the charge is over, and the upper body has turned to aim.
        Assert.False(mommy.isBuildingUpEnergy);
        Assert.NotEqual(0f, upperBody.localRotation.z);

        var pos = mommy.trans.position;
        mommy.OnHit(mommy.currentHp);
        WaitUntil(() => EnemyLogic.listUnit.OfType<EnemyBabyZombieControl>().Any(), 2f);
        var baby = EnemyLogic.listUnit.OfType<EnemyBabyZombieControl>().Single();
        // The baby appears 1 to the right of where she died, to two decimal places, at her level
        // of 3.
        Assert.Equal(pos.x + 1f, baby.trans.position.x, 2);
        Assert.Equal(3, baby.dataCreateUnit.level);
        int hp = rifleman.currentHp;
        // The baby both hurts the rifleman and takes hits from it.
        WaitUntil(() => rifleman.currentHp < hp && baby.currentHp < baby.HP, 10f);
        Assert.Equal(0, Debug.exceptionCount);
    }
    [Fact]
    public void TheZeusBuildsUpEnergyThenBlastsAGroupAndKnocksItBack()
    {
        // Weapon 3 and an empty deck, so only the commander fights.
        Battle(3);
        var first = Enemy(1, -1f, -2.2f, 5);
        var second = Enemy(1, -0.6f, -2.0f, 5);
        int hp = first.currentHp;
        var weapon = (WeaponZeus)Commander.currentWeapon;
        WaitUntil(() => Commander.isProcessAnimAttack, 5f);
        // The muzzle particles play while the attack animation runs.
        Assert.True(weapon.transform.Find("parSysMuzzle").GetComponent<ParticleSystem>().isPlaying);
        WaitUntil(() => first.currentHp < hp, 8f);
        // Both enemies in the group lose exactly the weapon's configured damage.
        Assert.Equal(hp - weapon.dataCreateWeapon.damage, first.currentHp);
        Assert.Equal(hp - weapon.dataCreateWeapon.damage, second.currentHp);
        // Knocked back against its walk, away from the ship.
        float x = second.trans.position.x;
        GameHost.Wait(0.1f);
        Assert.True(second.trans.position.x > x);
        // After the blast the clip is back at its full clipSize.
        Assert.Equal(weapon.dataCreateWeapon.clipSize, weapon.currentBullet);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void TheFlamerStreamsAtItsTargetAndSetsItBurning()
    {
        Battle(2);
        var enemy = Enemy(1, -4f, -2.2f, 5);
        int hp = enemy.currentHp;
        var weapon = (WeaponShootParticleSystem)Commander.currentWeapon;
        var flame = weapon.transform.Find("particleShoot").GetComponent<ParticleSystem>();
        // Waits until the flame's emission is on.
        WaitUntil(() => flame.emission.enabled, 5f);
        Assert.True(flame.isPlaying);
        // The stream sets its target burning 0.1 s after it starts.
        WaitUntil(() => enemy.listEffectOverTime.Count > 0, 0.2f);
        Assert.Single(enemy.listEffectOverTime);
        WaitUntil(() => enemy.currentHp < hp, 1f);
        // The loss comes in whole multiples of the weapon's damage.
        Assert.Equal(0, (hp - enemy.currentHp) % weapon.dataCreateWeapon.damage);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void TheExoGunsBulletHitsAndStunsItsTarget()
    {
        // The hook swaps weapon 1's prefab name in the config before the battle loads, so the
        // commander carries this gun.
        Battle(() => ConfigManager.configWeapon.GetRecord(1).prefab_name = "WeaponExoGun", 1);
        var enemy = (EnemyNormalControl)Enemy(1, -3f, -2.2f, 5);
        int hp = enemy.currentHp;
        bool stunned = false;
        // The stun flag is ORed in each frame, as the stun can end before the HP drop is seen.
        WaitUntil(() => (stunned |= enemy.CurrentState == enemy.lightState) && enemy.currentHp < hp, 6f);
        Assert.Equal(0, (hp - enemy.currentHp) % Commander.currentWeapon.dataCreateWeapon.damage);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void TheMachineGunsBulletHitsOneEnemyNearWhereItLands()
    {
        Battle(() => ConfigManager.configWeapon.GetRecord(1).prefab_name = "WeaponMachineGun", 1);
        var weapon = Commander.currentWeapon;
        // The radius is set to 1 after loading; the two enemies 0.2 apart both lie inside it, yet
        // the total lost must be whole hits.
        weapon.dataCreateWeapon.radiusEffect = 1f;
        var enemies = new[] { Enemy(1, -3f, -2.2f, 5), Enemy(1, -2.8f, -2.1f, 5) };
        int hp = enemies[0].HP;
        // Waits for four bullets fired from the clip, then a second more for them to land.
        WaitUntil(() => weapon.currentBullet <= weapon.dataCreateWeapon.clipSize - 4, 6f);
        GameHost.Wait(1f);
        int lost = enemies.Sum(e => hp - e.currentHp);
        Assert.True(lost > 0);
        Assert.Equal(0, lost % weapon.dataCreateWeapon.damage);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void TheCommanderSkillSwapsInTheSkillWeaponForAWhileThenGivesTheZeusBack()
    {
        Battle(3);
        var zeus = Commander.currentWeapon;
        // Ten defend points pay for the skill card.
        Player.CurrentDefendPoint = 10;
        GameHost.Tap("InGameCardSkill", "OnClickUse");
        WaitUntil(() => Commander.isFreeFight, 4f);
        var skill = Commander.currentWeapon;
        Assert.IsType<WeaponShootBulletNormal>(skill);
        var enemy = Enemy(1, -2f, -2.2f, 5);
        int hp = enemy.currentHp;
        WaitUntil(() => enemy.currentHp < hp, 4f);
        // Its hits come in whole multiples of the damage of the first weapon skill record.
        Assert.Equal(0, (hp - enemy.currentHp) % ConfigManager.configWeaponSkill.records[0].damage);
        WaitUntil(() => Commander.currentWeapon == zeus, 8f);
        // When the Zeus is back, the skill weapon's object is hidden and the Zeus's shown.
        Assert.False(skill.gameObject.activeSelf);
        Assert.True(zeus.gameObject.activeSelf);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void ShipsCrossTheMenuMap()
    {
        Boot();
        var ships = GameHost.Find<ShipMove>();
        var start = ships.shipMission.position;
        var groups = ships.groupShip.Select(s => s.position).ToArray();
        GameHost.Wait(4f);
        Assert.NotEqual(start, ships.shipMission.position);
        // Over 4 s the mission ship moves and exactly one of the group ships does.
        Assert.Single(ships.groupShip.Where((s, i) => s.position != groups[i]));
        Assert.Equal(0, Debug.exceptionCount);
    }
    [Fact]
    public void TheHordesBotSendsEveryEnemyKindIntoTheBattle()
    {
        Boot();
        // Mission 9 is started directly, and the player is made immortal so the battle lasts until
        // every kind has appeared.
        SingletonMono<GameManager>.instance.PlayMission(9);
        GameHost.Wait(1f);
        Player.IsImmortal = true;
        var seen = new HashSet<string>();
        WaitUntil(() =>
        {
            // Where(u => u) drops destroyed units, which Unity's bool conversion reports as false.
            seen.UnionWith(EnemyLogic.listUnit.Where(u => u).Select(u => u.dataCreateUnit.prefabName));
            return seen.Count == 5;
        }, 240f);
        Assert.Equal(new HashSet<string> { "EnemyNormal", "EnemyDefender", "EnemyBabyZombie", "DaddyZombie", "MommyZombie" }, seen);
        // Enemies reached the player's base, since its HP is below the total.
        Assert.True(PlayerLogic.CurrentBaseHP < PlayerLogic.TotalHP);
        Assert.Equal(0, Debug.exceptionCount);
    }
    #endregion

    #region Targets and blasts
    [Fact]
    public void TheAeroGunTurnsToTheNextEnemyAsSoonAsItsTargetDies()
    {
        Battle(1, 7);
        var gun = Deploy<AeroGunControl>(7, -4f, -2.2f);
        GameHost.Wait(0.6f);
        TurnsToTheNext(() => gun.currentUnitAttack, Enemy(1, 0f), Enemy(1, 0.5f));
    }

    // Once the attacker holds the first as its target, the first dies: the attacker takes the second within 0.5 s.
    private static void TurnsToTheNext(Func<UnitControl> target, UnitControl first, UnitControl second)
    {
        // The first must become the target within 3 s before it is killed.
        WaitUntil(() => target() == first, 3f);
        first.OnHit(first.currentHp);
        WaitUntil(() => target() == second, 0.5f);
    }

    [Fact]
    public void TheDaddyZombieTurnsToTheNextUnitAsSoonAsItsTargetDies()
    {
        Battle(1, 1);
        var first = Deploy<UnitNormalControl>(1);
        var second = Deploy<UnitNormalControl>(1);
        // Placed by hand so the first unit is ahead of the second, nearer the zombie.
        first.trans.position = new Vector3(0f, -2.2f, 0f);
        second.trans.position = new Vector3(-0.5f, -2.2f, 0f);
        var daddy = (DaddyZombieControl)Enemy(4, 3.8f);
        TurnsToTheNext(() => daddy.currentUnitAttack, first, second);
    }

    [Fact]
    public void TheBabyZombiesBlastHitsOnlyTheUnitsInItsCircle()
    {
        Battle(1, 1);
        var first = Deploy<UnitNormalControl>(1);
        var second = Deploy<UnitNormalControl>(1);
        first.trans.position = new Vector3(-3f, -2.2f, 0f);
        second.trans.position = new Vector3(-2.2f, -2.2f, 0f);
        var baby = Enemy(3, 6f);
        // A blast on both, then one that reaches only the second.
        baby.MakeDamageAOE(new Vector2(-2.6f, -2.2f));
        int hp = first.currentHp, hpSecond = second.currentHp;
        // The blast at -2.6 is 0.4 from each unit and hurts both.
        Assert.True(hp < first.HP && hpSecond < second.HP);
        // The blast at -1.6 is 0.6 from the second unit and 1.4 from the first: it costs the
        // second exactly the baby's damage and leaves the first untouched.
        baby.MakeDamageAOE(new Vector2(-1.6f, -2.2f));
        Assert.Equal(hp, first.currentHp);
        Assert.Equal(hpSecond - baby.Damage, second.currentHp);
    }

    [Fact]
    public void AStunnedWalkerOfEitherSideStaysStunnedUntilItsStunEnds()
    {
        Battle(1, 1, 2);
        var units = new List<UnitControl> { Deploy<UnitNormalControl>(1), Deploy<DefenderControl>(2) };
        units.AddRange(new[] { 2, 3, 4, 5 }.Select(id => Enemy(id, 2f + id)));
        GameHost.Wait(0.5f);
        // A one-second stun on each: at 0.8 s every unit is still in the state it took, and by 1.3
        // s none is.
        foreach (var unit in units) unit.OnLightState(1f);
        var stuns = units.Select(u => u.CurrentState).ToList();
        GameHost.Wait(0.8f);
        Assert.Equal(stuns, units.Select(u => u.CurrentState));
        GameHost.Wait(0.5f);
        Assert.All(units, u => Assert.DoesNotContain(u.CurrentState, stuns));
    }
    #endregion

    #region Rules
    [Fact]
    public void EveryEnemyKindThatReachesThePlayersBaseHitsIt()
    {
        Battle(1);
        // Four kinds at level 5 in a slanted line near the player's base at x -6, each 0.3 further
        // right and 0.25 higher.
        var enemies = new[] { 2, 3, 4, 5 }.Select((id, i) => Enemy(id, -6f + 0.3f * i, -2.6f + 0.25f * i, 5)).ToArray();
        var hitters = new HashSet<UnitControl>();
        int hp = PlayerLogic.CurrentBaseHP;
        // On each base hit, records the enemies then attacking the base; done when all four have
        // been seen.
        PlayerLogic.baseOnDamageEvent += () => hitters.UnionWith(enemies.Where(e => e.isAttackingBase));
        WaitUntil(() => hitters.Count == enemies.Length, 20f);
        // Each hitter took off at least the smallest damage of the four: with a smallest damage of
        // 10, at least 40 in all.
        Assert.True(PlayerLogic.CurrentBaseHP <= hp - enemies.Min(e => e.Damage) * enemies.Length);
    }

    [Fact]
    public void EveryWalkingUnitThatReachesTheEnemyBaseHitsIt()
    {
        Battle(1, 4, 5, 6);
        var units = new List<UnitControl> { Deploy<UnitBikerControl>(4), Deploy<UnitJumperControl>(5), Deploy<UnitSteelDollControl>(6) };
        // Moved to x 5.5, close to the enemy base.
        foreach (var unit in units) unit.trans.position = new Vector3(5.5f, unit.trans.position.y, 0f);
        var hitters = new HashSet<UnitControl>();
        int hp = EnemyLogic.CurrentBaseHP;
        // On each hit of the enemy base, records the units then attacking it.
        EnemyLogic.baseOnDamageEvent += () => hitters.UnionWith(units.Where(u => u.isAttackingBase && u.isAttacking));
        WaitUntil(() => hitters.Count == units.Count, 15f);
        Assert.True(EnemyLogic.CurrentBaseHP < hp);
        // The biker's blow on the base is its last.
        Assert.True(units[0].isDie);
    }

    [Fact]
    public void AKillingBlowCountsOneDeathOfEveryKindOnce()
    {
        Battle(1, 4, 5, 6, 7, 8);
        var player = new List<UnitControl> { Deploy<UnitBikerControl>(4), Deploy<UnitJumperControl>(5), Deploy<UnitSteelDollControl>(6), Deploy<AeroGunControl>(7, -5f, -2.2f), Deploy<AIBazookaControl>(8, -6f, -2.6f) };
        var enemies = new[] { 2, 3, 4, 5 }.Select(id => Enemy(id, 6f)).ToList();
        GameHost.Wait(0.6f);
        // The same check runs for player units with PlayerLogic as their side and for enemies with
        // EnemyLogic.
        foreach (var (units, own, other) in new[] { (player, PlayerLogic, EnemyLogic), (enemies, EnemyLogic, PlayerLogic) })
            foreach (var unit in units)
            {
                int deaths = 0, counted = 0;
                // Counting the unit's death event and its side's enemyDieEvent across two lethal
                // hits shows the second hit on a dead unit adds nothing.
                unit.unitDieEvent += () => deaths++;
                Action<int> count = _ => counted++;
                own.enemyDieEvent += count;
                unit.OnHit(100000);
                unit.OnHit(100000);
                // Unsubscribing before the next unit keeps each unit's count apart.
                own.enemyDieEvent -= count;
                Assert.True(unit.isDie);
                Assert.Equal(1, deaths);
                Assert.Equal(1, counted);
                Assert.DoesNotContain(unit, own.listUnit);
            }
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void ShieldsCutShotsToOneTwentiethButNotBlowsAndDropOnceAtFourFifthsHealth()
    {
        Battle(1, 1, 2);
        var rifleman = Deploy<UnitNormalControl>(1);
        var guard = Deploy<DefenderControl>(2);
        var defender = (EnemyDefenderControl)Enemy(2, 6f, -2.2f, 5);
        int hp = defender.currentHp;
        // A shot of 100 from the rifleman costs 5, a twentieth.
        defender.OnHit(100, rifleman);
        Assert.Equal(hp - 5, defender.currentHp);
        // A hit with no attacker given is cut to 5 as well.
        defender.OnHit(100);
        Assert.Equal(hp - 10, defender.currentHp);
        // Stops one HP above the four-fifths mark: with 500 HP, 490 minus 89 leaves 401, and the
        // next 1 reaches 400, where the shield drops.
        defender.OnHit(hp / 5 - 10 - 1, guard);
        Assert.True(defender.isShield);
        defender.OnHit(1, guard);
        Assert.False(defender.isShield);
        hp = defender.currentHp;
        defender.OnHit(100, rifleman);
        // Without the shield the full 100 lands.
        Assert.Equal(hp - 100, defender.currentHp);

        // The shield guard's shield does the same, and it stops while dropping it.
        hp = guard.currentHp;
        guard.OnHit(100);
        Assert.Equal(hp - 5, guard.currentHp);
        Assert.True(guard.isStart);
        // One blow brings the guard to exactly four fifths of its HP, which drops its shield.
        guard.OnHit(guard.currentHp - guard.HP * 4 / 5, defender);
        Assert.False(guard.isShield);
        GameHost.Wait(0.1f);
        Assert.False(guard.isStart);
    }

    [Fact]
    public void AnEffectOverTimeOnAUnitIsProlongedNotStacked()
    {
        Battle(1, 1);
        var rifleman = Deploy<UnitNormalControl>(1);
        float attackSpeed = rifleman.AttackSpeed;
        var babies = new[] { Enemy(3, rifleman.trans.position.x + 4.5f, rifleman.trans.position.y, 5), Enemy(3, rifleman.trans.position.x + 4.8f, rifleman.trans.position.y, 5) };
        var hits = new List<float>();
        int hp = rifleman.currentHp;
        // Records the time of each HP drop while waiting for at least two hits and a running
        // effect.
        WaitUntil(() => { if (rifleman.currentHp < hp) { hits.Add(Time.time); hp = rifleman.currentHp; } return hits.Count >= 2 && rifleman.listEffectOverTime.Count > 0; }, 15f);
        // Poison from two babies leaves a single effect, and the attack speed is doubled once, not
        // twice over.
        Assert.Single(rifleman.listEffectOverTime);
        Assert.Equal(2f * attackSpeed, rifleman.AttackSpeed);
        foreach (var baby in babies) baby.OnHit(baby.currentHp);
        WaitUntil(() => rifleman.listEffectOverTime.Count == 0, 3f);
        Assert.Equal(attackSpeed, rifleman.AttackSpeed);
    }

    [Fact]
    public void TheSteelDollCanSlowTheAttacksOfTheEnemiesItSeesUntilItDies()
    {
        Battle(1, 6);
        var doll = Deploy<UnitSteelDollControl>(6);
        // percentActive is set to 1 on the DownAttackSpeed component before any enemy is seen, so
        // the slow is expected for this enemy.
        doll.GetComponent<DownAttackSpeed>().Set("percentActive", 1f);
        var enemy = Enemy(1, doll.trans.position.x + 3.5f, doll.trans.position.y, 5);
        float attackSpeed = enemy.AttackSpeed;
        WaitUntil(() => enemy.AttackSpeed > attackSpeed, 5f);
        // The slowed enemy's attack speed value is 1.5 times what it was.
        Assert.Equal(1.5f * attackSpeed, enemy.AttackSpeed);
        doll.OnHit(doll.currentHp);
        // Checked right after the kill with no wait: the slow ends as the doll dies.
        Assert.Equal(attackSpeed, enemy.AttackSpeed);
    }
    #endregion

    #region Shots
    [Fact]
    public void TheBazookasRocketFliesWhereItsNosePointsUntilItHits()
    {
        Battle(1, 8);
        Deploy<AIBazookaControl>(8, -4f, -1.8f);
        GameHost.Wait(0.6f);
        var enemy = Enemy(1, -1f, -2.6f, 5);
        int hp = enemy.currentHp;
        Vector3? last = null;
        WaitUntil(() =>
        {
            var rocket = UnityEngine.Object.FindObjectOfType<AIBazookaBullet>();
            // Between samples the move direction must match transform.right within 0.01, so the
            // rocket always flies nose first.
            if (rocket && last.HasValue) Assert.True(((rocket.transform.position - last.Value).normalized - rocket.transform.right).magnitude < 0.01f);
            // last is set to null when no rocket exists, so a new rocket's first step is never
            // compared with an old one's position.
            last = rocket ? rocket.transform.position : null;
            return enemy.currentHp < hp;
        }, 6f);
        Assert.Equal(0, Debug.exceptionCount);
    }
    #endregion
}
