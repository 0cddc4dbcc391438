// J12: the level clock.
using UnityEngine;
using Xunit;

public class ClockTests : GameTest
{
	static GUIDrawn Clock()
	{
		return Drawn("time");
	}

	[Fact]
	public void TheClockCountsFromTheEndOfTheFlybyAndStopsWhilePaused()
	{
		PlayerLevel.Load(false);
		Wait(1);
		Assert.Equal("00:00", Clock().text);
		Assert.Equal("gold 00:30", Drawn("timeGold").text);
		Press(KeyCode.Escape);
		Wait(5);
		Assert.Equal("00:05", Clock().text);

		// The options pop-up pauses the level; closing it lets the clock go on.
		Click("options");
		Wait(3);
		Assert.Equal("00:05", Clock().text);
		Click("options");
		Wait(2);
		Assert.Equal("00:07", Clock().text);
		AssertNoErrors();
	}

	/// Steps until the clock has counted to the time given.
	static void RunTo(float elapsed)
	{
		while(GameManager.i.elapsedGameTime < elapsed)
			Step();
	}

	[Fact]
	public void TheClockPulsesBeforeGoldThenSilverAndRestartsWithTheLevel()
	{
		PlayerLevel.Small(() =>
		{
			LevelManager level = GameObject.Find("LevelManager").GetComponent<LevelManager>();
			level.bonusTimeGold = 8;
			level.bonusTimeSilver = 12;
		});
		RunTo(1);
		Assert.InRange(Clock().rect.width, 299, 301);
		// Six seconds before a target the clock swells and shrinks once a second, in place.
		RunTo(4.5f);
		Assert.InRange(Clock().rect.width, 267, 273);
		Assert.InRange(Clock().rect.center.x, 749, 751);
		RunTo(5);
		Assert.InRange(Clock().rect.width, 312, 318);
		RunTo(7.9f);
		Assert.Equal("gold 00:08", Drawn("timeGold").text);
		Assert.Null(Drawn("timeSilver"));

		RunTo(8.5f);
		Assert.Equal("silver 00:12", Drawn("timeSilver").text);
		Assert.Null(Drawn("timeGold"));
		Assert.InRange(Clock().rect.width, 267, 273);
		RunTo(12.5f);
		Assert.Equal("00:12", Clock().text);
		// No pulse now; the label narrows by its "1" in the tens of seconds.
		Assert.InRange(Clock().rect.width, 283, 285);
		Assert.Equal("silver 00:12", Drawn("timeSilver").text);

		// The clock is the managers'; a level loaded again starts it from zero.
		Engine.LoadLevelNow(Application.loadedLevel);
		Wait(2.1f);
		Assert.Equal("00:02", Clock().text);
		AssertNoErrors();
	}
}
