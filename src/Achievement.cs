using UnityEngine;

/// <summary>
/// Unlocks and increments Play Games achievements, and moves the stored tiers on when a tier's
/// achievement is reported unlocked: 1-3 achievement_1, 11-13 achievement_2, 14-19 achievement_3.
/// </summary>
public class Achievement
{
	public Achievement()
	{
		SA_Singleton<GooglePlayManager>.instance.ActionAchievementUpdated += OnAchievementUpdated;
	}
	
	/// <summary>
	/// steps 0 unlocks achievement num, more increments it by steps. Only while signed in.
	/// </summary>
	public void unlockAchievement(int num, int steps)
	{
		if(GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED) return;
		
		if(steps == 0)
		{
			SA_Singleton<GooglePlayManager>.instance.UnlockAchievement(num.ToString());
		}
		else
		{
			SA_Singleton<GooglePlayManager>.instance.IncrementAchievement(num.ToString(), steps);
		}
	}
	
	void OnAchievementUpdated(string id, bool unlocked)
	{
		int num;
		if(!unlocked || !int.TryParse(id, out num)) return;
		
		if(num >= 1 && num <= 3)
		{
			Vars.achievement_1 = num + 1;
			PlayerPrefs.SetInt("achievement_1", Vars.achievement_1);
		}
		else if(num >= 11 && num <= 13)
		{
			Vars.achievement_2 = num - 9;
			PlayerPrefs.SetInt("achievement_2", Vars.achievement_2);
		}
		else if(num >= 14 && num <= 19)
		{
			Vars.achievement_3 = num - 12;
			PlayerPrefs.SetInt("achievement_3", Vars.achievement_3);
		}
	}
}
