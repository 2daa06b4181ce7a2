/// <summary>
/// Plays chapter 1 levels end to end through the Play helpers and checks the summary window, the
/// stars and times on the map and the unlocking of the next level and chapter. LevelRulesTests
/// checks that stars follow the number of mistakes and that replaying an already passed level
/// neither lowers its stars nor raises LevelMax.
/// </summary>
public class LevelTests
{
	[Fact]
	public void PlayALevelSeeTheSummaryAndTheResultOnTheMap()
	{
		var g = Play.NewOnMap();
		string shown = g.Do("click frame_level_1");
		Assert.Contains("ScreenMosaics/Cells/cell_0_0/num:", shown);
		Assert.NotEqual("", Play.Offer(shown));

		// One mistake before solving still gives a Golden Star and a first record time, with two
		// of the three star objects shown.
		shown = g.Solve(g.Mistake(shown));
		Assert.Contains("WindowSummary(Clone)/Window/Title: Golden Star", shown);
		Assert.Contains("Time: New record: 0:", shown);
		Assert.Equal(2, CountActive(g, "Star"));

		shown = g.Do("click ButtonClose");
		Assert.DoesNotContain("ScreenMosaics", shown);
		Assert.Equal(2, g.ActiveChildren("frame_level_1/Stars"));
		// The time line is accepted either on the map output itself or after hovering the frame.
		Assert.Contains("frame_level_1/Desc/Time: 0:", shown + g.Do("hover frame_level_1"));
		Assert.True(g.Find("frame_level_2/Glow") != null);
		Assert.Contains("ScreenMap/PanelTop/Bank: 20", shown);

		shown = g.Do("click frame_level_2");
		for (int i = 0; i < 3; i++) shown = g.Mistake(shown);
		// Three mistakes give the "Try again" result, and level 2 then gets no Stars on the map.
		Assert.Contains("WindowSummary(Clone)/Window/Task1: Try again", shown);
		g.Do("click ButtonClose");
		Assert.Equal(2, (int)g.Static("Reg", "LevelMax"));
		Assert.Null(g.Find("frame_level_2/Stars"));

		for (int level = 2; level <= 6; level++) { g.Win(level, level == 6 ? 2 : 0); shown = g.CloseSummary(); } // one star ends the chapter too
		Assert.Contains("PanelTop/Title: Chapter 2:", shown);
		Assert.Equal(0, g.Errors);
	}

	static int CountActive(Game g, string prefix)
	{
		int n = 0;
		// Star1 to Star3 are counted by whether Find returns an object.
		for (int i = 1; i <= 3; i++) if (g.Find(prefix + i) != null) n++;
		return n;
	}
}

public class LevelRulesTests
{
	[Fact]
	public void StarsComeFromMistakesAndOnlyTheNewestLevelMovesOn()
	{
		var g = Play.NewOnMap();
		Assert.Contains("Task1: Every tile in place", g.Win(1));
		g.CloseSummary();
		Assert.Equal(3, g.ActiveChildren("frame_level_1/Stars"));
		Assert.Equal(2, (int)g.Static("Reg", "LevelMax"));

		// Replaying level 1 with two mistakes shows only Star1 in the summary, yet the map keeps
		// the earlier three stars and LevelMax stays at 2.
		g.Win(1, mistakes: 2);
		Assert.NotNull(g.Find("Star1"));
		Assert.Null(g.Find("Star2"));
		g.CloseSummary();
		Assert.Equal(3, g.ActiveChildren("frame_level_1/Stars"));
		Assert.Equal(2, (int)g.Static("Reg", "LevelMax"));
		Assert.Equal(0, g.Errors);
	}
}
