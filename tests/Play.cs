using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the program as a person would: a fresh phone (GAME_DATA), the player's commands, what it printed.</summary>
public class Play : IDisposable
{
	public readonly string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;

	public Play(string lang = "en_US.UTF-8")
	{
		Environment.SetEnvironmentVariable("GAME_DATA", data);
		Environment.SetEnvironmentVariable("LANG", lang);
		Environment.SetEnvironmentVariable("SEED", "1");
		Console.SetOut(output);
		Launch();
	}

	/// <summary>Starts the program again on the same phone, as a new run of the app.</summary>
	public void Launch()
	{
		foreach (Type t in new[] { typeof(Vars), typeof(G), typeof(GooglePlayConnection) }) t.TypeInitializer.Invoke(null, null);
		GPaymnetManager.isInited = false;
		AndroidDialog.current = null;
		Program.Start();
	}

	public void Do(params string[] commands)
	{
		foreach (string c in commands) Program.Command(c);
	}

	public string Output { get { return output.ToString(); } }

	/// <summary>What the screen shows of one object, as the player's show command prints it.</summary>
	public string Show(string name)
	{
		StringWriter w = new StringWriter();
		Console.SetOut(w);
		Program.Command("show " + name);
		Console.SetOut(output);
		return w.ToString();
	}

	public static T Get<T>(string name) where T : class
	{
		GameObject go = GameObject.Find(name);
		Assert.True(go, name + " is not on screen");
		return go.GetComponent<T>();
	}

	public void Dispose()
	{
		Console.SetOut(console);
		Assert.Empty(Engine.errors);
	}
}
