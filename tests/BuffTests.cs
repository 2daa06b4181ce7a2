/*
 * Drives level 1 through the game's host and checks the four buffs. The first test opens a level
 * on a plain new profile and uses the dog, lamp, hammer and rocket in turn, reading each effect
 * from the covered-cell lines the host prints and from the "lock" child each buff shows while it
 * recharges. The second test turns on ToggleExpert before the first level, so the buffs start
 * locked, and checks that finishing the Bottle mini-game, not just closing it, brings the rocket's
 * unlock forward.
 */
using System.Text.RegularExpressions;

public class BuffTests
{
	static readonly string[] Buffs = { "BuffDog", "BuffLamp", "BuffRocket", "BuffHammer" };

	[Fact]
	public void BuffsPlaceLightAndRechargeInALevel()
	{
		var g = Play.NewOnMap();
		string shown = g.Do("click frame_level_1");
		// On this profile all four buffs are usable as soon as the level opens: none has a lock
		// child.
		Assert.All(Buffs, b => Assert.Null(g.Find(b + "/lock")));
		Assert.Equal("art/bonus6", Renderer(g, "BuffRocket/base").sprite.name);

		shown = g.Do("click BuffDog");
		// A fresh level 1 shows 9 covered cells, so 8 means the dog placed exactly one tile.
		Assert.Equal(8, Covered(shown));
		Assert.NotNull(g.Find("BuffDog/lock"));
		// A second click while the lock is shown does nothing, and the count stays at 8.
		Assert.Equal(8, Covered(g.Do("click BuffDog")));
		// After 61 s of waiting the dog has recharged and its lock is gone again.
		g.Do("wait 61");
		Assert.Null(g.Find("BuffDog/lock"));

		// Both cells come from the board after the dog: lit is covered in the offered colour,
		// other in any different colour.
		string lit = Play.Cell(shown), other = Play.Cell(shown, false);
		float dim = Bright(g, lit), otherDim = Bright(g, other);
		g.Do("click BuffLamp");
		Assert.True(Bright(g, lit) > dim);
		// The lamp brightens only cells of the offered colour; the other cell keeps its exact
		// r+g+b sum.
		Assert.Equal(otherDim, Bright(g, other));

		shown = g.Do("click BuffHammer", "click " + other);
		Assert.Equal(7, Covered(shown));
		// The hammer makes the next clicked cell take its tile even though its colour is not
		// offered, so that cell's num line disappears and 8 drops to 7.
		Assert.DoesNotContain(other + "/", shown);

		string offer = Play.Offer(shown);
		shown = g.Do("click BuffRocket");
		// The offer is read before the rocket, so no cell line with that digit may remain once the
		// rocket has fired, while other colours stay covered.
		Assert.DoesNotMatch(@"cell_\d+_\d+/num: " + offer, shown);
		Assert.True(Covered(shown) > 0);
		// The dog's lock ended with the 61 s wait; the three buffs used after it are still
		// recharging.
		Assert.All(Buffs.Skip(1), b => Assert.NotNull(g.Find(b + "/lock")));

		Assert.Contains("WindowSummary", g.Solve(shown));
		int data = g.Static("Reg", "LevelData")[0];
		// The two lowest bits of level 1's LevelData entry are both set, and the eight bits from
		// bit 3 up hold 1.
		Assert.Equal(3, data & 3);
		Assert.Equal(1, data >> 3 & 255);
		Assert.Equal(0, g.Errors);
	}

	[Fact]
	public void BottleGameBoostsTheChargingBuffsOnlyWhenComplete()
	{
		var g = new Game();
		g.Do("type Editor Ann", "click ButtonOK", "click Settings", "toggle ToggleExpert", "click ButtonOK", "click ButtonContinue",
			"click Play", "click Next", "click Next", "click Next", "click ButtonClose", "click frame_level_1");
		// With ToggleExpert on, every buff starts locked, unlike the first test.
		Assert.All(Buffs, b => Assert.NotNull(g.Find(b + "/lock")));

		g.Do("click Bottle");
		// While the mini-game is open the board refuses clicks.
		Assert.Contains("cell_0_0 is not clickable", g.Do("click cell_0_0"));
		for (int i = 0; i < 9; i++) g.Do("click mg_" + i + "_3");
		Assert.NotNull(g.Find("Mini1010"));
		// Nine clicks leave Mini1010 open; the tenth completes the game and closes it.
		g.Do("click mg_9_3");
		Assert.Null(g.Find("Mini1010"));

		g.Do("click Bottle");
		Assert.NotNull(g.Find("Mini1010"));
		// Closing with MiniClose ends the game without completing it, which per the test name
		// gives no boost.
		g.Do("click MiniClose");
		Assert.Null(g.Find("Mini1010"));
		// Do() with no commands returns the current output, from which a covered offered cell is
		// picked to prove the board takes clicks again.
		Assert.DoesNotContain("not clickable", g.Do("click " + Play.Cell(g.Do())));
		// the rocket (180 s from ~11 s) gets ready at ~191 s unboosted, ~173 s with one boost, ~155 s with two
		Assert.NotNull(g.Find("BuffRocket/lock"));
		g.Do("wait 8");
		Assert.Null(g.Find("BuffRocket/lock"));
		Assert.Equal(0, g.Errors);
	}

	/// <summary>
	/// Each covered cell prints one "cell_row_col/num:" line, so this counts the cells still to
	/// fill.
	/// </summary>
	static int Covered(string shown) => Regex.Matches(shown, @"cell_\d+_\d+/num:").Count;

	static dynamic Renderer(Game g, string name) => g.Component(name, "UnityEngine.SpriteRenderer");

	/// <summary>
	/// The sum of the three channels lets two shades be compared with a single number.
	/// </summary>
	static float Bright(Game g, string cell) { var c = Renderer(g, cell).color; return c.r + c.g + c.b; }
}
