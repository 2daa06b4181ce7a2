using System.Text.RegularExpressions;

// Ways through the game that several tests take.
public static class Play
{
	// A new profile on the map of chapter 1, with its first dialog and the map's help closed.
	public static Game NewOnMap(string name = "Ann")
	{
		var g = new Game();
		// Three Next clicks go through the first dialog. ButtonClose closes the help the map opens
		// after it.
		g.Do("type Editor " + name, "click ButtonOK", "click Play", "click Next", "click Next", "click Next", "click ButtonClose");
		return g;
	}

	/// <summary>
	/// Returns "" when no Offer is shown, as after the level ends.
	/// </summary>
	public static string Offer(string shown) => Regex.Match(shown, @"Offer/num: (\d)").Groups[1].Value;

	// A covered cell of the offered colour, or of another one.
	public static string Cell(string shown, bool offered = true)
	{
		string offer = Offer(shown);
		// First throws if no cell matches, for example a mistake asked for when every covered cell
		// has the offered colour.
		return Regex.Matches(shown, @"(cell_\d+_\d+)/num: (\d)").First(m => (m.Groups[2].Value == offer) == offered).Groups[1].Value;
	}

	/// <summary>
	/// A click on a cell of another colour counts as a mistake.
	/// </summary>
	public static string Mistake(this Game g, string shown) => g.Do("click " + Cell(shown, false));

	// Places every covered cell with the offered tile; returns what shows then.
	public static string Solve(this Game g, string shown)
	{
		while (Offer(shown) != "" && !shown.Contains("WindowSummary")) shown = g.Do("click " + Cell(shown));
		// The loop ends when the Offer disappears or the summary shows, whichever comes first.
		return shown;
	}

	// Opens level n on the map, makes the mistakes and places every tile; the summary is open after it.
	public static string Win(this Game g, int level, int mistakes = 0)
	{
		string shown = g.Do("click frame_level_" + level);
		for (int i = 0; i < mistakes; i++) shown = g.Mistake(shown);
		return g.Solve(shown);
	}

	// Closes the summary, then any dialog that the map opens after it.
	public static string CloseSummary(this Game g)
	{
		// Closing the summary may start one or more map dialogs; Next is clicked until none is
		// left.
		string shown = g.Do("click ButtonClose");
		while (shown.Contains("WindowDialog")) shown = g.Do("click Next");
		return shown;
	}

	public static int ActiveChildren(this Game g, string name)
	{
		int n = 0;
		// Counts children active in their own right (activeSelf), whatever their parent's state.
		foreach (var t in g.Find(name).transform) if (t.gameObject.activeSelf) n++;
		return n;
	}
}
