/*
 * xUnit tests that start the game, run input scripts through Game.Play, and check enemy movement,
 * occupied hexes, experience, the end point's enemy count and the shots fired. Put places copies
 * of level enemies, so copies are named with "(Clone)". Way turns a shot's direction into one of
 * six hex ways, and CrystalTurn runs one turn at a time to read the big crystal's firing order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Enemies, Star, Crystal, Sensor.</summary>
public class EnemyTests
{
	[Fact]
	public void KillingAnEnemyGivesExperienceLowersTheEndPointCountAndFreesOnlyItsHex()
	{
		Game.Start();
		Game.Play(Game.Begin);
		// Seven comes from the seven enemy units test2 places.
		Assert.Equal(7, EndPoint.enemyNmbr);
		Game.Put("Enemy_Stationary", 1, 0);
		Game.Play("mouse 15 0\nhold 2 Mouse0\nwait 20");
		Assert.Null(Game.Find("Enemy_Stationary(Clone)"));
		Assert.Equal(10, PlayerStatus.exp);
		Assert.Equal(6, EndPoint.enemyNmbr);
		// occupied is indexed [500 + q, 500 + r]: [501, 500] is the dead enemy's hex (1, 0), and
		// [500, 500] is the player's hex (0, 0).
		Assert.False(statics.occupied[501, 500]);
		Assert.True(statics.occupied[500, 500]);
		Game.Put("Enemy_Star", 0, -2).GetComponent<Star>().sensorActive = true;
		Game.Play("press F\nwait 20");
		// The star moved one hex from (0, -2) toward the player at (0, 0) and stopped next to it
		// at (0, -1).
		Assert.True(Game.Off("Enemy_Star(Clone)", 0, -1) < 0.1f);
		Game.Hit("Enemy_Star(Clone)", 5);
		Assert.True(statics.occupied[500, 500]);
	}

	[Fact]
	public void HunterTakesTheFreeNeighbourNearestThePlayerFlyerTwoHexesStationaryNone()
	{
		Game.Start();
		Game.Play(Game.Begin);
		Game.Put("Enemy_Ranged", 3, -1).GetComponent<Enemy>().sensorActive = true;
		Game.Put("Enemy_Flying", 5, -3).GetComponent<Enemy>().sensorActive = true;
		Game.Put("Enemy_Stationary", -2, 2).GetComponent<Enemy>().sensorActive = true;
		Game.Remove("Enemy_Ranged", "Enemy_Flying");
		Game.Play("press F\nwait 20");
		Assert.True(Game.Off("Enemy_Ranged(Clone)", 2, -1) < 0.1f);
		Assert.True(Game.Off("Enemy_Flying(Clone)", 3, -2) < 0.1f);
		Assert.True(Game.Off("Enemy_Stationary(Clone)", -2, 2) < 0.1f);
		// [502, 499] is hex (2, -1), where the ranged enemy moved; [503, 499] is its old hex (3,
		// -1), now freed.
		Assert.True(statics.occupied[502, 499]);
		Assert.False(statics.occupied[503, 499]);
	}

	[Fact]
	public void RangedEnemyShootsAndMeleeEnemyStrikesOnceTheySeeThePlayer()
	{
		Game.Start();
		Game.Play(Game.Begin);
		Transform melee = Game.Find("Enemy_Melee").GetComponent<Enemy>().child;
		Game.Put("Enemy_Ranged", 2, -2).GetComponent<Enemy>().sensorActive = true;
		Game.Remove("Enemy_Ranged", "Enemy_Flying", "Enemy_Melee");
		Game.Play("hold 80 F\nwait 20");
		Assert.True(PlayerStatus.plHealth < 10);
		Assert.Equal(0, Game.Count("Strike_Enemy(Clone)"));
		Game.Remove("Enemy_Ranged(Clone)");
		PlayerStatus.plHealth = 10;
		((Transform)Object.Instantiate(melee, Game.Hex(-1, 2), Quaternion.identity)).GetComponent<Enemy>().sensorActive = true;
		Game.Play("hold 40 F\nwait 20");
		Assert.True(Game.Count("Strike_Enemy(Clone)") > 0);
		Assert.True(PlayerStatus.plHealth < 10);
	}

	[Fact]
	public void SpawnerBringsChildrenWhoseDeathGivesNoExperience()
	{
		Game.Start();
		Game.Play(Game.Begin);
		Game.Play("press F\nwait 20");
		Assert.NotNull(Game.Find("SpawnFX(Clone)"));
		Game.Play("hold 100 F\nwait 20");
		GameObject child = Game.Find("Enemy_Child(Clone)");
		Assert.NotNull(child);
		Game.Hit("Enemy_Child(Clone)", 2);
		Assert.Null(Game.Find("Enemy_Child(Clone)"));
		Assert.Equal(0, PlayerStatus.exp);
		Assert.Equal(7, EndPoint.enemyNmbr);
	}

	[Fact]
	public void StarHuntsFiresSixWaysAndDropsAWeapon()
	{
		Game.Start();
		Game.Play(Game.Begin);
		Game.Find("Enemy_Star").GetComponent<Star>().sensorActive = true;
		Vector3 before = Game.At("Enemy_Star");
		Game.Play("hold 40 F\nwait 20");
		Assert.True(Game.At("Enemy_Star").magnitude < before.magnitude);
		// Star shots are sorted by direction. Six distinct ways means one shot per hex direction.
		List<Vector3> ways = Engine.Roots().Where(g => g.name == "Shot_Star(Clone)").Select(g => g.transform.forward).ToList();
		Assert.Equal(6, ways.Count);
		Assert.Equal(6, ways.Select(Way).Distinct().Count());
		Game.Hit("Enemy_Star", 5);
		Assert.Null(Game.Find("Enemy_Star"));
		Assert.Equal(2, Game.Find("Weapon_Plasma(Clone)").GetComponent<PickUpWeapon>().weapon);
		Assert.Equal(10, PlayerStatus.exp);
	}

	[Fact]
	public void StarStaysOnTheLineBetweenItsHexesMidTurn()
	{
		Game.Start();
		Game.Play(Game.Begin);
		Vector3 from = Game.At("Enemy_Star");
		Game.Play("press F\nwait 7");
		Vector3 mid = Game.At("Enemy_Star");
		Game.Play("wait 13");
		Vector3 to = Game.At("Enemy_Star");
		Vector3 along = (to - from).normalized;
		// The mid point must lie within 0.1 of the straight line from → to and at least one unit
		// from each end. So the star glides between hexes rather than jumping.
		Assert.True((mid - from - Vector3.Dot(mid - from, along) * along).magnitude < 0.1f);
		Assert.InRange(Vector3.Dot(mid - from, along), 1, (to - from).magnitude - 1);
	}

	/// <summary>Which of the six hex directions, 0 to 5 as ranHead numbers them, a vector points along.</summary>
	static int Way(Vector3 v)
	{
		// Axial offsets in ranHead order. A match needs the flattened vector within about 8
		// degrees (cosine above 0.99).
		float[,] d = { { 0, 1 }, { 1, 0 }, { 1, -1 }, { 0, -1 }, { -1, 0 }, { -1, 1 } };
		for (int i = 0; i < 6; i++)
			if (Vector3.Dot(Game.Hex(d[i, 0], d[i, 1]).normalized, new Vector3(v.x, 0, v.z).normalized) > 0.99f)
				return i;
		return -1;
	}

	/// <summary>Runs a turn and gives the way of the shot the big crystal fired in it, or -1.</summary>
	static int CrystalTurn(HashSet<GameObject> seen)
	{
		Game.Play("press F\nwait 20");
		Vector3 crystal = Game.At("Enemy_Crystal");
		// A shot counts only if it is new and within 20 units of the big crystal, so each turn
		// reports only the shot fired that turn.
		GameObject shot = Engine.Roots().FirstOrDefault(g => g.name == "Shot_Crystal(Clone)" && !seen.Contains(g) && (g.transform.position - crystal).magnitude < 20);
		if (shot == null)
			return -1;
		seen.Add(shot);
		return Way(shot.transform.forward);
	}

	[Fact]
	public void CrystalFiresItsSequenceAndTheLongerOneBelowHalfHealth()
	{
		Game.Start();
		Game.Play(Game.Begin);
		HashSet<GameObject> seen = new HashSet<GameObject>();
		int[] full = Enumerable.Range(0, 7).Select(i => CrystalTurn(seen)).ToArray();
		// The first turn fires nothing, then the way sequence follows.
		Assert.Equal(new[] { -1, 3, 4, 2, 5, 0, 1 }, full);
		Game.Hit("Enemy_Crystal", 3);
		int[] hurt = Enumerable.Range(0, 4).Select(i => CrystalTurn(seen)).ToArray();
		Assert.Equal(new[] { 3, 4, 5, 1 }, hurt);
	}

	[Fact]
	public void CrystalSpawnsSmallCrystalsTenHexesOutAndDropsAWeapon()
	{
		Game.Start();
		Game.Play(Game.Begin + "hold 100 F\nwait 20");
		// Hex (19, -9) is ten hexes along q from the big crystal at (9, -9).
		Assert.True(Game.Off("Enemy_Crystal_Small(Clone)", 19, -9) < 0.1f);
		Game.Hit("Enemy_Crystal", 5);
		Assert.Null(Game.Find("Enemy_Crystal"));
		Assert.True(Game.Off("Weapon_Mace(Clone)", 9, -9) < 0.1f);
		Assert.Equal(10, PlayerStatus.exp);
	}

	[Fact]
	public void CrystalShotReachesASmallCrystalWhichBurstsSixWays()
	{
		Game.Start();
		Game.Play(Game.Begin);
		PlayerStatus.plHealth = 100;
		// Counts the small crystal's shots, owned by "crystal1", near its hex after each of 20
		// turns. One turn must show all six at once.
		int[] bursts = Enumerable.Range(0, 20).Select(turn => { Game.Play("press F\nwait 20"); return Engine.Roots().Count(g => g.name == "Shot_Crystal(Clone)" && g.GetComponent<Projectile>().owner == "crystal1" && (g.transform.position - Game.Hex(19, -9)).magnitude < 20); }).ToArray();
		Assert.Contains(6, bursts);
	}

	[Fact]
	public void SensorAlertsTheOtherEnemiesAndShowsItsEffectWhileThePlayerIsNear()
	{
		Game.Start();
		// Two Space presses turn both message pages, so the player can walk on but is still out of
		// sensor range.
		Game.Play(Game.Begin + "press D\nwait 20\npress Space\nwait 2\npress Space\nwait 2\npress D\nwait 20");
		Assert.Null(Game.Find("SensorFX(Clone)"));
		Assert.False(Game.Find("Enemy_Ranged").GetComponent<Enemy>().sensorActive);
		Game.Play("press D\nwait 20\npress F\nwait 20");
		Assert.NotNull(Game.Find("SensorFX(Clone)"));
		Assert.True(Game.Find("Enemy_Ranged").GetComponent<Enemy>().sensorActive);
		Assert.True(Game.Find("Enemy_Stationary").GetComponent<Enemy>().sensorActive);
	}

	[Fact]
	public void LeavingTheSensorWithAKeyHeldEndsTheAlert()
	{
		Game.Start();
		Game.Play(Game.Begin + "press D\nwait 20\npress Space\nwait 2\npress Space\nwait 2\npress D\nwait 20\npress D\nwait 20\npress F\nwait 20");
		Assert.True(Game.Find("Enemy_Melee").GetComponent<Enemy>().sensorActive);
		// Holding W for 32 frames walks the player out of range while the key is still down.
		Game.Play("hold 32 W\nwait 20\npress F\nwait 20");
		Assert.Null(Game.Find("SensorFX(Clone)"));
		Assert.False(Game.Find("Enemy_Melee").GetComponent<Enemy>().sensorActive);
	}

	[Fact]
	public void SensorDiesOnceWhileAStarLives()
	{
		Game.Start();
		Game.Play(Game.Begin);
		Game.Hit("Enemy_Sensor", 5);
		Assert.Null(Game.Find("Enemy_Sensor"));
		Assert.Equal(10, PlayerStatus.exp);
		// The sensor counts as one enemy: the count goes from 7 to 6 and it gives 10 experience.
		Assert.Equal(6, EndPoint.enemyNmbr);
	}
}
