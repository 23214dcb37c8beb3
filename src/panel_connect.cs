/*
 * Drives the two-player match screen. init shows the local player's animal, country and stored
 * multiplayer record and starts a search animation; guestJoin replaces the search icon with the
 * opponent's details from Vars; setGame shows the result. On a win, setGame updates and saves the
 * counters in PlayerPrefs, may unlock an achievement and submits a packed rank score; on a loss it
 * only updates the loss counter. The private handlers, which nothing in this class calls, run the
 * replay handshake: replayClick marks the local request, responseReplay the opponent's,
 * replayDisable greys the button, and replayStart hides the result UI again.
 */
using UnityEngine;

public class Panel_Connect : MonoBehaviour {
	public UISprite animalImg;
	public UISprite countryImg;
	public UILabel win;
	public UILabel lose;
	public UILabel point;
	public UILabel guestStage;

	public UISprite g_animalImg;
	public UISprite g_countryImg;
	public UILabel g_win;
	public UILabel g_lose;
	public UILabel g_point;

	public GameObject icon_Guest;
	public GameObject icon_Connect;

	
	public UISprite winImg;
	public UISprite winButton;
	/// <summary>
	/// animal and country are kept from init because setGame packs them into the rank score.
	/// </summary>
	private int animal;
	private string country = "";
	public GameObject replayBtn;
	public GameObject backBtn;
	
	public GameObject replay_Me;
	public GameObject replay_Guest;
	
	
	
	
	/// <summary>
	/// Hides the result and replay UI; replay_Me, replay_Guest and guestStage are reset only here
	/// and in replayStart, not in init.
	/// </summary>
	void Start () {
		winImg.enabled = false; 
		winButton.enabled = false;
		replayBtn.SetActive(false);
		backBtn.SetActive(false);
		replay_Me.SetActive(false);
		replay_Guest.SetActive(false);
		guestStage.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void init(int animalNum,string countryName){
		animal = animalNum;
		country = countryName;
		// For example, animalNum 3 selects sprite "animal_3", and countryName "Abc" selects
		// "abc-hd".
		animalImg.spriteName = "animal_"+animalNum;
		countryImg.spriteName = countryName.ToLower()+"-hd";
		
		win.text = Vars.multi_win.ToString();
		lose.text = Vars.multi_lose.ToString();
		point.text = Vars.multi_point.ToString();
		icon_Guest.SetActive(false);
		icon_Connect.SetActive(true);
		icon_Connect.animation.Play("SearchAnim");
		winImg.enabled = false; 
		winButton.enabled = false;
		replayBtn.SetActive(false);
		backBtn.SetActive(false);
	}
	
	public void guestJoin(){
		icon_Guest.SetActive(true);
		icon_Connect.animation.Stop();
		icon_Connect.SetActive(false);
		
		g_animalImg.spriteName = "animal_"+Vars.guestAnimalNum;
		g_countryImg.spriteName = Vars.guestCountry.ToLower()+"-hd";
		g_win.text = Vars.guestWin.ToString();
		g_lose.text = Vars.guestLose.ToString();
		g_point.text = Vars.guestPoint.ToString();
	}
	
	public void setGame(){
		winImg.enabled = true;
		winButton.enabled = true;
		replayBtn.SetActive(true);
		backBtn.SetActive(true);
		// Undoes replayDisable, which may have greyed the button and blocked its clicks during the
		// previous round.
		replayBtn.GetComponent<UISprite>().alpha = 1.0f;
		replayBtn.GetComponent<UIButtonMessage>().enabled=true; 
		if(Vars.isWin){
			Vars.multi_win++;
			PlayerPrefs.SetInt("multi_win",Vars.multi_win);
			// A win adds 2 points; a loss changes only the loss count and subtracts no points.
			Vars.multi_point += 2;
			PlayerPrefs.SetInt("multi_point",Vars.multi_point);
			
			// achievement_3 values 1 to 6 map to achievement ids 14 to 19, each passed with 2 as
			// the second argument; any other value unlocks nothing.
			if(Vars.achievement_3 == 1){
				Vars.achievement.unlockAchievement(14,2);
			}
			if(Vars.achievement_3 == 2){
				Vars.achievement.unlockAchievement(15,2);
			}
			if(Vars.achievement_3 == 3){
				Vars.achievement.unlockAchievement(16,2);
			}
            if (Vars.achievement_3 == 4)
            {
				Vars.achievement.unlockAchievement(17,2);
			}
            if (Vars.achievement_3 == 5)
            {
				Vars.achievement.unlockAchievement(18,2);
			}
            if (Vars.achievement_3 == 6)
            {
				Vars.achievement.unlockAchievement(19,2);
			}
			
			
			winImg.spriteName = "win";
			string score = Vars.multi_point.ToString();
			// The rank score is a decimal string made of multi_point, then the country number,
			// then the animal number padded to two digits. For example, 10 points, a country
			// number of 5 and animal 3 give "10"+"5"+"03", which is 10503. The country number
			// comes from parsing Vars.StringToBinary(country) as base 2, and Convert throws an
			// OverflowException if that value does not fit in an int.
			int countryNum = System.Convert.ToInt32(Vars.StringToBinary(country),2);
			score+=countryNum.ToString();
			string animalNum =animal.ToString();
			// Only animals below 10 are padded, so an animal of 100 or more would add three
			// digits.
			if(animal <10)animalNum = "0"+animal.ToString();
			
			score+=animalNum;
			// long.Parse throws if the joined digits go beyond the range of a long.
			if(Vars.gpgmanager != null)Vars.gpgmanager.submitBattleRank(long.Parse(score));
			Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("win"));
		}else{
			Vars.multi_lose++;
			PlayerPrefs.SetInt("multi_lose",Vars.multi_lose);
			winImg.spriteName = "lose";
			Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("gameover"));
		}
		// The battle score is reloaded after both wins and losses.
		if(Vars.gpgmanager != null)Vars.gpgmanager.LoadBattleScore();
		
		winImg.animation.Play("WinAnim");
		// The opponent's labels are re-read from Vars here rather than kept from guestJoin.
		g_win.text = Vars.guestWin.ToString();
		g_lose.text = Vars.guestLose.ToString();
		g_point.text = Vars.guestPoint.ToString();
		
		win.text = Vars.multi_win.ToString();
		lose.text = Vars.multi_lose.ToString();
		point.text = Vars.multi_point.ToString();	
	}
	
	/// <summary>
	/// Sets the replay button to 35% alpha, stops its clicks and shows guestStage; replayStart or
	/// the next setGame restores the button.
	/// </summary>
	private void replayDisable(){
		replayBtn.GetComponent<UISprite>().alpha = 0.35f;
		replayBtn.GetComponent<UIButtonMessage>().enabled=false; 
		guestStage.enabled = true;
	}
	
	private void winImgTouch(){
		winImg.animation.Play("WinAnim");
	}
	
	private void backClick(){
		GameObject.Find("MultiManager").SendMessage("OpenMenu");
		if(Vars.gpgmanager != null)Vars.gpgmanager.showAd();
	}
		
	private void replayClick(){
		// Disabling the button first means a second tap cannot send requestReplay again.
		replayBtn.GetComponent<UIButtonMessage>().enabled=false; 
		replay_Me.SetActive(true);
		GameObject.Find("MultiManager").SendMessage("requestReplay");
	}
	
	private void responseReplay(){
		replay_Guest.SetActive(true);
	}
	
	
	/// <summary>
	/// Returns the screen to its pre-result state, the same state Start sets, so the next round
	/// starts without the result overlay.
	/// </summary>
	private void replayStart(){
		replayBtn.GetComponent<UISprite>().alpha = 1.0f;
		replayBtn.GetComponent<UIButtonMessage>().enabled=true;
		replay_Me.SetActive(false);
		replay_Guest.SetActive(false);
		guestStage.enabled = false;
		winImg.enabled = false; 
		winButton.enabled = false;
		replayBtn.SetActive(false);
		backBtn.SetActive(false);
	}
}
