// J28: level completion and the saved records; J29: the music pickup.
using System.Linq;
using UnityEngine;
using Xunit;

public class CompletionTests : GameTest
{
	[Fact]
	public void RecordsKeepTheBestAndGiveTrophiesWithGrace()
	{
		Assert.Null(PersistentData.GetForLevel("Baked 2"));
		PersistentData.SetForLevel("Baked 2", false, 50, 120, 30, 8, 10, 3000);
		PersistentData.SetForLevel("Baked 2", true, 70, 100, 25, 5, 10, 2000);
		PersistentData best = PersistentData.GetForLevel("Baked 2");
		Assert.Equal(50, best.time);
		Assert.Equal(8, best.orbs);
		Assert.Equal(3000, best.score);
		Assert.True(best.gotMusic);
		// The targets are the latest ones; 50 s misses gold (25 + 1) but makes silver (100 + 1).
		Assert.Equal(100, best.silverTime);
		Assert.Equal(PersistentData.Trophy.Silver, best.timeTrophy);
		Assert.Equal(PersistentData.Trophy.Silver, best.orbTrophy);
		Assert.False(best.allTrophies);

		PersistentData.SetForLevel("Baked 2", false, 26, 100, 25, 10, 10, 2500);
		best = PersistentData.GetForLevel("Baked 2");
		Assert.Equal(PersistentData.Trophy.Gold, best.timeTrophy);
		Assert.Equal(PersistentData.Trophy.Gold, best.orbTrophy);
		Assert.True(best.allTrophies);
		Assert.Equal(3000, best.score);

		PersistentData.SetForLevel("Baked 3", false, 102, 100, 25, 7, 10, 100);
		Assert.Equal(PersistentData.Trophy.None, PersistentData.GetForLevel("Baked 3").timeTrophy);
		Assert.Equal(PersistentData.Trophy.None, PersistentData.GetForLevel("Baked 3").orbTrophy);
	}

	[Fact]
	public void MusicPickedUpBeforeTheFirstFinishIsKept()
	{
		// The pickup saves the song at once; finishing later without it must not take it back.
		PersistentData.SetJustMusicForLevel("Baked 4", true);
		Assert.True(PersistentData.MusicForLevel("Baked 4"));
		PersistentData.SetForLevel("Baked 4", false, 60, 120, 30, 3, 10, 1000);
		Assert.True(PersistentData.MusicForLevel("Baked 4"));
		Assert.True(PersistentData.GetForLevel("Baked 4").gotMusic);
		PersistentData.SetJustMusicForLevel("Baked 4", false);
		Assert.True(PersistentData.MusicForLevel("Baked 4"));
	}
}
