using UnityEngine;

/// <summary>
/// Play Games sign-in, leaderboards and achievements, the ads and billing start. Lives in the Intro scene
/// and is kept across scene loads.
/// </summary>
public class GPGManager : MonoBehaviour
{
	public const string LEADERBOARD_BEST = "leaderboard_best_score";
	public const string LEADERBOARD_BATTLE = "leaderboard_battle_rank";
	
	public Font font;
	
	void Awake()
	{
		Vars.gpgmanager = this;
		Vars.achievement = new Achievement();
		DontDestroyOnLoad(gameObject);
	}
	
	void Start()
	{
		Vars.banner = GoogleMobileAd.CreateAdBanner();
		Vars.banner.Hide();
		
		Singleton<Billing>.Instance.init();
		
		SA_Singleton<GooglePlayConnection>.instance.addEventListener("player_connected", OnPlayerConnected);
		ConnectCheck();
	}
	
	public void ConnectCheck()
	{
		if(GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED)
		{
			SA_Singleton<GooglePlayConnection>.instance.connect();
		}
	}
	
	void OnPlayerConnected()
	{
		LoadBattleScore();
	}
	
	public void showLeaderBoard()
	{
		SA_Singleton<GooglePlayManager>.instance.ShowLeaderBoardsUI();
	}
	
	public void showAchievementsUI()
	{
		SA_Singleton<GooglePlayManager>.instance.ShowAchievementsUI();
	}
	
	public void submitClearStage(int score)
	{
		SA_Singleton<GooglePlayManager>.instance.SubmitScore(LEADERBOARD_BEST, score);
	}
	
	public void submitBattleRank(long rank)
	{
		SA_Singleton<GooglePlayManager>.instance.SubmitScore(LEADERBOARD_BATTLE, rank);
	}
	
	/// <summary>
	/// The top battle scores go to Vars.battleRank, and viewRanking 0 has the title's list rebuilt.
	/// </summary>
	public void LoadBattleScore()
	{
		Vars.battleRank = SA_Singleton<GooglePlayManager>.instance.LoadTopScores(LEADERBOARD_BATTLE, 25);
		Vars.viewRanking = 0;
	}
	
	public void showBanner()
	{
		if(Vars.banner != null) Vars.banner.Show();
	}
	
	public void hideBanner()
	{
		if(Vars.banner != null) Vars.banner.Hide();
	}
	
	public void showAd()
	{
		GoogleMobileAd.ShowInterstitialAd();
	}
	
	/// <summary>
	/// The font draws printable ASCII only: null when the text holds anything else.
	/// </summary>
	public Font getFont(string text)
	{
		foreach(char c in text)
		{
			if(c < ' ' || c > '~') return null;
		}
		return font;
	}
}
