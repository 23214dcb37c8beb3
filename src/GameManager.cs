/*
 * Runs a block-placement puzzle on a 10x10 board. Start builds the cubes through init and makeCube
 * and deals three pieces through blockReset. Update turns mouse input into drags handled by
 * HandleTouchMoved and HandleTouchEnded. A drop that checkEnableBlock accepts goes through
 * parkBlock, which writes the piece into grid.nums and grid.colors and starts the checkMatch
 * coroutine; checkMatch clears full lines, scores lines and combos, redeals once all three pieces
 * are used, then calls checkLose. A separate counter, correctLineNum, is drained every 0.3 s by
 * dominoCheck to light the domino_N objects. Sound, music, best score, collected animals and
 * refresh count persist in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
	public GameObject cube3DPrefab;
	public GameObject parent;
	public GameObject comboPrefab;
	public GameObject comboPanel;
	/// <summary>
	/// The three piece slots dealt by blockReset; each carries a BLOCK whose num matrix, colorNum,
	/// score and used flag drive placement, scoring and the lose check.
	/// </summary>
	public GameObject block_1;
	public GameObject block_2;
	public GameObject block_3;
	public GameObject attackPrefab;
	public GameObject effPanel;
	public GameObject boomEffect;
	public GameObject getDominoEff;
	public GameObject addScorePrefab;
	public GameObject winPanel;
	public GameObject optionPanel;
	public GameObject loadingPanel;
	public GameObject resultPanel;
	public GameObject winPanel_back;
	
	/// <summary>
	/// Fetched from this GameObject in init. nums holds cell values, where 0 is empty, values of 1
	/// or more are filled and -1 marks a tutorial cell that neither accepts a piece nor counts
	/// toward a full line. colors holds color indexes, grid the inner cube objects and parent their
	/// wrapper objects.
	/// </summary>
	private Grid grid;
	/// <summary>
	/// makeCube resizes this outline sprite on every call, and isInArea uses its position and size
	/// as the drop zone.
	/// </summary>
	public UISprite rect;
	
	private bool gameEnd;
	/// <summary>
	/// Cleared by parkBlock while checkMatch runs and set again at its end, so selectBlock ignores
	/// touches during a clear.
	/// </summary>
	private bool touchEnable;
	private bool gamePause;
	/// <summary>
	/// Number of domino_N objects (domino_1 to domino_10) that dominoCheck lights one at a time.
	/// </summary>
	private int dominoFullNum = 10;
	
	/// <summary>
	/// Count of consecutive placements that cleared at least one line; a placement that clears none
	/// sets it back to 0.
	/// </summary>
	private int combo;
	
	/// <summary>
	/// 1-based index into Vars.getAnimals and the suffix of the animal_N sprite; animalMotion caps
	/// it at 30.
	/// </summary>
	private int curAnimalNum = 1;
	/// <summary>
	/// Every maxDominoCount-th dealt piece gets setDomino. animalMotion raises it to 4, 5 and 6 as
	/// curAnimalNum reaches 5, 10 and 20; gameReplay and GameLose set it back to 3.
	/// </summary>
	private int maxDominoCount = 3;
	
	private int score;
	public UILabel scoreTxt;
	public UILabel refreshTxt;
	public UILabel bestScoreTxt;
	
	/// <summary>
	/// Instance copy of the width factor computed in Start, used by HandleTouchMoved to map screen
	/// x into UI units.
	/// </summary>
	private float screenWid;
	
	private Vector3 effPos = new Vector3(0,0,0);
	
	/// <summary>
	/// Pause between clearing successive cell groups in checkMatch; changeMotion switches it
	/// between 0.035 and 0.07 seconds.
	/// </summary>
	private float removeMotionDelay = 0.035f;
	
	public Material[] mat;
	
	public GameObject sndObj;
	
	public UISprite sndBtn;
	public UISprite sndBtn2;
	public UISprite bgmBtn;
	
	public UISprite tropy;
	public UISprite tropyBg;
	
	public GameObject refreshBtn;
	
	public GameObject tutoHand;
	
	public GameObject animalImg;
	
	/// <summary>
	/// Pending domino lights: getDomino adds one, and each dominoCheck tick spends one.
	/// </summary>
	private int correctLineNum;
	/// <summary>
	/// How many domino_N objects are currently lit, from 0 to dominoFullNum.
	/// </summary>
	private int dominoNum;
	
	/// <summary>
	/// Tutorial layouts. Each Vector3 gives the first and second grid index and, in z, the value
	/// written to grid.nums: z 1 makes a filled cube with a random color, and z 0 leaves a hole for
	/// the tutorial piece. idx_1 fills first indexes 4 and 5, leaving holes at (4,5), (5,4) and
	/// (5,5).
	/// </summary>
	private Vector3[] idx_1 = 
		{
	    new Vector3(4,0,1),new Vector3(4,1,1),new Vector3(4,2,1),new Vector3(4,3,1),new Vector3(4,4,1),new Vector3(4,5,0),new Vector3(4,6,1),new Vector3(4,7,1),new Vector3(4,8,1),new Vector3(4,9,1),
		new Vector3(5,0,1),new Vector3(5,1,1),new Vector3(5,2,1),new Vector3(5,3,1),new Vector3(5,4,0),new Vector3(5,5,0),new Vector3(5,6,1),new Vector3(5,7,1),new Vector3(5,8,1),new Vector3(5,9,1)
		};

	/// <summary>
	/// Fills second indexes 4, 5 and 6 across all first indexes, with a hole at first index 7 in
	/// each.
	/// </summary>
	private Vector3[] idx_2 = 
		{
	    new Vector3(0,4,1),new Vector3(1,4,1),new Vector3(2,4,1),new Vector3(3,4,1),new Vector3(4,4,1),new Vector3(5,4,1),new Vector3(6,4,1),new Vector3(7,4,0),new Vector3(8,4,1),new Vector3(9,4,1),
		new Vector3(0,5,1),new Vector3(1,5,1),new Vector3(2,5,1),new Vector3(3,5,1),new Vector3(4,5,1),new Vector3(5,5,1),new Vector3(6,5,1),new Vector3(7,5,0),new Vector3(8,5,1),new Vector3(9,5,1),
		    new Vector3(0,6,1),new Vector3(1,6,1),new Vector3(2,6,1),new Vector3(3,6,1),new Vector3(4,6,1),new Vector3(5,6,1),new Vector3(6,6,1),new Vector3(7,6,0),new Vector3(8,6,1),new Vector3(9,6,1)
		};

	/// <summary>
	/// Fills second index 2 across all first indexes, with a single hole at first index 8.
	/// </summary>
	private Vector3[] idx_3 = 
		{
	    new Vector3(0,2,1),new Vector3(1,2,1),new Vector3(2,2,1),new Vector3(3,2,1),new Vector3(4,2,1),new Vector3(5,2,1),new Vector3(6,2,1),new Vector3(7,2,1),new Vector3(8,2,0),new Vector3(9,2,1)
		};

	
	/// <summary>
	/// Tutorial step that makeTutorial builds next: 1 to 3 build layouts, and 4 removes the
	/// tutorial and moves the value on to 5.
	/// </summary>
	private int tutoNum = 1;
	
	/// <summary>
	/// Awake multiplies the x scale of scale_objects, and the x position of pos_objects, by
	/// Vars.screenWid.
	/// </summary>
	public GameObject [] scale_objects;
	public GameObject [] pos_objects;
	
	private List<string> mapData;
	
	/// <summary>
	/// Scales only the x component, leaving y and z. Each call multiplies again, so repeated calls
	/// compound; Awake calls it once.
	/// </summary>
	private void setScale()
	{
		for(int i=0;i<scale_objects.Length;i++)
		{
			scale_objects[i].transform.localScale = new Vector3(scale_objects[i].transform.localScale.x * Vars.screenWid,scale_objects[i].transform.localScale.y,scale_objects[i].transform.localScale.z);
		}
	}
	/// <summary>
	/// Same horizontal stretch as setScale, applied to localPosition.x instead of scale.
	/// </summary>
	private void setPos()
	{
		for(int i=0;i<pos_objects.Length;i++)
		{
			pos_objects[i].transform.localPosition = new Vector3(pos_objects[i].transform.localPosition.x * Vars.screenWid,pos_objects[i].transform.localPosition.y,pos_objects[i].transform.localPosition.z);
		}
	}
	
	/// <summary>
	/// Moves the loading and result panels off screen and computes the width factor. It then
	/// restores sound, music, collected animals and refresh count from PlayerPrefs and sets the
	/// refresh button to match.
	/// </summary>
	void Awake()
	{
		loadingPanel.transform.localPosition = new Vector3(0,2000,0);
		resultPanel.transform.localPosition = new Vector3(0,3000,0);
		tutoHand.SetActive(false);
		
		// Computed only while Vars.screenWid is still 0. For example, a 1080x1920 screen gives
		// screenRate 1.777 and screenWid 1.6666666/1.777, about 0.9375.
		if(Vars.screenWid == 0)
		{
			float baseWid = 1.6666666f;
			float screenRate = (float)Screen.height / Screen.width;
			Vars.screenWid = baseWid/screenRate;
		}
		setScale();
		setPos();
		
		
		// Creates the soundSource object under UI Root only when none exists, so reloading this
		// scene does not add a second one.
		if(GameObject.Find("soundSource") == null)
		{
			GameObject obj = NGUITools.AddChild(GameObject.Find("UI Root"),sndObj);
			
			obj.name = "soundSource";
		}
		
		// PlayerPrefs.GetInt returns 0 for a missing key, so sound and music read as off until the
		// player turns them on.
		Vars.snd = PlayerPrefs.GetInt("snd");
		Vars.bgm = PlayerPrefs.GetInt("bgm");
		
		if(Vars.snd == 1)
		{
				sndBtn.spriteName = "but_on";
			sndBtn2.spriteName = "snd_on";
					sndBtn2.MakePixelPerfect();
		}
		else
		{
				sndBtn.spriteName = "but_off";
			sndBtn2.spriteName = "snd_off";
					sndBtn2.MakePixelPerfect();
		}
		
		if(Vars.bgm == 1)
		{
				bgmBtn.spriteName = "but_on";
		}
		else
		{
				bgmBtn.spriteName = "but_off";
		}
		
		// The saved string ends with a comma, as in "1,0,1,", so Split yields an empty last
		// element, which the loop skips by stopping at Length-1. A missing key gives a single
		// empty element and no assignments.
		string getAni = PlayerPrefs.GetString("getAnimals");
		
		string[] split = getAni.Split(","[0]);
		
		for(int i = 0 ; i < split.Length-1 ; i++)
		{
			Vars.getAnimals[i] = int.Parse(split[i]);
		}
		
		Vars.refreshCount = PlayerPrefs.GetInt("refreshCount");
		
		refreshTxt.text = Vars.refreshCount.ToString(); 
		
		// With no refreshes left the button is dimmed to 0.4 alpha and its UIButtonMessage is
		// disabled, so pressing it sends nothing.
		if(Vars.refreshCount<1)
		{
			refreshBtn.GetComponent<UISprite>().alpha = 0.4f;
			refreshBtn.GetComponent<UIButtonMessage>().enabled = false;
		}
		
		else
		{
			refreshBtn.GetComponent<UISprite>().alpha = 1.0f;
			refreshBtn.GetComponent<UIButtonMessage>().enabled = true;
			
			refreshBtn.transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = "icon_8";
			refreshBtn.transform.FindChild("Sprite").localScale = new Vector3(0.5f,0.5f,1.0f);
		}
		
	}
	
	/// <summary>
	/// Queues one domino light unless the game has ended; dominoCheck consumes the queue.
	/// </summary>
	void getDomino()
	{
		if(gameEnd==true){
			return ;
			}
		correctLineNum++;
	}

	/// <summary>
	/// Runs every 0.3 s from the InvokeRepeating in GameReset and moves at most one pending count
	/// per tick. For example, three queued counts light domino_1 to domino_3 over about 0.9 s. Once
	/// dominoNum reaches dominoFullNum the queue waits until dominoReset sets dominoNum back to 0.
	/// </summary>
	void dominoCheck()
	{
		if(correctLineNum>0 && dominoNum<dominoFullNum)
		{
			correctLineNum--;
			dominoNum++;
			GameObject.Find("domino_"+dominoNum).SendMessage("Init");
		checkDominoFull();
		}
	}
	   /// <summary>
	   /// When all ten are lit, domino_(i+1) gets motion with delay i*0.1 s, so the ten start from
	   /// 0 to 0.9 s apart.
	   /// </summary>
	   void checkDominoFull()
	  {
			 if(dominoNum==dominoFullNum)
			{
				float delayTime = 0.0f;
				for(int i=0;i<dominoFullNum;i++)
				{
					delayTime = i*0.1f;
					GameObject.Find("domino_"+(i+1)).GetComponent<DominoScript>().motion(delayTime);
				}
			}
	   }
	
	    /// <summary>
	    /// Resets every domino object and zeroes dominoNum, so dominoCheck starts lighting again
	    /// from domino_1.
	    /// </summary>
	    void dominoReset()
		{
			for(int i=0; i<dominoFullNum;i++)
			{
				GameObject.Find("domino_"+(i+1)).GetComponent<DominoScript>().reset();
			}
			dominoNum = 0;
			
		}
		/// <summary>
		/// Plays the animal exit, resets the dominoes after 0.3 s and brings an animal in after 1.0
		/// s. In between it marks the current animal as collected and advances curAnimalNum, so the
		/// delayed Animal_In already shows the next number.
		/// </summary>
		void animalMotion()
		{
			animalImg.animation.Play("Animal_Out");
			Invoke("dominoReset",0.3f);
		
		
		Invoke("Animal_In",1.0f);
		
		// Only a first-time collection rewrites the save string. For example, getAnimals {1,1,0}
		// is written as "1,1,0,", with the trailing comma that Awake's parser expects.
		if(Vars.getAnimals[curAnimalNum-1]==0)
		{
			Vars.getAnimals[curAnimalNum-1]=1;
			
			string getAni = string.Empty;
			
			
			for(int i = 0; i< Vars.getAnimals.Length ; i++)
			{
				getAni =getAni + Vars.getAnimals[i].ToString() + ",";
			}
			
			PlayerPrefs.SetString("getAnimals",getAni);
			
		}
		
		// Thresholds are tested after the increment, so moving from animal 4 to animal 5 raises
		// maxDominoCount to 4.
		curAnimalNum++;
		if(curAnimalNum==5)
		{
			maxDominoCount=4;
		}
		if(curAnimalNum==10)
		{
			maxDominoCount=5;
		}
		if(curAnimalNum==20)
		{
			maxDominoCount=6;
		}
		// Achievement ids 4 to 10 unlock as curAnimalNum reaches 2, 6, 11, 16, 21, 26 and 31. The
		// clamp below runs after these checks, so each call past animal 30 reaches 31, unlocks id
		// 10, and is set back to 30.
		if(curAnimalNum==2)
		{
			if(Vars.achievement!=null)
			Vars.achievement.unlockAchievement(4,0);
		}
		
		if(curAnimalNum==6)
		{
			if(Vars.achievement!=null)
			Vars.achievement.unlockAchievement(5,0);
		}
		if(curAnimalNum==11)
		{
			if(Vars.achievement!=null)
			Vars.achievement.unlockAchievement(6,0);
		}
		
		if(curAnimalNum==16)
		{
			if(Vars.achievement!=null)
			Vars.achievement.unlockAchievement(7,0);
		}
		
		if(curAnimalNum==21)
		{
			if(Vars.achievement!=null)
			Vars.achievement.unlockAchievement(8,0);
		}
		
		if(curAnimalNum==26)
		{
			if(Vars.achievement!=null)
			Vars.achievement.unlockAchievement(9,0);
		}
		
		if(curAnimalNum==31)
		{
			if(Vars.achievement!=null)
			Vars.achievement.unlockAchievement(10,0);
		}
		
		
		if(curAnimalNum>30)
		{
			curAnimalNum =30;
		}
	      
			
	}

    /// <summary>
    /// Sets the animal_N sprite, sizes it pixel-perfect and then halves it, and zeroes the rotation
    /// before playing Animal_In. The arrival sound follows 0.15 s later.
    /// </summary>
    void Animal_In()
	{
		animalImg.GetComponent<UISprite>().spriteName = "animal_" + curAnimalNum;
		animalImg.GetComponent<UISprite>().MakePixelPerfect();
		animalImg.transform.localScale = new Vector3( 0.5f, 0.5f, 1);
		animalImg.transform.localEulerAngles = new Vector3( 0f, 0f, 0f);
		animalImg.animation.Play("Animal_In");
		
		Invoke("Animal_In_snd",0.15f);
	}
	
	void Animal_In_snd()
	{
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("newAnimal"));
	}
	
	/// <summary>
	/// Shows the first animal and sets the board to 10x10 before GameReset's init reads G.rows and
	/// G.cols. It sets renderQueue on mat[0] to mat[4], so mat needs at least five entries, then
	/// loads the best score, parks the panels and starts a game.
	/// </summary>
	void Start ()
	{
	Animal_In();
		G.rows = 10;
		G.cols = 10;
		
		mat[0].renderQueue = 3900;
		mat[1].renderQueue = 3900;
		mat[2].renderQueue = 3900;
		mat[3].renderQueue = 3900;
		mat[4].renderQueue = 3900;
		
		Vars.bestScore = PlayerPrefs.GetInt("bestScore");
		
		winPanel.transform.localPosition = new Vector3(2000,0,-1);
		optionPanel.transform.localPosition = new Vector3(0,-1333,-1);
		
		// Uses the same formula Awake uses for Vars.screenWid; the field starts at 0, so this runs
		// once per instance.
		if(screenWid == 0)
		{
			float baseWid = 1.6666666f;
			float screenRate = (float)Screen.height / Screen.width;
			screenWid = baseWid/screenRate;
		}
		
		GameReset();
		Vars.viewRanking = 0;
	}
	
	/// <summary>
	/// Resets the score, best-score label and trophy icons, destroys the old cube wrappers,
	/// rebuilds the board through init and restores the refresh button. Combo, curAnimalNum and the
	/// dominoes are left alone; gameReplay resets those before calling it.
	/// </summary>
	void GameReset()
	{
		tropy.spriteName = "icon_9_2";
		tropyBg.spriteName = "icon_9_back_2";
		
					// gameReplay calls CancelInvoke before it reaches this line, so a replay keeps
					// a single repeating dominoCheck.
					InvokeRepeating("dominoCheck",0.3f,0.3f);
		winPanel_back.SetActive(false);
		
		score = 0;
		scoreTxt.text = score.ToString();
		bestScoreTxt.text = Vars.bestScore.ToString();
		
		gameEnd = false;
		gamePause = false;
		
		foreach (Transform t in parent.transform) {
			Destroy(t.gameObject);
		}
		
		init();
		
		if(Vars.refreshCount<1)
		{
			refreshBtn.GetComponent<UISprite>().alpha = 0.4f;
			refreshBtn.GetComponent<UIButtonMessage>().enabled = false;
		}
		
		else
		{
			refreshBtn.GetComponent<UISprite>().alpha = 1.0f;
			refreshBtn.GetComponent<UIButtonMessage>().enabled = true;
			refreshBtn.transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = "icon_8";
			refreshBtn.transform.FindChild("Sprite").localScale = new Vector3(0.5f,0.5f,1.0f);
		}

	}
	/// <summary>
	/// Restarts the domino-piece countdown, initialises Grid and creates G.rows*G.cols cubes of
	/// type 0. It then deals three pieces and, in tutorial mode, overwrites the board with the next
	/// tutorial layout.
	/// </summary>
	void init()
	{
		makeDominoCount = maxDominoCount;
		grid = GetComponent<Grid>();
		grid.init();
		
		for(int y=0;y<G.cols;y++)
		{
			for(int x=0;x<G.rows;x++)
			{
				makeCube(x,y,0);
			}
		}
		blockReset();
		
		if(Vars.tutorial)
		{
		makeTutorial();
		}
	}
	
	/// <summary>
	/// Places one wrapper cube at a position computed by the two start formulas below. With startX
	/// = rows*G.r/2 - G.r/2, cell x sits at -startX + x*G.r, so x=0 and x=9 lie at equal distances
	/// either side of 0. The y position is shifted a further 10 down.
	/// </summary>
	void makeCube(int x, int y, int type)
	{
		touchEnable = true;
		
		GameObject ins = NGUITools.AddChild(parent,cube3DPrefab);
		
		float startX = (G.rows * G.r / 2) - (G.r / 2);
		float startY = (G.cols * G.r / 2) - (G.r / 2);
		
		ins.transform.localPosition = new Vector3(-startX + (x * G.r),-startY + (y * G.r) - 10,0);
		
		ins.transform.FindChild("Cube3D").transform.localPosition = new Vector3(0,0,-300);
		ins.transform.FindChild("Cube3D").transform.localScale = new Vector3(70,70,20);
		ins.transform.FindChild("Cube3D").transform.localEulerAngles = new Vector3(0,0,180);
		
		// Registers the inner Cube3D in grid and the wrapper in grid.parent. checkMatch and
		// receiveAttack later find the wrapper by its CUBE name.
		grid.Set(x, y, ins.transform.FindChild("Cube3D").gameObject, type);
		grid.parent[x,y] = ins;
		ins.transform.FindChild("Cube3D").GetComponent<CUBE>().setNum(type);
		
		// Coordinates are joined with no separator, so names stay unique only while each index is
		// one digit, as on the 10x10 board; for example, x=3 and y=7 give CUBE37.
		ins.transform.FindChild("Cube3D").name = "block"+x+y;
		ins.name = "CUBE"+x+y;
		
		// rect is sized to (x+1) by (y+1) steps of G.r on every call, so the last call (x=9, y=9)
		// leaves it covering the full board.
		rect.transform.localPosition = new Vector3(-startX-(G.r/2),-startY-(G.r/2)-70,0);
		
		rect.width = (int)((x+1)*G.r);
		rect.height = (int)((y+1)*G.r);
	}
	
	/// <summary>
	/// Pieces left until the next setDomino; blockReset decrements it once per slot.
	/// </summary>
	int makeDominoCount;
	
	/// <summary>
	/// Reactivates and redeals all three slots and zeroes parkBlockCount. For example, with a
	/// countdown of 3 after init it goes 2, 1, 0, so block_3 gets setDomino and the countdown
	/// returns to 3. Above 1000 points pieces are dealt with resetWithoutOneBlock instead of reset,
	/// and setDomino is always called before either.
	/// </summary>
	void blockReset()
	{
		parkBlockCount = 0;
		block_1.SetActive(true);
		
		makeDominoCount--;
		if(makeDominoCount == 0)
		{
			makeDominoCount = maxDominoCount;
			block_1.GetComponent<BLOCK>().setDomino();
		}
		
		if(score>1000)
			block_1.GetComponent<BLOCK>().resetWithoutOneBlock();
		else
			block_1.GetComponent<BLOCK>().reset();
		
		block_2.SetActive(true);
		makeDominoCount--;
		if(makeDominoCount == 0)
		{
			makeDominoCount = maxDominoCount;
			block_2.GetComponent<BLOCK>().setDomino();
		}
		if(score>1000)
			block_2.GetComponent<BLOCK>().resetWithoutOneBlock();
		else
			block_2.GetComponent<BLOCK>().reset();
		
		block_3.SetActive(true);
		makeDominoCount--;
		if(makeDominoCount == 0)
		{
			makeDominoCount = maxDominoCount;
			block_3.GetComponent<BLOCK>().setDomino();
		}
		if(score>1000)
			block_3.GetComponent<BLOCK>().resetWithoutOneBlock();
		else
			block_3.GetComponent<BLOCK>().reset();
	}
	
	/// <summary>
	/// True from selectBlock until the mouse is released in Update; while it is true, Update drags
	/// curBlock.
	/// </summary>
	bool selected = false;
	GameObject curBlock;
	
	/// <summary>
	/// Ignores a selection made with more than one touch or while a clear is running; otherwise it
	/// stores the piece and sends it selected.
	/// </summary>
	void selectBlock(GameObject obj)
	{
		if (Input.touchCount > 1){
			return;
		}
		if(touchEnable == false)
		{
			return;	
		}
		curBlock = obj;
		
		selected = true;
		
		obj.SendMessage("selected");
	}
	
	/// <summary>
	/// Returns the result left by the last checkEnableBlock call.
	/// </summary>
	bool checkEnable()
	{
		return isEnable;
	}
	
	bool isEnable = false;
	Vector2 startpos;
	
	/// <summary>
	/// Tests whether curBlock fits with num[0][0] anchored at (x,y). Each nonzero num[i][j] maps to
	/// (x+i, y+j), which must be inside the board and hold 0, so tutorial -1 cells also block. For
	/// example, a 2x2 piece at (9,0) fails because x+i reaches 10. The result goes into isEnable
	/// and shows as alpha 1 or 0.3, and startpos keeps the anchor for parkBlock.
	/// </summary>
	public void checkEnableBlock(int x,int y)
	{
		tutoHand.SetActive(false);
		if(curBlock == null)
		{
			return;
		}
		
		startpos = new Vector2(x,y);
		
		int blockLength = curBlock.GetComponent<BLOCK>().num.Length;
		curBlock.GetComponent<BLOCK>().setAlpha(1.0f);
		
		isEnable = true;
		
		for(int i=0;i<blockLength;i++)
		{
			for(int j=0;j<curBlock.GetComponent<BLOCK>().num[i].Length;j++)
			{
				if(curBlock.GetComponent<BLOCK>().num[i][j]!=0)
				{
					if(x+i < 0 || x+i > G.rows-1 || y+j < 0 || y+j > G.cols-1)
					{
						isEnable = false;
						curBlock.GetComponent<BLOCK>().setAlpha(0.3f);
					}
					else if(grid.nums[x+i,y+j]>0 || grid.nums[x+i,y+j]<0)
					{
						isEnable = false;
						curBlock.GetComponent<BLOCK>().setAlpha(0.3f);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Pieces placed from the current deal. checkMatch redeals when it reaches 3; tutorial step 3
	/// presets it to 2 so that one placement triggers the redeal.
	/// </summary>
	int parkBlockCount=0;
	bool isOpenOption = false;
	public UILabel buyResultTxt;
	int buyRefreshNum;
	/// <summary>
	/// True while the purchase result panel is up; Escape then closes that panel, and GamePause
	/// does nothing.
	/// </summary>
	bool isPurchaseResult = false;
	
	/// <summary>
	/// Called on release after a successful fit test. A drop outside rect plays the cancel sound,
	/// sends resetPos and leaves the piece unused. Otherwise each nonzero cell is written to nums
	/// and colors and shown as colorNum (plus 100 for cells valued 2), and its index is collected
	/// for checkMatch.
	/// </summary>
	void parkBlock()
	{
		if(!isInArea())
		{
			touchEnable = true;
			Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("cancel"));
			curBlock.SendMessage("resetPos");
			curBlock = null;
			tutorialCheck();
			return;
		}
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("drop"));
		
		int blockLength = curBlock.GetComponent<BLOCK>().num.Length;
		
		List<Index> curBlockArr = new List<Index>();
		if(isEnable)
		{
			parkBlockCount ++;
			
			for(int i=0;i<blockLength;i++)
			{
				for(int j=0;j<curBlock.GetComponent<BLOCK>().num[i].Length;j++)
				{
					if(curBlock.GetComponent<BLOCK>().num[i][j]!=0)
					{
						grid.nums[(int)startpos.x + i, (int)startpos.y + j] = curBlock.GetComponent<BLOCK>().num[i][j];
						
						if(curBlock.GetComponent<BLOCK>().num[i][j] == 2)
						{
							grid.grid[(int)startpos.x + i, (int)startpos.y + j].GetComponent<CUBE>().setNum(curBlock.GetComponent<BLOCK>().colorNum+100);
						}
						else
						{
							grid.grid[(int)startpos.x + i, (int)startpos.y + j].GetComponent<CUBE>().setNum(curBlock.GetComponent<BLOCK>().colorNum);
						}
						
						grid.colors[(int)startpos.x + i, (int)startpos.y + j] = curBlock.GetComponent<BLOCK>().colorNum;
						
						curBlockArr.Add(new Index((int)startpos.x + i,(int)startpos.y + j));
					}
				}
			}

		}
		
		// The piece's own score is added now; checkMatch adds line and combo points afterwards.
		score = score + curBlock.GetComponent<BLOCK>().score;
		
		scoreTxt.text = score.ToString();
		
		if(Vars.bestScore < score)
		{
			tropy.spriteName = "icon_9_1";
			tropyBg.spriteName = "icon_9_back_3";
		}
		
		// effPos keeps the drop position as the start point for sendAttack effects.
		effPos =  curBlock.transform.localPosition;
		curBlock.GetComponent<BLOCK>().used = true;
		
		curBlock.SetActive(false);
		curBlock = null;
		
		// Touch stays off until checkMatch finishes, because clearing spans several frames.
		touchEnable = false;
		StartCoroutine(checkMatch(curBlockArr));
	}
	
	/// <summary>
	/// Adds the piece's getPointPos offset to its position and accepts the point only inside rect's
	/// box, which extends right by width and up by height from rect's position.
	/// </summary>
	bool isInArea()
	{
		Vector2 pointPos = curBlock.GetComponent<BLOCK>().getPointPos();
		
		Vector2 pos = new Vector2(curBlock.transform.localPosition.x + pointPos.x,curBlock.transform.localPosition.y + pointPos.y);
		
		if(pos.x < rect.transform.localPosition.x || pos.x > rect.transform.localPosition.x + rect.width || pos.y < rect.transform.localPosition.y || pos.y > rect.transform.localPosition.y + rect.height )
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Returns num flags set to false; checkMatch uses them so that each full row or column is
	/// counted once.
	/// </summary>
	bool[] checkArr(int num)
	{
		bool[] arr = new bool[num];
		for(int i=0;i<num;i++)
		{
			arr[i] = false;
		}
		
		return arr;
	}
	
	/// <summary>
	/// A line is full only when every cell along the second index at first index rr holds 1 or
	/// more; 0 and tutorial -1 cells keep it open. colCheck does the same along the first index.
	/// </summary>
	bool rowCheck(int rr)
	{
		int cnt = 0;
		for(int c=0;c<G.cols;c++)
		{
			if(grid.nums[rr,c]>=1)
			{
				cnt++;
			}
		}
		if(cnt == G.cols)
		{
			return true;
		}
		return false;
	}
	
	bool colCheck(int cc)
	{
		int cnt = 0;
		for(int r=0;r<G.rows;r++)
		{
			if(grid.nums[r,cc]>=1)
			{
				cnt++;
			}
		}
		if(cnt == G.rows)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Finds lines made full through the placed cells and groups their cells for staggered removal.
	/// arr[0] holds placed cells, and arr[k] holds the non-placed cell k steps from the scan start
	/// in each direction. For example, with a placed piece at columns 4 and 5 of a full row,
	/// columns 3 and 6 go to arr[1] and columns 0 and 9 to arr[4]. setDelNum gets 0 for placed
	/// cells and 1 to 4 for the four scan directions.
	/// </summary>
	IEnumerator checkMatch(List<Index> curBlockArr)
	{
		bool[] checkRow = checkArr(G.rows);
		bool[] checkCol = checkArr(G.cols);
		
		int correctLineCount = 0;
		List<List<Index>> arr = new List<List<Index>>();
		
		foreach(Index idx in curBlockArr)
		{
			// checkRow keeps a row from being counted twice when several placed cells lie on it;
			// checkCol does the same for columns.
			if(rowCheck(idx.row) && !checkRow[idx.row])
			{
				correctLineCount++;
				checkRow[idx.row] = true;
				
				if(arr.Count>0)
				{
					if(!arr[0].Contains(idx))
					{
						arr[0].Add(idx);
						grid.grid[idx.row, idx.col].GetComponent<CUBE>().setDelNum(0);
					}
				}
				else
				{
					List<Index> delList = new List<Index>();
					delList.Add(idx);
					arr.Add(delList);
					grid.grid[idx.row, idx.col].GetComponent<CUBE>().setDelNum(0);
				}
				
				int cnt = 0;
				
				for(int j=idx.col;j>=0;j--)
				{
					if(curBlockArr.Contains(new Index(idx.row,j)))
					{
						
						if(!arr[0].Contains(new Index(idx.row,j)))
						{
							arr[0].Add(new Index(idx.row,j));
							grid.grid[idx.row, j].GetComponent<CUBE>().setDelNum(0);
						}
					}
					else
					{
						cnt++;
						
						if(arr.Count>cnt)
						{
							if(!arr[cnt].Contains(new Index(idx.row,j)))
							{
								arr[cnt].Add(new Index(idx.row,j));	
								grid.grid[idx.row, j].GetComponent<CUBE>().setDelNum(1);
							}
						}
						else
						{
							List<Index> delList = new List<Index>();
							delList.Add(new Index(idx.row,j));
							arr.Add(delList);
							grid.grid[idx.row, j].GetComponent<CUBE>().setDelNum(1);
						}
						
					}
				}
				cnt=0;
				
				for(int j=idx.col;j<G.cols;j++)
				{
					if(curBlockArr.Contains(new Index(idx.row,j)))
					{
						if(!arr[0].Contains(new Index(idx.row,j)))
						{
							arr[0].Add(new Index(idx.row,j));
							grid.grid[idx.row, j].GetComponent<CUBE>().setDelNum(0);
						}
					}
					else
					{
						cnt++;
						
						if(arr.Count>cnt)
						{
							if(!arr[cnt].Contains(new Index(idx.row,j)))
							{
								arr[cnt].Add(new Index(idx.row,j));
								grid.grid[idx.row, j].GetComponent<CUBE>().setDelNum(2);
							}
						}
						else
						{
							List<Index> delList = new List<Index>();
							delList.Add(new Index(idx.row,j));
							arr.Add(delList);
							grid.grid[idx.row, j].GetComponent<CUBE>().setDelNum(2);
						}
					}
				}
			}
			
			if(colCheck(idx.col) && !checkCol[idx.col])
			{
				correctLineCount++;
				checkCol[idx.col] = true;
				
				if(arr.Count>0)
				{
					if(!arr[0].Contains(idx))
					{
						arr[0].Add(idx);
						grid.grid[idx.row, idx.col].GetComponent<CUBE>().setDelNum(0);
					}
				}
				else
				{
					List<Index> delList = new List<Index>();
					delList.Add(idx);
					arr.Add(delList);
					grid.grid[idx.row, idx.col].GetComponent<CUBE>().setDelNum(0);
				}
				
				int cnt = 0;
				
				for(int j=idx.row;j>=0;j--)
				{
					if(curBlockArr.Contains(new Index(j,idx.col)))
					{
						
						if(!arr[0].Contains(new Index(j,idx.col)))
						{
							arr[0].Add(new Index(j,idx.col));
							grid.grid[j, idx.col].GetComponent<CUBE>().setDelNum(0);
						}
					}
					else
					{
						cnt++;
						
						if(arr.Count>cnt)
						{
							if(!arr[cnt].Contains(new Index(j,idx.col)))
							{
								arr[cnt].Add(new Index(j,idx.col));	
								grid.grid[j, idx.col].GetComponent<CUBE>().setDelNum(3);
							}
						}
						else
						{
							List<Index> delList = new List<Index>();
							delList.Add(new Index(j,idx.col));
							arr.Add(delList);
							grid.grid[j, idx.col].GetComponent<CUBE>().setDelNum(3);
						}
						
					}
				}
				
				cnt=0;
				
				for(int j=idx.row;j<G.rows;j++)
				{
					if(curBlockArr.Contains(new Index(j,idx.col)))
					{
						if(!arr[0].Contains(new Index(j,idx.col)))
						{
							arr[0].Add(new Index(j,idx.col));
							grid.grid[j, idx.col].GetComponent<CUBE>().setDelNum(0);
						}
					}
					else
					{
						cnt++;
						
						if(arr.Count>cnt)
						{
							if(!arr[cnt].Contains(new Index(j,idx.col)))
							{
								arr[cnt].Add(new Index(j,idx.col));
								grid.grid[j, idx.col].GetComponent<CUBE>().setDelNum(4);
							}
						}
						else
						{
							List<Index> delList = new List<Index>();
							delList.Add(new Index(j,idx.col));
							arr.Add(delList);
							grid.grid[j, idx.col].GetComponent<CUBE>().setDelNum(4);
						}
					}
				}
			}
		}
		
		// The redeal happens before scoring, so checkLose below tests the new pieces.
		if(parkBlockCount == 3)
		{
			Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("spwan"),0.1f);
			blockReset();
		}
		
		
		// combo is read before its increment, so the first clearing placement plays pop2 and shows
		// no combo popup.
		if(correctLineCount>0)
		{
			if(combo == 0)
			{
				Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("pop2"));
			}
			if(combo == 1)
			{
				Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("pop3"));
			}
			if(combo == 2)
			{
				Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("pop4"));
			}
			if(combo == 3)
			{
				Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("pop5"));
			}
			if(combo >= 4)
			{
				Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("pop6"));
			}
			
			if(combo > 0)
			{
				getCombo(combo);
			}
			// addScore is only the displayed total, while score collects the same amount in parts.
			// For example, 2 lines with combo 1 display 20+10+10 = 40. score gets the 10 bonus
			// here, then after combo becomes 2 it gets (2-1)*10 = 10 plus 20 for the lines, which
			// is also 40.
			int addScore = correctLineCount * 10;
			
			if(correctLineCount == 2)
			{
				addScore += 10;
				score = score + 10;
				
				if(Vars.achievement!=null){
				Vars.achievement.unlockAchievement(20,1);
				}
			}
			if(correctLineCount == 3)
			{
				addScore += 20;
				score = score + 20;
				
				if(Vars.achievement!=null){
				Vars.achievement.unlockAchievement(21,1);
				}
			}
			if(correctLineCount == 4)
			{
				addScore += 30;
				score = score + 30;
				
				if(Vars.achievement!=null){
				Vars.achievement.unlockAchievement(22,1);
				}
			}
			if(correctLineCount == 5)
			{
				addScore += 100;
				score = score + 100;
				
				if(Vars.achievement!=null){
				Vars.achievement.unlockAchievement(23,1);
				}
			}
			if(correctLineCount == 6)
			{
				addScore += 200;
				score = score + 200;
			}
			
			if(combo>0)
			{
				addScore += combo*10;
			}
			
			GameObject addScoreEff = NGUITools.AddChild(effPanel,addScorePrefab);
			addScoreEff.name = "addScore";
			// The popup starts at the wrapper of arr[0][0], the first placed cell found on a full
			// line.
			addScoreEff.GetComponent<AddScore>().init(addScore,grid.parent[arr[0][0].row,arr[0][0].col].transform.localPosition,new Vector3(212,342,0.0f));
			
			Invoke("addScoreMotion",0.5f);
			combo++;
			// Cells are cleared one group at a time. A cell valued 2 spawns getDominoEff before
			// resetNum zeroes it, and each group waits removeMotionDelay, so five groups take
			// about 5*0.035 s.
			for(int i=0;i<arr.Count;i++)
			{
				for(int j=0;j<arr[i].Count;j++)
				{
					if(grid.nums[arr[i][j].row,arr[i][j].col] == 2)
					{
						GameObject eff = NGUITools.AddChild(effPanel,getDominoEff);
						eff.transform.localPosition = GameObject.Find("CUBE" + arr[i][j].row + arr[i][j].col).transform.localPosition - new Vector3(0,60,0);
					}
					grid.resetNum(arr[i][j].row,arr[i][j].col);
					removeBlock(arr[i][j].row,arr[i][j].col);
				}
				yield return new WaitForSeconds(removeMotionDelay);
			}
		}
		else
		{
			// With no line cleared the combo breaks, and the coroutine still waits 0.3 s before
			// touch is re-enabled.
			combo = 0;
			yield return new WaitForSeconds(0.3f);
		}
		
		if(combo>1)
		{
			score = score + (combo-1)*10;
		}
		
		score = score + (correctLineCount*10);
		
		scoreTxt.text = score.ToString();
		
		if(Vars.bestScore < score)
		{
			tropy.spriteName = "icon_9_1";
			tropyBg.spriteName = "icon_9_back_3";
		}
		
		// Touch is re-enabled before checkLose, and each placement advances the tutorial when it
		// is active.
		touchEnable = true;
		
		checkLose();
		
		if(Vars.tutorial)
		{
		makeTutorial();
		}
	}
	
	void addScoreMotion()
	{
		scoreTxt.animation.Play("ScoreMotion");
	}
	
	void removeBlock(int x, int y)
	{ 
		grid.resetGrid(x,y);
	}
	
	/// <summary>
	/// Calls GameLose only when no unused piece fits anywhere and the tutorial is off.
	/// </summary>
	void checkLose()
	{
		bool isAble = false;
		
		if(!block_1.GetComponent<BLOCK>().used && enableBlock(block_1))
		{
			isAble = true;
		}
		if(!block_2.GetComponent<BLOCK>().used && enableBlock(block_2))
		{
			isAble = true;
		}
		if(!block_3.GetComponent<BLOCK>().used && enableBlock(block_3))
		{
			isAble = true;
		}
		
		if(!isAble && !Vars.tutorial)
		{
			GameLose();
		}
	}
	
	/// <summary>
	/// Tries every anchor (i,j) where the piece's bounding box fits; a 3-wide piece tries j from 0
	/// to 7 on 10 columns. It counts the nonzero piece cells (allNum) and how many of them land on
	/// 0 cells (charNum), and equal counts mean a fit. The anchor cell must be empty unless
	/// num[0][0] is 0. num[0].Length is used as the width for every row.
	/// </summary>
	bool enableBlock(GameObject obj)
	{
		int[][] num = obj.GetComponent<BLOCK>().num;
		
		int rowLength = num.Length;
		int colLength = 0;
		
		if(rowLength>0)
		colLength = num[0].Length;
		
		for(int i=0;i<G.rows;i++)
		{
			for(int j=0;j<G.cols;j++)
			{
				if(grid.nums[i,j] == 0 || num[0][0] == 0)
				{
					if(i<(G.rows-rowLength+1) && j<(G.cols-colLength+1))
					{
						int allNum = 0;
						int charNum = 0;
						
						for(int o=0;o<rowLength;o++)
						{
							for(int p=0;p<colLength;p++)
							{
								if(num[o][p]!=0)
								{
									allNum++;
									if(grid.nums[i+o,j+p] == 0)
									{
										charNum++;
									}
								}
							}
						}
						if(allNum == charNum)
						{
							return true;
						}
						
					}
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Does nothing while two or more touches are down. It copies score to Vars.score every frame
	/// and, while a piece is selected, drags it with the held left button and ends the drag on
	/// release.
	/// </summary>
	void Update()
	{
		if (Input.touchCount > 1){
			return;
		}
		
		Vars.score = score;
		
		if(selected)
		{
			if(Input.GetMouseButton(0))
			{
				Finger aFinger = new Finger();
				aFinger.x = Input.mousePosition.x;
				aFinger.y = Input.mousePosition.y;
				
				HandleTouchMoved(aFinger);
			}
			else if(Input.GetMouseButtonUp(0))
			{
				Finger aFinger = new Finger();
				aFinger.x = Input.mousePosition.x;
				aFinger.y = Input.mousePosition.y;
				
				HandleTouchEnded(aFinger);
				selected = false;
				curBlock = null;
			}
		}
		
		
		// Escape is ignored after game over. Otherwise it closes the purchase result first, then
		// the option panel, and if neither is open it toggles pause.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			
			if(gameEnd)
			{
				return;			
			}
			if(isPurchaseResult)
			{
				resultOk();
			}
			else if(isOpenOption)
			{
				CloseOption();
			}
			else if(gamePause)
			{
				GameResume();
			}
			else
			{
				GamePause();
			}
		}
	}
	
	public void HandleTouchBegan(Finger f)
	{
		HandleTouchMoved(f);
	}
	
	/// <summary>
	/// Maps screen pixels to UI units centred on the screen, with x scaled by
	/// 768*screenWid/Screen.width and y by 1280/Screen.height. For example, on 1080x1920 with
	/// screenWid 0.9375, x=1080 maps to 540*720/1080 = 360. The piece is raised by addY, and only
	/// leaving rect dims it here.
	/// </summary>
	public void HandleTouchMoved(Finger f)
	{
		
		float x = (f.x - Screen.width/2)*(768*screenWid/Screen.width);
		float y = (f.y - Screen.height/2)*(1280f/Screen.height);
		
		if(curBlock != null)
		{
			curBlock.transform.localPosition = new Vector3(x,y+curBlock.GetComponent<BLOCK>().addY,0);
			
			if(!isInArea())
			{
				curBlock.GetComponent<BLOCK>().setAlpha(0.3f);
			}
		}
	}
	
	/// <summary>
	/// Uses isEnable from the last checkEnableBlock call: false returns the piece and true parks
	/// it. isEnable is cleared afterwards, so the next drag starts as not placeable.
	/// </summary>
	public void HandleTouchEnded(Finger f)
	{
		if(checkEnable() == false)
		{
			if(curBlock != null)
			{
				Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("cancel"));
				curBlock.SendMessage("resetPos");
				tutorialCheck();
			}
		}
		else
		{
			if(curBlock != null)
			{
				parkBlock();
			}
		}
		isEnable = false;
	}
	
	/// <summary>
	/// Stores the stage number for the map tool scene and loads it.
	/// </summary>
	void OpenMapTool()
	{
		G.loadMap = G.stageNum;
		Application.LoadLevel("maptool");
	}
	
	/// <summary>
	/// Sets G.viewStage, loads the Title scene and shows an ad when gpgmanager exists.
	/// </summary>
	void OpenMenu()
	{
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("btn"));
		
		G.viewStage = true;
		
		Application.LoadLevel("Title");
		
		if(Vars.gpgmanager!=null)
		{
			Vars.gpgmanager.showAd();
		}
	}
	
	/// <summary>
	/// Does nothing while the purchase result, the option panel or game over is showing. Otherwise
	/// it returns any dragged piece, raises winPanel with a pause message, shows the backdrop and
	/// shows a banner when gpgmanager exists.
	/// </summary>
	void GamePause()
	{
		
		if(isPurchaseResult)
		{
			return;
		}
		
		if(isOpenOption)
		{
			return;
		}
		
		if(gameEnd)
		{
			return;
		}
		
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("btn"));
	
		if(curBlock != null)
		{
			curBlock.SendMessage("resetPos");
			curBlock = null;
		}
		
		gamePause = true;
		optionPanel.transform.localPosition = new Vector3(0,-1333,-1);
		winPanel.animation.Play("PanelUp");
		winPanel.SendMessage("pause");
		winPanel_back.SetActive(true);
		
		if(Vars.gpgmanager!=null)
		{
			Vars.gpgmanager.showBanner();
		}
		
	}
	
	/// <summary>
	/// gamePause stays true until gameResume runs 0.3 s later, after PanelDown has started.
	/// </summary>
	void GameResume()
	{
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("btn"));
		winPanel.animation.Play("PanelDown");
		
		Invoke("gameResume",0.3f);
		
		if(Vars.gpgmanager!=null)
		{
			Vars.gpgmanager.hideBanner();
		}
	}
	
	void gameResume()
	{
	gamePause = false;
		winPanel_back.SetActive(false);
	}
	
	void replay()
	{
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("btn"));
		winPanel.animation.Play("PanelDown");
		Invoke("gameReplay",0.5f);
		
		if(Vars.gpgmanager!=null)
		{
			Vars.gpgmanager.showAd();
		}
	}
	
	/// <summary>
	/// CancelInvoke stops dominoCheck and any pending Invokes before GameReset starts a new
	/// repeating call. This method also resets the counters GameReset leaves alone, and shows
	/// animal 1 again.
	/// </summary>
	void gameReplay()
	{		
		CancelInvoke();
		
		correctLineNum=0;
		maxDominoCount = 3;
		combo = 0;
		dominoReset();
		
		curAnimalNum = 1;
		Animal_In();
		
		gamePause = false;
		
		
		GameReset();
	}
	
	/// <summary>
	/// The option panel sets isOpenOption, which Escape and GamePause check before doing anything
	/// else.
	/// </summary>
	void OpenOption()
	{
		Debug.Log("OpenOption");
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("btn"));
		optionPanel.animation.Play("PanelUp");
		winPanel_back.SetActive(true);
		isOpenOption = true;
	}
	
	void CloseOption()
	{
		Debug.Log("OpenOption");
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("btn"));
		optionPanel.animation.Play("PanelDown");
		winPanel_back.SetActive(false);
		isOpenOption = false;
	}
	
	/// <summary>
	/// Toggles Vars.snd between 0 and 1, swaps both button sprites and saves the value; SetBgm does
	/// the same for music.
	/// </summary>
	void SetSound()
	{
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("btn"));
		
		if(Vars.snd==1){
			Vars.snd=0;
					sndBtn.spriteName = "but_off";
			sndBtn2.spriteName = "snd_off";
					sndBtn2.MakePixelPerfect();
		}else{
			Vars.snd =1;
					sndBtn.spriteName = "but_on";
			sndBtn2.spriteName = "snd_on";
					sndBtn2.MakePixelPerfect();
		}
		
		PlayerPrefs.SetInt("snd",Vars.snd);
	}
	
	void SetBgm()
	{
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("btn"));
		
		if(Vars.bgm==1){
			Vars.bgm=0;
					bgmBtn.spriteName = "but_off";
		}else{
			Vars.bgm =1;
					bgmBtn.spriteName = "but_on";
		}
		PlayerPrefs.SetInt("bgm",Vars.bgm);
	}
	
	/// <summary>
	/// gameEnd makes this run once per game. It sends score and curAnimalNum to winPanel, saves a
	/// new best score and submits it only while Google Play is connected, resets the domino queue
	/// and piece cadence, and unlocks achievement 1, 2 or 3 according to Vars.achievement_1.
	/// </summary>
	void GameLose()
	{
		if(gameEnd)
			return ;
		
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("gameover"));
		gameEnd = true;
		
		winPanel_back.SetActive(true);
		
		winPanel.animation.Play("PanelUp");
		winPanel.SendMessage("setScore",score,SendMessageOptions.DontRequireReceiver);
		winPanel.SendMessage("lose",curAnimalNum,SendMessageOptions.DontRequireReceiver);
		
		if(Vars.bestScore < score)
		{
			Vars.bestScore = score;
			PlayerPrefs.SetInt("bestScore",Vars.bestScore);
			if(Vars.gpgmanager!=null)
			{
				if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
				{
					Vars.gpgmanager.submitClearStage(Vars.bestScore);
				}
			}
		}
		
		correctLineNum = 0;
		maxDominoCount = 3;
		
		if(Vars.achievement_1 == 1)
		{
			if(Vars.achievement!=null)
			Vars.achievement.unlockAchievement(1,1);
		}
		
		if(Vars.achievement_1 == 2)
		{
			if(Vars.achievement!=null)
			Vars.achievement.unlockAchievement(2,1);
		}
		
		if(Vars.achievement_1 == 3)
		{
			if(Vars.achievement!=null)
			Vars.achievement.unlockAchievement(3,1);
		}
	}
	
	/// <summary>
	/// Spawns a combo popup for num and plays the combo sound.
	/// </summary>
	void getCombo(int num)
	{
			GameObject ins = NGUITools.AddChild(comboPanel,comboPrefab);
			ins.transform.localPosition = new Vector3(0,-60,-500);
			ins.GetComponent<Combo>().init(num);
		
			Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("combo_1"),0.2f);
	}
	
	/// <summary>
	/// change1, change2 and change3 redeal a single slot with reset, without touching the domino
	/// countdown or parkBlockCount.
	/// </summary>
	void change1()
	{
		block_1.GetComponent<BLOCK>().reset();
	}
	void change2()
	{
		block_2.GetComponent<BLOCK>().reset();
	}
	void change3()
	{
		block_3.GetComponent<BLOCK>().reset();
	}
	
	/// <summary>
	/// With no refreshes left it opens the option panel instead. Otherwise it spends one, saves it
	/// and redeals all three slots. The button is dimmed after every use until Awake, GameReset or
	/// buyComplete enables it again.
	/// </summary>
	void refresh()
	{
		if(Vars.refreshCount<1)
		{
			OpenOption();
		}
		else
		{
		Vars.refreshCount--;
		PlayerPrefs.SetInt("refreshCount",Vars.refreshCount);
		refreshTxt.text = Vars.refreshCount.ToString(); 
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("btn"));
		blockReset();
		
		refreshBtn.GetComponent<UISprite>().alpha = 0.4f;
		refreshBtn.GetComponent<UIButtonMessage>().enabled = false;
		
		if(Vars.achievement_2 == 1)
		{
			if(Vars.achievement!=null)
			Vars.achievement.unlockAchievement(11,1);
		}
		
		if(Vars.achievement_2 == 2)
		{
			if(Vars.achievement!=null)
			Vars.achievement.unlockAchievement(12,1);
		}
		
		if(Vars.achievement_2 == 3)
		{
			if(Vars.achievement!=null)
			Vars.achievement.unlockAchievement(13,1);
		}
		}
	}
	
	/// <summary>
	/// Toggles Vars.change and sets the clear delay to match: white with 0.07 s, black with 0.035
	/// s.
	/// </summary>
	void changeMotion(GameObject obj)
	{
		Vars.change = !Vars.change;
		if(!Vars.change)
		{
			obj.GetComponent<UISprite>().color = Color.black;
			removeMotionDelay = 0.035f;
		}
		else
		{
			obj.GetComponent<UISprite>().color = Color.white;
			removeMotionDelay = 0.07f;
		}
	}
	
	/// <summary>
	/// Spawns num attack effects at the last drop position, each aimed at (347,603).
	/// </summary>
	void sendAttack(int num)
	{
		for(int i=0;i<num;i++)
		{
			GameObject ins = NGUITools.AddChild(effPanel,attackPrefab);
			ins.transform.localPosition = effPos;
			ins.GetComponent<AttackEffect>().setTarget(347,603);
		}
	}
	
	/// <summary>
	/// Picks up to num distinct cells whose value is exactly 1, removing each pick from the
	/// candidate list so no cell is hit twice. It stops early when candidates run out. Each effect
	/// flies from (347,603) to 60 units below the cell's wrapper.
	/// </summary>
	void receiveAttack(int num)
	{
		List<Index> arr = new List<Index>();
		
		for(int i=0;i<G.rows;i++)
		{
			for(int j=0;j<G.cols;j++)
			{
				if(grid.nums[i,j] == 1)
				{
					arr.Add(new Index(i,j));
				}
			}
		}
		
		bool isSound = false;
		
		string log = "ATTACKREMOVE=";
		for(int r=0;r<num;r++)
		{
			if(arr.Count == 0)
			{
				break;
			}
			
			isSound = true;
			int ran = Random.Range(0,arr.Count);
			GameObject ins = NGUITools.AddChild(effPanel,attackPrefab);
			ins.transform.localPosition = new Vector3(347,603,0);
			ins.GetComponent<AttackEffect>().setTarget((int)GameObject.Find("CUBE" + arr[ran].row + arr[ran].col).transform.localPosition.x, (int)GameObject.Find("CUBE" + arr[ran].row + arr[ran].col).transform.localPosition.y - 60);
			
			log = log + arr[ran].row + "," + arr[ran].col + ":" ;
			arr.RemoveAt(ran);
		}
		
		// The board may have changed, so a piece being dragged is re-tested at its last anchor.
		if(curBlock != null)
		{
			checkEnableBlock((int)startpos.x,(int)startpos.y);
		}
		
		if(isSound)
		{
			Invoke("attackMotion",1.0f);
		}
	}
	
	/// <summary>
	/// Spawns the boom effect, zeroes the cell in nums and tells its cube to run attack.
	/// </summary>
	public void makeBoomEffect(Vector3 pos, Vector2 idx)
	{
		GameObject ins = NGUITools.AddChild(effPanel,boomEffect);
		ins.transform.localPosition = pos;
		
		grid.nums[(int)idx.x,(int)idx.y] = 0;
		grid.grid[(int)idx.x,(int)idx.y].GetComponent<CUBE>().attack();
	}
	
	void attackMotion()
	{
		parent.animation.Play("AttackMyAni");
	}
	
	/// <summary>
	/// test1, test2, test3, test and test5 add 1, 2, 3, 4 and 5 pending domino lights directly,
	/// without getDomino's game-over check.
	/// </summary>
	void test1()
	{
		correctLineNum++;
	}
	void test2()
	{
		correctLineNum += 2;
	}
	void test3()
	{
		correctLineNum += 3;
	}
	
	void test()
	{
		correctLineNum += 4;
	}
	void test5()
	{
		correctLineNum += 5;
	}
	
	void testResult()
	{
		GameLose();
	}
	
	/// <summary>
	/// Unity calls this with false when the app resumes, so a game that has scored comes back
	/// paused.
	/// </summary>
	void OnApplicationPause(bool b)
	{
		if(b == false && score > 0)
			GamePause();
	}
	
	/// <summary>
	/// Every call first marks all cells -1, then writes the current step's layout. Cells with z 1
	/// get Random.Range(1,9), an integer color from 1 to 8. Only block_2 stays active and gets
	/// setTuto with the step number, and the hand hint plays.
	/// </summary>
	void makeTutorial()
	{
		Debug.Log("makeTutorial");
		
		for(int y=0;y<G.cols;y++)
		{
			for(int x=0;x<G.rows;x++)
			{
				grid.nums[x,y] = -1;
			}
		}
		
		if(tutoNum == 1)
		{
			for(int i=0;i<idx_1.Length;i++)
			{
				grid.nums[(int)idx_1[i].x,(int)idx_1[i].y] = (int)idx_1[i].z;
				
				if((int)idx_1[i].z!=0)
				{
					int num = Random.Range(1,9);
					grid.grid[(int)idx_1[i].x, (int)idx_1[i].y].GetComponent<CUBE>().setNum(num);
					grid.colors[(int)idx_1[i].x,(int)idx_1[i].y] = num;
				}
			}
			
			block_1.SetActive(false);
			block_3.SetActive(false);
			
			block_2.GetComponent<BLOCK>().setTuto(1);
			parkBlockCount = 0;
			
			tutoHand.SetActive(true);
			tutoHand.animation.Play("totu_hand_1");
		
			tutoNum = 2;
		}
		else if(tutoNum == 2)
		{
			Debug.Log("tuto 2");
			
			for(int i=0;i<idx_2.Length;i++)
			{
				grid.nums[(int)idx_2[i].x,(int)idx_2[i].y] = (int)idx_2[i].z;
				
				if((int)idx_2[i].z!=0)
				{
					int num = Random.Range(1,9);
					grid.grid[(int)idx_2[i].x, (int)idx_2[i].y].GetComponent<CUBE>().setNum(num);
					grid.colors[(int)idx_2[i].x,(int)idx_2[i].y] = num;
				}
			}
			
			block_1.SetActive(false);
			block_3.SetActive(false);
			
			block_2.SetActive(true);
			block_2.GetComponent<BLOCK>().setTuto(2);
			parkBlockCount = 0;
			
			tutoHand.SetActive(true);
			tutoHand.animation.Play("totu_hand_2");
			
			tutoNum = 3;
		}
		
		else if(tutoNum == 3)
		{
			for(int i=0;i<idx_3.Length;i++)
			{
				grid.nums[(int)idx_3[i].x,(int)idx_3[i].y] = (int)idx_3[i].z;
				
				if((int)idx_3[i].z!=0)
				{
					int num = Random.Range(1,9);
					grid.grid[(int)idx_3[i].x, (int)idx_3[i].y].GetComponent<CUBE>().setNum(num);
					grid.colors[(int)idx_3[i].x,(int)idx_3[i].y] = num;
				}
			}
			
			block_1.SetActive(false);
			block_3.SetActive(false);
			
			block_2.SetActive(true);
			block_2.GetComponent<BLOCK>().setTuto(3);
			// Preset to 2, so placing this piece makes 3 and checkMatch redeals normal pieces.
			parkBlockCount = 2;
			
			tutoHand.SetActive(true);
			tutoHand.animation.Play("totu_hand_3");
			
			tutoNum = 4;
		}
		else if(tutoNum == 4)
		{
			// Step 4 ends the tutorial: it empties every cell visually and in nums and colors, and
			// clears Vars.tutorial so checkLose applies again.
			tutoHand.SetActive(false);
			tutoNum = 5;
			Vars.tutorial = false;
			
			for(int y=0;y<G.cols;y++)
			{
				for(int x=0;x<G.rows;x++)
				{
					grid.nums[x,y] = 0;
					grid.grid[x,y].GetComponent<CUBE>().setNum(0);
					grid.colors[x,y] = 0;
				}
			}
		}
		
	}
	
	/// <summary>
	/// After a cancelled drop, replays the hint for the step on the board. tutoNum is already one
	/// past that step, so 2 plays totu_hand_1.
	/// </summary>
	void tutorialCheck()
	{
		if(Vars.tutorial)
		{
			tutoHand.SetActive(true);
			if(tutoNum == 2)
			{
				tutoHand.animation.Play("totu_hand_1");
			}
			if(tutoNum == 3)
			{
				tutoHand.animation.Play("totu_hand_2");
			}
			if(tutoNum == 4)
			{
				tutoHand.animation.Play("totu_hand_3");
			}
			
			
		}
	}
	
	
	/// <summary>
	/// Reads the pack number from the single character at index 4 of the button's name; for
	/// example, a '2' there gives 2. It then shows the loading panel and starts the purchase.
	/// </summary>
	void buyRefresh(GameObject obj)
	{
		buyRefreshNum = int.Parse(obj.name.Substring(4,1));
		
		loadingPanel.transform.localPosition = new Vector3(0,0,0);
		
		Singleton<Billing>.Instance.Purchase(buyRefreshNum);
	}
	
	/// <summary>
	/// Packs 1, 2 and 3 add 2, 5 and 30 refreshes, and the new count is saved and shown. The
	/// refresh button is re-enabled whatever the pack number.
	/// </summary>
	void buyComplete()
	{
		isPurchaseResult = true;
		
		loadingPanel.transform.localPosition = new Vector3(0,2000,0);
		resultPanel.transform.localPosition = new Vector3(0,0,0);
		
		buyResultTxt.text = "PURCHASE COMPLETED!!";
		
		if(buyRefreshNum == 1)
		{
			Vars.refreshCount = Vars.refreshCount + 2;
			
			PlayerPrefs.SetInt("refreshCount",Vars.refreshCount);
			refreshTxt.text = Vars.refreshCount.ToString();
		}
		else if(buyRefreshNum == 2)
		{
			Vars.refreshCount = Vars.refreshCount + 5;
			
			PlayerPrefs.SetInt("refreshCount",Vars.refreshCount);
			refreshTxt.text = Vars.refreshCount.ToString();
		}
		else if(buyRefreshNum == 3)
		{
			Vars.refreshCount = Vars.refreshCount + 30;
			
			PlayerPrefs.SetInt("refreshCount",Vars.refreshCount);
			refreshTxt.text = Vars.refreshCount.ToString();
		}
		
		refreshBtn.GetComponent<UISprite>().alpha = 1.0f;
			refreshBtn.GetComponent<UIButtonMessage>().enabled = true;
			
			refreshBtn.transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = "icon_8";
			refreshBtn.transform.FindChild("Sprite").localScale = new Vector3(0.5f,0.5f,1.0f);
	}
	
	/// <summary>
	/// Hides the loading panel and shows the failure result; resultOk closes it.
	/// </summary>
	void buyFailed()
	{
		isPurchaseResult = true;
		loadingPanel.transform.localPosition = new Vector3(0,2000,0);
		resultPanel.transform.localPosition = new Vector3(0,0,0);
		
		buyResultTxt.text = "PURCHASE FAILED!!";
	}
	
	void resultOk()
	{
	isPurchaseResult = false;
	resultPanel.transform.localPosition = new Vector3(0,3000,0);
	
	}
}
