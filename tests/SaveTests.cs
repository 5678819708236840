using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests
{
	[Fact]
	public void LevelStartWritesAutosaveThatLoadReadsBack()
	{
		Game.Start();
		Game.Play(Game.Begin);
		Assert.Equal("test2", PlayerPrefs.GetString("Slot0"));
		PlayerStatus.lives = 1;
		SaveLoad.load(0);
		Assert.Equal(3, PlayerStatus.lives);
	}
}
