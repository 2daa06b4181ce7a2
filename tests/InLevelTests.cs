/// <summary>
/// Checks what a running level offers besides placing tiles: the in-game menu (restart, settings,
/// help, back to the map), the pause on losing focus, and the cursor switcher. Each test opens
/// level 1 from a fresh profile, drives the host with clicks and waits, and reads the level clock
/// through GameTimer.GetTime(false) to tell whether time runs.
/// </summary>
public class InLevelTests
{
	[Fact]
	public void InGameMenuRestartsLeavesAndStopsTheClock()
	{
		var g = Play.NewOnMap();
		string shown = g.Do("click frame_level_1");
		shown = g.Do("click " + Play.Cell(shown));
		shown = g.Do("click " + Play.Cell(shown));
		// Two correct placements take the fresh 9 covered cells down to 7.
		Assert.Equal(7, Covered(shown));

		shown = g.Do("click Menu");
		Assert.Contains("WindowIngame(Clone)/Window/Title: Level 1", shown);
		Assert.Contains("ButtonMap/Label: Map", shown);
		int time = g.Call("GameTimer", "GetTime", false);
		g.Do("wait 5");
		// While the menu is open the clock stands still: five seconds of waiting leave GetTime
		// unchanged.
		Assert.Equal(time, (int)g.Call("GameTimer", "GetTime", false));
		Assert.Contains("Restart the level?", g.Do("click ButtonRestart"));
		shown = g.Do("click ButtonOK");
		Assert.DoesNotContain("WindowIngame", shown);
		// Confirming the restart closes the menu and resets the board to 9 covered cells and the
		// clock to 0.
		Assert.Equal(9, Covered(shown));
		Assert.Equal(0, (int)g.Call("GameTimer", "GetTime", false));

		Assert.Contains("WindowSettings", g.Do("click Menu", "click ButtonSettings"));
		g.Do("click Tiles/2");
		// Choosing Tiles/2 from the in-game settings swaps the board's sprites at once, here to
		// art/tile11.
		Assert.Equal("art/tile11", (string)g.Component("cell_0_0", "UnityEngine.SpriteRenderer").sprite.name);
		Assert.Contains("WindowHelp", g.Do("click ButtonContinue", "click ButtonHelp"));
		g.Do("click ButtonClose", "click ButtonContinue");

		g.Do("click Menu", "click ButtonMap");
		// Cancelling the map question keeps the level; the offer line shows the board is still
		// there.
		Assert.Contains("ScreenMosaics/Offer", g.Do("click ButtonCancel", "click ButtonContinue"));
		shown = g.Do("click Menu", "click ButtonMap", "click ButtonOK");
		Assert.DoesNotContain("ScreenMosaics", shown);
		Assert.Contains("ScreenMap/PanelTop/Title: Chapter 1", shown);
		// Leaving without winning does not raise LevelMax above 1.
		Assert.Equal(1, (int)g.Static("Reg", "LevelMax"));
		Assert.Equal(0, g.Errors);
	}

	[Fact]
	public void LosingFocusPausesTheLevel()
	{
		var g = Play.NewOnMap();
		g.Do("click frame_level_1");
		Assert.Contains("WindowPause(Clone)/Text: Game paused", g.Do("focus off"));
		int time = g.Call("GameTimer", "GetTime", false);
		g.Do("wait 5");
		Assert.Equal(time, (int)g.Call("GameTimer", "GetTime", false));
		// Continue closes the pause window, and after three more seconds the clock has moved past
		// the value it froze at.
		Assert.DoesNotContain("WindowPause", g.Do("click ButtonContinue", "wait 3"));
		Assert.True((int)g.Call("GameTimer", "GetTime", false) > time);
		Assert.Equal(0, g.Errors);
	}

	[Fact]
	public void MouseSwitcherSwitchesTheCursor()
	{
		var g = Play.NewOnMap();
		g.Do("click frame_level_1", "click MouseSwitcher");
		Assert.True((bool)g.Static("Reg", "SystemCursor"));
		Assert.Equal(1, (int)g.Component("MouseSwitcher", "MouseSwitcher").NumPack);
		g.Do("click MouseSwitcher");
		// Each click on the switcher flips Reg.SystemCursor, first to true with NumPack 1, then
		// back to false.
		Assert.False((bool)g.Static("Reg", "SystemCursor"));
		Assert.Equal(0, g.Errors);
	}

	static int Covered(string shown) => System.Text.RegularExpressions.Regex.Matches(shown, @"cell_\d+_\d+/num:").Count;
}
