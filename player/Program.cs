// The console player: does the engine's part. It registers the scene builders, loads Intro, runs frames
// and then takes a person's commands from standard input, printing what the screen holds on "show".
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		Start();
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null)
		{
			if (!Command(line)) break;
		}
	}

	/// <summary>Starts the program afresh: the scenes, the seed, the Intro scene and its first second.</summary>
	public static void Start()
	{
		Engine.Reset();
		Scenes.Register();
		int seed;
		if (int.TryParse(Environment.GetEnvironmentVariable("SEED"), out seed)) UnityEngine.Random.InitState(seed);
		Engine.Load("Intro");
		Engine.Run(1f);
	}

	/// <summary>Carries out one command line; false when the program is to end.</summary>
	public static bool Command(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		string rest = w.Length > 1 ? line.Trim().Substring(w[0].Length).Trim() : "";
		GameObject go = w.Length > 1 ? GameObject.Find(w[1]) : null;
		switch (w[0])
		{
			case "quit":
				return false;
			case "tap":
				if (go == null || go.GetComponent<UIButtonMessage>() == null)
				{
					Console.WriteLine("no button " + rest + " on screen");
					return true;
				}
				go.SendMessage("OnClick");
				Step();
				break;
			case "drag":
				float x, y;
				if (go == null || w.Length < 4 || !float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out x) || !float.TryParse(w[3], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
				{
					Console.WriteLine("usage: drag NAME X Y, with NAME on screen");
					return true;
				}
				go.SendMessage("OnPress", true);
				Input.Touch(x, y);
				Step();
				Input.Release();
				Step();
				break;
			case "back":
				Input.Back();
				Step();
				break;
			case "wait":
				float s;
				if (w.Length > 1 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out s)) Engine.Run(s);
				break;
			case "show":
				if (w.Length > 1 && go == null) Console.WriteLine("no " + rest + " on screen");
				else if (go != null) Show(go, 0);
				else foreach (GameObject root in Engine.Roots()) Show(root, 0);
				break;
			case "pause":
				Engine.Pause();
				Step();
				break;
			case "peer":
				Peer(w.Length > 1 ? w[1] : "", w.Length > 2 ? rest.Substring(w[1].Length).Trim() : "");
				Step();
				break;
			case "dialog":
				if (AndroidDialog.current == null) Console.WriteLine("no dialog open");
				else AndroidDialog.current.Answer(rest == "yes" ? AndroidDialogResult.YES : AndroidDialogResult.NO);
				Step();
				break;
			default:
				Console.WriteLine("commands: tap NAME, drag NAME X Y, back, wait SECONDS, show [NAME], pause, peer join|leave|drop|say TEXT|invite ID, dialog yes|no, quit");
				break;
		}
		return !Engine.quit;
	}

	/// <summary>A frame; when it loaded a scene, one more, so the new scene has started before the next command.</summary>
	static void Step()
	{
		string level = Engine.loadedLevel;
		Engine.Frame();
		if (Engine.loadedLevel != level) Engine.Frame();
	}

	static void Peer(string what, string text)
	{
		GooglePlayRTM rtm = SA_Singleton<GooglePlayRTM>.instance;
		if (what == "join") rtm.Join();
		else if (what == "leave") rtm.Leave();
		else if (what == "drop") rtm.Drop();
		else if (what == "say") rtm.Say(text);
		else if (what == "invite") rtm.Invite(text);
		else Console.WriteLine("usage: peer join|leave|drop|say TEXT|invite ID");
	}

	/// <summary>One line an active object: name, screen position (pixels, bottom-left origin) and what it shows.</summary>
	public static void Show(GameObject go, int depth)
	{
		if (!go.activeInHierarchy) return;
		Vector3 p = go.transform.position;
		StringBuilder line = new StringBuilder(new string(' ', depth * 2) + go.name);
		line.Append(" (" + Math.Round(p.x + Screen.width / 2) + ", " + Math.Round(p.y + Screen.height / 2) + ")");
		foreach (Component c in go.components)
		{
			if (c is UISprite && ((UISprite)c).spriteName != "") line.Append(" sprite " + ((UISprite)c).spriteName);
			if (c is UILabel) line.Append(" label \"" + ((UILabel)c).text.Replace("\n", "\\n") + "\"");
			if (c is UITexture) line.Append(" texture " + (((UITexture)c).mainTexture ? ((UITexture)c).mainTexture.name : "none"));
			if (c is UIWidget && ((UIWidget)c).alpha < 1f) line.Append(" alpha " + ((UIWidget)c).alpha.ToString("0.##", CultureInfo.InvariantCulture));
			if (c is UIWidget && !((UIWidget)c).enabled) line.Append(" hidden");
			if (c is UIButtonMessage && !((UIButtonMessage)c).enabled) line.Append(" button off");
			if (c is Animation && ((Animation)c).isPlaying) line.Append(" anim " + ((Animation)c).clip);
		}
		Console.WriteLine(line);
		foreach (Transform t in go.transform) Show(t.gameObject, depth + 1);
	}
}
