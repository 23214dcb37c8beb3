/*
 * Plays single games through Play and checks the board, labels, stored prefs and printed lines.
 * Game writes the prefs that a new game reads and relaunches so that they are loaded, then taps
 * StartPlay. Aim turns a cell into a drag point, and Board reaches the Grid of whichever manager
 * is on screen. Fill writes taken cells straight into that Grid so that a test can crowd the board
 * before a drop; BattleTests uses these helpers too.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Cells are aimed as a person would from show: CUBExy at (69 + 70x, 255 + 70y), the block drawn above the finger.</summary>
public class GameTests
{
	public static Play Game(int refresh = 0, bool tutorial = false, int best = 0)
	{
		Play p = new Play();
		// The first launch in new Play ran before these prefs existed, so they take effect only
		// through Launch below. Setting init to 0 starts the tutorial.
		PlayerPrefs.SetInt("bestScore", best);
		PlayerPrefs.SetInt("init", tutorial ? 0 : 1);
		PlayerPrefs.SetInt("snd", 1);
		PlayerPrefs.SetInt("refreshCount", refresh);
		p.Launch();
		p.Do("tap StartPlay", "wait 0.5");
		return p;
	}

	public static string Aim(string block, int x, int y)
	{
		int width = GameObject.Find(block).GetComponent<BLOCK>().num.Length;
		// The drag aims at the middle of the block's span, taking num.Length as its width in
		// cells: a 3-wide block at column 2 goes to 69 + 140 + 70 = 279. The y is 120 above the
		// cell's 255 + 70y because the block is drawn above the finger.
		return "drag " + block + " " + (69 + 70 * x + 35 * (width - 1)) + " " + (135 + 70 * y);
	}

	public static Grid Board() { return Play.Get<Grid>(Manager()); }

	/// <summary>
	/// Prefers GameManager when it is on screen and otherwise uses the battle's MultiManager.
	/// </summary>
	static string Manager() { return GameObject.Find("GameManager") ? "GameManager" : "MultiManager"; }

	/// <summary>Fills cells as earlier drops would have, for the rules that need a crowded board.</summary>
	internal static void Fill(int x0, int y0, int x1, int y1)
	{
		// Both nums and the cell's CUBE are set, so the rules and the drawn board agree on each
		// filled cell.
		for (int x = x0; x <= x1; x++) for (int y = y0; y <= y1; y++)
		{
			Board().nums[x, y] = 1;
			Board().grid[x, y].GetComponent<CUBE>().setNum(1);
		}
	}

	static string Label(string name) { return Play.Get<UILabel>(name).text; }

	[Fact]
	public void ANewGameHasAnEmptyBoardThreeBlocksAndTheBestScore()
	{
		using (Play p = Game(0, false, 50))
		{
			Assert.Equal(100, GameObject.Find("board").transform.childCount);
			Assert.Equal(0, Board().nums[5, 5]);
			Assert.False(Play.Get<UISprite>("inner").enabled);
			foreach (string b in new[] { "block_1", "block_2", "block_3" }) Assert.InRange((int)Play.Get<BLOCK>(b).type, 1, 9);
			Assert.Equal("0", Label("scoreTxt"));
			Assert.Equal("50", Label("bestScoreTxt"));
			Assert.Equal("animal_1", Play.Get<UISprite>("animalImg").spriteName);
		}
	}

	[Fact]
	public void ADroppedBlockFillsFreeCellsAndOneOverTakenCellsGoesBack()
	{
		using (Play p = Game())
		{
			BLOCK block = Play.Get<BLOCK>("block_1");
			p.Do(Aim("block_1", 0, 0));
			Assert.Equal("bricks_" + block.colorNum, Board().sprites[0, 0].spriteName);
			Assert.True(Board().sprites[0, 0].enabled);
			Assert.Equal(block.score.ToString(), Label("scoreTxt"));
			Assert.False(GameObject.Find("block_1"));
			Assert.Contains("sound: drop", p.Output);
			p.Do("wait 0.4");

			// The press and touch are made by hand so that the block can be checked while it is
			// held over the taken cell 0,0. It dims to alpha 0.3, and on release it plays cancel
			// and goes back to 384, 100.
			GameObject.Find("block_2").SendMessage("OnPress", true);
			Input.Touch(69, 135);
			Engine.Frame();
			Assert.Contains("alpha 0.3", p.Show("block_2"));
			Input.Release();
			Engine.Frame();
			Assert.Contains("sound: cancel", p.Output);
			Assert.Equal("(384, 100)", p.Show("block_2").Split('\n')[0].Substring(8));
			Assert.DoesNotContain("alpha", p.Show("block_2"));
			// A drop far below the board leaves block_2 in the tray.
			p.Do("drag block_2 20 1000");
			Assert.True(GameObject.Find("block_2"));
		}
	}

	[Fact]
	public void FullLinesClearInWavesWithLineBonusComboAndAchievements()
	{
		using (Play p = Game())
		{
			// Column 0 and row 0 lack only 0,0, so block_1 dropped there clears both lines and
			// shows +30. The cleared cells then play Rotation_C at the dropped cell, Rotation_U
			// along the column and Rotation_L along the row.
			Fill(0, 1, 0, 9);
			Fill(1, 0, 9, 0);
			p.Do(Aim("block_1", 0, 0));
			Assert.Contains("label \"+30\"", p.Show("addScore"));
			p.Do("wait 1");
			Assert.Equal(0, Board().nums[0, 5]);
			Assert.Equal(0, Board().nums[5, 0]);
			Assert.Equal("Rotation_C", Play.Get<Animation>("block00").clip);
			Assert.Equal("Rotation_U", Play.Get<Animation>("block03").clip);
			Assert.Equal("Rotation_L", Play.Get<Animation>("block30").clip);
			Assert.Equal("31", Label("scoreTxt"));
			Assert.Contains("play games: achievement 20 unlocked", p.Output);
			Assert.Equal("icon_9_1", Play.Get<UISprite>("tropy").spriteName);

			// With row 9 filled, block_2's drop clears again while the combo runs, and the
			// expected total adds two bonuses of 10.
			Fill(1, 9, 9, 9);
			int two = Play.Get<BLOCK>("block_2").score;
			p.Do(Aim("block_2", 0, 5), "wait 0.1");
			Assert.Contains("combo", p.Show("comboPanel"));
			p.Do("wait 1");
			Assert.Equal(31 + two + 10 + 10, int.Parse(Label("scoreTxt")));
			Assert.DoesNotContain("Rotation_", p.Show("CUBE05"));
			// Rows 2 and 3 stay open only at columns 2 and 3, where block_3 goes.
			Fill(0, 2, 1, 3);
			Fill(4, 2, 9, 3);
			p.Do(Aim("block_3", 2, 2), "wait 1");
			Assert.Equal(31 + two + 20 + 4 + 20 + 10 + 20, int.Parse(Label("scoreTxt")));
		}
	}

	[Fact]
	public void ThreePlacedBlocksBringThreeNewOnesAndEveryThirdCarriesADomino()
	{
		using (Play p = Game())
		{
			// In the first deal only block_3 carries a domino. Placing all three brings the spawn
			// sound and a new deal whose block_3 again has one.
			Assert.Contains("sprite domino", p.Show("block_3"));
			Assert.DoesNotContain("domino", p.Show("block_1") + p.Show("block_2"));
			p.Do(Aim("block_1", 0, 0), "wait 0.4", Aim("block_2", 2, 0), "wait 0.4", Aim("block_3", 6, 0), "wait 0.5");
			Assert.Contains("sound: spwan", p.Output);
			Assert.Contains("sprite domino", p.Show("block_3"));
			foreach (string b in new[] { "block_1", "block_2", "block_3" }) Assert.False(Play.Get<BLOCK>(b).used);
		}
	}

	[Fact]
	public void ClearedDominoCellsAddDominoesAndTenBringTheNextAnimal()
	{
		using (Play p = Game())
		{
			// Rows 0 and 1 are full from column 2, so the domino on block_3 at 0,0 is gained in a
			// clear; domino_1 shows it after 2 s.
			Fill(2, 0, 9, 1);
			p.Do(Aim("block_3", 0, 0), "wait 0.2");
			Assert.True(GameObject.Find("getDomino"));
			Assert.False(GameObject.Find("domino_1").transform.FindChild("domino").gameObject.activeSelf);
			p.Do("wait 2");
			Assert.Equal("Domino_In", GameObject.Find("domino_1").transform.FindChild("domino").GetComponent<Animation>().clip);
			Assert.Contains("sound: domino", p.Output);
			// After the test5 and test messages and 5 s, the tenth domino plays its last motion,
			// animal_2 comes in and achievement 4 is unlocked.
			GameObject.Find("GameManager").SendMessage("test5");
			GameObject.Find("GameManager").SendMessage("test");
			p.Do("wait 5");
			Assert.Equal("DominoMotionLast", GameObject.Find("domino_10").transform.FindChild("domino").GetComponent<Animation>().clip);
			Assert.Equal("Animal_In", Play.Get<Animation>("animalImg").clip);
			Assert.Equal("animal_2", Play.Get<UISprite>("animalImg").spriteName);
			Assert.StartsWith("1,0,", PlayerPrefs.GetString("getAnimals"));
			Assert.Contains("play games: achievement 4 unlocked", p.Output);
			Assert.False(GameObject.Find("domino_1").transform.FindChild("domino").gameObject.activeSelf);
		}
	}

	[Fact]
	public void NoFittingBlockEndsTheGameStoresAndSubmitsTheBestAndCountsThePlay()
	{
		using (Play p = Game())
		{
			// On this checkerboard, block_1's drop ends the game at once with a score of 1, which
			// becomes the stored and submitted best.
			for (int x = 0; x < 10; x++) for (int y = 0; y < 10; y++) if ((x + y) % 2 == 1 && (x > 1 || y > 1)) Fill(x, y, x, y);
			Fill(1, 1, 1, 1);
			// Achievement 1 starts at 9 so that this play reaches 10/10; achievement 2 must not be
			// reported.
			SA_Singleton<GooglePlayManager>.instance.IncrementAchievement("1", 9);
			p.Do(Aim("block_1", 0, 0), "wait 0.5");
			Assert.True(GameObject.Find("gameEndPanel"));
			Assert.Equal("1", Play.Get<UILabel>("score").text);
			Assert.Equal(1, PlayerPrefs.GetInt("bestScore"));
			Assert.Contains("leaderboard_best_score\tPlayer\tPlayer\t1", File.ReadAllText(Path.Combine(p.data, "scores.txt")));
			Assert.Contains("play games: achievement 1 10/10", p.Output);
			Assert.DoesNotContain("play games: achievement 2 ", p.Output);
			Assert.Equal(2, PlayerPrefs.GetInt("achievement_1"));
			Assert.Contains("sound: gameover", p.Output);
			p.Do("back");
			Assert.False(GameObject.Find("resume"));
		}
	}

	[Fact]
	public void TheTutorialGuidesThreeDropsThenLeavesAnEmptyBoard()
	{
		// block_1 is hidden while block_2 is dragged to three fixed points, each drop moving the
		// hand to its next clip. After the third drop the tutorial ends with an empty board and a
		// score of 127.
		using (Play p = Game(0, true))
		{
			Assert.Equal("totu_hand_1", Play.Get<Animation>("tutoHand").clip);
			Assert.False(GameObject.Find("block_1"));
			p.Do("drag block_2 384 415", "wait 1.5");
			Assert.Equal("totu_hand_2", Play.Get<Animation>("tutoHand").clip);
			p.Do("drag block_2 559 415", "wait 1.5");
			Assert.Equal("totu_hand_3", Play.Get<Animation>("tutoHand").clip);
			Assert.Contains("sprite domino", p.Show("block_2"));
			p.Do("drag block_2 629 275", "wait 1.5");
			Assert.False(Vars.tutorial);
			Assert.False(GameObject.Find("tutoHand"));
			for (int x = 0; x < 10; x++) for (int y = 0; y < 10; y++) Assert.Equal(0, Board().nums[x, y]);
			Assert.True(GameObject.Find("block_1"));
			Assert.Equal("127", Label("scoreTxt"));
		}
	}

	[Fact]
	public void ARefreshDealsNewBlocksOnceAndIsStored()
	{
		using (Play p = Game(2))
		{
			// Achievement 11 starts at 4 so that one refresh reaches 5/5. The count drops from 2
			// to 1, yet the button is then shown off at alpha 0.4.
			SA_Singleton<GooglePlayManager>.instance.IncrementAchievement("11", 4);
			p.Do(Aim("block_1", 0, 0));
			p.Do("tap refresh");
			Assert.Equal(1, PlayerPrefs.GetInt("refreshCount"));
			Assert.Equal("1", Label("refreshTxt"));
			Assert.True(GameObject.Find("block_1"));
			Assert.Contains("alpha 0.4 button off", p.Show("refresh"));
			Assert.Contains("play games: achievement 11 5/5", p.Output);
			Assert.DoesNotContain("play games: achievement 12 ", p.Output);
			Assert.Equal(2, PlayerPrefs.GetInt("achievement_2"));
		}
		using (Play p = Game(0))
		{
			// With no refreshes left, the button is off and a refresh message opens the option
			// panel instead.
			Assert.Contains("button off", p.Show("refresh"));
			GameObject.Find("GameManager").SendMessage("refresh");
			Assert.Equal("PanelUp", Play.Get<Animation>("optionPanel").clip);
		}
	}

	class PayingStore : AndroidInAppPurchaseManager
	{
		/// <summary>
		/// This Charge reports success for every sku, so a purchase completes with no payment.
		/// </summary>
		protected override BillingResult Charge(string sku) { return new BillingResult { isSuccess = true, sku = sku, message = "paid" }; }
	}

	[Fact]
	public void BuyingRefreshesFailsUnpaidAndAddsThePackWhenTheStorePays()
	{
		using (Play p = Game())
		{
			p.Do("tap OpenOption", "tap buy_1");
			// The default store fails the purchase; back moves the result panel from y 0 to 3000
			// and adds nothing.
			Assert.Equal("PURCHASE FAILED!!", Label("buyResultTxt"));
			Assert.Equal(0f, GameObject.Find("resultPanel").transform.localPosition.y);
			p.Do("back");
			Assert.Equal(3000f, GameObject.Find("resultPanel").transform.localPosition.y);
			Assert.Equal(0, PlayerPrefs.GetInt("refreshCount"));

			// The paying store is kept across scene loads and set as the singleton in use, and
			// GPaymnetManager.init runs again before buying.
			GameObject store = new GameObject("store");
			Object.DontDestroyOnLoad(store);
			SA_Singleton<AndroidInAppPurchaseManager>.Use(store.AddComponent<PayingStore>());
			GPaymnetManager.init();
			p.Do("tap buy_2");
			Assert.Equal("PURCHASE COMPLETED!!", Label("buyResultTxt"));
			Assert.Equal(5, PlayerPrefs.GetInt("refreshCount"));
			Assert.Equal("5", Label("refreshTxt"));
			Assert.Contains("analytics event: FirstPurchase, 2item10, US, 0, 1", p.Output);
			// buy_2 gave 5 and reported FirstPurchase; buy_3 brings the count to 35 and reports an
			// ordinary Purchase.
			p.Do("tap resultOk", "tap buy_3");
			Assert.Equal(35, PlayerPrefs.GetInt("refreshCount"));
			Assert.Contains("analytics event: Purchase, 3item10", p.Output);
		}
	}

	[Fact]
	public void PauseResumeReplayMenuOptionsAndSwitches()
	{
		using (Play p = Game())
		{
			// Pausing shows the banner and resume hides it. Replay shows an interstitial and
			// clears the score and board, and the option switches store snd 0.
			p.Do(Aim("block_1", 0, 0), "tap GamePause");
			Assert.True(Vars.banner.IsVisible);
			Assert.True(GameObject.Find("pausePanel"));
			p.Do("tap resume");
			Assert.False(Vars.banner.IsVisible);
			p.Do("wait 0.4", "back");
			Assert.True(Vars.banner.IsVisible);
			p.Do("tap replay", "wait 0.6");
			Assert.Contains("ad interstitial: shown", p.Output);
			Assert.Equal("0", Label("scoreTxt"));
			Assert.Equal(0, Board().nums[0, 0]);
			p.Do("tap OpenOption", "tap SetSound", "tap SetBgm", "tap changeMotion");
			Assert.Equal(0, PlayerPrefs.GetInt("snd"));
			Assert.Equal("but_off", Play.Get<UISprite>("bgmBtn").spriteName);
			Assert.Equal(Color.white.ToString(), Play.Get<UISprite>("changeMotion").color.ToString());
			p.Do("back");
			Assert.Equal("PanelDown", Play.Get<Animation>("optionPanel").clip);
			p.Do("back", "tap OpenMenu", "wait 0.1");
			Assert.Equal("Title", Engine.loadedLevel);
		}
	}

	[Fact]
	public void ComingBackFromTheBackgroundPausesAGameWithAScore()
	{
		using (Play p = Game())
		{
			// Going to the background opens winPanel_back only once the game has a score: not at
			// 0, but after block_1's drop.
			p.Do("pause");
			Assert.False(GameObject.Find("winPanel_back"));
			p.Do(Aim("block_1", 0, 0), "pause");
			Assert.True(GameObject.Find("winPanel_back"));
			Assert.True(Vars.banner.IsVisible);
		}
	}
}
