/*
 * Drives the title screen through the Play harness: each test taps buttons, waits, presses back or
 * relaunches, then reads sprites, labels, panel positions, PlayerPrefs and the harness output.
 * Relaunching with p.Launch keeps what PlayerPrefs and the data folder hold, which is how the
 * tests check what a screen stored. Panels open and close by moving on x, so 0 means shown and
 * -1000 or -2000 means put away.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class TitleTests
{
	/// <summary>
	/// Read the sprite name or label text of the component on a named object.
	/// </summary>
	static string Sprite(string name) { return Play.Get<UISprite>(name).spriteName; }
	static string Label(string name) { return Play.Get<UILabel>(name).text; }

	[Fact]
	public void FirstLaunchLocksEveryAnimalAndTheNextLaunchRestoresWhatWasStored()
	{
		using (Play p = new Play())
		{
			Assert.True(Vars.tutorial);
			Assert.Equal(1, PlayerPrefs.GetInt("snd"));
			Assert.Equal(1, PlayerPrefs.GetInt("bgm"));
			Assert.Equal("0", Label("refreshCount"));
			// A first launch writes thirty zero entries, one per animal, each followed by a comma.
			Assert.Equal(string.Concat(System.Linq.Enumerable.Repeat("0,", 30)), PlayerPrefs.GetString("getAnimals"));
			Assert.False(Play.Get<UIButtonMessage>("animal_07").enabled);
			Assert.True(GameObject.Find("animal_07").transform.FindChild("unlock").GetComponent<UILabel>().enabled);
			Assert.Equal("", GameObject.Find("animal_07").transform.FindChild("Aname").GetComponent<UILabel>().text);
			Assert.Equal("animal_lock_big", Sprite("animal_3"));
			Assert.False(Play.Get<UISprite>("animal_2").enabled);

			// Four animals set to 2 and a fifth set to 1; after the relaunch the three animal_N
			// sprites show animals 5, 4 and 3 in that order.
			PlayerPrefs.SetString("getAnimals", "2,2,2,2,1," + string.Concat(System.Linq.Enumerable.Repeat("0,", 25)));
			PlayerPrefs.SetInt("snd", 0);
			PlayerPrefs.SetInt("refreshCount", 4);
			p.Launch();
			Assert.False(Vars.tutorial);
			Assert.Equal("animal_5", Sprite("animal_3"));
			Assert.Equal("animal_4", Sprite("animal_2"));
			Assert.Equal("animal_3", Sprite("animal_1"));
			Assert.Equal("but_off", Sprite("sndBtn"));
			Assert.Equal("4", Label("refreshCount"));
			Assert.Equal("BEAR", GameObject.Find("animal_01").transform.FindChild("Aname").GetComponent<UILabel>().text);
		}
	}

	[Fact]
	public void DailyRewardAddsARefreshOncePerDay()
	{
		using (Play p = new Play())
		{
			Assert.True(GameObject.Find("dailyRewardPanel"));
			p.Do("tap dailyRewardGet");
			Assert.Equal("1", Label("refreshCount"));
			Assert.Equal(1, PlayerPrefs.GetInt("refreshCount"));
			Assert.True(GameObject.Find("dailyRewardPanel"));
			// The panel stays up right after the tap and is gone once 0.4 seconds have passed.
			p.Do("wait 0.4");
			Assert.False(GameObject.Find("dailyRewardPanel"));
			// This stored date keeps the panel from opening again on the same-day relaunch below.
			Assert.Equal(DateTime.Now.ToString("yyyMMdd"), PlayerPrefs.GetString("date"));
			p.Launch();
			Assert.False(GameObject.Find("dailyRewardPanel"));
		}
	}

	[Fact]
	public void AnEarnedAnimalsGiftOpensOnceWithTheBoxAnimationAndAddsARefresh()
	{
		using (Play p = new Play())
		{
			// Animal 1 is opened (2) and animal 2 is earned but unopened (1), which turns on the
			// newAnimal marker.
			PlayerPrefs.SetString("getAnimals", "2,1," + string.Concat(System.Linq.Enumerable.Repeat("0,", 28)));
			p.Launch();
			Assert.True(Play.Get<UISprite>("newAnimal").enabled);
			// A locked animal and an opened one give nothing; only the unopened gift adds a
			// refresh.
			p.Do("tap OpenCollection", "tap animal_03", "tap animal_01");
			Assert.Equal(0, PlayerPrefs.GetInt("refreshCount"));
			p.Do("tap animal_02");
			Assert.Equal(1, PlayerPrefs.GetInt("refreshCount"));
			// Opening sets the entry to 2, so the gift can't be taken twice.
			Assert.StartsWith("2,2,0,", PlayerPrefs.GetString("getAnimals"));
			Assert.False(Play.Get<UISprite>("newAnimal").enabled);
			Assert.False(GameObject.Find("animal_02").transform.FindChild("gift").GetComponent<UISprite>().enabled);
			p.Do("wait 0.4");
			Assert.Equal(new Vector3(0, 100, 0).ToString(), GameObject.Find("getItemBox").transform.localPosition.ToString());
			Assert.Equal("Box_Ani", Play.Get<Animation>("getItemBox").clip);
			Assert.False(GameObject.Find("refreshItem"));
			// The label lags the stored count: still 0 at 2.9 seconds after opening, 1 by 4.1,
			// once the box and refresh item animations have run.
			p.Do("wait 2.5");
			Assert.Equal("RefreshItem_In", Play.Get<Animation>("refreshItem").clip);
			Assert.Equal("0", Label("refreshCount"));
			p.Do("wait 1.2");
			Assert.Equal("1", Label("refreshCount"));
			p.Do("tap CloseCollection");
			Assert.Equal(-1000f, GameObject.Find("collectionPanel").transform.localPosition.x);
		}
	}

	[Fact]
	public void SoundAndMusicSwitchesAreShownStoredAndSilenceTheGame()
	{
		using (Play p = new Play())
		{
			p.Do("tap SetSound", "tap SetBgm");
			Assert.Equal("but_off", Sprite("sndBtn"));
			Assert.Equal("snd_off", Sprite("sndBtn2"));
			Assert.Equal("but_off", Sprite("bgmBtn"));
			// Marks the output length so the next check only sees what was printed while both
			// switches were off.
			int heard = p.Output.Length;
			p.Do("tap OpenCollection", "tap SetBgm");
			Assert.DoesNotContain("sound:", p.Output.Substring(heard));
			// SetBgm was tapped twice, so music is stored on again while sound stays off.
			p.Launch();
			Assert.Equal("but_off", Sprite("sndBtn"));
			Assert.Equal("but_on", Sprite("bgmBtn"));
		}
	}

	[Fact]
	public void BackOpensTheQuitPanelWithTheBannerAndQuitConfirmEndsTheProgram()
	{
		using (Play p = new Play())
		{
			// The first back opens the quit panel and banner; moreEff then steps from more_1 after
			// a second to more_2 0.1 seconds later.
			p.Do("back");
			Assert.True(Vars.banner.IsVisible);
			Assert.Equal("PanelUp", Play.Get<Animation>("quitPanel").clip);
			p.Do("wait 1");
			Assert.Equal("more_1", Play.Get<UITexture>("moreEff").mainTexture.name);
			p.Do("wait 0.1");
			Assert.Equal("more_2", Play.Get<UITexture>("moreEff").mainTexture.name);
			// A second back closes the panel and hides banner and effect; a third reopens it so
			// quitConfirm can end the run.
			p.Do("back");
			Assert.False(Vars.banner.IsVisible);
			Assert.False(Play.Get<UITexture>("moreEff").enabled);
			p.Do("back", "tap quitConfirm");
			Assert.True(Engine.quit);
		}
	}

	[Fact]
	public void TheAdChangesEveryEightSecondsAndItsLinksOpen()
	{
		using (Play p = new Play())
		{
			string ad = Play.Get<UITexture>("adImg").mainTexture.name;
			// 6.5 seconds is short of the eight-second swap; one more second passes it.
			p.Do("wait 6.5");
			Assert.Equal(ad, Play.Get<UITexture>("adImg").mainTexture.name);
			p.Do("wait 1");
			string next = Play.Get<UITexture>("adImg").mainTexture.name;
			Assert.NotEqual(ad, next);
			p.Do("tap adClick", "tap getDown", "tap OpenMoreGames", "tap OpenReview");
			Assert.Contains("analytics event: BannerClick, ", p.Output);
			Assert.Contains("open url: market://details?id=", p.Output);
			Assert.Contains("analytics event: Ad_click, ", p.Output);
			Assert.Contains("open url: market://search?q=pub:", p.Output);
			// Exactly two of the four taps reach the rating page.
			Assert.Equal(2, Regex.Matches(p.Output, Regex.Escape("rating page: market://details?id=")).Count);
		}
	}

	[Fact]
	public void StartPlayLoadsTheGameAndOpenBattleSignsInFirst()
	{
		using (Play p = new Play())
		{
			// Signed out, the first OpenBattle tap only signs in and stays on Title; the second,
			// now connected, loads 10_MultiPlay.
			GooglePlayConnection.state = GPConnectionState.STATE_DISCONNECTED;
			p.Do("tap OpenBattle");
			Assert.Equal("Title", Engine.loadedLevel);
			Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.state);
			p.Do("tap OpenBattle");
			Assert.Equal("10_MultiPlay", Engine.loadedLevel);
			p.Launch();
			p.Do("tap StartPlay");
			Assert.Equal("1010", Engine.loadedLevel);
		}
	}

	[Fact]
	public void PlayGamesScreensOpenWhenSignedInAndSignInOtherwise()
	{
		using (Play p = new Play())
		{
			p.Do("tap OpenLeaderBoard", "tap OpenAchivement");
			Assert.Contains("play games: leaderboards screen", p.Output);
			Assert.Contains("play games: achievements screen", p.Output);
			GooglePlayConnection.state = GPConnectionState.STATE_DISCONNECTED;
			p.Do("tap OpenAchivement");
			Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.state);
		}
	}

	[Fact]
	public void RankingListsTheBattleScoresBestFirstDecodedFromThePackedScore()
	{
		using (Play p = new Play())
		{
			// Lines are tab-separated: board, player id, name and packed score. The score splits
			// into points, five digits of country code and two of animal, so Bob's 5001928230
			// gives 500, 19282 (KR, kr-hd) and 30 (animal_30).
			File.WriteAllText(Path.Combine(p.data, "scores.txt"), "leaderboard_battle_rank\tp1\tAnn\t41928203\nleaderboard_battle_rank\tPlayer\tPlayer\t62184312\nleaderboard_battle_rank\tp2\tBob\t5001928230\n");
			PlayerPrefs.SetInt("multi_win", 3);
			p.Launch();
			p.Do("tap OpenRanking");
			Assert.Equal(0f, GameObject.Find("Panel_Ranking").transform.localPosition.x);
			Assert.Equal("3", Label("win"));
			// Player's own score 62184312 carries 21843, which is 85 × 256 + 83, US, hence us-hd.
			Assert.Equal("us-hd", GameObject.Find("Panel_Ranking").transform.FindChild("flag").GetComponent<UISprite>().spriteName);
			string list = p.Show("RankList");
			Assert.Contains("list_0", list);
			Assert.Contains("label \"500\"", p.Show("list_0"));
			Assert.Contains("sprite kr-hd", p.Show("list_0"));
			Assert.Contains("sprite animal_30", p.Show("list_0"));
			Assert.Contains("label \"Bob\"", p.Show("list_0"));
			// Rows sort by points, Bob 500, Player 6, Ann 4, so Player's rank is 2.
			Assert.Contains("sprite icon_rank_1", p.Show("list_0"));
			Assert.Contains("sprite us-hd", p.Show("list_1"));
			Assert.Contains("label \"Player\"", p.Show("list_1"));
			Assert.Contains("label \"4\"", p.Show("list_2"));
			Assert.Equal("2", Label("myRank"));
			File.AppendAllText(Path.Combine(p.data, "scores.txt"), "leaderboard_battle_rank\tp3\tCy\t81928201\n");
			// Reloading with Cy at 8 points puts Cy between Bob and Player and adds a fourth row.
			Vars.gpgmanager.LoadBattleScore();
			p.Do("wait 0.1");
			Assert.Contains("label \"Cy\"", p.Show("list_1"));
			Assert.Contains("list_3", p.Show("RankList"));
			p.Do("tap close");
			Assert.Equal(-2000f, GameObject.Find("Panel_Ranking").transform.localPosition.x);
		}
	}

	[Fact]
	public void BackClosesTheRankingThenTheCollectionBeforeQuitting()
	{
		using (Play p = new Play())
		{
			// Back closes the topmost panel first, ranking then collection; only a third back
			// reaches the quit panel and its banner.
			p.Do("tap OpenCollection", "tap OpenRanking", "back");
			Assert.Equal(-2000f, GameObject.Find("Panel_Ranking").transform.localPosition.x);
			Assert.Equal(0f, GameObject.Find("collectionPanel").transform.localPosition.x);
			p.Do("back");
			Assert.Equal(-1000f, GameObject.Find("collectionPanel").transform.localPosition.x);
			Assert.False(Vars.banner.IsVisible);
			p.Do("back");
			Assert.True(Vars.banner.IsVisible);
		}
	}
}
