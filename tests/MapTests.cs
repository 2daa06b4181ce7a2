/// <summary>
/// Walks a new profile onto the chapter 1 map and checks its title, mission, opening dialog, locked
/// level and chapter, the suitcase with the key the dialog gives, and the way back to the menu. A
/// second run named Cheater checks that a key combination skips to chapter 2.
/// </summary>
public class MapTests
{
	[Fact]
	public void MapShowsTheChapterDialogLocksAndCaseAndLetsTheCheaterOn()
	{
		var g = new Game();
		var map = g.Do("type Editor Ann", "click ButtonOK", "click Play");
		Assert.Contains("ScreenMap/PanelTop/Title: Chapter 1: Old Harbor", map);
		Assert.Contains("Mission/Label: 1. Meet the captain", map);
		Assert.Contains("Reply: Welcome to the harbor, friend!", map);
		Assert.Contains("Reply: Take this old key. Fix the pictures.", g.Do("click Next", "click Next"));
		// The third Next closes the dialog and leaves item 1 in Reg.Items, with an attention mark
		// on the suitcase.
		Assert.DoesNotContain("WindowDialog", g.Do("click Next"));
		Assert.Equal(new[] { 1 }, (List<int>)g.Static("Reg", "Items"));
		Assert.NotNull(g.Find("Suitcase/Attn"));
		g.Do("click ButtonClose"); // the help page the map opens after the dialog
		Assert.Contains("WindowInfo(Clone)/Window/Text: This level is locked.", g.Do("click frame_level_2"));
		// Point(Clone) is the chapter marker; it refuses while chapter 1 is unfinished.
		Assert.Contains("Text: Finish the previous chapter first.", g.Do("click ButtonClose", "click Point(Clone)"));
		g.Do("click ButtonClose", "click Suitcase");
		Assert.NotNull(g.Find("Item1"));
		Assert.Null(g.Find("Item2"));
		// Only the owned item shows, and hovering it gives its description.
		Assert.Contains("WindowCase(Clone)/Window/Desc/Text: Old key", g.Do("hover Item1"));
		Assert.Contains("WelcomePlayer: WELCOME Ann !", g.Do("click ButtonClose", "click Back"));
		Assert.Equal(0, g.Errors);

		var c = new Game();
		c.Do("type Editor Cheater", "click ButtonOK", "click Play", "click Next", "click Next", "click Next", "click ButtonClose");
		// With the profile named Cheater, LeftShift and LeftControl sent by the keys command make
		// ArrowRight open chapter 2.
		Assert.Contains("Title: Chapter 2: Fish Market", c.Do("keys LeftShift LeftControl", "click ArrowRight"));
		Assert.Equal(0, c.Errors);
	}
}
