/*
 * Builds a global leaderboard view from Google Play scores. Panel_Ranking rebuilds its list when
 * Vars.viewRanking is 0. It lays out a table row for every three entries and creates one
 * List_Ranking per score. Each List_Ranking decodes its packed score value and, for the local
 * player, reports its rank back through setMyRank.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class List_Ranking : MonoBehaviour {
	public UILabel rankTxt;
	public UILabel scoreTxt;
	public UILabel nameTxt;
	public UISprite img;
	public UISprite flag;
	public UISprite vip;
	public UITexture userIcon;
	
	/// <summary>
	/// rank is zero-based; order is the place that is shown, and only places 1 to 3 get a badge
	/// sprite.
	/// </summary>
	public void init(GPScore scores, int rank)
	{
		long v = scores.score;
		int order = rank+1;
		
		if(order<=3)
		{
			vip.spriteName = "icon_rank_" + order;
		}
		else
		{
			vip.enabled = false; 
		}
		
		// The score's decimal digits are packed. Everything except the last seven is the points,
		// the next five are a country number and the last two are the animal. For example,
		// 4500010807 gives 450, 00108 and 7. A value with fewer than eight digits makes the parse
		// throw.
		int score = int.Parse(v.ToString().Substring(0,(v.ToString().Length)-7));
		string country = (v.ToString().Substring((v.ToString().Length)-7,5));
		country = Vars.intToCountryCode(country);
		int animal = int.Parse(v.ToString().Substring((v.ToString().Length)-2,2));
		
		rankTxt.text = order.ToString();
		scoreTxt.text = score.ToString();
		img.spriteName = "animal_" + animal;
		img.MakePixelPerfect();
		img.transform.localScale = new Vector3(0.6f,0.6f,1f);
		flag.spriteName = country.ToLower() + "-hd";
		
		// The name and icon are set only when the Play manager knows this player ID.
		GooglePlayerTemplate player  = SA_Singleton<GooglePlayManager>.instance.GetPlayerById (scores.playerId);
		
		if(player != null) {
			nameTxt.text = player.name;
			
			if(player.hasIconImage)  {
				StartCoroutine(setProfileImg(player.iconImageUrl));
			}
		}
		
		// For the local player, the row reports its place to Panel_Ranking and shows the animal
		// currently stored in Vars.
		if(scores.playerId == SA_Singleton<GooglePlayManager>.instance.player.playerId)
		{
			GameObject.Find("Panel_Ranking").SendMessage("setMyRank",order,SendMessageOptions.DontRequireReceiver);
			img.spriteName = "animal_" + Vars.animalNum;
		}
	}
	
	IEnumerator setProfileImg(string url) {
	    WWW www = new WWW(url);
		yield return www;
	}
	
	/// <summary>
	/// Builds the same row from a raw packed value without any player lookup, using rank_ badge
	/// sprites.
	/// </summary>
	public void initTest(long scores, int rank)
	{
		long v = scores;
		int order = rank+1;
		
		if(order<=3)
		{
			vip.spriteName = "rank_" + order;
		}
		else
		{
			vip.enabled = false; 
		}
		
		int score = int.Parse(v.ToString().Substring(0,(v.ToString().Length)-7));
		string country = (v.ToString().Substring((v.ToString().Length)-7,5));
		country = Vars.intToCountryCode(country);
		int animal = int.Parse(v.ToString().Substring((v.ToString().Length)-2,2));
		
		rankTxt.text = order.ToString();
		scoreTxt.text = score.ToString();
		img.spriteName = "animal_" + animal;
		img.MakePixelPerfect();
		img.transform.localScale = new Vector3(0.6f,0.6f,1f);
		flag.spriteName = country.ToLower() + "-hd";
	}
}

public class Panel_Ranking : MonoBehaviour {
	public UISprite img;
	public UISprite flag;
	public UISprite scrollBg;
	public UILabel win;	
	public UILabel lose;	
	public UILabel point;
	public UILabel myRank;
	public GameObject parent;
	public GameObject tablePrefab;
	public GameObject listPrefab;
	public GameObject[] scale_objects;
	public GameObject[] pos_objects;
	
	/// <summary>
	/// Fills in the local player's summary: an animal sprite, or a lock sprite when Vars.animalNum
	/// is below 1, the device country flag, and multiplayer win, loss and point totals.
	/// </summary>
	void init()
	{
		img.spriteName = "animal_" + Vars.animalNum;
		img.MakePixelPerfect();
		img.transform.localScale = new Vector3(0.4f,0.4f,1f);
		
		if(Vars.animalNum < 1)
		{
			img.spriteName = "animal_lock_sm";
			img.MakePixelPerfect();
			img.transform.localScale = new Vector3(0.6f,0.6f,1f);
		}
		
		string country = getCountryCode();
		flag.spriteName = country.ToLower() + "-hd";
		
		win.text = Vars.multi_win.ToString();
		lose.text = Vars.multi_lose.ToString();
		point.text = Vars.multi_point.ToString();
	}
	
	
	void setMyRank(int num)
	{
		myRank.text = num.ToString();
	}
	/// <summary>
	/// Old rows are found by the substrings table and list in their names, so new clones use those
	/// names too.
	/// </summary>
	void makeList()
	{
		foreach(Transform child in parent.transform)
		{
			if(child.name.Contains("table")) Destroy(child.gameObject);
			if(child.name.Contains("list")) Destroy(child.gameObject);
		}
		
		// With no Play connection, the list is left empty after the old rows are cleared.
		if(GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED) return;
		
		GPBoardTimeSpan span = GPBoardTimeSpan.ALL_TIME;
		GPCollectionType type = GPCollectionType.GLOBAL;
		List<GPScore> scoreList = Vars.battleRank.GetScoresList(span, type);
		
		int itemNum = scoreList.Count;
		
		// There is one table per three entries plus one, so 7 scores give 3 tables at y -220, -580
		// and -940.
		int tNum = (itemNum/3)+1;
		for(int i=0; i<tNum; i++)
		{
			GameObject clone = NGUITools.AddChild(parent, tablePrefab);
			clone.transform.localPosition = new Vector3(0,-220+(-360*i),0);
			clone.transform.localScale = new Vector3(1.2f*Vars.screenWid,1.2f,1f);
			clone.name = "table_" + i;
		}
		
		for(int i=0; i<itemNum; i++)
		{
			GameObject clone = NGUITools.AddChild(parent, listPrefab);
			
			// Entries sit in three columns at x -246, 0 and 246, with rows 360 apart starting at y
			// 34.
			clone.transform.localPosition = new Vector3(-246 + ((i%3)*246),34-((i/3)*360),0);
			clone.name = "list_" + i;
			
			if(clone.transform.localPosition.y < -500)
			{
				// From the third row down, y is below -500, so the scroll background grows. For
				// example, at row 2 the y is -686, giving a height of 640 + 686 + 270 = 1596.
				scrollBg.height = 640 + (int)clone.transform.localPosition.y*-1 + 270;
			}
			
			clone.transform.localScale = new Vector3(1.2f,1.2f,1f);
			clone.GetComponent<List_Ranking>().init(scoreList[i], i);
		}
	}

	void Update () 
	{
		// A value of 0 asks for a rebuild. Setting it to 1 first means makeList runs only once,
		// until other code sets it back to 0.
		if(Vars.viewRanking == 0)	
		{
			Vars.viewRanking = 1;
			makeList();
		}
	}
	
	void close()
	{
		GameObject.Find("TitleManager").SendMessage("CloseRanking");
	}	
	
	void setScale()
	{
		for(int i=0; i<scale_objects.Length; i++)
		{
			// Only x is scaled by screenWid, and it multiplies the current scale, so each call
			// compounds on the last.
			scale_objects[i].transform.localScale = new Vector3(scale_objects[i].transform.localScale.x*Vars.screenWid,scale_objects[i].transform.localScale.y,scale_objects[i].transform.localScale.z);
		}
	}
	
	void setPos()
	{
		for(int i=0; i<pos_objects.Length; i++)
		{
			pos_objects[i].transform.localPosition = new Vector3(pos_objects[i].transform.localPosition.x*Vars.screenWid,pos_objects[i].transform.localPosition.y,pos_objects[i].transform.localPosition.z);
		}
	}
	
	void Awake()
	{
		// screenWid is the 800/480 reference aspect divided by the screen's height/width. A 1920
		// by 1080 portrait screen gives 1.667 / 1.778 ≈ 0.94. It is computed once and kept in
		// Vars.
		if(Vars.screenWid == 0f){
			float maxRate = 800f/480f;
			float targetRate = (float)Screen.height/Screen.width;
			Vars.screenWid = maxRate/targetRate;
		}
		
		setScale();
		setPos();
	}
	

	string getCountryCode()
	{
		// Calls Java's Locale.getDefault().getCountry() through Unity's Android bridge. The result
		// is lower-cased to pick the flag sprite.
		using (AndroidJavaClass activityClass = new AndroidJavaClass("java.util.Locale")) {
		    using( AndroidJavaObject localeObject = activityClass.CallStatic<AndroidJavaObject>("getDefault") ) {
		        return localeObject.Call<string>("getCountry");
			}
		}
	}
	
}
