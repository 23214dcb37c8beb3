// Stand-in for the Android plug-in's Google Play Games part (sign-in, leaderboards, achievements) and the
// Play Games service behind it. There is no Google server: sign-in succeeds at once as PLAYER_NAME, scores
// are kept in GAME_DATA/scores.txt ("board<TAB>playerId<TAB>name<TAB>score" lines, so other players'
// scores can be written there as input), achievements in memory (updates reported on the next frame, as the
// service answers later), and the Play Games screens are printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class GooglePlayerTemplate
{
	public string playerId;
	public string name;
	public bool hasIconImage;
	public string iconImageUrl;
}

public class GPScore
{
	public long score;
	public string playerId;
}

public class GPLeaderBoard
{
	public string id;
	public readonly List<GPScore> scores = new List<GPScore>();

	/// <summary>The stand-in keeps one all-time global list, best first.</summary>
	public List<GPScore> GetScoresList(GPBoardTimeSpan span, GPCollectionType type) { return new List<GPScore>(scores); }
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	public static GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;

	public void connect()
	{
		string name = Environment.GetEnvironmentVariable("PLAYER_NAME");
		if (string.IsNullOrEmpty(name)) name = "Player";
		GooglePlayManager.instance.player = new GooglePlayerTemplate { playerId = name, name = name };
		state = GPConnectionState.STATE_CONNECTED;
		Debug.Log("play games: signed in as " + name);
		dispatch("player_connected");
		dispatch("connection_result_received", state);
	}
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	public GooglePlayerTemplate player = new GooglePlayerTemplate { playerId = "", name = "" };
	/// <summary>An achievement's id and whether it is now unlocked.</summary>
	public event Action<string, bool> ActionAchievementUpdated;

	static readonly Dictionary<string, int> totals = new Dictionary<string, int>
	{
		{ "1", 10 }, { "2", 50 }, { "3", 100 }, { "11", 5 }, { "12", 20 }, { "13", 50 },
		{ "14", 2 }, { "15", 10 }, { "16", 20 }, { "17", 40 }, { "18", 100 }, { "19", 200 },
		{ "20", 1 }, { "21", 1 }, { "22", 1 }, { "23", 1 }
	};
	readonly Dictionary<string, int> steps = new Dictionary<string, int>();
	readonly HashSet<string> unlocked = new HashSet<string>();

	static string ScoresFile() { return Path.Combine(PlayerPrefs.DataFolder(), "scores.txt"); }

	List<string[]> Rows()
	{
		List<string[]> rows = new List<string[]>();
		if (!File.Exists(ScoresFile())) return rows;
		foreach (string line in File.ReadAllLines(ScoresFile()))
		{
			string[] r = line.Split('\t');
			long s;
			if (r.Length == 4 && long.TryParse(r[3], out s)) rows.Add(r);
		}
		return rows;
	}

	public GooglePlayerTemplate GetPlayerById(string playerId)
	{
		if (playerId == player.playerId) return player;
		foreach (string[] r in Rows())
		{
			if (r[1] == playerId) return new GooglePlayerTemplate { playerId = r[1], name = r[2] };
		}
		return null;
	}

	/// <summary>Keeps the player's best score on the board.</summary>
	public void SubmitScore(string board, long score)
	{
		Debug.Log("play games: submit " + score + " to " + board);
		List<string> lines = new List<string>();
		bool kept = false;
		foreach (string[] r in Rows())
		{
			if (r[0] == board && r[1] == player.playerId)
			{
				kept = true;
				if (long.Parse(r[3]) < score) r[3] = score.ToString();
			}
			lines.Add(string.Join("\t", r));
		}
		if (!kept) lines.Add(board + "\t" + player.playerId + "\t" + player.name + "\t" + score);
		File.WriteAllLines(ScoresFile(), lines);
	}

	public GPLeaderBoard LoadTopScores(string board, int max)
	{
		GPLeaderBoard result = new GPLeaderBoard { id = board };
		foreach (string[] r in Rows())
		{
			if (r[0] == board) result.scores.Add(new GPScore { playerId = r[1], score = long.Parse(r[3]) });
		}
		result.scores.Sort((a, b) => b.score.CompareTo(a.score));
		if (result.scores.Count > max) result.scores.RemoveRange(max, result.scores.Count - max);
		return result;
	}

	public void ShowLeaderBoardsUI() { Debug.Log("play games: leaderboards screen"); }

	public void ShowAchievementsUI() { Debug.Log("play games: achievements screen"); }

	public void UnlockAchievement(string id)
	{
		unlocked.Add(id);
		Debug.Log("play games: achievement " + id + " unlocked");
		StartCoroutine(Report(id, true));
	}

	/// <summary>The service's answer comes on a later frame, not inside the game's call.</summary>
	IEnumerator Report(string id, bool now)
	{
		yield return null;
		if (ActionAchievementUpdated != null) ActionAchievementUpdated(id, now);
	}

	/// <summary>An incremental achievement unlocks when its steps reach its total.</summary>
	public void IncrementAchievement(string id, int count)
	{
		int total;
		if (!totals.TryGetValue(id, out total))
		{
			UnlockAchievement(id);
			return;
		}
		int now;
		steps.TryGetValue(id, out now);
		steps[id] = Math.Min(total, now + count);
		Debug.Log("play games: achievement " + id + " " + steps[id] + "/" + total);
		if (steps[id] >= total && !unlocked.Contains(id)) UnlockAchievement(id);
		else StartCoroutine(Report(id, unlocked.Contains(id)));
	}
}
