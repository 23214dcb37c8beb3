/*
 * Checks that a fresh launch goes from the intro to the Title level, starting analytics and
 * signing in to Play Games on the way.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartsAtIntroAndReachesTheTitleThroughTheFrameLoop()
	{
		using (Play p = new Play())
		{
			Assert.Equal("Title", Engine.loadedLevel);
			Assert.Contains("analytics: session start", p.Output);
			Assert.Contains("analytics view: MAIN", p.Output);
			Assert.Contains("play games: signed in as Player", p.Output);
			Assert.True(GameObject.Find("GPGManager"));
		}
	}
}
