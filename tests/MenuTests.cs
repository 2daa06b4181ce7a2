/// <summary>
/// Checks the main menu through the host: profiles, settings, help, and quitting. Started gives a
/// game whose first profile, Ann, has just been named, and Save reads a profile's save{i}.sav
/// straight from the game's folder, so the tests can check what reached disk; Restart starts a new
/// game on the same folder to check what comes back.
/// </summary>
public class MenuTests
{
	static Game Started()
	{
		var g = new Game();
		g.Do("type Editor Ann", "click ButtonOK");
		return g;
	}

	// A component of a shown object, by the engine stand-in's type name.
	static dynamic Get(Game g, string name, string type) => g.Component(name, "UnityEngine." + type);

	static string Save(Game g, int i) => File.ReadAllText(Path.Combine(g.Dir, $"save{i}.sav"));

	[Fact]
	public void ProfilesCreateSelectDeleteAndContinue()
	{
		var g = Started();
		var shown = g.Do("click Profiles");
		// The trailing newline makes the match cover the whole label.
		Assert.Contains("Profile0/Label: Ann\n", shown);
		Assert.DoesNotContain("Profile1", shown);
		// The selected profile's image shows the button's highlighted sprite.
		Assert.Equal(Get(g, "Profile0", "UI.Button").spriteState.highlightedSprite, Get(g, "Profile0", "UI.Image").sprite);
		// A name that already exists leaves ButtonOK unclickable, and the window then comments on
		// it.
		Assert.Contains("ButtonOK is not clickable", g.Do("click ButtonCreate", "type Editor Ann", "click ButtonOK"));
		Assert.Contains("Comment: This name is taken", g.Do());
		Assert.Contains("Profile1/Label: Bob\n", g.Do("type Editor Bob", "click ButtonOK"));
		// The second profile is written to save1.sav.
		Assert.Contains("\"PlayerName\":\"Bob\"", Save(g, 1));
		Assert.Contains("WelcomePlayer: WELCOME Ann !", g.Do("click Profile0", "click ButtonContinue"));
		Assert.Equal(0, g.Errors);

		var h = g.Restart();
		// After the restart the profile last selected, Ann, is welcomed again without any click.
		Assert.Contains("WelcomePlayer: WELCOME Ann !", h.Do());
		// Cancelling the confirmation keeps both profiles.
		Assert.Contains("Profile1/Label: Bob", h.Do("click Profiles", "click ButtonDelete", "click ButtonCancel"));
		shown = h.Do("click ButtonDelete", "click ButtonOK");
		Assert.Contains("Profile0/Label: Bob\n", shown);
		Assert.DoesNotContain("Profile1", shown);
		Assert.False(File.Exists(Path.Combine(g.Dir, "save1.sav")));
		// Deleting removes Ann, the current profile; Bob moves up to Profile0, his data now sits
		// in save0.sav and save1.sav is gone.
		Assert.Contains("\"PlayerName\":\"Bob\"", Save(g, 0));
		Assert.Contains("WelcomePlayer: WELCOME Bob !", h.Do("click ButtonContinue"));
		Assert.Equal(0, h.Errors);
	}

	[Fact]
	public void FiveProfilesFillTheListAndDeletingOneInTheMiddleShiftsTheRest()
	{
		var dir = Directory.CreateTempSubdirectory("mosaic").FullName;
		// Five minimal saves, each with only ID and PlayerName, are written before the game
		// starts.
		for (int i = 0; i < 5; i++) File.WriteAllText(Path.Combine(dir, $"save{i}.sav"), $"{{\"ID\":{i},\"PlayerName\":\"P{i}\"}}");
		var g = new Game(dir);
		Assert.Contains("WELCOME P4 !", g.Do());
		Assert.Contains("Profile4/Label: P4", g.Do("click Profiles"));
		// With five profiles the list is full and ButtonCreate refuses.
		Assert.Contains("ButtonCreate is not clickable", g.Do("click ButtonCreate"));
		var shown = g.Do("click Profile2", "click ButtonDelete", "click ButtonOK");
		Assert.Contains("Profile2/Label: P3\n", shown);
		Assert.Contains("Profile3/Label: P4\n", shown);
		Assert.DoesNotContain("Profile4", shown);
		Assert.False(File.Exists(Path.Combine(dir, "save4.sav")));
		// Deleting the third profile shifts P3 and P4 up one slot each, rewrites their files and
		// removes the last one, save4.sav.
		Assert.Contains("\"PlayerName\":\"P3\"", Save(g, 2));
		// With four profiles left, creating one opens the name window again.
		Assert.Contains("WindowEdit", g.Do("click ButtonCreate"));
		Assert.Equal(0, g.Errors);
	}

	[Fact]
	public void SettingsComeBackAfterARestart()
	{
		var g = Started();
		g.Do("click Settings", "slide SliderSound 0.2", "slide SliderMusic 0.7", "click Tiles/2", "click Colors/3", "click ToggleCursor", "click ToggleFullscreen");
		// Toggling fullscreen off leaves a 1366-wide screen and Reg.Fullscreen false.
		Assert.Equal(1366, g.Static("UnityEngine.Screen", "width"));
		Assert.False(g.Static("Reg", "Fullscreen"));
		Assert.Contains("Expert: no hints", g.Do("click ToggleExpert"));
		g.Do("click ButtonCancel");
		Assert.False(g.Static("Reg", "ExpertMode"));
		// Cancel undoes the expert toggle both in Reg.ExpertMode and in the toggle itself.
		Assert.False(Get(g, "ToggleExpert", "UI.Toggle").isOn);
		g.Do("click ToggleExpert", "click ButtonOK");
		Assert.True(g.Static("Reg", "ExpertMode"));
		// The last of the 14 credit lines, Line13, is shown.
		Assert.Contains("WindowCredits(Clone)/Window/Line13: ", g.Do("click ButtonCredits"));
		Assert.DoesNotContain("WindowCredits", g.Do("click ButtonClose"));
		Assert.DoesNotContain("WindowSettings", g.Do("click ButtonContinue"));
		Assert.Equal(0, g.Errors);

		var h = g.Restart();
		h.Do("click Settings");
		Assert.Equal(0.2f, Get(h, "SliderSound", "UI.Slider").value);
		Assert.Equal(0.7f, Get(h, "SliderMusic", "UI.Slider").value);
		// The music volume is applied to the audio source itself, not only to the slider.
		Assert.Equal(0.7f, h.Static("Reg", "AudioMusic").volume);
		Assert.True(Get(h, "Tiles/2", "UI.Toggle").isOn);
		Assert.True(Get(h, "Colors/3", "UI.Toggle").isOn);
		// The toggles of a group are exclusive, so Colors/3 being on turns the default Colors/1
		// off.
		Assert.False(Get(h, "Colors/1", "UI.Toggle").isOn);
		Assert.True(Get(h, "ToggleCursor", "UI.Toggle").isOn);
		Assert.True(Get(h, "ToggleExpert", "UI.Toggle").isOn);
		Assert.Equal(0, h.Errors);
	}

	[Fact]
	public void HelpTurnsItsFivePagesAndCloses()
	{
		var g = Started();
		var shown = g.Do("click Help");
		Assert.Contains("LabelPages: 1/5", shown);
		Assert.Contains("Page1/Line6: ", shown);
		Assert.DoesNotContain("Page2", shown);
		// On page 1 the left button is not shown, so the host reports it missing.
		Assert.Contains("no ButtonLeft", g.Do("click ButtonLeft"));
		shown = g.Do("click ButtonRight");
		Assert.Contains("LabelPages: 2/5", shown);
		Assert.Contains("Page2/Line5: ", shown);
		Assert.DoesNotContain("Page1", shown);
		// Three more steps right reach the last of the five pages, where the right button
		// disappears.
		Assert.Contains("LabelPages: 5/5", g.Do("click ButtonRight", "click ButtonRight", "click ButtonRight"));
		Assert.Contains("no ButtonRight", g.Do("click ButtonRight"));
		Assert.Contains("LabelPages: 4/5", g.Do("click ButtonLeft"));
		Assert.DoesNotContain("WindowHelp", g.Do("click ButtonClose"));
		// After the help closes, the Play button is fully opaque again.
		Assert.Equal(1f, Get(g, "Play", "SpriteRenderer").color.a);
		Assert.Equal(0, g.Errors);
	}

	[Fact]
	public void ExitAsksAndOnlyOkQuits()
	{
		var g = Started();
		Assert.Contains("WindowConfirm(Clone)/Window/Text: Are you sure you want to quit?", g.Do("click Exit"));
		Assert.DoesNotContain("WindowConfirm", g.Do("click ButtonCancel"));
		// Cancelling leaves Runtime.QuitRequested false; only OK sets it.
		Assert.False(g.Static("UnityEngine.Runtime", "QuitRequested"));
		g.Do("click Exit", "click ButtonOK");
		Assert.True(g.Static("UnityEngine.Runtime", "QuitRequested"));
		Assert.Equal(0, g.Errors);
	}
}
