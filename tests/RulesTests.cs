/*
 * Checks rule tables and small helpers without opening any menu: block shapes and colours, the
 * packing of two-letter country codes into binary and back, and how tier achievements move the
 * stored tier through Play Games.
 */
using UnityEngine;
using Xunit;

public class RulesTests
{
	/// <summary>
	/// Adds up every entry of a shape, so for a grid of zeros and ones it gives the number of
	/// filled cells.
	/// </summary>
	static int Cells(int[][] num)
	{
		int n = 0;
		foreach (int[] col in num) foreach (int c in col) n += c;
		return n;
	}

	[Fact]
	public void BlockShapesFitTheTutorialBoardsAndEveryCallGivesAFreshCopy()
	{
		Assert.Equal(new[] { new[] { 0, 1 }, new[] { 1, 1 } }, BLOCKDATA.get(3, 3));
		Assert.Equal(new[] { new[] { 1, 1, 1 } }, BLOCKDATA.get(5, 2));
		Assert.Equal(new[] { new[] { 1 } }, BLOCKDATA.get(1, 2));
		// Indexed by block type, so slot 0 is never read; each of a type's four rotations must
		// keep this count.
		int[] cells = { 0, 1, 2, 3, 4, 3, 4, 5, 5, 9 };
		for (int type = 1; type <= 9; type++)
		{
			for (int r = 0; r < 4; r++) Assert.Equal(cells[type], Cells(BLOCKDATA.get(type, r)));
		}
		Assert.Equal(new[] { new[] { 1 }, new[] { 1 }, new[] { 1 } }, BLOCKDATA.get(5, 1));
		// Writing into a returned shape must not reach the table, so the next get for the same
		// type still starts with 1.
		int[][] shape = BLOCKDATA.get(4, 0);
		shape[0][0] = 2;
		Assert.Equal(1, BLOCKDATA.get(4, 0)[0][0]);
		Assert.Equal(BLOCKDATA.GetColor(1).r, BLOCKDATA.GetColor(9).r);
		Assert.Equal(240f / 255f, BLOCKDATA.GetColor(1).r);
	}

	[Fact]
	public void CountryCodesArePackedAsBinaryAndReadBackFromFiveDigits()
	{
		Assert.Equal("0100101101010010", Vars.StringToBinary("KR"));
		// K is 75 and R is 82 in ASCII, so the bits read as 75 × 256 + 82 = 19282, the five digits
		// intToCountryCode turns back into KR.
		Assert.Equal(19282, System.Convert.ToInt32(Vars.StringToBinary("KR"), 2));
		Assert.Equal("KR", Vars.intToCountryCode("19282"));
		Assert.Equal("US", Vars.intToCountryCode(System.Convert.ToInt32(Vars.StringToBinary("US"), 2).ToString()));
	}

	[Fact]
	public void TierAchievementsMoveTheStoredTierOnOnlyWhenUnlockedWhileSignedIn()
	{
		using (Play p = new Play())
		{
			// Achievement 1 stays at tier 1 after this call and moves to 2 after the next; once
			// signed out, a further unlock leaves it at 2.
			Vars.achievement.unlockAchievement(1, 9);
			Engine.Frame();
			Assert.Equal(1, Vars.achievement_1);
			Vars.achievement.unlockAchievement(1, 1);
			Engine.Frame();
			Assert.Equal(2, Vars.achievement_1);
			Assert.Equal(2, PlayerPrefs.GetInt("achievement_1"));
			Vars.achievement.unlockAchievement(11, 5);
			Engine.Frame();
			Assert.Equal(2, PlayerPrefs.GetInt("achievement_2"));
			Vars.achievement.unlockAchievement(16, 20);
			Engine.Frame();
			Assert.Equal(4, PlayerPrefs.GetInt("achievement_3"));
			GooglePlayConnection.state = GPConnectionState.STATE_DISCONNECTED;
			Vars.achievement.unlockAchievement(2, 50);
			Engine.Frame();
			Assert.Equal(2, Vars.achievement_1);
			Assert.Contains("play games: achievement 1 unlocked", p.Output);
		}
	}
}
