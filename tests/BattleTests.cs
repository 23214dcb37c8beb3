/*
 * Plays the battle screen through Play, acting as the opponent with peer commands and checking
 * both the "rtm send:" lines the game prints and the objects on screen. Battle taps OpenBattle and
 * waits 1.2 s for the search to begin. Started then has the peer join and send LEVEL and START
 * with Bob's record, and waits 3.1 s so that the tests can expect block_1 on the board. Each test
 * keeps its Play in a using block, so Dispose fails the test if the engine logged errors.
 */
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The opponent is played with the player's peer and dialog commands; what the game sends is printed.</summary>
public class BattleTests
{
	/// <summary>
	/// The replay test shows a win turning the game's own 0,0,0 into 1,0,2. Read that way, the
	/// fields are animal, country, wins, losses, points and name, so Bob is animal 3 from KR with 5
	/// wins.
	/// </summary>
	const string Bob = "3,KR,5,2,10,Bob";

	static Play Battle()
	{
		Play p = new Play();
		p.Do("tap OpenBattle", "wait 1.2");
		return p;
	}

	static Play Started()
	{
		Play p = Battle();
		p.Do("peer join", "peer say LEVEL=" + Bob, "peer say START=" + Bob, "wait 3.1");
		return p;
	}

	/// <summary>
	/// Regex.Escape makes the text match only literally, so a dot in it is not read as a pattern.
	/// </summary>
	static int Count(Play p, string text) { return Regex.Matches(p.Output, Regex.Escape(text)).Count; }

	static string Label(string name) { return Play.Get<UILabel>(name).text; }

	[Fact]
	public void MatchingShowsMyRecordAndSendsMyLevelEverySecondOnceTheRoomIsActive()
	{
		using (Play p = Battle())
		{
			Assert.Contains("rtm: looking for 1-1 players", p.Output);
			Assert.Equal("Find Player", Label("find"));
			Assert.Equal(0f, GameObject.Find("Panel_Connect").transform.localPosition.x);
			Assert.Equal("animal_1", Play.Get<UISprite>("animalImg").spriteName);
			Assert.Equal("us-hd", Play.Get<UISprite>("countryImg").spriteName);
			Assert.Equal("SearchAnim", Play.Get<Animation>("icon_Connect").clip);
			p.Do("peer join");
			Assert.Equal("Connect", Label("find"));
			// The join makes the room active, and in the 2.1 s that follow the game sends its
			// LEVEL twice, once a second.
			p.Do("wait 2.1");
			Assert.Equal(2, Count(p, "rtm send: LEVEL=1,US,0,0,0,Player"));
		}
	}

	[Fact]
	public void TheOpponentsLevelOrStartShowsThemAndStartsTheGameOnce()
	{
		using (Play p = Battle())
		{
			p.Do("peer join", "peer say LEVEL=" + Bob);
			Assert.Equal("animal_3", Play.Get<UISprite>("g_animalImg").spriteName);
			Assert.Equal("kr-hd", Play.Get<UISprite>("g_countryImg").spriteName);
			Assert.Equal("5", Label("g_win"));
			Assert.Equal("Bob", Label("guestName"));
			Assert.Equal("kr-hd", GameObject.Find("Panel_guest").transform.FindChild("flag").GetComponent<UISprite>().spriteName);
			Assert.Contains("rtm send: START=1,US,0,0,0,Player", p.Output);
			Assert.False(GameObject.Find("block_1"));
			// The opponent's LEVEL alone makes the game answer with its own START. The board fills
			// only after the 3 s countdown, when the connect panel has slid out to x 2000.
			p.Do("wait 3.1");
			Assert.True(GameObject.Find("block_1"));
			Assert.Equal(2000f, GameObject.Find("Panel_Connect").transform.localPosition.x);
		}
		using (Play p = Battle())
		{
			// The first START has a name that the label is expected to show as PLAYER, and a
			// second START from Bob follows. Only one START goes out and the first record stays
			// shown.
			p.Do("peer join", "peer say START=3,KR,5,2,10,김", "peer say START=" + Bob);
			Assert.Equal(1, Count(p, "rtm send: START="));
			Assert.Equal("PLAYER", Label("guestName"));
			p.Do("wait 3.1");
			Assert.True(GameObject.Find("block_3"));
		}
	}

	[Fact]
	public void DropsAndClearsAreSentAndTheOpponentsMovesDrawOnTheSmallBoard()
	{
		using (Play p = Started())
		{
			int color = Play.Get<BLOCK>("block_1").colorNum;
			p.Do(GameTests.Aim("block_1", 0, 0));
			// Each dropped cell goes out as a column digit, a row digit and a color digit followed
			// by a colon, so block_1 at 0,0 begins with 00 and its color.
			Assert.Contains("rtm send: ADDBLOCK=00" + color + ":", p.Output);
			// The score travels as what is left of 500. One point sends 499 while the label reads
			// 1/500, and the opponent's 120 below reads as 380/500.
			Assert.Contains("rtm send: SCORE=499", p.Output);
			Assert.Equal("1/500", Label("myScore"));
			Assert.Equal(119, GameObject.Find("MultiManager").transform.FindChild("guage").GetComponent<UISprite>().width);
			p.Do("wait 0.4");
			GameTests.Fill(2, 1, 9, 1);
			// Row 1 is filled from column 2 to 9, so block_3 at 0,1 completes it, and REMOVEBLOCK
			// lists the cleared cells up to 91.
			p.Do(GameTests.Aim("block_3", 0, 1), "wait 1");
			Assert.Contains("rtm send: REMOVEBLOCK=", p.Output);
			Assert.Contains("91,:", p.Output);

			p.Do("peer say ADDBLOCK=003:013:", "peer say SCORE=120");
			Assert.True(Play.Get<UISprite>("cube01").enabled);
			Assert.Equal(BLOCKDATA.GetColor(3).ToString(), Play.Get<UISprite>("cube00").color.ToString());
			Assert.Equal("380/500", GameObject.Find("Panel_guest").transform.FindChild("score").GetComponent<UILabel>().text);
			Assert.Equal(28, GameObject.Find("Panel_guest").transform.FindChild("guage").GetComponent<UISprite>().width);
			p.Do("peer say REMOVEBLOCK=00,:01,:", "wait 0.2");
			Assert.False(Play.Get<UISprite>("cube01").enabled);

			// Setting the private score field to 1 through reflection makes the next drop end the
			// battle, with WIN sent.
			typeof(MultiManager).GetField("score", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Play.Get<MultiManager>("MultiManager"), 1);
			p.Do(GameTests.Aim("block_2", 4, 4));
			Assert.Contains("rtm send: WIN", p.Output);
			Assert.Equal("win", Play.Get<UISprite>("winImg").spriteName);
		}
	}

	[Fact]
	public void ClearingTwoLinesAttacksAndAnAttackRemovesMyCells()
	{
		using (Play p = Started())
		{
			// Row 0 from column 1 and column 0 from row 1 lack only cell 0,0. Block_1 dropped
			// there clears two lines, which sends ATTACK=2 and shows two attack effects.
			GameTests.Fill(1, 0, 9, 0);
			GameTests.Fill(0, 1, 0, 9);
			p.Do(GameTests.Aim("block_1", 0, 0));
			Assert.Contains("rtm send: ATTACK=2", p.Output);
			Assert.Equal(2, Regex.Matches(p.Show("effPanel"), "attack").Count);
			p.Do("wait 2.5");
			Assert.Equal("AttackGuestAni", Play.Get<Animation>("Panel_guest").clip);

			// Cells 5,5 and 5,6 are filled first so that the opponent's attack of 2 has cells to
			// take; 2.5 s after ATTACKREMOVE they are empty.
			GameTests.Fill(5, 5, 5, 6);
			p.Do("peer say ATTACK=2");
			Assert.Contains("rtm send: ATTACKREMOVE=5", p.Output);
			p.Do("wait 2.5");
			Assert.Equal(0, GameTests.Board().nums[5, 5] + GameTests.Board().nums[5, 6]);
			Assert.False(GameTests.Board().grid[5, 5].GetComponent<CUBE>().inner.enabled);
		}
	}

	[Fact]
	public void WithNoMoveTheCountdownDealsNewBlocksAndChecksAgain()
	{
		using (Play p = Started())
		{
			// On this checkerboard plus cell 1,1, the timer reads 5 after block_1's drop, so the
			// battle counts down instead of ending. Past 1 the blocks are dealt again and the
			// count restarts.
			for (int x = 0; x < 10; x++) for (int y = 0; y < 10; y++) if ((x + y) % 2 == 1 && (x > 1 || y > 1)) GameTests.Fill(x, y, x, y);
			GameTests.Fill(1, 1, 1, 1);
			p.Do(GameTests.Aim("block_1", 0, 0), "wait 0.5");
			Assert.Equal("5", Label("timeLabel"));
			p.Do("wait 3.9");
			Assert.Equal("1", Label("timeLabel"));
			Assert.True(GameObject.Find("block_1"));
			p.Do("wait 1");
			Assert.Equal("5", Label("timeLabel"));
		}
	}

	[Fact]
	public void TheResultIsShownStoredSubmittedAndTheScoresReloaded()
	{
		using (Play p = Started())
		{
			p.Do("peer say WIN");
			Assert.Equal("lose", Play.Get<UISprite>("winImg").spriteName);
			Assert.Equal(1, PlayerPrefs.GetInt("multi_lose"));
			Assert.Equal("1", Label("lose"));
		}
		using (Play p = Started())
		{
			// Setting viewRanking to 1 lets the test check that it is back at 0 once the win is
			// stored and the score is submitted.
			Vars.viewRanking = 1;
			p.Do("peer say LOSE");
			Assert.Equal("win", Play.Get<UISprite>("winImg").spriteName);
			Assert.Equal(2, PlayerPrefs.GetInt("multi_point"));
			Assert.Equal(1, PlayerPrefs.GetInt("multi_win"));
			Assert.Contains("leaderboard_battle_rank\tPlayer\tPlayer\t22184301", File.ReadAllText(Path.Combine(p.data, "scores.txt")));
			Assert.Equal(0, Vars.viewRanking);
			Assert.Equal(2, Vars.achievement_3);
			Assert.DoesNotContain("play games: achievement 15 ", p.Output);
			Assert.True(Play.Get<UIButtonMessage>("replayBtn").enabled);
		}
		// An opponent who leaves or drops out gives a win, but replay is switched off and its
		// button is dimmed to alpha 0.35.
		foreach (string leaving in new[] { "peer leave", "peer drop" })
		{
			using (Play p = Started())
			{
				p.Do(leaving);
				Assert.Equal("win", Play.Get<UISprite>("winImg").spriteName);
				Assert.False(Play.Get<UIButtonMessage>("replayBtn").enabled);
				Assert.Equal(0.35f, Play.Get<UISprite>("replayBtn").alpha);
			}
		}
	}

	[Fact]
	public void BothReplaysStartANewGameAndBackReturnsToTheTitle()
	{
		using (Play p = Started())
		{
			// Our REPLAY carries the record after the win. Once the opponent's REPLAY arrives,
			// both marks show, and 3.1 s later a new game starts.
			p.Do("peer say LOSE", "tap replayBtn");
			Assert.Contains("rtm send: REPLAY=1,US,1,0,2,Player", p.Output);
			Assert.True(GameObject.Find("replay_Me"));
			Assert.False(GameObject.Find("replay_Guest"));
			p.Do("peer say REPLAY=" + Bob);
			Assert.True(GameObject.Find("replay_Guest"));
			p.Do("wait 3.1");
			Assert.True(GameObject.Find("block_1"));
			Assert.False(GameObject.Find("replay_Me"));
			Assert.Equal(2000f, GameObject.Find("Panel_Connect").transform.localPosition.x);
			p.Do("peer say WIN", "tap backBtn", "wait 0.1");
			Assert.Equal("Title", Engine.loadedLevel);
			Assert.Contains("ad interstitial: shown", p.Output);
		}
	}

	[Fact]
	public void AnInvitationIsAcceptedOrOpensTheInbox()
	{
		using (Play p = Battle())
		{
			// An invitation opens a dialog: yes joins that room and sends LEVEL within a second,
			// while no opens the invitation inbox.
			p.Do("peer invite room42");
			Assert.Contains("dialog: ", p.Output);
			p.Do("dialog yes");
			Assert.Contains("rtm: accepted invitation room42", p.Output);
			p.Do("wait 1");
			Assert.Contains("rtm send: LEVEL=1,US,0,0,0,Player", p.Output);
			p.Do("peer invite room43", "dialog no");
			Assert.Contains("rtm: invitation inbox screen", p.Output);
		}
	}

	[Fact]
	public void PausingBeforeTheStartLeavesAndRematchesAndTheBackgroundLosesAStartedBattle()
	{
		using (Play p = Battle())
		{
			// Back before the start leaves the room, so a join then sends no LEVEL. A second back
			// starts a new search that works like the first.
			p.Do("back");
			Assert.Contains("rtm: left the room", p.Output);
			Assert.True(Vars.banner.IsVisible);
			p.Do("peer join", "wait 1.1");
			Assert.Equal(0, Count(p, "rtm send: LEVEL="));
			p.Do("back", "wait 0.4");
			Assert.Equal(2, Count(p, "rtm: looking for"));
			Assert.Equal("Find Player", Label("find"));
			p.Do("peer join", "wait 2.1");
			Assert.Equal(2, Count(p, "rtm send: LEVEL="));
		}
		using (Play p = Started())
		{
			// Going to the background in a started battle leaves the room and stores a loss, with
			// replay off.
			p.Do("pause");
			Assert.Contains("rtm: left the room", p.Output);
			Assert.Equal("lose", Play.Get<UISprite>("winImg").spriteName);
			Assert.False(Play.Get<UIButtonMessage>("replayBtn").enabled);
			Assert.Equal(1, PlayerPrefs.GetInt("multi_lose"));
		}
	}
}
