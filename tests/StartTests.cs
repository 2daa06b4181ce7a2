/// <summary>
/// Checks the first start on an empty save folder: no name is welcomed, an empty name is refused,
/// characters such as "#x" are dropped, and the chosen name is saved to save0.sav and welcomed
/// again after a restart without the name window.
/// </summary>
public class StartTests
{
	[Fact]
	public void FirstStartAsksTheNameAndWelcomesThePlayer()
	{
		var g = new Game();
		Assert.Contains("WelcomePlayer: WELCOME !", g.Do());
		Assert.Contains("ButtonOK is not clickable", g.Do("type Editor", "click ButtonOK"));
		Assert.Contains("Comment: This name is taken", g.Do());
		Assert.Contains("Editor/Text: Ann\n", g.Do("type Editor Ann#x"));
		Assert.Contains("WelcomePlayer: WELCOME Ann !", g.Do("click ButtonOK"));
		Assert.True(File.Exists(Path.Combine(g.Dir, "save0.sav")));
		var again = g.Restart().Do();
		Assert.Contains("WelcomePlayer: WELCOME Ann !", again);
		Assert.DoesNotContain("WindowEdit", again);
		Assert.Equal(0, g.Errors);
	}
}
