using UnityEngine;

public class TitleManager : MonoBehaviour {

	public GameObject sndObj;
	
	public GameObject refreshItem;
	public UISprite sndBtn;
	public UISprite sndBtn2;
	public UISprite bgmBtn;
	public UISprite newAnimal;
	public GameObject quitPanel;	
	public GameObject optionPanel;
	public GameObject collectionPanel;
	public GameObject getItemPanel;
	public GameObject rankingPanel;
	public GameObject quitPanelBG;
	public GameObject[] animalList;
	public UILabel refreshCount;
	public UILabel versionTxt;
	
	public UISprite animal_1;
	public UISprite animal_2;
	public UISprite animal_3;
	int lastAnimalNum;
	
	public GameObject[] bg_objects;
	public GameObject[] pos_objects;
	public Material mat;
	bool isTstore;
	
	bool bannerInit;
	
	bool isQuit;
	
	bool isOpenCollection;
	
	public UISprite getItemBox;
	public GameObject boom;
	
	bool isOpenOption;
	bool isOpenRanking;
	
	string date = string.Empty;
	string today = string.Empty;
	
	public Texture[] textures;
	public UITexture moreEff;
	int textureNum;
	
	public GameObject dailyRewardPanel;
	
	string url = "market://details?id=com.lormelin.bubble_pop";
	
	public UITexture adImg;
	
	string[] adUrls = new string[] { "market://details?id=com.lormelin.blockpuzzle_1", 
		"market://details?id=com.lormelin.tetris", 
		"market://details?id=com.lormelin.bubble_pop",
		"market://details?id=com.lormelin.blockpuzzle2" , 
		"market://details?id=kr.lormelin.bb",
		"market://details?id=com.lormelin.popblock" , 
		"market://details?id=com.lormelin.mazerun", 
		"market://details?id=com.lormelin.drawpuzzle"};
		
	string[] adNames = new string[] {"blockpuzzle_1", 
		"tetris", 
		"bubble_pop",
		"blockpuzzle2" , 
		"bb",
		"popblock" , 
		"mazerun", 
		"drawpuzzle"};


	public Texture[] adTextures;
	int adNum;
	
	void checkNew(){
		bool hasNew = false;
		for(int i=0; i<Vars.getAnimals.Length; i++){
			if(Vars.getAnimals[i] == 1){
				hasNew = true;
				break;
			}
		}
		
		if(hasNew){
			newAnimal.enabled = true;
		}else{
			newAnimal.enabled = false;
		}
	}
	
	void setScale(){
		for(int i=0; i<bg_objects.Length; i++){
			bg_objects[i].transform.localScale = new Vector3(bg_objects[i].transform.localScale.x * Vars.screenWid, bg_objects[i].transform.localScale.y,bg_objects[i].transform.localScale.z);
		}
		
		GameObject.Find("AnimalList").GetComponent<UIPanel>().clipping = UIDrawCall.Clipping.SoftClip;
		GameObject.Find("AnimalList").GetComponent<UIPanel>().baseClipRegion = new Vector4(0,0,768f*Vars.screenWid, 1280f);

		GameObject.Find("RankList").GetComponent<UIPanel>().clipping = UIDrawCall.Clipping.SoftClip;
		GameObject.Find("RankList").GetComponent<UIPanel>().baseClipRegion = new Vector4(0,0,768f*Vars.screenWid, 1280f);
		
	}
	
	void setPos(){
		for(int i=0; i<pos_objects.Length; i++){
			pos_objects[i].transform.localPosition = new Vector3(pos_objects[i].transform.localPosition.x * Vars.screenWid, pos_objects[i].transform.localPosition.y, pos_objects[i].transform.localPosition.z);
		}
	}
	
	void Awake(){
		dailyRewardPanel.SetActive(false);
		
		if(Vars.screenWid == 0){
			float goalWid = 2f/1.2f;
			float nowHei = (float)Screen.height / Screen.width;
			Vars.screenWid =  goalWid / nowHei;
		}
		
		setScale();		
		setPos();
		
		newAnimal.enabled = false;
		
		Vars.init = PlayerPrefs.GetInt("init");
		if(Vars.init < 1){ // 최초 실행
			Vars.tutorial = true;
			Vars.snd = 1;
			sndBtn.spriteName = "but_on";
			sndBtn2.spriteName = "snd_on";
			sndBtn2.MakePixelPerfect();
			sndBtn2.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
			Vars.bgm = 1;		
			bgmBtn.spriteName = "but_on";	
			PlayerPrefs.SetInt("init", 1);
			PlayerPrefs.SetInt("snd", Vars.snd);
			PlayerPrefs.SetInt("bgm", Vars.bgm);
			Vars.refreshCount = 0;
			PlayerPrefs.SetInt("refreshCount", Vars.refreshCount);
			
			string getAnimals = string.Empty;
				for(int i=0; i < Vars.getAnimals.Length; i++){
					Vars.getAnimals[i] = 0;
					getAnimals += "0" + ",";
					animalList[i].GetComponent<AnimalCollectScript>().init((i+1), getAnimalName(i+1));
					if(Vars.getAnimals[i] == 0){
						animalList[i].GetComponent<AnimalCollectScript>().imgLock();
					}else if(Vars.getAnimals[i] == 1){
						animalList[i].GetComponent<AnimalCollectScript>().setItem();
					}else if(Vars.getAnimals[i] == 2){
						animalList[i].GetComponent<AnimalCollectScript>().imgUnLock();
					}	
				}
				lastAnimalNum = 0;
				PlayerPrefs.SetString("getAnimals", getAnimals);
	
		}else{
			string getAnimals = PlayerPrefs.GetString("getAnimals");
			string emptyAnimals = string.Empty;
			if(getAnimals.Length < 1){
				for(int i=0; i<Vars.getAnimals.Length; i++){
					emptyAnimals += "0,";
				}
				PlayerPrefs.SetString("getAnimals", emptyAnimals);
				getAnimals = emptyAnimals;
			}
			string[] numList = getAnimals.Split(","[0]);
			for(int i=0; i<numList.Length-1; i++){
				Vars.getAnimals[i] = int.Parse(numList[i]);
				if(Vars.getAnimals[i] > 0){
					lastAnimalNum = i+1;
				}
				animalList[i].GetComponent<AnimalCollectScript>().init((i+1), getAnimalName(i+1));
				if(Vars.getAnimals[i] == 0){
					animalList[i].GetComponent<AnimalCollectScript>().imgLock();
				}else if(Vars.getAnimals[i] == 1){
					newAnimal.enabled = true;
					animalList[i].GetComponent<AnimalCollectScript>().setItem();
				}else if(Vars.getAnimals[i] == 2){
					animalList[i].GetComponent<AnimalCollectScript>().imgUnLock();
				}				
				
			}
			
			Vars.animalNum = lastAnimalNum;
			
			Vars.snd = PlayerPrefs.GetInt("snd");
			Vars.bgm = PlayerPrefs.GetInt("bgm");
			
			if(Vars.snd == 1){
				sndBtn.spriteName = "but_on";
				sndBtn2.spriteName = "snd_on";
				sndBtn2.MakePixelPerfect();
				sndBtn2.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
			}else{
				sndBtn.spriteName = "but_off";
				sndBtn2.spriteName = "snd_off";
				sndBtn2.MakePixelPerfect();
				sndBtn2.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
			}
			
			if(Vars.bgm == 1){
				bgmBtn.spriteName = "but_on";
			}else{
				bgmBtn.spriteName = "but_off";
			}			
			
		}
		
		Vars.achievement_1 = PlayerPrefs.GetInt("achievement_1");
		if(Vars.achievement_1 < 1){
			Vars.achievement_1 = 1;
			PlayerPrefs.SetInt("achievement_1", Vars.achievement_1);
		}
		Vars.achievement_2 = PlayerPrefs.GetInt("achievement_2");
		if(Vars.achievement_2 < 1){
			Vars.achievement_2 = 1;
			PlayerPrefs.SetInt("achievement_2", Vars.achievement_2);
		}
		Vars.achievement_3 = PlayerPrefs.GetInt("achievement_3");
		if(Vars.achievement_3 < 1){
			Vars.achievement_3 = 1;
			PlayerPrefs.SetInt("achievement_3", Vars.achievement_3);
		}	

		if(!GameObject.Find("soundSource")){
			GameObject soundSource = NGUITools.AddChild(GameObject.Find("UI Root"), sndObj) ; 
			soundSource.name = "soundSource";
		}
			
		
		
	}
	
	void Start()
	{		
		date = PlayerPrefs.GetString("date");
		if(date.Length < 5){
			date = "0";
		}
		System.DateTime time = System.DateTime.Now;
		today = time.ToString("yyyMMdd");

		if(!date.Contains(today) && int.Parse(date) < int.Parse(today)){
			dailyRewardPanel.SetActive(true);
		}
		
		SA_Singleton<AndroidGoogleAnalytics>.instance.SendView("MAIN");
		
		versionTxt.text = Vars.version;
		
		mat.renderQueue = 2900;
		quitPanel.transform.localPosition = new Vector3(2000f, 0f, 0f);
		quitPanelBG.SetActive(false);
		collectionPanel.transform.localPosition = new Vector3(-1000f, 0f, 0f);
		rankingPanel.transform.localPosition = new Vector3(-2000f, 0f, 0f);
		getItemPanel.SetActive(false);
		
		refreshItem.SetActive(false);
		
		setAd();
		
		Vars.refreshCount = PlayerPrefs.GetInt("refreshCount");
		refreshCount.text = Vars.refreshCount.ToString();
		
		if(lastAnimalNum == 0){
			animal_3.spriteName = "animal_lock_big";
			animal_3.MakePixelPerfect();
			animal_3.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
			animal_3.transform.localPosition = new Vector3(0f, -26f, 0f);
			animal_2.enabled = false;
			animal_1.enabled = false;
		}else if(lastAnimalNum == 1){
			animal_3.spriteName = "animal_" + lastAnimalNum;
			animal_3.MakePixelPerfect();
			animal_3.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
			animal_3.transform.localPosition = new Vector3(0f, -26f, 0f);
			animal_2.enabled = false;
			animal_1.enabled = false;
		}else if(lastAnimalNum == 2){
			animal_3.spriteName = "animal_" + lastAnimalNum;
			animal_3.MakePixelPerfect();
			animal_3.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
			animal_3.transform.localPosition = new Vector3(22f, -26f, 0f);
			animal_2.spriteName = "animal_" + (lastAnimalNum-1);
			animal_2.MakePixelPerfect();
			animal_2.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
			animal_2.transform.localPosition = new Vector3(-22f, -26f, 0f);
			animal_1.enabled = false;
		}else{
			animal_1.spriteName = "animal_" + (lastAnimalNum-2);
			animal_1.MakePixelPerfect();
			animal_1.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
			animal_2.spriteName = "animal_" + (lastAnimalNum-1);
			animal_2.MakePixelPerfect();
			animal_2.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
			animal_3.spriteName = "animal_" + lastAnimalNum;
			animal_3.MakePixelPerfect();
			animal_3.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
		}
		
		Vars.multi_win = PlayerPrefs.GetInt("multi_win");
		Vars.multi_lose = PlayerPrefs.GetInt("multi_lose");
		Vars.multi_point = PlayerPrefs.GetInt("multi_point");
		
		rankingPanel.SendMessage("init");
		
	}
	
	void Update () {
	
		if(Vars.banner != null && bannerInit == false){
			bannerInit = true;
			Vars.banner.Hide();
		}
		
		if(Input.GetKeyDown(KeyCode.Escape)){
			if(isOpenOption){				
				CloseOption();
			}
			
			if(isOpenRanking){
				CloseRanking();
			}else if(isOpenCollection){
				CloseCollection();
			}else {
				if(isQuit){
					isQuit = false;
					quitCancel();
				}else{
					gameQuit();
				}
			}
			
			
		
		}
	}
	
	void StartPlay(){
		Vars.viewRanking = 0;
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("btn"));	
			SA_Singleton<AndroidGoogleAnalytics>.instance.SendView("GAME - SINGLE");
			Application.LoadLevel("1010");
	}
	
	private void OpenLeaderBoard(){
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("btn"));	
		
#if (UNITY_IPHONE || UNITY_IOS)
#else 
			if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
				Vars.gpgmanager.showLeaderBoard();
			} else {
				Vars.gpgmanager.ConnectCheck();
			}
#endif
	}
	
	void OpenAchivement(){
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("btn"));
#if (UNITY_IPHONE || UNITY_IOS)
#else 
			if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
				Vars.gpgmanager.showAchievementsUI();
			} else {
				Vars.gpgmanager.ConnectCheck();
			}
#endif		
		
	}
	
	void OpenReview(){
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("btn"));
		AndroidNativeUtility.OpenAppRatingPage("market://details?id=com.lormelin.block_pop");	
	}
	
	void OpenBattle(){
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("btn"));
		Vars.viewRanking = 0;
		if(Vars.gpgmanager != null){
#if (UNITY_IPHONE || UNITY_IOS)

#else 
			
            if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
                Application.LoadLevel("10_MultiPlay");
				SA_Singleton<AndroidGoogleAnalytics>.instance.SendView("GAME - BATTLE");
            } else {
                Vars.gpgmanager.ConnectCheck();
            }
			#endif
		}
	}
	
	void OpenCollection(){
		isOpenCollection = true;
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("btn"));	
		collectionPanel.transform.localPosition = new Vector3(0f, 0f, 0f);
	}
	
	void CloseCollection(){
		isOpenCollection = false;
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("btn"));
		collectionPanel.transform.localPosition = new Vector3(-1000f, 0f, 0f);
	}
	
	void getItem(GameObject obj){
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("btn"));
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("getItem"));
		
		Vars.refreshCount++;
		PlayerPrefs.SetInt("refreshCount", Vars.refreshCount);
		
		quitPanelBG.SetActive(true);
		getItemPanel.SetActive(true);
		obj.GetComponent<AnimalCollectScript>().getItem();
		int objNum = int.Parse(obj.name.Substring(7,2));
		Vars.getAnimals[objNum-1] = 2;
		string myanimals = string.Empty;
		for(int i=0; i < Vars.getAnimals.Length; i++){
			myanimals += Vars.getAnimals[i].ToString() + ",";
		}
		PlayerPrefs.SetString("getAnimals", myanimals);
		
		int wid = 0;
		int hei = (int)GameObject.Find("AnimalList").transform.localPosition.y;
		hei += (int)obj.transform.localPosition.y-52;
		if(objNum%3 == 1){
			wid = -186;
		}else if(objNum%3 == 2){
			wid = 60;
		}else if(objNum%3 == 0){
			wid = 306;
		}
		
		getItemBox.enabled = true;
		getItemBox.transform.localScale = new Vector3(0.25f, 0.25f, 1f);
		getItemBox.transform.localPosition = new Vector3(wid, hei, 0f);
		if(getItemBox.gameObject.GetComponent<TweenPosition>()){
			Destroy(getItemBox.gameObject.GetComponent<TweenPosition>());	
		}
		
		TweenPosition _theTween = getItemBox.gameObject.AddComponent<TweenPosition>();
		_theTween.from = getItemBox.transform.localPosition;
		_theTween.to = new Vector3(0, 100f, 0f);
		_theTween.duration = 0.3f;
		
		_theTween.eventReceiver = gameObject;
		_theTween.callWhenFinished = "boxAni";
		_theTween.enabled = true;
		
		getItemBox.animation.Play("Box_In");
		
		checkNew();
		
	}
	
	void boxAni(){
		getItemBox.transform.localScale = new Vector3(1f, 1f, 1f);
		getItemBox.animation.Play("Box_Ani");
		Invoke("boxAni2",2.1f);
	}
	
	void boxAni2(){
		getItemBox.enabled = false;
		boom.transform.localPosition = new Vector3(0, 100f, 0f);
		boom.GetComponent<BoomScript>().boom();
	}
	
	void getItemMotion(){
		refreshItem.SetActive(true);
		refreshItem.animation.Play("RefreshItem_In");
		Invoke("refreshCountCheck",1.1f);
	}
	
	void refreshCountCheck(){
		if(!isQuit){
			quitPanelBG.SetActive(false);
		}
		refreshCount.text = Vars.refreshCount.ToString();
	}
	
	void OpenOption(){
		SetSound();
	}
	
	void CloseOption(){
		isOpenOption = false;
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("btn"));
		quitPanelBG.SetActive(false);
		optionPanel.animation.Play("PanelDown");
	}
	
	void OpenRanking(){
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("btn"));	
		isOpenRanking = true;
		rankingPanel.transform.localPosition = new Vector3(0f, 0f, 0f);
	}
	
	void CloseRanking(){
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("btn"));
		isOpenRanking = false;
		rankingPanel.transform.localPosition = new Vector3(-2000f, 0f, 0f);
	}
	
	void SetSound(){
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("btn"));
		if(Vars.snd == 1){
			Vars.snd = 0;
			sndBtn.spriteName = "but_off";
			sndBtn2.spriteName = "snd_off";
			sndBtn2.MakePixelPerfect();
			sndBtn2.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
		}else{
			Vars.snd = 1;
			sndBtn.spriteName = "but_on";
			sndBtn2.spriteName = "snd_on";
			sndBtn2.MakePixelPerfect();
			sndBtn2.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
		}
		PlayerPrefs.SetInt("snd", Vars.snd);
	}
	
	void SetBgm(){
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("btn"));
		if(Vars.bgm == 1){
			Vars.bgm = 0;
			bgmBtn.spriteName = "but_off";
		}else{
			Vars.bgm = 1;
			bgmBtn.spriteName = "but_on";
		}
		PlayerPrefs.SetInt("bgm", Vars.bgm);
	}
	
	void quitConfirm(){
		Application.Quit();
	}
	
	void gameQuit(){
		optionPanel.animation.Stop();
		optionPanel.transform.localPosition = new Vector3(2000f, 0f, 0f);
		isQuit = true;
		quitPanelBG.SetActive(true);
		getItemPanel.SetActive(false);
		quitPanel.animation.Play("PanelUp");
		if(Vars.gpgmanager != null){
			Vars.gpgmanager.showBanner();
		}
		
		Invoke("moreGamesEffect", 1f);
		
	}
	
	void quitCancel(){
		isQuit = false;
		quitPanelBG.SetActive(false);
		quitPanel.animation.Play("PanelDown");
		if(Vars.gpgmanager != null){
			Vars.gpgmanager.hideBanner();
		}
		
		CancelInvoke("moreGamesEffect");
		textureNum = 0;
		moreEff.enabled = false;
	}
	
	void getDown(){
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("btn"));
		SA_Singleton<AndroidGoogleAnalytics>.instance.SendEvent("Ad_click", adNum.ToString(), "1");
				AndroidNativeUtility.OpenAppRatingPage(url);
		
	}
	
	void OpenMoreGames(){	
			Application.OpenURL("market://search?q=pub:Lormelin");
	}
	
	string getAnimalName(int num){
		string str = string.Empty;
		switch(num){
		case 1 : 
			str = "bear";
			break;
		case 2 : 
			str = "koala";
			break;
		case 3 : 
			str = "chicken";
			break;
		case 4 : 
			str = "cat";
			break;
		case 5 : 
			str = "rabbit";
			break;
		case 6 : 
			str = "penguin";
			break;
		case 7 : 
			str = "bear";
			break;
		case 8 : 
			str = "monkey";
			break;
		case 9 : 
			str = "pig";
			break;
		case 10 : 
			str = "cat";
			break;
		case 11 : 
			str = "squirrel";
			break;
		case 12 : 
			str = "pup";
			break;
		case 13 : 
			str = "seal";
			break;
		case 14 : 
			str = "turtle";
			break;
		case 15 : 
			str = "elephant";
			break;
		case 16 : 
			str = "tiger mask";
			break;
		case 17 : 
			str = "racoon";
			break;
		case 18 : 
			str = "lama";
			break;
		case 19 : 
			str = "giraffe";
			break;
		case 20 : 
			str = "owl";
			break;
		case 21 : 
			str = "panda";
			break;
		case 22 : 
			str = "rabbit";
			break;
		case 23 : 
			str = "frog";
			break;
		case 24 : 
			str = "lion";
			break;
		case 25 : 
			str = "deer";
			break;
		case 26 : 
			str = "sheep";
			break;
		case 27 : 
			str = "zebra";
			break;
		case 28 : 
			str = "cow";
			break;
		case 29 : 
			str = "baboon";
			break;
		case 30 : 
			str = "tiger";
			break;			
		}
		return str;
	}
	
	void moreGamesEffect(){
		if(textureNum == 10){
			textureNum = 0;
			moreEff.enabled = false;
			Invoke("moreGamesEffect",1f);
		}else{
			moreEff.enabled = true;
			moreEff.mainTexture = textures[textureNum];
			textureNum++;
			Invoke("moreGamesEffect", 0.1f);
		}
	}
	
	void dailyRewardGet(){
		date = today;
		PlayerPrefs.SetString("date", date);
		Vars.refreshCount++;
		PlayerPrefs.SetInt("refreshCount", Vars.refreshCount);
		refreshCount.text = Vars.refreshCount.ToString();
		Invoke("removeDaily",0.3f);
	}
	
	void removeDaily(){
		dailyRewardPanel.SetActive(false);
	}
	
	void setAd(){
		adNum = Random.Range(0,8);
		nextAd();
	}
	
	void nextAd(){
		adNum++;
		if(adNum == 8){
			adNum = 0;
		}
		
		adImg.mainTexture = adTextures[adNum];
		Invoke("nextAd", 8f);
	}
	
	void adClick(){
		SA_Singleton<AndroidGoogleAnalytics>.instance.SendEvent("BannerClick", adNames[adNum], "1");
		Debug.Log(adUrls[adNum]);
		Application.OpenURL(adUrls[adNum]);
	}
}
