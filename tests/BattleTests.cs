/*
 * Plays the first campaign mission and a PvP match through GameHost, which taps handlers by object
 * name, drags cards to world points and advances game time. The tests then check the singletons,
 * the two LogicPlayer sides and the printed screen text. Most tests start with Boot, directly or
 * through PlayMission, so the map is up before any tap. The helpers find cards by unit id, poll
 * with WaitUntil and silence the bot, so a test controls which enemies exist. Some tests edit
 * shared config records before the units or mission that read them are created, and most end by
 * requiring Debug.exceptionCount to be zero.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BattleTests : GameTest
{
    private static DataManager Data => SingletonMono<DataManager>.instance;
    private static PlayerControl Player => SingletonMono<PlayerControl>.instance;
    private static EnemyTroopControl Bot => SingletonMono<EnemyTroopControl>.instance;
    /// <summary>
    /// The two sides are told apart by isPlayer; First throws if no matching LogicPlayer exists, so
    /// these are read only once the mission scene is up.
    /// </summary>
    private static LogicPlayer PlayerLogic => UnityEngine.Object.FindObjectsOfType<LogicPlayer>().First(l => l.isPlayer);
    private static LogicPlayer EnemyLogic => UnityEngine.Object.FindObjectsOfType<LogicPlayer>().First(l => !l.isPlayer);
    private static T[] All<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>();

    // Plays the first mission from the map: its node, then Play; the ship has arrived on return.
    private void PlayMission(int id)
    {
        Boot();
        // Nodes are addressed by their index among the MapNodeControl objects, so mission 1 taps
        // MapNodeControl#0; the three-second wait covers the ship's fly-in, which the first test
        // finds finished at x = -10 by then.
        GameHost.Tap("MapNodeControl#" + (id - 1), "PlayMission");
        GameHost.Tap("PlayMissionDialog", "OnPlay");
        GameHost.Wait(3f);
    }

    /// <summary>
    /// Searches every group's nodes; Single throws unless exactly one node has the id.
    /// </summary>
    private static MapNodeControl Node(int id) => SingletonMono<MapController>.instance.listGroupMapNode.SelectMany(g => g.listMapNode).Single(n => n.id == id);

    // The deck card of a unit, by the name tap and drag give it.
    private static string Card(int unitId)
    {
        // The suffix is the card's position in the array of live InGameUnitButton objects; CardOf
        // finds the same card by unit id when a test needs its fields rather than its name.
        var cards = All<InGameUnitButton>();
        return "InGameUnitButton#" + Array.FindIndex(cards, c => c.configUnit.id == unitId);
    }

    private static InGameUnitButton CardOf(int unitId) => All<InGameUnitButton>().First(c => c.configUnit.id == unitId);

    private static void WaitUntil(Func<bool> done, float seconds)
    {
        // Polls in half-second steps and stops as soon as the condition holds, e.g. a limit of 5
        // seconds allows at most 10 waits. The final Assert fails the test if the condition still
        // does not hold, so the limit is a deadline, not a fixed delay.
        for (float t = 0f; t < seconds && !done(); t += 0.5f) GameHost.Wait(0.5f);
        Assert.True(done());
    }

    // Stops the bot's deploys, as the tutorial does, and kills the enemies on the field.
    private static void QuietBot()
    {
        // With no attack points and a cap of zero, the bot cannot afford any deploy.
        Bot.currentAttackPoint = 0;
        Bot.maxCostAttack = 0;
        // ToArray copies the list first because a dying unit leaves listUnit (the hits test checks
        // this), which would otherwise change the list mid-loop; a hit for the current HP brings
        // each unit to zero.
        foreach (var enemy in EnemyLogic.listUnit.ToArray()) enemy.OnHit(enemy.currentHp);
        // 1.5 s is the time the hits test finds enough for a dead unit's object to be destroyed.
        GameHost.Wait(1.5f);
    }

    private static UnitControl DeployEnemy(float x, float y)
    {
        // The new unit is read back as the list's last entry, which assumes the deploy appends it.
        Bot.DeployUnit(ConfigManager.configEnemy.GetRecord(1), new Vector3(x, y, 0f), 1, 1, false);
        return EnemyLogic.listUnit.Last();
    }

    #region Jobs
    [Fact]
    public void PlayingMissionOneFliesTheShipInShowsTheDeckAndRegeneratesAttackPoints()
    {
        Boot();
        GameHost.Tap("MapNodeControl", "PlayMission");
        Assert.Contains("txtMissionName: Mission 1-1", GameHost.Screen());
        GameHost.Tap("PlayMissionDialog", "OnPlay");
        GameHost.Wait(0.5f);
        Assert.Equal("MissionCampaign", SceneManager.GetActiveScene().name);
        var ship = GameHost.Find<ShipCommanderControl>().transform;
        // Right after Play the commander's ship is still flying in from left of -10.5.
        Assert.True(ship.position.x < -10.5f);
        Assert.Contains("txtEnemyName: Scout Hari", GameHost.Screen());

        GameHost.Wait(2.5f);
        // Three seconds after Play the ship has stopped at x = -10 (to 2 decimals) and the bottom
        // UI has slid to y = 0.
        Assert.Equal(-10f, ship.position.x, 2);
        Assert.True(PlayerLogic.isMoveDone);
        Assert.Equal(0f, Player.rectBotUiIngame.anchoredPosition.y, 2);
        var deck = Data.PlayerListUnitData.ListPlayerCurrentUnit.Select(u => u.id);
        // The buttons come in the order of the player's current deck.
        Assert.Equal(deck, All<InGameUnitButton>().Select(c => c.configUnit.id));
        Assert.Contains("card #0 Rifleman tap", GameHost.Screen());
        Assert.Contains("card #2 Steel Wall drag", GameHost.Screen());
        Assert.Equal(1000, PlayerLogic.CurrentBaseHP);

        int points = Player.CurrentAttackPoint;
        GameHost.Wait(4f);
        // Four more seconds of play regenerate exactly two points, and the text shows the new
        // count.
        Assert.Equal(points + 2, Player.CurrentAttackPoint);
        Assert.Contains("txtCurrentAttackPoint: " + (points + 2), GameHost.Screen());
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void UnitsDeployedByTapAndDragWalkFightAndDieWhileTheCommanderShootsAndTheBotDeploys()
    {
        PlayMission(1);
        // A card stays covered by goBlockDragging while it cools down, so deploys wait until the
        // cover is off.
        WaitUntil(() => !CardOf(1).goBlockDragging.activeSelf, 5f);
        int points = Player.CurrentAttackPoint;
        GameHost.Tap(Card(1), "DeployUnitAttack");
        var rifleman = PlayerLogic.listUnit.Single();
        // A rifleman costs 2 attack points, e.g. 5 before the tap leaves 3.
        Assert.Equal(points - 2, Player.CurrentAttackPoint);
        float x = rifleman.trans.position.x;
        GameHost.Wait(1f);
        // Player units walk right, toward the enemy side.
        Assert.True(rifleman.trans.position.x > x);

        WaitUntil(() => !CardOf(3).goBlockDragging.activeSelf, 10f);
        GameHost.Drag(Card(3), -4f, -2f);
        var wall = PlayerLogic.listUnit.OfType<UnitDefenseControl>().Single();
        GameHost.Wait(1f);
        // A dragged wall stays where it was dropped, here (-4, -2), and uses up the defend points,
        // leaving 0.
        Assert.Equal(-4f, wall.trans.position.x, 3);
        Assert.Equal(-2f, wall.trans.position.y, 3);
        Assert.Equal(0, Player.CurrentDefendPoint);

        // The bot keeps sending enemies; they and the rifleman fight, the commander shoots the ones in
        // its range, and the dead leave the field.
        int dead = 0;
        // Counts enemy deaths from here on; the handler stays subscribed for the rest of the test.
        EnemyLogic.enemyDieEvent += _ => dead++;
        WaitUntil(() => dead >= 3, 60f);
        // Either the commander's magazine has dropped below 10 or some of its bullets are in the
        // air.
        Assert.True(GameHost.Find<CommanderControl>().currentWeapon.currentBullet < 10 || All<BulletControl>().Length > 0);
        // More enemies seen, alive or dead, than the first wave holds proves the bot deployed
        // after that wave.
        Assert.True(EnemyLogic.listUnit.Count + dead > ConfigManager.configBot.GetRecord(1).listFirstWave.Count);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void BaseHpDropsWhenEnemiesReachItAndThePlayersBaseAtZeroEndsInTheLoseDialog()
    {
        PlayMission(1);
        // An enemy placed at x = -7, near the player's base, reaches it within five seconds.
        DeployEnemy(-7f, -2f);
        WaitUntil(() => PlayerLogic.CurrentBaseHP < 1000, 5f);
        // Its first hit takes 8, so 1000 becomes 992, and the HP text mirrors it.
        Assert.Equal(1000 - 8, PlayerLogic.CurrentBaseHP);
        Assert.Contains("txtPlayerHP: 992", GameHost.Screen());

        // Damage equal to the remaining HP ends the battle at once, before any frame runs; the
        // lose dialog follows within ten seconds.
        PlayerLogic.OnTakeDamage(PlayerLogic.CurrentBaseHP);
        Assert.True(MissionManager.instance.isBattleEnd);
        WaitUntil(() => GameHost.Screen().Contains("dialogs: LoseDialog"), 10f);
        Assert.Contains("txtPlayerHP: 0", GameHost.Screen());

        GameHost.Tap("LoseDialog", "OnClickBack");
        // Back returns to the Buffer scene with no dialog open and the quest view current.
        GameHost.Wait(2f);
        Assert.Equal("Buffer", SceneManager.GetActiveScene().name);
        Assert.Equal(0, SingletonMono<DialogManager>.instance.NumberDialogShow);
        Assert.Equal(ViewIndex.QuestView, SingletonMono<ViewManager>.instance.CurrentView.viewIndex);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void TheEnemyBaseAtZeroEndsInTheWinDialogWithStarsSavedAndRewardsCredited()
    {
        PlayMission(1);
        int gold = Data.PlayerData.playerInventoryData.GetAmount(ItemType.gold);
        int exp = Data.PlayerData.playerInfoData.playerCurrentExp;
        // Taps a rifleman every second, up to 300 times, until any dialog opens; a tap during
        // cooldown or without points deploys nothing.
        for (int i = 0; i < 300 && SingletonMono<DialogManager>.instance.NumberDialogShow == 0; i++)
        {
            GameHost.Tap(Card(1), "DeployUnitAttack");
            GameHost.Wait(1f);
        }
        Assert.True(EnemyLogic.CurrentBaseHP <= 0);
        Assert.Contains("dialogs: WinDialog", GameHost.Screen());
        var dialog = GameHost.Find<WinDialog>();
        // Three stars are both counted and shown on the dialog and saved on mission 1, and 100
        // gold and 50 exp are added to what the player held before the battle.
        Assert.Equal(3, dialog.numberStar);
        Assert.Equal(3, dialog.listStar.Count(s => s.activeSelf));
        Assert.Contains("txtReward: +100 Gold / +50 Exp", GameHost.Screen());
        Assert.Equal(3, Data.PlayerData.playerMissionData.listMissionData.Single(m => m.id == 1).numberStar);
        Assert.Equal(gold + 100, Data.PlayerData.playerInventoryData.GetAmount(ItemType.gold));
        Assert.Equal(exp + 50, Data.PlayerData.playerInfoData.playerCurrentExp);

        // Back on the map, the mission shows its stars and the next mission's node is there.
        GameHost.Tap("WinDialog", "OnClickBack");
        GameHost.Wait(2f);
        Assert.Equal("Buffer", SceneManager.GetActiveScene().name);
        Assert.Equal(0, SingletonMono<DialogManager>.instance.NumberDialogShow);
        Assert.Equal(ViewIndex.HomeView, SingletonMono<ViewManager>.instance.CurrentView.viewIndex);
        // The children of goStar are the node's star icons; three active ones match the three
        // stars saved. Node 2 now shows and node 3 stays hidden.
        Assert.Equal(3, Node(1).transform.Find("goStar").Cast<Transform>().Count(star => star.gameObject.activeSelf));
        Assert.True(Node(2).gameObject.activeSelf);
        Assert.False(Node(3).gameObject.activeSelf);
        Assert.Contains("txtNumberStar: 3", GameHost.Screen());
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void TheSkillCardFillsWithDefendPointsFromKillsAndFiresTheCommanderSkill()
    {
        PlayMission(1);
        var skill = GameHost.Find<InGameCardSkill>();
        // goNoEnoughPoint covers the skill card until 10 defend points are held; kills of the
        // bot's enemies supply them, one each per the hits test.
        Assert.True(skill.goNoEnoughPoint.activeSelf);
        WaitUntil(() => Player.CurrentDefendPoint == 10, 120f);
        Assert.False(skill.goNoEnoughPoint.activeSelf);

        // Using the skill spends all 10 points and covers the card again.
        GameHost.Tap("InGameCardSkill", "OnClickUse");
        Assert.Equal(0, Player.CurrentDefendPoint);
        Assert.True(skill.goNoEnoughPoint.activeSelf);
        var commander = GameHost.Find<CommanderControl>();
        // The commander enters free fight within three seconds, an enemy put at x = 4 then dies
        // within four, and free fight ends within six more.
        WaitUntil(() => commander.isFreeFight, 3f);
        var enemy = DeployEnemy(4f, -2f);
        WaitUntil(() => enemy.currentHp <= 0, 4f);
        WaitUntil(() => !commander.isFreeFight, 6f);
        Assert.Equal(0, Debug.exceptionCount);
    }
    #endregion

    #region Rules
    [Fact]
    public void AttackPointsRegenerateOneEveryRecoverTimeUpToTheCapAndDeploysSpendThem()
    {
        PlayMission(1);
        // recoverElixir in the first row of the recover list is the number of seconds per attack
        // point.
        var elixir = ConfigManager.configDefault.GetListRecoverElixir()[0];
        int points = Player.CurrentAttackPoint;
        // Three recover times give exactly three points.
        GameHost.Wait(elixir.recoverElixir * 3f);
        Assert.Equal(points + 3, Player.CurrentAttackPoint);
        // A full minute reaches the cap and shows that points stop there.
        GameHost.Wait(60f);
        Assert.Equal(ConfigManager.configDefault.maxCostAttack, Player.CurrentAttackPoint);

        WaitUntil(() => !CardOf(2).goBlockDragging.activeSelf, 5f);
        GameHost.Tap(Card(2), "DeployUnitAttack");
        // The tap spends unit 2's attack_cost from the full cap.
        Assert.Equal(ConfigManager.configDefault.maxCostAttack - ConfigManager.configUnit.GetRecord(2).attack_cost, Player.CurrentAttackPoint);
    }

    [Fact]
    public void DeploysAreRefusedWithoutPointsDuringCooldownAndOutsideTheDeployZone()
    {
        PlayMission(1);
        WaitUntil(() => !CardOf(1).goBlockDragging.activeSelf, 5f);
        GameHost.Tap(Card(1), "DeployUnitAttack");
        Assert.Single(PlayerLogic.listUnit);
        // Cooling down: the card is covered and the tap doesn't reach it.
        Assert.True(CardOf(1).goBlockDragging.activeSelf);
        GameHost.Tap(Card(1), "DeployUnitAttack");
        Assert.Single(PlayerLogic.listUnit);

        // Without points.
        Player.CurrentAttackPoint = 0;
        // Zeroing the partial progress as well makes the next point start from scratch; three
        // seconds then bring exactly one point, fewer than the rifleman's 2, so the card shows
        // goNotEnoughPoint and the tap deploys nothing.
        Player.CurrentAttackPointProcess = 0;
        GameHost.Wait(3f);
        Assert.Equal(1, Player.CurrentAttackPoint);
        Assert.True(CardOf(1).goNotEnoughPoint.activeSelf);
        GameHost.Tap(Card(1), "DeployUnitAttack");
        Assert.Single(PlayerLogic.listUnit);

        // A wall only goes on the player's half of the ground, and only with defend points.
        WaitUntil(() => !CardOf(3).goBlockDragging.activeSelf, 10f);
        int defend = Player.CurrentDefendPoint;
        // (3, -2) is on the enemy half and (-4, 1) is outside the zone too; neither drag places a
        // wall or spends defend points.
        GameHost.Drag(Card(3), 3f, -2f);
        GameHost.Drag(Card(3), -4f, 1f);
        Assert.Single(PlayerLogic.listUnit);
        Assert.Equal(defend, Player.CurrentDefendPoint);
        Player.CurrentDefendPoint = 1;
        // The wall needs 2 defend points: with 1 the drag is refused, with 2 it is placed, making
        // two units.
        GameHost.Drag(Card(3), -4f, -2f);
        Assert.Single(PlayerLogic.listUnit);
        Player.CurrentDefendPoint = 2;
        GameHost.Drag(Card(3), -4f, -2f);
        Assert.Equal(2, PlayerLogic.listUnit.Count);
    }

    [Fact]
    public void UnitsTargetOnlyTheZonesTheyCanHitWithinDetectAndAttackRange()
    {
        PlayMission(1);
        // With the bot silenced, the only enemy is the one this test places.
        QuietBot();
        WaitUntil(() => !CardOf(1).goBlockDragging.activeSelf, 5f);
        // The zone list is "2" only for this deploy and is restored right after, because the
        // config record is shared with later deploys; the unit made by the tap keeps the limit
        // and, as asserted, takes no target although the enemy stands 2 to its right at the same
        // height.
        ConfigManager.configUnit.GetRecord(1).attack_zone_type_list = "2";
        GameHost.Tap(Card(1), "DeployUnitAttack");
        ConfigManager.configUnit.GetRecord(1).attack_zone_type_list = "1,2,3";
        var skyOnly = (UnitNormalControl)PlayerLogic.listUnit.Single();
        skyOnly.trans.position = new Vector3(1f, -2.2f, 0f);
        var enemy = DeployEnemy(3f, -2.2f);
        GameHost.Wait(1f);
        Assert.Null(skyOnly.currentUnitTarget);
        // Destroying the object alone leaves it in listUnit; clearing the list lets Single find
        // only the next rifleman.
        UnityEngine.Object.Destroy(skyOnly.gameObject);
        PlayerLogic.listUnit.Clear();

        // A rifleman hits the ground: it sees the enemy once it is within its detect range and
        // attacks it within its attack range.
        Player.CurrentAttackPoint = 10;
        // Points are refilled so the second deploy is affordable.
        WaitUntil(() => !CardOf(1).goBlockDragging.activeSelf, 5f);
        GameHost.Tap(Card(1), "DeployUnitAttack");
        var rifleman = (UnitNormalControl)PlayerLogic.listUnit.Single();
        rifleman.trans.position = new Vector3(1f, -2.2f, 0f);
        // 8.2 - 1 = 7.2 apart, beyond rangeDetect, so no target is taken; the check uses the
        // current x because the rifleman may have walked.
        enemy.trans.position = new Vector3(8.2f, -2.2f, 0f);
        GameHost.Wait(0.5f);
        Assert.Null(rifleman.currentUnitTarget);
        Assert.True(Mathf.Abs(rifleman.trans.position.x - enemy.trans.position.x) > rifleman.dataCreateUnit.rangeDetect);
        // 3 apart is inside both ranges, so the enemy becomes both the target and the unit
        // attacked.
        enemy.trans.position = new Vector3(rifleman.trans.position.x + 3f, -2.2f, 0f);
        GameHost.Wait(0.5f);
        Assert.Same(enemy, rifleman.currentUnitTarget);
        Assert.Same(enemy, rifleman.currentUnitAttack);
        Assert.True(Mathf.Abs(rifleman.trans.position.x - enemy.trans.position.x) <= rifleman.AttackRange);
    }

    [Fact]
    public void HitsTakeTheAttackersDamageAndAUnitAtZeroDiesLeavesTheFieldAndGivesDefendPoints()
    {
        PlayMission(1);
        QuietBot();
        var enemy = DeployEnemy(2f, -2.2f);
        int hp = enemy.currentHp;
        WaitUntil(() => !CardOf(1).goBlockDragging.activeSelf, 5f);
        GameHost.Tap(Card(1), "DeployUnitAttack");
        var rifleman = PlayerLogic.listUnit.Single();
        WaitUntil(() => enemy.currentHp < hp, 10f);
        // Each hit deals exactly the attacker's Damage, so the HP lost is a whole multiple of it,
        // e.g. 10 per hit gives 10, 20 or 30.
        Assert.Equal(0, (hp - enemy.currentHp) % rifleman.Damage);

        int defend = Player.CurrentDefendPoint;
        // A hit for the remaining HP, with the rifleman as attacker, kills at once: isDie is set,
        // the unit leaves EnemyLogic.listUnit and the player gains one defend point.
        enemy.OnHit(enemy.currentHp, rifleman);
        Assert.True(enemy.isDie);
        Assert.DoesNotContain(enemy, EnemyLogic.listUnit);
        Assert.Equal(defend + 1, Player.CurrentDefendPoint);
        GameHost.Wait(1.5f);
        // A destroyed Unity object compares equal to null even while a reference is held, so this
        // checks the unit was destroyed within 1.5 s.
        Assert.True(enemy == null);
    }

    [Fact]
    public void StarsComeFromTheBaseHpLeftAtTheWinAndTheStagesLastMissionClearsIt()
    {
        Boot();
        // Mission 2 is not the last of its stage, so these wins do not clear the stage.
        SingletonMono<GameManager>.instance.idMission = 2;
        // HP percent to stars: 100 and 75 give 3, 60 and 50 give 2, 30 gives 1, and 10 gives 0.
        foreach (var (hp, stars) in new[] { (100, 3), (75, 3), (60, 2), (50, 2), (30, 1), (10, 0) })
        {
            // Showing the win dialog computes and records the stars; hiding it before the next
            // show keeps one dialog open at a time.
            SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.WinDialog, new WinDialogParam { hpPercent = hp });
            GameHost.Wait(0.1f);
            Assert.Equal(stars, GameHost.Find<WinDialog>().numberStar);
            SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.WinDialog);
            GameHost.Wait(0.1f);
        }
        // The best result is kept; winning the stage's last mission clears the stage.
        Assert.Equal(3, Data.PlayerData.playerMissionData.listMissionData.Single(m => m.id == 2).numberStar);
        // After 3, 2, 1 and 0 stars the saved count is still 3, because the best result is kept.
        Assert.False(SingletonMono<GameManager>.instance.isClearedStage);
        SingletonMono<GameManager>.instance.idMission = 3;
        SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.WinDialog, new WinDialogParam { hpPercent = 80 });
        // For mission 3 the stage clears as the dialog is shown, with no wait before the check.
        Assert.True(SingletonMono<GameManager>.instance.isClearedStage);
    }
    #endregion

    #region The bot's defenses
    [Fact]
    public void TheBotPutsADefenseOfNoZoneOnThePlayersFrontRanger()
    {
        Boot();
        // Enemy record 21 becomes a spell defence with no zone and joins bot 1's list after Boot;
        // the mission then starts by the same taps PlayMission uses, since PlayMission would call
        // Boot again after these edits.
        var defense = ConfigManager.configEnemy.GetRecord(21);
        defense.enemy_type = UnitType.Defense;
        defense.class_type = ClassType.Spell;
        defense.zone_type = ZoneType.None;
        ConfigManager.configBot.GetRecord(1).listEnemy.Add(new EnemyBotData { id = 21 });
        GameHost.Tap("MapNodeControl", "PlayMission");
        GameHost.Tap("PlayMissionDialog", "OnPlay");
        GameHost.Wait(3f);
        QuietBot();
        // Two riflemen are deployed, with points refilled before each.
        for (int i = 0; i < 2; i++)
        {
            Player.CurrentAttackPoint = 10;
            WaitUntil(() => !CardOf(1).goBlockDragging.activeSelf, 5f);
            GameHost.Tap(Card(1), "DeployUnitAttack");
        }
        // A player's unit dies, so the bot gets a defend point and places its defense.
        PlayerLogic.listUnit[0].trans.position = new Vector3(2f, -2.2f, 0f);
        // The first rifleman is placed as the front ranger at (2, -2.2); killing the second gives
        // the bot its defend point.
        PlayerLogic.listUnit[1].OnHit(PlayerLogic.listUnit[1].currentHp);
        // The bot was silenced, so the defence is the only enemy unit, and it sits exactly on the
        // front ranger.
        var placed = EnemyLogic.listUnit.Single();
        Assert.Equal(21, placed.dataCreateUnit.id);
        Assert.Equal(new Vector3(2f, -2.2f, 0f), placed.trans.position);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void ThePvpBotThrowsItsGrenadeOnThePlayersFrontRanger()
    {
        Boot();
        // Every PvP bot gets unit 12 as its only unit, so whichever bot the match picks has the
        // grenade.
        foreach (var bot in ConfigManager.configBotPvP.records) bot.listUnit = new[] { new EnemyBotData { id = 12 } }.ToList();
        GameHost.Tap("MapController", "OnPlayingPVP");
        GameHost.Wait(0.5f);
        GameHost.Tap("PVPInfoView", "OnPlayPVP");
        // Waits until the PvP bot exists and the player's ship has finished moving in.
        WaitUntil(() => GameHost.Find<BotControlPVP>() != null && PlayerLogic.isMoveDone, 15f);
        // The bot's grenade card is ready after its deploy time.
        GameHost.Wait(ConfigManager.configUnit.GetRecord(12).deploy_time);
        for (int i = 0; i < 2; i++)
        {
            Player.CurrentAttackPoint = 10;
            WaitUntil(() => !CardOf(1).goBlockDragging.activeSelf, 5f);
            GameHost.Tap(Card(1), "DeployUnitAttack");
        }
        // A player's unit dies, so the bot gets a defend point and throws its grenade.
        Bot.currentDefendPoint = ConfigManager.configUnit.GetRecord(12).defend_cost;
        // The bot's defend points are set to the grenade's defend_cost so the throw is affordable.
        PlayerLogic.listUnit[0].trans.position = new Vector3(2f, -2.2f, 0f);
        PlayerLogic.listUnit[1].OnHit(PlayerLogic.listUnit[1].currentHp);
        var grenade = EnemyLogic.listUnit.OfType<SpellThrowObjectControl>().Single();
        // The grenade is an enemy unit that dies once thrown, and its final position is the front
        // ranger's.
        WaitUntil(() => grenade.isDie, 5f);
        Assert.Equal(new Vector3(2f, -2.2f, 0f), grenade.trans.position);
        Assert.Equal(0, Debug.exceptionCount);
    }
    #endregion
}
