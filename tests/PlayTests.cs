/*
 * xUnit tests that drive the game through Game.Play scripts ("press", "hold n", "wait n", "mouse x
 * y", "click") and then check static state in statics, PlayerStatus, Player and MainMenu, along
 * with scene objects looked up by name. Every test calls Game.Start and plays Game.Begin before
 * anything else. Between scripts, tests write PlayerStatus fields directly to force a state, such
 * as owned power-ups, health or experience. Game.Off results are compared with 0.1 for an object
 * resting on a hex, or 8 for a shot still in flight.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Turns and moving, aim and attack, weapons, power-ups, pickups, health and lives,
/// experience and HUD.</summary>
public class PlayTests
{
	[Fact]
	public void StepMovesOneHexOverSixteenFixedStepsAndOccupiedHexStops()
	{
		Game.Start();
		// After 14 waits the W step is still in progress; the assertion after 5 more waits shows
		// it has finished and counted as turn 1.
		Game.Play(Game.Begin + "press W\nwait 14");
		Assert.True(statics.turnActive);
		Game.Play("wait 5");
		Assert.False(statics.turnActive);
		Assert.Equal(1, statics.turn);
		Assert.True(Game.Off("Player", 1, 0) < 0.1f);
		// Two S steps bring the player back to the start hex, so these three moves end on turn 3.
		Game.Play("press S\nwait 20\npress S\nwait 20");
		Assert.True(Game.Off("Player", 0, 0) < 0.1f);
		Assert.Equal(3, statics.turn);
	}

	[Fact]
	public void TurboGoesTwoHexesHalvesBeforeABlockedTargetAndStopsBeforeABlockedHalfway()
	{
		Game.Start();
		Game.Play(Game.Begin + "press W\nwait 20");
		// Grants one turbo power-up directly, so the test does not need a pickup.
		PlayerStatus.pick[3] = 1;
		// The turbo step from (1,0) ends on (2,0), one hex short of the full two-hex move; the
		// next W also leaves the player on (2,0), and S then covers two hexes back to (0,0).
		Game.Play("hold 2 Alpha3\nwait 20\npress W\nwait 20");
		Assert.True(Game.Off("Player", 2, 0) < 0.1f);
		Game.Play("press W\nwait 20");
		Assert.True(Game.Off("Player", 2, 0) < 0.1f);
		Game.Play("press S\nwait 20");
		Assert.True(Game.Off("Player", 0, 0) < 0.1f);
		Assert.NotNull(Game.Find("Turbo(Clone)"));
	}

	[Fact]
	public void LeftButtonFiresRangedAtTheMouseHexRightButtonStrikesAndShotsEnd()
	{
		Game.Start();
		// The mouse at (-7.5, 13) aims at hex (-1,1); after 4 waits the shot is still within 8 of
		// that hex.
		Game.Play(Game.Begin + "mouse -7.5 13\nhold 2 Mouse0\nwait 4");
		Assert.True(Game.Off("Shot_Blaster(Clone)", -1, 1) < 8);
		// The shot travels at height 15.
		Assert.Equal(15, Game.At("Shot_Blaster(Clone)").y, 3);
		Game.Play("wait 20\nhold 2 Mouse1\nwait 3");
		Assert.Equal("sword_attk", Game.Find("Player").GetComponent<Animation>().playing);
		Game.Play("wait 12");
		Assert.True(Game.Off("Strike_Blade(Clone)", -1, 1) < 0.1f);
		// Holding F for 60 frames gives both the shot and the strike time to end and be removed.
		Game.Play("hold 60 F");
		Assert.Null(Game.Find("Shot_Blaster(Clone)"));
		Assert.Null(Game.Find("Strike_Blade(Clone)"));
		// Aiming at (7.5, 4) targets hex (1,0) instead.
		Game.Play("wait 20\nmouse 7.5 4\nhold 2 Mouse0\nwait 4");
		Assert.True(Game.Off("Shot_Blaster(Clone)", 1, 0) < 8);
	}

	[Fact]
	public void RateOfFireSpacesShotsAndAnAreaShotLeavesAreaDamage()
	{
		Game.Start();
		Game.Play(Game.Begin + "mouse -7.5 13\nhold 2 Mouse0\nwait 20");
		// Holding fire over 20 waits yields only 3 shots, which shows the rate-of-fire spacing.
		Assert.Equal(3, Game.Count("Shot_Blaster(Clone)"));
		PlayerStatus.maxRange = 2;
		// With maxRange set to 2, two R presses reach ranged weapon 2, whose shot at (15, 0)
		// breaks the crate and leaves area damage on (3,0).
		Game.Play("press R\nwait 20\npress R\nwait 20\nmouse 15 0\nhold 2 Mouse0\nwait 20");
		Assert.Null(Game.Find("Crate"));
		Projectile area = Game.Find("AreaDamage(Clone)").GetComponent<Projectile>();
		Assert.True(Game.Off("AreaDamage(Clone)", 3, 0) < 0.1f);
		Assert.Equal(3, area.damage);
		Assert.Equal("player", area.owner);
	}

	[Fact]
	public void WeaponDropUnlocksAndRAndFCycleTheUnlockedWeapons()
	{
		Game.Start();
		// Stepping A lands on a weapon drop; one R then selects ranged weapon 1, the Laser.
		Game.Play(Game.Begin + "press A\nwait 20\npress R\nwait 1");
		Assert.Equal(1, PlayerStatus.range);
		Assert.True(Game.Find("Laser").renderer.enabled);
		Assert.False(Game.Find("Blaster").renderer.enabled);
		Assert.Equal("Shot_Laser", Game.Find("Player").GetComponent<Player>().primAtt.gameObject.name);
		// The new weapon's HUD texture is drawn before hud_weapon0.
		Assert.True(Game.Textures().IndexOf("hud_weapon1") < Game.Textures().IndexOf("hud_weapon0"));
		// A second R wraps the range index back to 0, and F moves the melee index to 3.
		Game.Play("press R\nwait 1\npress F\nwait 1");
		Assert.Equal(0, PlayerStatus.range);
		Assert.Equal(3, PlayerStatus.melee);
		Assert.True(Game.Find("Blaster").renderer.enabled);
	}

	[Fact]
	public void AWorseWeaponDropDoesNotReplaceTheBestOne()
	{
		Game.Start();
		Game.Play(Game.Begin);
		PlayerStatus.maxRange = 2;
		// Because maxRange is already 2, the drop leaves it unchanged, yet the Weapon object is
		// still consumed.
		Game.Play("press A\nwait 20");
		Assert.Equal(2, PlayerStatus.maxRange);
		Assert.Null(Game.Find("Weapon"));
	}

	[Fact]
	public void ShieldAbsorbsEnemyShotsAndBurstsOnceSaturated()
	{
		Game.Start();
		// Q collects a shield and Space uses it, so the count returns to 0.
		Game.Play(Game.Begin + "press Q\nwait 20\nhold 2 Space\nwait 20");
		Assert.Equal(0, PlayerStatus.pick[0]);
		Assert.True(Player.shieldActive);
		Game.Fire(Game.EnemyShot, 1, 1, 0, 1, "enemy");
		Game.Fire(Game.EnemyShot, -1, 1, 0, 1, "enemy");
		// Both enemy shots are absorbed: health stays at 10, the shield bubble is gone and a
		// Shot_Shield with damage 4 is left.
		Game.Play("hold 20 F\nwait 1");
		Assert.Equal(10, PlayerStatus.plHealth);
		Assert.Null(Game.Find("Shield(Clone)"));
		Assert.False(Player.shieldActive);
		Assert.Equal(4, Game.Find("Shot_Shield(Clone)").GetComponent<Projectile>().damage);
	}

	[Fact]
	public void MineBlowsUpNextToAnEnemyBombOnItsTimerAndOnePowerUpEverySecondTurn()
	{
		Game.Start();
		Game.Play(Game.Begin);
		// The high health keeps the player alive through their own bomb blasts.
		PlayerStatus.plHealth = 100;
		PlayerStatus.pick[1] = 1;
		PlayerStatus.pick[2] = 1;
		// Alpha2 pressed in the turn right after Alpha1 does nothing, so pick[2] stays 1 until the
		// next turn.
		Game.Play("hold 2 Alpha1\nwait 20\nhold 2 Alpha2\nwait 20");
		Assert.Equal(1, PlayerStatus.pick[2]);
		Game.Play("hold 2 Alpha2\nwait 20");
		Assert.Equal(0, PlayerStatus.pick[2]);
		Game.Play("press F\nwait 20");
		Assert.NotNull(Game.Find("Bomb(Clone)"));
		// The bomb lasts one turn, then bursts into 6 blasts.
		Game.Play("press F\nwait 20");
		Assert.Null(Game.Find("Bomb(Clone)"));
		Assert.Equal(6, Game.Count("Blast(Clone)"));
		Assert.NotNull(Game.Find("Mine(Clone)"));
		// An enemy placed on (1,0), beside the mine, is destroyed once turns pass.
		Game.Put("Enemy_Stationary", 1, 0);
		Game.Play("hold 40 F\nwait 20");
		Assert.Null(Game.Find("Enemy_Stationary(Clone)"));
	}

	[Fact]
	public void KeysForSeveralPowerUpsHeldInOneTurnUseOne()
	{
		Game.Start();
		Game.Play(Game.Begin);
		PlayerStatus.pick = new[] { 2, 2, 2, 2 };
		// With three power-up keys held together, only pick[0] is spent: {2,2,2,2} becomes
		// {1,2,2,2}.
		Game.Play("hold 2 Space Alpha1 Alpha3\nwait 20");
		Assert.Equal(new[] { 1, 2, 2, 2 }, PlayerStatus.pick);
	}

	[Fact]
	public void TurboLastsFifteenTurns()
	{
		Game.Start();
		Game.Play(Game.Begin);
		PlayerStatus.pick[3] = 1;
		// Removing the moving enemies keeps the player from being hit while turns are skipped.
		Game.Remove("Enemy_Ranged", "Enemy_Flying");
		// After 180 frames of F the turbo is still active and the W step covers two hexes, to
		// (2,0); 60 more frames end it.
		Game.Play("hold 2 Alpha3\nhold 180 F\nwait 20\npress W\nwait 20");
		Assert.True(Player.turboActive);
		Assert.True(Game.Off("Turbo(Clone)", 2, 0) < 0.1f);
		Game.Play("hold 60 F\nwait 1");
		Assert.False(Player.turboActive);
		Assert.Null(Game.Find("Turbo(Clone)"));
	}

	[Fact]
	public void ShotBreaksTheCrateWhichDropsItsContentForThePlayer()
	{
		Game.Start();
		// From (1,0), the shot at (30, 0) breaks the crate, which drops PickUp_Turbo on (3,0); two
		// W steps collect it.
		Game.Play(Game.Begin + "press W\nwait 20\nmouse 30 0\nhold 2 Mouse0\nwait 30");
		Assert.Null(Game.Find("Crate"));
		Assert.True(Game.Off("PickUp_Turbo(Clone)", 3, 0) < 0.1f);
		Game.Play("press W\nwait 20\npress W\nwait 20");
		Assert.Equal(1, PlayerStatus.pick[3]);
		Assert.Null(Game.Find("PickUp_Turbo(Clone)"));
	}

	[Fact]
	public void PickupIsRefusedAtTheLimitAndHealthPickupRefillsHealth()
	{
		Game.Start();
		Game.Play(Game.Begin);
		// At 5 shields the Q pickup is refused and stays in the scene.
		PlayerStatus.pick[0] = 5;
		Game.Play("press Q\nwait 20");
		Assert.Equal(5, PlayerStatus.pick[0]);
		Assert.NotNull(Game.Find("PickUp"));
		// A pickup spawned with index 4 on the next hex refills health from 3 to the maximum of
		// 10.
		Game.Put("PickUp", 1, 1).GetComponent<PickUp>().index = 4;
		PlayerStatus.plHealth = 3;
		Game.Play("press W\nwait 20");
		Assert.Equal(10, PlayerStatus.plHealth);
		Assert.Null(Game.Find("PickUp(Clone)"));
	}

	[Fact]
	public void PickupSpawnPointBringsANewPickupSomeTurnsAfterItsLastWasTaken()
	{
		Game.Start();
		Game.Play(Game.Begin);
		Game.Remove("Enemy_Ranged", "Enemy_Flying");
		Game.Play("hold 60 F\nwait 20");
		// After 60 frames the pickup spawn point has produced a crate on (1,-1).
		Assert.True(Game.Off("Crate(Clone)", 1, -1) < 0.1f);
		PlayerStatus.plHealth = 5;
		Game.Play("mouse 7.5 -13\nhold 2 Mouse0\nwait 20\npress E\nwait 20\npress D\nwait 20");
		Assert.Null(Game.Find("Crate(Clone)"));
		// Destroying the crate leaves the spawn point with 0 children; after 60 more frames it
		// produces a new crate.
		Assert.Equal(0, Game.Find("SpawnPoint_Pick").GetComponent<SpawnPoint_Pick>().children);
		Game.Play("hold 60 F\nwait 20");
		Assert.NotNull(Game.Find("Crate(Clone)"));
	}

	[Fact]
	public void EnemyHitsLowerHealthByTheMultiplierAndALostLifeRespawnsAtTheSpawnPoint()
	{
		Game.Start();
		Game.Play(Game.Begin);
		Game.Remove("Enemy_Ranged", "Enemy_Flying");
		Game.Play("press W\nwait 20\npress S\nwait 20\npress W\nwait 20");
		Game.Fire(Game.EnemyShot, 2, 0, 1, 0, "enemy");
		Game.Play("hold 20 F");
		// One enemy shot takes health from 10 to 8, and the marker cutoff of 0.2 equals 1 − 8/10.
		Assert.Equal(8, PlayerStatus.plHealth);
		Assert.Equal(0.2f, Game.Find("Marker").renderer.material.GetFloat("_Cutoff"), 3);
		// With multiplier 2 the same shot costs only 1, so health goes from 8 to 7.
		PlayerStatus.multiplier = 2;
		Game.Fire(Game.EnemyShot, 2, 0, 1, 0, "enemy");
		Game.Play("hold 20 F");
		Assert.Equal(7, PlayerStatus.plHealth);
		PlayerStatus.plHealth = 1;
		Game.Fire(Game.EnemyShot, 2, 0, 1, 0, "enemy");
		// A hit at 1 health costs a life: lives fall to 2, health refills to 10 and the player is
		// back on (0,0).
		Game.Play("hold 20 F\nwait 200");
		Assert.Equal(2, PlayerStatus.lives);
		Assert.Equal(10, PlayerStatus.plHealth);
		Assert.True(Game.Off("Player", 0, 0) < 0.1f);
		Assert.False(MainMenu.gameOver);
	}

	[Fact]
	public void LosingTheLastLifeOpensTheGameOverMenuAndPauses()
	{
		Game.Start();
		Game.Play(Game.Begin + "hold 50 F\nwait 20");
		PlayerStatus.lives = 1;
		PlayerStatus.plHealth = 1;
		Game.Fire(Game.EnemyShot, 1, 0, 0, 0, "enemy");
		// Losing the last life sets gameOver, pauses time and opens a menu that offers restart but
		// not continue.
		Game.Play("hold 20 F\nwait 100\npress Escape\nwait 1");
		Assert.True(MainMenu.gameOver);
		Assert.Equal(0, Time.timeScale);
		Assert.True(MainMenu.menuActive);
		Assert.Contains("restart();", Game.Texts());
		Assert.DoesNotContain("continue();", Game.Texts());
		// Restart followed by confirm resumes time and resets lives to 3.
		Game.Play("click restart();\nwait 1\nclick confirm();\nwait 5");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(3, PlayerStatus.lives);
	}

	[Fact]
	public void LevelUpRaisesMultiplierAndMaxHealthAndTheHudShowsIt()
	{
		Game.Start();
		Game.Play(Game.Begin + "press Q\nwait 20");
		// With exp 1200, level 2 takes 1000 and leaves 200; the multiplier becomes 1.1 and maximum
		// and current health become 11.
		PlayerStatus.exp = 1200;
		Game.Play("wait 1");
		Assert.Equal(2, PlayerStatus.level);
		Assert.Equal(200, PlayerStatus.exp);
		Assert.Equal(1.1f, PlayerStatus.multiplier);
		Assert.Equal(11, PlayerStatus.plHealthMax);
		Assert.Equal(11, PlayerStatus.plHealth);
		Assert.Contains("hud_rank1", Game.Textures());
		// The HUD draws one energy texture per health point (11) and one life texture per life
		// (3).
		Assert.Equal(11, Game.Textures().Count(t => t == "hud_energy"));
		Assert.Equal(3, Game.Textures().Count(t => t == "hud_life"));
		Assert.Contains("Turn: 1", Game.Texts());
		Assert.Contains("1", Game.Texts());
	}

	[Fact]
	public void ALargeGainLevelsUpOncePerFrameCarryingTheRestOver()
	{
		Game.Start();
		Game.Play(Game.Begin);
		// A gain of 3000 levels up only once per frame: the first frame leaves 3000 − 1000 = 2000,
		// and the next leaves 2000 − 1500 = 500 at level 3, with maximum health at 13.
		PlayerStatus.exp = 3000;
		Game.Play("wait 1");
		Assert.Equal(2, PlayerStatus.level);
		Assert.Equal(2000, PlayerStatus.exp);
		Game.Play("wait 1");
		Assert.Equal(3, PlayerStatus.level);
		Assert.Equal(500, PlayerStatus.exp);
		Assert.Equal(13, PlayerStatus.plHealthMax);
	}
}
