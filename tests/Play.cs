using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the program as a person would: a fresh phone (GAME_DATA), the player's commands, what it printed.</summary>
public class Play : IDisposable
{
	public readonly string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;
	/// <summary>The static fields as a new run of the app has them.</summary>
	static readonly Dictionary<FieldInfo, object> first = new Dictionary<FieldInfo, object>();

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
		foreach (Type t in new[] { typeof(Vars), typeof(G), typeof(GooglePlayConnection), typeof(GPaymnetManager), typeof(AndroidDialog) })
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (f.IsLiteral || f.IsInitOnly) continue;
				if (!first.ContainsKey(f)) first[f] = f.GetValue(null) is Array ? ((Array)f.GetValue(null)).Clone() : f.GetValue(null);
				f.SetValue(null, first[f] is Array ? ((Array)first[f]).Clone() : first[f]);
			}
		}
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
		Assert.True(Engine.errors.Count == 0, string.Join("\n", Engine.errors));
	}
}
