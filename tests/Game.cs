using System.Reflection;
using System.Runtime.Loader;

// One run of the game as the host starts it, in a load context of its own (fresh statics), with its own
// save folder; commands go through HostSession as the host's typed ones do.
public sealed class Game
{
	public readonly string Dir;
	readonly Assembly game, engine;
	readonly dynamic session;

	public Game(string dir = null)
	{
		// Each Game gets a fresh temp folder unless one is passed in. Restart passes Dir back so
		// the new run reads the same save files.
		Dir = dir ?? Directory.CreateTempSubdirectory("mosaic").FullName;
		// A new load context per Game gives the game's static fields (Reg and the rest) their
		// start values. Sharing one context would carry state from one test into the next.
		var ctx = new Context();
		var host = ctx.LoadFromAssemblyName(new AssemblyName("Host"));
		game = ctx.LoadFromAssemblyName(new AssemblyName("Game"));
		engine = ctx.LoadFromAssemblyName(new AssemblyName("UnityEngine"));
		session = Activator.CreateInstance(host.GetType("HostSession"), Dir);
	}

	// Runs the commands; returns what the host prints after the last one.
	public string Do(params string[] commands)
	{
		// Show runs first so that Do() with no commands still returns the current screen.
		string shown = session.Show();
		foreach (var c in commands) shown = session.Run(c);
		return shown;
	}

	public dynamic Find(string name) => session.Find(name);

	// A component (by class name) of the object Find finds.
	public dynamic Component(string name, string type) => Find(name).GetComponent(game.GetType(type) ?? engine.GetType(type));

	// A static field or property of a game class (Reg.LevelMax ...).
	public dynamic Static(string type, string member)
	{
		var t = game.GetType(type) ?? engine.GetType(type);
		var f = t.GetField(member, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
		// If the member is neither a static field nor a static property, GetProperty returns null
		// and this line throws.
		return f != null ? f.GetValue(null) : t.GetProperty(member, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
	}

	// Calls a static method of a game class (GameTimer.GetTime ...).
	public dynamic Call(string type, string method, params object[] args) => game.GetType(type).GetMethod(method).Invoke(null, args);

	public int Errors => (int)Static("UnityEngine.Debug", "ErrorCount");

	// A new start of the game on the same save folder.
	public Game Restart() => new Game(Dir);

	class Context : AssemblyLoadContext
	{
		protected override Assembly Load(AssemblyName name)
		{
			var path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
			// Only these four load from the test folder into this context. Returning null leaves
			// every other assembly to the default context, so the tests and the game share those.
			return name.Name is "UnityEngine" or "Game" or "Scenes" or "Host" ? LoadFromAssemblyPath(path) : null;
		}
	}
}
