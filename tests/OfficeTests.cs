/// <summary>
/// Runs the office screen on profiles written straight to save0.sav: free play over passed levels,
/// the shop with buff upgrades and decor, and the trophies. Profile fills every array the save
/// holds, 120 level entries from the given function, 30 upgrades and 12 trophies, so each test sets
/// only the values it needs; Opened lists the trophies the game marked with 1.
/// </summary>
public class OfficeTests
{
	// A saved profile: level results, coins and upgrades; level 1 took 1:15.
	static Game Profile(string name, int coins, int levelMax, Func<int, int> level, int[] upgrades = null)
	{
		var dir = Directory.CreateTempSubdirectory("mosaic").FullName;
		string Arr(IEnumerable<int> a) => "[" + string.Join(",", a) + "]";
		// LevelTime holds seconds: 75 for the first level, shown as 1:15.
		File.WriteAllText(Path.Combine(dir, "save0.sav"), $"{{\"ID\":0,\"PlayerName\":\"{name}\",\"LevelMax\":{levelMax},\"Coins\":{coins},\"Upgrades\":{Arr(upgrades ?? new int[30])}," +
			$"\"Trophies\":{Arr(new int[12])},\"Missions\":[],\"Items\":[],\"LevelData\":{Arr(Enumerable.Range(0, 120).Select(level))}," +
			$"\"LevelTime\":{Arr(Enumerable.Range(0, 120).Select(i => i == 0 ? 75 : 0))},\"Help\":[]}}");
		return new Game(dir);
	}

	static dynamic Comp(Game g, string name, string type) => g.Component(name, "UnityEngine." + type);

	[Fact]
	public void FreePlayOpensPassedLevelsAndTicksAWonOne()
	{
		var g = Profile("Ann", 0, 2, i => i == 0 ? 7 : 0);
		var o = g.Do("click Free");
		Assert.Contains("WindowInfo(Clone)/Window/Text: Play any level you have already passed.", o);
		o = g.Do("click ButtonClose");
		Assert.Contains("StuffFree/LabelTitle: Choose a level", o);
		Assert.Contains("StuffFree/LabelPages: 1/5", o);
		// Level data 7 labels level 1 "Golden Star" with its 1:15 time, and a level with data 0
		// has an empty label.
		Assert.Contains("level_0/label: 1. Golden Star\nUIOffice/StuffFree/ScrollGroup/level_0/time: 1:15", o);
		Assert.Contains("level_1/label: 2. \n", o);
		// Level 2 lies within LevelMax 2 but was never passed, so it only gives a message.
		Assert.Contains("Text: Pass this level on the map first.", g.Do("click level_1"));
		Assert.Contains("LabelPages: 2/5", g.Do("click ButtonClose", "click ArrowRight"));
		Assert.Contains("LabelPages: 1/5", g.Do("click ArrowLeft"));
		Assert.False(Comp(g, "level_0/tick", "SpriteRenderer").enabled);
		g.Solve(g.Do("click level_0"));
		o = g.Do("click ButtonClose");
		Assert.DoesNotContain("ScreenMosaics", o);
		// Winning the replay of level 1 sets its tick.
		Assert.True(Comp(g, "level_0/tick", "SpriteRenderer").enabled);
		Assert.Contains("WelcomePlayer: WELCOME Ann !", g.Do("click ButtonBack"));
		o = g.Do("click Free", "wait 1");
		Assert.Contains("LabelPages: 1/5", o);
		// On the second visit no info window opens, only the list on page 1.
		Assert.DoesNotContain("WindowInfo", o);
		Assert.Equal(0, g.Errors);
	}

	[Fact]
	public void ShopUpgradesBuysDecorAndTheCheaterGetsCoins()
	{
		var g = Profile("Cheater", 100, 4, i => i < 3 ? 7 : 0);
		var o = g.Do("click Play", "click Office");
		Assert.Contains("InSceneShop/Bank: 100", o);
		// The office's first visit opens the help on its last page, 5/5.
		Assert.Contains("WindowHelp(Clone)/UI/LabelPages: 5/5", o);
		// Three levels saved with 7 count 3 of the 5 that trophy 0 needs.
		Assert.Contains("trophy_0/count: 3/5", o);
		o = g.Do("click ButtonClose", "click UpgradeBuff4");
		Assert.Contains("TextComment: Not enough coins", o);
		Assert.Contains("ButtonUpgrade is not clickable", g.Do("click ButtonUpgrade"));
		o = g.Do("click ButtonClose", "click UpgradeBuff0");
		Assert.Contains("ButtonUpgrade/Label: 25", o);
		Assert.DoesNotContain("TextComment", o);
		// UpgradeBuff0 costs 25, so the bank goes from 100 to 75 and Upgrades[0] becomes 1.
		Assert.Contains("Shop/Bank: 75", g.Do("click ButtonUpgrade"));
		Assert.Equal(1, g.Static("Reg", "Upgrades")[0]);
		Assert.EndsWith("bonus1", (string)Comp(g, "UpgradeBuff0/icon", "SpriteRenderer").sprite.name);
		Assert.Null(g.Find("decor_0"));
		// The first decor costs 20, taking 75 to 55, and it appears in the office.
		Assert.Contains("Shop/Bank: 55", g.Do("click ButtonDecor", "click UpgradeDecor0", "click ButtonUpgrade"));
		Assert.NotNull(g.Find("decor_0/item"));
		g.Do("click ButtonBack", "click Office");
		Assert.NotNull(g.Find("decor_0/item"));
		Assert.Null(g.Find("decor_1"));
		// Coming back, the bought decor is still there and the help does not open again.
		Assert.DoesNotContain("WindowHelp", g.Do());
		o = g.Do("keys LeftShift LeftControl KeypadPlus");
		Assert.Contains("Shop/Bank: 10055", o);
		Assert.Contains("trophy_5/count: 5000/5000", o);
		// The cheat keys add 10000 coins, which fills trophy 5 to 5000/5000 and opens it.
		Assert.Equal(1, g.Static("Reg", "Trophies")[5]);
		Assert.Equal(0, g.Errors);
	}

	/// <summary>
	/// Gives the indices of trophies stored as 1; for [1,0,1] that is [0,2].
	/// </summary>
	static int[] Opened(Game g) => ((int[])g.Static("Reg", "Trophies")).Select((t, i) => t == 1 ? i : -1).Where(i => i >= 0).ToArray();

	[Fact]
	public void TrophiesOpenWhenTheirConditionsHold()
	{
		// 5 perfect levels without hints, 40 more with one star and a hint; all buffs at the top; 4999 coins
		var g = Profile("Ann", 4999, 46, i => i < 5 ? 7 : i < 45 ? 9 : 0, Enumerable.Range(0, 30).Select(i => i < 5 ? 2 : 0).ToArray());
		var o = g.Do("click Play", "click Office");
		Assert.Equal(new[] { 0, 1, 9 }, Opened(g));
		foreach (var c in new[] { "0/count: 5/5", "1/count: 45/45", "2/count: 45/90", "3/count: 5/10", "4/count: 5/30", "5/count: 4999/5000", "6/count: 55/360" })
			Assert.Contains("trophy_" + c, o);
		// UpgradeBuff4 is already at 2, so the shop tells that it is owned.
		Assert.Contains("TextComment: Already yours!", g.Do("click ButtonClose", "click UpgradeBuff4"));
		// every level won with three stars, perfect, two hints; buffs at level 1, all decor bought; 5000 coins
		g = Profile("Ann", 5000, 120, i => 23, Enumerable.Repeat(1, 30).ToArray());
		o = g.Do("click Play", "click Office");
		Assert.Equal(new[] { 1, 2, 3, 5, 6, 7, 10, 11 }, Opened(g));
		Assert.Contains("trophy_8/count: 0/55", o);
		// With all 120 levels saved as 23, trophy 6 is full and trophy 8 stays at 0.
		Assert.Contains("trophy_6/count: 360/360", o);
		Assert.Equal(0, g.Errors);
	}
}
