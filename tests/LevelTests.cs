/*
 * Tests for level objects built by Levels: the boundary ring, buildings, falling platforms, the
 * end point, the message box, the camera, the cursor and animation. Each test starts a fresh game,
 * scripts input through Game.Play, and reads statics.occupied, indexed [500 + q, 500 + r], to see
 * which hexes are blocked.
 */
using UnityEngine;
using Xunit;

/// <summary>Level tiles, end point, message box, camera, cursor and animation.</summary>
public class LevelTests
{
	[Fact]
	public void BoundaryBlocksItsRingAndADestructibleBuildingBreaksUnderShots()
	{
		Game.Start();
		Game.Play(Game.Begin);
		// Hexes 26 and 28 out are blocked, while (25, 0) and (29, 0) are free; [500, 503] is the
		// destructible building at (0, 3).
		Assert.False(statics.occupied[525, 500]);
		Assert.True(statics.occupied[526, 500]);
		Assert.True(statics.occupied[500, 528]);
		Assert.True(statics.occupied[472, 528]);
		Assert.False(statics.occupied[529, 500]);
		Assert.True(statics.occupied[500, 503]);
		// With size_X 2, the building also claims (1, 3), and both hexes must be freed when it
		// breaks.
		Game.Find("Building_Destructible").GetComponent<Buildings>().size_X = 2;
		Game.Play("mouse 7.5 13\nhold 2 Mouse0\nwait 20\npress F\nwait 20");
		Assert.Null(Game.Find("Building_Destructible"));
		Assert.False(statics.occupied[500, 503]);
		Assert.False(statics.occupied[501, 503]);
		Assert.NotNull(Game.Find("Building"));
	}

	[Fact]
	public void PlatformFallsAfterThePlayerLeavesItAndItsHexStaysBlocked()
	{
		Game.StartIn(3);
		// 260 frames let the splash finish; "continue();" then closes the menu.
		Game.Play("wait 260\nclick continue();\nwait 1");
		Game.Remove("Enemy");
		Game.Play("press W\nwait 20\npress W\nwait 5");
		Assert.Equal(3, Game.Count("Platform"));
		Game.Play("wait 30");
		Assert.Equal(2, Game.Count("Platform"));
		// The platform at (1, 0) fell after the player left it, but its hex stays blocked. So S
		// cannot move the player back, and the player stays at (2, 0).
		Assert.True(statics.occupied[501, 500]);
		Game.Play("press S\nwait 20");
		Assert.True(Game.Off("Player", 2, 0) < 0.1f);
	}

	[Fact]
	public void EndPointOpensWhenTheLastEnemyDiesAndLoadsTheNextLevel()
	{
		Game.Start();
		Game.Play(Game.Begin);
		Game.Remove("Enemy_Ranged", "Enemy_Flying");
		Game.Play("press W\nwait 20\npress E\nwait 20\npress E\nwait 20\npress E\nwait 20\npress D\nwait 20");
		Assert.True(Game.Off("Player", 4, -3) < 0.1f);
		// [504, 496] is the end point's hex (4, -4), blocked while enemies remain.
		Assert.True(statics.occupied[504, 496]);
		EndPoint.enemyNmbr = 0;
		Game.Play("wait 1");
		Assert.False(statics.occupied[504, 496]);
		// When the end point opens, its second material turns green.
		Assert.Equal(1, Game.Find("EndPoint_Mesh").renderer.materials[1].color.g);
		GameObject player = Game.Find("Player");
		Game.Play("press D\nwait 120");
		Assert.Equal("test3", Application.loadedLevelName);
		// The new level restarts the turn count, keeps the same Player object, and autosaves its
		// name to Slot0.
		Assert.Equal(0, statics.turn);
		Assert.Same(player, Game.Find("Player"));
		Assert.NotNull(Game.Find("Platform"));
		Assert.Equal("test3", PlayerPrefs.GetString("Slot0"));
	}

	[Fact]
	public void MessageBoxStopsThePlayerShowsItsPagesAndSpaceTurnsThem()
	{
		Game.Start();
		Game.Play(Game.Begin + "press D\nwait 20");
		Assert.False(statics.playerActive);
		Assert.Contains("Welcome to the grid.", Game.Texts());
		Game.Play("press S\nwait 20");
		Assert.True(Game.Off("Player", 0, -1) < 0.1f);
		Game.Play("press Space\nwait 1");
		Assert.Contains("Clear the enemies to open the exit.", Game.Texts());
		Game.Play("press Space\nwait 1");
		Assert.Null(Game.Find("MessageBox"));
		Assert.True(statics.playerActive);
	}

	[Fact]
	public void SpaceReleasedAwayFromTheMessageBoxTurnsNoPage()
	{
		Game.Start();
		Game.Play(Game.Begin + "press Space\nwait 20\npress Space\nwait 20\npress D\nwait 20");
		Assert.NotNull(Game.Find("MessageBox"));
		Assert.Contains("Welcome to the grid.", Game.Texts());
	}

	[Fact]
	public void CameraFollowsCursorIsDrawnAtTheMouseAndTheWalkClipPlays()
	{
		Game.Start();
		Game.Play(Game.Begin + "mouse 300 0\npress W\nwait 6");
		Assert.Equal("walk_F", Game.Find("Player").GetComponent<Animation>().playing);
		Assert.True((Game.At("Main Camera") - Game.At("Player") - new Vector3(8, 15, 0)).magnitude < 0.01f);
		Game.Play("wait 20\npress S\nwait 6");
		Assert.Equal("walk_B", Game.Find("Player").GetComponent<Animation>().playing);
		Game.Play("wait 20");
		Assert.Equal("idle", Game.Find("Player").GetComponent<Animation>().playing);
		Object.Instantiate(Game.Find("Player").GetComponent<Player>().deathFX, Vector3.up, Quaternion.identity);
		Assert.Equal(1, Game.Count("DeathFX(Clone)"));
		Game.Play("wait 1");
		Assert.Equal(0, Game.Count("DeathFX(Clone)"));
		Assert.False(Screen.showCursor);
		// The cursor is the last GUI call of the frame. Its 32 by 32 texture is drawn 16 pixels up
		// and left of the mouse, with y flipped to GUI space.
		GuiCall cursor = Engine.gui[Engine.gui.Count - 1];
		Assert.Equal("cursor", cursor.text);
		Assert.Equal(Engine.mouse.x - 16, cursor.rect.x, 3);
		Assert.Equal(Screen.height - Engine.mouse.y - 16, cursor.rect.y, 3);
		Assert.Equal(1, Game.Find("Marker").transform.forward.x, 3);
	}
}
