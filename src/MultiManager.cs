/*
 * Runs one side of a two-player online block-placing match: the player drags one of three pieces
 * onto a board, completed rows and columns are cleared, and each result is sent to the opponent as
 * text messages through rtmManager. A per-player score starts at 500 and counts down as pieces are
 * placed and lines cleared, and the first side to reach 0 sends "WIN". Setup and rematch run
 * GameReset or replayGame, which rebuild the board, then matchmaking (match, findMatch), the guest
 * handshake (setGuestData, startPlay or setBlock) and finally gameStart after a delay. During
 * play, input runs through selectBlock, HandleTouchMoved, checkEnableBlock and HandleTouchEnded
 * into parkBlock, and then the checkMatch coroutine scores the move and checks for a dead board.
 * Most flags (isStart, gamePause, gameEnd, touchEnable, isNoMove) are shared by these paths and by
 * the pause and Escape handling, so the order in which they are set matters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MultiManager : MonoBehaviour {
	
	public RTMManager rtmManager;
	public Panel_guest guest;
	public GameObject cubePrefab, cube3DPrefab, parent;
	public GameObject block_1, block_2, block_3;
	public GameObject winPanel, optionPanel, noMovePanel, connectPanel;
	public GameObject winPanel_back;
	public UISprite sndBtn, bgmBtn;
	
	/// <summary>
	/// Board state fetched from this GameObject in init and replayGame; nums holds 0 for an empty
	/// cell and 1 for a filled one, and grid, parent and colors hold the matching objects and color
	/// numbers.
	/// </summary>
	Grid grid;
	
	public UISprite rect;
	
	public GameObject sndObj;
	
	/// <summary>
	/// touchEnable is false while checkMatch runs, so a new piece can't be picked up until the
	/// clear and score update finish.
	/// </summary>
	bool gameEnd, touchEnable, gamePause;
	/// <summary>
	/// score counts down from 500 to 0, and the label shows 500-score as progress; combo counts
	/// consecutive placements that cleared a line; parkBlockCount counts pieces placed since the
	/// last blockReset.
	/// </summary>
	int score = 500, combo, parkBlockCount;
	int myLevel = 1;
	
	float screenWid;
	public UISprite myIcon, guage, flag;
	public UILabel myScore;
	public UILabel myName;
	
	/// <summary>
	/// Full gauge width in pixels; the gauge is drawn as score/500 of this, so a score of 250 gives
	/// 60.
	/// </summary>
	float guageFull = 120.0f;
	/// <summary>
	/// Pause between removal groups in checkMatch; changeMotion switches it between 0.035 and 0.07.
	/// </summary>
	float removeMotionDelay = 0.035f;
	
	public GameObject[] scale_objects;
	public GameObject[] pos_objects;
	
	List<string> mapData;
	public UILabel find;
	
	/// <summary>
	/// True once the match has started (setBlock) or has been ended by the peer; while false,
	/// Escape and resume go back to matchmaking.
	/// </summary>
	bool isStart;
	
	/// <summary>
	/// Reads the device country through the Android Java Locale class; the using blocks dispose the
	/// Java references. The result is used both for the flag sprite and in every outgoing
	/// player-data message.
	/// </summary>
	string getCountryCode() {
		using (AndroidJavaClass cls_Locale = new AndroidJavaClass("java.util.Locale")) {
			using (AndroidJavaObject obj_Locale = cls_Locale.CallStatic<AndroidJavaObject>("getDefault")) {
				return obj_Locale.Call<string>("getCountry");
			}
		}
	}
	
	/// <summary>
	/// Stretches the x scale of each listed object by Vars.screenWid; it runs only from Awake, and
	/// a second call would multiply the scale again.
	/// </summary>
	void setScale() {
		for(int i=0; i<scale_objects.Length; i++) {
			scale_objects[i].transform.localScale = new Vector3(scale_objects[i].transform.localScale.x * Vars.screenWid, scale_objects[i].transform.localScale.y, scale_objects[i].transform.localScale.z);
		}
	}
	
	/// <summary>
	/// Moves the x position of each listed object by the same width factor as setScale.
	/// </summary>
	void setPos() {
		for(int i=0; i<pos_objects.Length; i++) {
			pos_objects[i].transform.localPosition = new Vector3(pos_objects[i].transform.localPosition.x * Vars.screenWid, pos_objects[i].transform.localPosition.y, pos_objects[i].transform.localPosition.z);
		}
	}
	
	/// <summary>
	/// Derives the width factor as (1280/768) divided by the screen's height/width ratio. For
	/// 1080x1920, 1.667/1.778 gives about 0.9375, so on a taller screen the x values shrink.
	/// </summary>
	void Awake() {
		
		if (Vars.screenWid == 0) {
			float iphoneWid = 1280f/768f;
			float myWid = (float)Screen.height/Screen.width;
			Vars.screenWid = iphoneWid/myWid;
		}
		
		setScale();
		setPos();
		
		// Creates the sound source object under "UI Root" only when none with that name exists
		// yet.
		if (GameObject.Find("soundSource") == false) {
			GameObject obj = NGUITools.AddChild(GameObject.Find("UI Root"), sndObj);
			obj.name = "soundSource";
		}
		
		if (screenWid == 0) {
			float iphoneWid = 1280f/768f;
			float myWid = (float)Screen.height/Screen.width;
			screenWid = iphoneWid/myWid;
		}
		
		// myLevel becomes one more than the highest index with a positive count, so {1,0,2} gives
		// 3; if no count is positive it stays 1.
		for(int i=0;i<Vars.getAnimals.Length;i++) {
			if (Vars.getAnimals[i] > 0) {
				myLevel = i+1;
			}
		}
		myIcon.spriteName = "animal_"+myLevel;
		
		myScore.text = (500-score).ToString()+"/"+"500";
		
		// A country code of "US" selects the sprite "us-hd".
		flag.spriteName = getCountryCode().ToLower()+"-hd";
		
		// When no font is found for the player's name, the name label falls back to the font for
		// "a" and the text "PLAYER".
		Font font = Vars.gpgmanager.getFont(SA_Singleton<GooglePlayManager>.instance.player.name);
		if (font == null) {
			font = Vars.gpgmanager.getFont("a");
			myName.trueTypeFont = font;
			myName.text = "PLAYER";
		} else {
			myName.trueTypeFont = font;
			myName.text = SA_Singleton<GooglePlayManager>.instance.player.name;
		}
		Vars.multi_win = PlayerPrefs.GetInt("multi_win");
		Vars.multi_lose = PlayerPrefs.GetInt("multi_lose");
		Vars.multi_point = PlayerPrefs.GetInt("multi_point");
	}
	
	void Start () {
		GameReset();
		Vars.viewRanking = 0;
	}
	
	/// <summary>
	/// Puts the whole scene back to a fresh pre-match state: it hides the panels, sets score to
	/// 500, destroys every board cube, rebuilds the board, and starts matchmaking one second later.
	/// </summary>
	void GameReset() {
		if (isNoMove) {
			noMovePanel.SendMessage("reset");
		}
		noMovePanel.SetActive(false);		
		winPanel_back.SetActive(false);
		connectPanel.transform.localPosition = new Vector3(2000.0f, 0 ,0);
		score = 500;
		myScore.text = score.ToString();
		myScore.text = (500-score).ToString()+"/"+"500";
		guage.width = (int)guageFull;
		gameEnd = false;
		gamePause = false;
		isStart = false;
		
		foreach (Transform child in parent.transform) {
			GameObject.Destroy(child.gameObject);
		}
		init();
		
		Invoke("match",1.0f);
		find.enabled = false;
		guest.reset();
		guest.gameObject.SetActive(false);
		
	}
	
	/// <summary>
	/// Asks the Google Play real-time service for a match with exactly one other player, then shows
	/// the searching panel.
	/// </summary>
	void match() {
		int minPlayer = 1;
        int maxPlayer = 1;
		
		SA_Singleton<GooglePlayRTM>.instance.FindMatch(minPlayer, maxPlayer);
		findMatch();
	}
	
	/// <summary>
	/// If the game is paused by the time this runs, the connect panel is hidden again and the room
	/// is left, so a search doesn't continue behind the pause menu.
	/// </summary>
	void findMatch() {
		winPanel_back.SetActive(true);
        find.enabled = true;
		find.text = "Find Player";
		connectPanel.transform.localPosition = new Vector3(0, 0, -500);
		connectPanel.GetComponent<Panel_Connect>().init(myLevel ,getCountryCode());
		if (gamePause) {
			connectPanel.transform.localPosition = new Vector3(2000.0f, 0, 0);
			leaveRoom();
		}
    }
	void connecting() {
		find.enabled = true;
		find.text = "Connect";
		connectPanel.transform.localPosition = new Vector3(0, 0, -500);
		if (gamePause) {
			connectPanel.transform.localPosition = new Vector3(2000.0f, 0, 0);
			leaveRoom();
		}
	}
	/// <summary>
	/// Sends player data every second, starting after one second, until CancelInvoke in startPlay
	/// or setBlock stops it.
	/// </summary>
	void sendMyData() {
		InvokeRepeating("sendData",1.0f,1.0f);
	}
	
	/// <summary>
	/// Message layout is LEVEL= followed by level, country, wins, losses, points and name,
	/// separated by commas; setGuestData reads this same field order.
	/// </summary>
	void sendData() {
		string sendMessage = "LEVEL="+myLevel.ToString()+","+getCountryCode()+","+Vars.multi_win.ToString()+","+Vars.multi_lose.ToString()+","+Vars.multi_point.ToString()+","+SA_Singleton<GooglePlayManager>.instance.player.name;		rtmManager.sendMessage(sendMessage);
	}
	
	/// <summary>
	/// Unlike setBlock, this path neither checks nor sets isStart. CancelInvoke stops the repeating
	/// sendData and every other pending Invoke on this component, and then gameStart is scheduled
	/// three seconds later.
	/// </summary>
	void startPlay(string lvl) {
		
		setGuestData(lvl);
		find.enabled = false;
        guest.gameObject.SetActive(true);
        guest.startPlay(Vars.guestAnimalNum.ToString());
		CancelInvoke();
		string sendMessage = "START="+myLevel.ToString()+","+getCountryCode()+","+Vars.multi_win.ToString()+","+Vars.multi_lose.ToString()+","+Vars.multi_point.ToString()+","+SA_Singleton<GooglePlayManager>.instance.player.name;		rtmManager.sendMessage(sendMessage);
		Invoke("gameStart",3.0f);
	}
			
	/// <summary>
	/// Handles the peer's START data only once per match; isStart makes any repeat do nothing, and
	/// it also tells Escape and gameResume that the match is running.
	/// </summary>
	void setBlock(string lvl) {
		if (!isStart) {
			setGuestData(lvl);
			find.enabled = false;
	        guest.gameObject.SetActive(true);
	        guest.startPlay(Vars.guestAnimalNum.ToString());
			CancelInvoke();
			isStart = true;
			string sendMessage = "START="+myLevel.ToString()+","+getCountryCode()+","+Vars.multi_win.ToString()+","+Vars.multi_lose.ToString()+","+Vars.multi_point.ToString()+","+SA_Singleton<GooglePlayManager>.instance.player.name;			rtmManager.sendMessage(sendMessage);
			Invoke("gameStart",3.0f);
        }
	}
	
	/// <summary>
	/// Splits into at most six fields, so commas in the name stay in it: "3,US,10,2,450,Ann,B"
	/// gives the name "Ann,B" and the country "us". int.Parse throws if a numeric field is not a
	/// number.
	/// </summary>
	void setGuestData(string data) {
		string[] get = data.Split(new char[]{','}, 6);
		Vars.guestAnimalNum = int.Parse(get[0]);
		Vars.guestWin = int.Parse(get[2]);
		Vars.guestLose = int.Parse(get[3]);
		Vars.guestPoint = int.Parse(get[4]);
		Vars.guestName = get[5];
		Vars.guestCountry = get[1].ToLower();
		
		connectPanel.GetComponent<Panel_Connect>().guestJoin();
	}
	
	/// <summary>
	/// Hands out three fresh pieces, hides the connect and back panels, and lifts a pause if one is
	/// active.
	/// </summary>
	void gameStart() {
		blockReset();
		connectPanel.transform.localPosition = new Vector3(2000.0f, 0 ,0);
		winPanel_back.SetActive(false);
		if (gamePause) {
	        GameResume();
		}
		connectPanel.SendMessage("replayStart");
	}
	
	/// <summary>
	/// The opponent leaving counts as a win here; GameLose is the shared end routine, and the
	/// outcome is put in Vars.isWin before it runs. Setting isStart keeps Escape and resume from
	/// starting a new search.
	/// </summary>
	void peerLeft() {
		isStart = true;
		Vars.isWin = true;
		GameLose();
		connectPanel.SendMessage("replayDisable");
	}
	
	void peersDisconnected() {
		isStart = true;
		Vars.isWin = true;
		GameLose();
		connectPanel.SendMessage("replayDisable");
	}
	
	/// <summary>
	/// Builds every board cell as an empty cube (type 0), with x running to G.rows and y to G.cols,
	/// and keeps the three pieces hidden until gameStart.
	/// </summary>
	void init() {
		grid = GetComponent<Grid>();
		grid.init();
		
		for (int i=0; i<G.cols; i++) {
			for (int j=0; j<G.rows; j++) {
				makeCube(j, i, 0);
			}
		}
		
		block_1.SetActive(false);
		block_2.SetActive(false);
		block_3.SetActive(false);
	}
	
	/// <summary>
	/// Places the cell so that the positions are symmetric: -px + x*G.r gives -px for x=0 and +px
	/// for x=G.rows-1. The cell and its cube are named by plain concatenation, so (1,2) becomes
	/// "CUBE12" and "block12", and receiveAttack finds cells by that name.
	/// </summary>
	void makeCube(int x, int y, int type) {
		touchEnable = true;
		GameObject cubeObj = NGUITools.AddChild(parent, cube3DPrefab);
		float px = G.rows * G.r / 2 - G.r / 2;
		float py = G.cols * G.r / 2 - G.r / 2;
		cubeObj.transform.localPosition = new Vector3(-px + (x*G.r), -py+(y*G.r)-10, 0) ;
		
		cubeObj.transform.FindChild("Cube3D").transform.localPosition = new Vector3(0,0,-300);
		cubeObj.transform.FindChild("Cube3D").transform.localScale = new Vector3(70,70,20);
		cubeObj.transform.FindChild("Cube3D").transform.localEulerAngles = new Vector3(0,0,180);
		
		grid.Set(x, y, cubeObj.transform.FindChild("Cube3D").gameObject, type);
		grid.parent[x,y] = cubeObj;
		cubeObj.transform.FindChild("Cube3D").GetComponent<CUBE>().setNum(type);
		cubeObj.transform.FindChild("Cube3D").name = "block"+x + y;
		cubeObj.name = "CUBE"+x + y;
		
		// The drop area is recomputed on every call; after the last cell (G.rows-1, G.cols-1) it
		// spans G.rows*G.r by G.cols*G.r, anchored at the board's lower-left corner.
		rect.transform.localPosition = new Vector3(-px-(G.r/2), -py-(G.r/2) - 70, 0);
		rect.width = (int)((x+1) * G.r);
		rect.height = (int)((y+1) * G.r);
	}
	
	/// <summary>
	/// Makes all three pieces active and resets them, and clears parkBlockCount so checkMatch can
	/// tell when all three have been placed.
	/// </summary>
	void blockReset() {
		parkBlockCount = 0;
		block_1.SetActive(true);
		block_1.GetComponent<BLOCK>().reset();
		block_2.SetActive(true);
		block_2.GetComponent<BLOCK>().reset();
		block_3.SetActive(true);
		block_3.GetComponent<BLOCK>().reset();
	}
	
	/// <summary>
	/// curBlock is the piece being dragged; selected tells Update to keep feeding mouse input to
	/// the drag handlers.
	/// </summary>
	GameObject curBlock;
	bool selected;
	/// <summary>
	/// Ignored while more than one finger is down, while a clear is still running, or while the
	/// no-move panel is showing.
	/// </summary>
	void selectBlock(GameObject obj) {
		if (Input.touchCount > 1) {
			return;
		}
		
		if (!touchEnable) {
			return;
		}
		
		if (isNoMove) {
			return;
		}
		
		curBlock = obj;
		selected = true;
		obj.SendMessage("selected");
	}
		
	/// <summary>
	/// startpos is the board cell that the dragged piece's first cell would take; isEnable says
	/// whether the piece fits there. Both are written by checkEnableBlock and read when the drag
	/// ends.
	/// </summary>
	Vector2 startpos;
	bool isEnable;
	bool checkEnable() {
		return isEnable;
	}
	
	/// <summary>
	/// Checks that every nonzero cell of the piece, offset from (x,y), is inside the board and on a
	/// cell whose nums value is 0. For example, a vertical two-cell piece at x=G.rows-1 puts its
	/// second cell at G.rows and fails. Alpha is reset to 1 first, so an earlier fade clears once
	/// the piece fits.
	/// </summary>
	public void checkEnableBlock(int x, int y) {
		startpos = new Vector2(x,y);
		
		int blockLength = curBlock.GetComponent<BLOCK>().num.Length;
		curBlock.GetComponent<BLOCK>().setAlpha(1);
		isEnable = true;
		for (int i=0; i<blockLength; i++) {
			for (int j=0; j<curBlock.GetComponent<BLOCK>().num[i].Length; j++) {
				if (curBlock.GetComponent<BLOCK>().num[i][j] != 0) {
					if ( (x+i < 0) || (x+i > G.rows-1) || (y+j < 0) || (y+j > G.cols-1)) {
						isEnable = false;
						curBlock.GetComponent<BLOCK>().setAlpha(0.3f);
					}
					
					else if (grid.nums[x+i , y+j] > 0 || grid.nums[x+i , y+j] < 0) {
						isEnable = false;
						curBlock.GetComponent<BLOCK>().setAlpha(0.3f);
					}
				}
			}
		}
	}
	
	
	/// <summary>
	/// A piece released outside the board rectangle goes back to its tray and costs nothing.
	/// Otherwise each covered cell is marked filled and colored, and the move is sent as ADDBLOCK
	/// with one "xyc:" entry per cell; from start (2,3), offset (0,1) and color 4, the entry is
	/// "244:".
	/// </summary>
	void parkBlock() {
		if (!isInArea()) {
			touchEnable = true;
			Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("cancel"));
			curBlock.SendMessage("resetPos");
			curBlock = null;
			return;
		}
		
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("drop"));
		
		int blockLength = curBlock.GetComponent<BLOCK>().num.Length;
		List<Index> curBlockArr = new List<Index>();
		
		string sendMessage = string.Empty;
		if (isEnable) {
			
			parkBlockCount ++;
			for (int i=0;i<blockLength;i++) {
			for (int j=0; j<curBlock.GetComponent<BLOCK>().num[i].Length; j++) {
				if (curBlock.GetComponent<BLOCK>().num[i][j] != 0) {
					grid.nums[(int)startpos.x+i , (int)startpos.y+j] = 1;
					grid.grid[(int)startpos.x+i , (int)startpos.y+j].GetComponent<CUBE>().setNum(curBlock.GetComponent<BLOCK>().colorNum);
					grid.colors[(int)startpos.x+i , (int)startpos.y+j] = curBlock.GetComponent<BLOCK>().colorNum;
					
					curBlockArr.Add(new Index((int)startpos.x+i , (int)startpos.y+j));
					sendMessage += (startpos.x+i).ToString();
					sendMessage += (startpos.y+j).ToString();
					sendMessage += curBlock.GetComponent<BLOCK>().colorNum.ToString();
					sendMessage += ":";
					}
			}
			}
		}
		if (Vars.isTest) {
			GameObject.Find("Panel_guest").GetComponent<Panel_guest>().addBlock(sendMessage);
		}
		sendMessage = "ADDBLOCK="+sendMessage;
		rtmManager.sendMessage(sendMessage);
		
		// Placing a piece lowers the score by that piece's value, clamped at 0. Reaching 0 here
		// ends the match at once, and checkMatch is skipped.
		score -= curBlock.GetComponent<BLOCK>().score;
		if (score < 0) {
			score = 0;
		}
		myScore.text = score.ToString();
		
		myScore.text = (500-score).ToString()+"/"+"500";
		guage.width = (int)(score/500f*guageFull);
		
		sendMessage = "SCORE="+score;
		rtmManager.sendMessage(sendMessage);
		if (score == 0) {
			rtmManager.sendMessage("WIN");
			Vars.isWin = true;
			GameLose();
			return;
		}
		
		// The effect start point is saved before the piece is hidden; sendAttack later launches
		// attack effects from it.
		effPos = curBlock.transform.localPosition;
		curBlock.GetComponent<BLOCK>().used = true;
		curBlock.SetActive(false);
		curBlock = null;
		touchEnable = false;
		StartCoroutine(checkMatch(curBlockArr));
	}
	
		
	/// <summary>
	/// Tests the piece's reference point, which is its position plus getPointPos, against the board
	/// rectangle that makeCube set, with all edges inclusive.
	/// </summary>
	bool isInArea() {
		Vector2 point = curBlock.GetComponent<BLOCK>().getPointPos();
		Vector2 calPos = new Vector2(curBlock.transform.localPosition.x+point.x, curBlock.transform.localPosition.y+point.y);

		if ( (calPos.x < rect.transform.localPosition.x) || (calPos.x > (rect.transform.localPosition.x + rect.width)) || (calPos.y < rect.transform.localPosition.y) || (calPos.y > rect.transform.localPosition.y+rect.height)) {
			return false;
		} else {
			return true;
		}
	}
	
	
	bool[] checkArr(int num) {
		
		bool[] arr = new bool[num];
		for (int i=0;i<num;i++) {
			arr[i] = false;
		}
		return arr;
	}
	
	/// <summary>
	/// A row, the first board index, is full only when every one of its G.cols cells has nums equal
	/// to 1.
	/// </summary>
	bool rowCheck(int rr) {
		
		int count = 0;
		for (int i=0; i<G.cols; i++) {
			if (grid.nums[rr,i] == 1) {
				count ++;
			}
		}
		if (count == G.cols) {
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Same test for a column, across all G.rows cells.
	/// </summary>
	bool colCheck(int cc) {
		
		int count = 0;
		for (int i=0; i<G.rows; i++) {
			if (grid.nums[i, cc] == 1) {
				count ++;
			}
		}
		if (count == G.rows) {
			return true;
		}
		
		return false;
		
	}
	
	/// <summary>
	/// Finds every full row and column that passes through a placed cell, with each line counted
	/// once through checkRow and checkCol. The cells to clear are grouped by distance: arr[0] holds
	/// the placed cells, and arr[k] holds the k-th non-placed cell met while walking outward from a
	/// placed cell. With placed cells (2,3) and (2,4) in a full row of 8, arr[0]={(2,3),(2,4)},
	/// arr[1]={(2,2),(2,5)}, and so on, so removal moves outward from the piece.
	/// </summary>
	IEnumerator checkMatch(List<Index> curBlockArr) {
		bool[] checkRow = checkArr(G.rows);
		bool[] checkCol = checkArr(G.cols);
		
		int correctLineCount = 0;
		
		List<List<Index>> arr = new List<List<Index>>();
		
		foreach (Index idx in curBlockArr) {
			if (rowCheck(idx.row)) {
				
				if (!checkRow[idx.row]) {
					correctLineCount ++;
					checkRow[idx.row] = true;
					
					if (arr.Count > 0) {
						if (!arr[0].Contains(idx)) {
							arr[0].Add(idx);
							// The number passed to setDelNum records the walk direction: 0 for
							// placed cells, 1 for decreasing column, 2 for increasing column, 3
							// for decreasing row and 4 for increasing row.
							grid.grid[idx.row, idx.col].GetComponent<CUBE>().setDelNum(0);
						}
					} else {
						List<Index> delList = new List<Index>();
						delList.Add(idx);
						arr.Add(delList);
						
						grid.grid[idx.row, idx.col].GetComponent<CUBE>().setDelNum(0);
					}
					
					int num = 0;
					for (int i = idx.col; i >= 0; i--) {
						if (curBlockArr.Contains(new Index(idx.row, i))) {
							if (!arr[0].Contains(new Index(idx.row, i))) {
								arr[0].Add(new Index(idx.row, i));
								grid.grid[idx.row, i].GetComponent<CUBE>().setDelNum(0);
							}
						} else {
							num++;
							if (arr.Count > num) {
								if (!arr[num].Contains(new Index(idx.row, i))) {
									arr[num].Add(new Index(idx.row, i));
									grid.grid[idx.row, i].GetComponent<CUBE>().setDelNum(1);
								}
							} else {
								List<Index> delList = new List<Index>();
								delList.Add(new Index(idx.row, i));
								arr.Add(delList);
								grid.grid[idx.row, i].GetComponent<CUBE>().setDelNum(1);
							}
						}
					}
					
					num = 0;
					for (int i = idx.col; i < G.cols; i++) {
						if (curBlockArr.Contains(new Index(idx.row, i))) {
							if (!arr[0].Contains(new Index(idx.row, i))) {
								arr[0].Add(new Index(idx.row, i));
								grid.grid[idx.row, i].GetComponent<CUBE>().setDelNum(0);
							}
						} else {
							num++;
							if (arr.Count > num) {
								if (!arr[num].Contains(new Index(idx.row, i))) {
									arr[num].Add(new Index(idx.row, i));
									grid.grid[idx.row, i].GetComponent<CUBE>().setDelNum(2);
								}
							} else {
								List<Index> delList = new List<Index>();
								delList.Add(new Index(idx.row, i));
								arr.Add(delList);
								grid.grid[idx.row, i].GetComponent<CUBE>().setDelNum(2);
							}
						}
					}
				}
			}
			if (colCheck(idx.col)) {
				if (!checkCol[idx.col]) {
					correctLineCount ++;
					checkCol[idx.col] = true;
					
					if (arr.Count > 0) {
						if (!arr[0].Contains(idx)) {
							arr[0].Add(idx);
							grid.grid[idx.row, idx.col].GetComponent<CUBE>().setDelNum(0);
						}
					} else {
						List<Index> delList = new List<Index>();
						delList.Add(idx);
						arr.Add(delList);
						grid.grid[idx.row, idx.col].GetComponent<CUBE>().setDelNum(0);
					}
					
					int num = 0;
					for (int i = idx.row; i >= 0; i--) {
						if (curBlockArr.Contains(new Index(i, idx.col))) {
							if (!arr[0].Contains(new Index(i, idx.col))) {
								arr [0].Add (new Index (i, idx.col));
								grid.grid[i, idx.col].GetComponent<CUBE>().setDelNum(0);
							}
						} else {
							num++;
							if (arr.Count > num) {
								if (!arr[num].Contains(new Index(i, idx.col))) {
									arr[num].Add(new Index(i, idx.col));
									grid.grid[i, idx.col].GetComponent<CUBE>().setDelNum(3);
								}
							} else {
								List<Index> delList = new List<Index>();
								delList.Add(new Index(i, idx.col));
								arr.Add(delList);
								grid.grid[i, idx.col].GetComponent<CUBE>().setDelNum(3);
							}
						}
					}
					
					num = 0;
					for (int i = idx.row; i < G.rows; i++) {
						if (curBlockArr.Contains(new Index(i, idx.col))) {
							if (!arr[0].Contains(new Index(i, idx.col))) {
								arr[0].Add(new Index(i, idx.col));
								grid.grid[i, idx.col].GetComponent<CUBE>().setDelNum(0);
							}
						} else {
							num++;
							if (arr.Count > num) {
								if (!arr[num].Contains(new Index(i, idx.col))) {
									arr[num].Add(new Index(i, idx.col));
									grid.grid[i, idx.col].GetComponent<CUBE>().setDelNum(4);
								}
							} else {
								List<Index> delList = new List<Index>();
								delList.Add(new Index(i, idx.col));
								arr.Add(delList);
								grid.grid[i, idx.col].GetComponent<CUBE>().setDelNum(4);
							}
						}
					}
				}
			}
		}
		
		// After the third piece is placed, a new set of three is handed out before the dead-board
		// check at the end.
		if (parkBlockCount == 3) {
			Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("spwan"), 0.1f);
			blockReset();
		}
		
		if (correctLineCount > 0) {
			
			if (combo == 0) {
				Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("pop2"));
			}
			
			if (combo == 1) {
				Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("pop3"));
			}
			
			if (combo == 2) {
				Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("pop4"));
			}
			
			if (combo == 3) {
				Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("pop5"));
			}
			
			if (combo >= 4) {
				Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("pop6"));
			}
			
			// The shown gain is 10 per line plus a bonus for several lines at once and 10 per
			// earlier combo step. Only the bonus is taken off here; the line and combo parts come
			// off after the removal loop. With combo 2 and two lines, the gain shown is
			// 20+10+20=50, and the score drops by 10 now and by 20+20 later.
			int addScore = correctLineCount*10;
			
			if (correctLineCount == 2) {
				addScore += 10;
				score -= 10;
				if (Vars.achievement != null) {
					Vars.achievement.unlockAchievement(20, 1);
				}
			}
			if (correctLineCount == 3) {
				addScore += 20;
				score -= 20;
				if (Vars.achievement != null) {
					Vars.achievement.unlockAchievement(21, 1);
				}
			}
			
			if (correctLineCount == 4) {
				addScore += 30;
				score -= 30;
				if (Vars.achievement != null) {
					Vars.achievement.unlockAchievement(22, 1);
				}
			}
			
			if (correctLineCount == 5) {
				addScore += 100;
				score -= 100;
				if (Vars.achievement != null) {
					Vars.achievement.unlockAchievement(23, 1);
				}
			}
			
			if (correctLineCount == 6) {
				addScore += 200;
				score -= 200;
			}
			
			// Clearing two or more lines at once also sends an attack to the opponent.
			if (correctLineCount > 1) {
				Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("wow"), 0.3f);
				sendAttack(correctLineCount);
			}

			if (score < 0) {
				score = 0;
			}
			if (combo > 0) {
				addScore+= combo * 10;
			}
			// arr[0][0] is always present here, because the first full line found adds its placed
			// cell to arr[0].
			GameObject addScoreEff = NGUITools.AddChild(effPanel, addScorePrefab);
			addScoreEff.name = "addScore";
			addScoreEff.GetComponent<AddScore>().init(addScore, grid.parent[arr[0][0].row, arr[0][0].col].transform.localPosition, new Vector3(-235,356,0));
			
			Invoke("addScoreMotion",0.5f);
			
			combo++;
			
			string sendMessage = string.Empty;
			
			// Clears one distance group at a time with removeMotionDelay between groups. The
			// REMOVEBLOCK message lists cells as "rowcol," with ":" after each group, such as
			// "23,24,:22,25,:".
			for (int i=0; i<arr.Count; i++) {
				for (int j=0; j<arr[i].Count; j++) {
					grid.resetNum(arr[i][j].row, arr[i][j].col);
					removeBlock(arr[i][j].row, arr[i][j].col);
					sendMessage += arr[i][j].row.ToString();
					sendMessage += arr[i][j].col.ToString();
					sendMessage += ",";
				}
				sendMessage += ":";
				yield return new WaitForSeconds(removeMotionDelay);
			}
			if (Vars.isTest) {
				GameObject.Find("Panel_guest").GetComponent<Panel_guest>().removeBlock(sendMessage);
			}
			sendMessage = "REMOVEBLOCK="+sendMessage;
			rtmManager.sendMessage(sendMessage);
		} else {
			combo = 0;
			yield return new WaitForSeconds(0.3f);
		}
		// combo was already increased above, so (combo-1)*10 equals the combo part that was added
		// to the shown gain.
		if (combo > 1) {
			score -= (combo-1) * 10;
		}
		score -= correctLineCount * 10;
		if (score < 0) {
			score = 0;
		}
		myScore.text = score.ToString();
		myScore.text = (500-score).ToString()+"/"+"500";
		guage.width = (int)(score/500f*guageFull);
		string sendScore = "SCORE="+score;
		rtmManager.sendMessage(sendScore);
		
		if (score == 0) {
			rtmManager.sendMessage("WIN");
			Vars.isWin = true;
			GameLose();
		}
		
		// Input is allowed again, and the board is checked for whether any unused piece still
		// fits.
		touchEnable = true;
		checkLose();
	}
	
	void addScoreMotion() {
		myScore.animation.Play("ScoreMotion");
	}
	void removeBlock(int x, int y) {
		grid.resetGrid(x, y);
	}
	
	/// <summary>
	/// The board is dead only when none of the unused pieces fits anywhere; the first piece that
	/// fits stops the search.
	/// </summary>
	void checkLose() {
		bool check = false;
		
		if (!block_1.GetComponent<BLOCK>().used && enableBlock(block_1)) {
			check = true;
		}
		else if (!block_2.GetComponent<BLOCK>().used && enableBlock(block_2)) {
			check = true;
		}
		else if (!block_3.GetComponent<BLOCK>().used && enableBlock(block_3)) {
			check = true;
		}
		
		if (!check) {
			noMove();
		}
	}
	
	/// <summary>
	/// Tries every anchor where the piece's bounding box fits, using the first row's length as its
	/// width, and counts whether all of its nonzero cells land on empty cells. An anchor is skipped
	/// when its own cell is filled, unless the piece's top-left cell is hollow, because then the
	/// anchor cell doesn't matter.
	/// </summary>
	bool enableBlock(GameObject obj) {
		int[][] tempNum = obj.GetComponent<BLOCK>().num;
		int rowLength = tempNum.Length;
		int colLength = 0;
		if (rowLength > 0) {
			colLength = tempNum[0].Length;
		}
		
		for (int i=0; i<G.rows; i++) {
			for (int j=0; j<G.cols; j++) {
				if (grid.nums[i,j] == 0 || tempNum[0][0] == 0) {
					
					if ( (i < G.rows-rowLength+1) && (j < G.cols-colLength+1) ) {
						
						int num = 0;
						int count = 0;
						for (int k=0; k<rowLength; k++) {
							for (int m=0; m<colLength; m++) {
								if (tempNum[k][m] != 0) {
									num++;
									if (grid.nums[i+k,j+m] == 0) {
										count ++;
									}
								}
							}
						}
						if (num == count) {
							return true;
						}
					}
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Any frame with more than one touch is ignored entirely. Vars.score is updated every frame,
	/// and the mouse button drives the drag: while held, the piece moves; on release, it drops and
	/// the selection is cleared.
	/// </summary>
	void Update () {
		
		if (Input.touchCount > 1) {
			return;
		}
		
		Vars.score = score;
		
		if (selected) {
			if (Input.GetMouseButton(0)) {
				Finger mFinger = new Finger();
				mFinger.x = Input.mousePosition.x;
				mFinger.y = Input.mousePosition.y;
				HandleTouchMoved(mFinger);
			}
			else if (Input.GetMouseButtonUp(0)) {
				Finger mFinger = new Finger();
				mFinger.x = Input.mousePosition.x;
				mFinger.y = Input.mousePosition.y;
				HandleTouchEnded(mFinger);
				selected = false;
				curBlock = null;
			}
		}
		
		// Escape does nothing after the game has ended and toggles pause otherwise; before the
		// match starts, pausing also leaves the room.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (gameEnd) {
				return;
			}
			
			if (gamePause) {
				GameResume();
			} else {
				if (!isStart) {
					leaveRoom();
				}
				GamePause();
			}
		}
	}
	
	/// <summary>
	/// Runs only once per game because of gameEnd; it closes the no-move panel if open, hides the
	/// pieces and shows the connect panel in its end-of-game state.
	/// </summary>
	void GameLose() {
		if (gameEnd) {
			return;
		}
		if (gamePause) {
			winPanel.transform.localPosition = new Vector3(-2000.0f, 0, 0);
		}
		
		if (isNoMove) {
			isNoMove = false;
			noMovePanel.SendMessage("reset");
			noMovePanel.SetActive(false);
		}
		setGameEnd();
		gameEnd = true;
		winPanel_back.SetActive(true);
		optionPanel.SetActive(false);
		connectPanel.transform.localPosition = new Vector3(0, 0, -500);
		connectPanel.SendMessage("setGame");
	}
	
	/// <summary>
	/// Treated the same as the score reaching 0 during play: it sends WIN and ends the game as a
	/// win.
	/// </summary>
	void gameWin() {
		score = 0;
		if (score == 0) {
			rtmManager.sendMessage("WIN");
			Vars.isWin = true;
			GameLose();
			return;
		}
	}
	
	/// <summary>
	/// Set while the no-move panel is showing; it blocks piece selection and makes GameLose and the
	/// reset paths close that panel.
	/// </summary>
	bool isNoMove;
	void noMove() {
		isNoMove = true;
		noMovePanel.SetActive(true);
		noMovePanel.SendMessage("init");
	}
	
	void noMoveReset() {
		blockReset();
	}
	
	/// <summary>
	/// Clears the no-move state and checks the board again, unless the game has already ended.
	/// </summary>
	void checkMove() {
		if (gameEnd) {
			return;
		}
		isNoMove = false;
		checkLose();
	}
	
	/// <summary>
	/// Switches the removal pace and shows the setting by the button color: white means the slower
	/// 0.07 delay.
	/// </summary>
	void changeMotion(GameObject obj) {
		Vars.change = !Vars.change;
		if (!Vars.change) {
			obj.GetComponent<UISprite>().color = Color.black;
			 removeMotionDelay = 0.035f;
		} else {
			obj.GetComponent<UISprite>().color = Color.white;
			removeMotionDelay = 0.07f;
		}
	}
	
	public void HandleTouchBegan (Finger f) {
		HandleTouchMoved(f);
	}
	
	/// <summary>
	/// Turns screen pixels into the UI's 768-by-1280 layout, with x widened by screenWid. On a
	/// 1080x1920 screen a touch at (1080,1920) maps to (360,640). The piece is raised by addY above
	/// the touch point and faded when it leaves the board; checkEnableBlock sets its alpha back.
	/// </summary>
	public void HandleTouchMoved (Finger f) {
		float pointX = (f.x - Screen.width/2) * (768 * screenWid/Screen.width);
		float pointY = (f.y - Screen.height/2) * (1280f / Screen.height);
		
		if (curBlock != null) {
			curBlock.transform.localPosition = new Vector3(pointX, pointY+curBlock.GetComponent<BLOCK>().addY, 0);
			
			if (!isInArea()) {
				curBlock.GetComponent<BLOCK>().setAlpha(0.3f);
			}
		}
	}
	
	/// <summary>
	/// Drops the piece only when the last placement check passed, and otherwise sends it back.
	/// isEnable is cleared so that the next drag starts as not placeable.
	/// </summary>
	public void HandleTouchEnded (Finger f) {
		if (!checkEnable()) {
			if (curBlock != null) {
				Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("cancel"));
				curBlock.SendMessage("resetPos");
			}
		} else {
			if (curBlock != null) {
				parkBlock();
			}
		}
			
		isEnable = false;
	}
	
	/// <summary>
	/// Sends a held piece back first, so a drag can't continue under the pause menu.
	/// </summary>
	void GamePause() {
		
		if (curBlock != null) {
			curBlock.SendMessage("resetPos");
			curBlock = null;
		}
		
		gamePause = true;
		
		optionPanel.SetActive(true);
		optionPanel.transform.localPosition = new Vector3(0,-1333,-1);
		winPanel.animation.Play("PanelUp");
		winPanel.SendMessage("pause");
		winPanel_back.SetActive(true);
		connectPanel.transform.localPosition = new Vector3(2000.0f, 0 ,0);
		if (Vars.gpgmanager != null) {
			Vars.gpgmanager.showBanner();
		}
	}
	
	/// <summary>
	/// The pause flag is cleared 0.3 seconds later in gameResume, after the panel animation; until
	/// then Escape still counts as paused.
	/// </summary>
	void GameResume() {
		winPanel.animation.Play("PanelDown");
		Invoke("gameResume",0.3f);
		
		if (Vars.gpgmanager != null) {
			Vars.gpgmanager.hideBanner();
		}
	}
	
	/// <summary>
	/// A resume before the match has started begins matchmaking again.
	/// </summary>
	void gameResume() {
		
		gamePause = false;
		winPanel_back.SetActive(false);
		if (!isStart) {
			match();
			findMatch();
		}
	}
	
	/// <summary>
	/// Leaves the current room and starts a full new search, unlike replayGame, which keeps the
	/// same opponent.
	/// </summary>
	void gameReplay() {
		leaveRoom();
		
		gamePause = false;
		GameReset();
	}
	
	void OpenOption() {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("btn"));
		optionPanel.animation.Play("PanelUp");
	}
	
	void CloseOption() {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("btn"));
		optionPanel.animation.Play("PanelDown");
	}
	
	void SetSound() {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("btn"));
		if (Vars.snd == 1) {
			Vars.snd = 0;
			sndBtn.spriteName = "but_off";
		} else {
			Vars.snd = 1;
			sndBtn.spriteName = "but_on";
		}
		PlayerPrefs.SetInt("snd", Vars.snd);
	}
	
	void SetBgm() {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("btn"));
		if (Vars.bgm == 1) {
			Vars.bgm = 0;
			bgmBtn.spriteName = "but_off";
		} else {
			Vars.bgm = 1;
			bgmBtn.spriteName = "but_on";
		}
		PlayerPrefs.SetInt("bgm", Vars.bgm);
	}
	
	void OpenMenu() {
		leaveRoom();
		G.viewStage = true;
		Application.LoadLevel("Title");
	}
	
	void replay() {
		winPanel_back.SetActive(false);
		winPanel.animation.Play("PanelDown");
		Invoke("gameReplay",0.5f);
	}
	
	/// <summary>
	/// Counts the two halves of a rematch agreement: this player's request and the opponent's
	/// reply. Either order works, and the rematch starts when both have arrived.
	/// </summary>
	int replayCount;
	/// <summary>
	/// Takes the opponent's data from its REPLAY message and counts their half of the agreement.
	/// </summary>
	void responseReplay(string lvl) {
		setGuestData(lvl);
        guest.gameObject.SetActive(true);
        guest.startPlay(Vars.guestAnimalNum.ToString());

		replayCount ++;
		connectPanel.SendMessage("responseReplay");
		if (replayCount == 2) {
			replayGame();
		}
	}
	
	/// <summary>
	/// Sends this player's REPLAY data in the same six-field layout as sendData and counts this
	/// player's half.
	/// </summary>
	void requestReplay() {
		replayCount ++;
		find.enabled = true;
		find.text = "requestReplay";
		string sendMessage = "REPLAY="+myLevel.ToString()+","+getCountryCode()+","+Vars.multi_win.ToString()+","+Vars.multi_lose.ToString()+","+Vars.multi_point.ToString()+","+SA_Singleton<GooglePlayManager>.instance.player.name;		rtmManager.sendMessage(sendMessage);
		if (replayCount == 2) {
			replayGame();
		}
	}
	
	/// <summary>
	/// Resets the score and board like GameReset but keeps the room and the guest data, skips
	/// matchmaking, and starts play after three seconds.
	/// </summary>
	void replayGame() {
		replayCount = 0;
		if (isNoMove) {
			noMovePanel.SendMessage("reset");
		}
		noMovePanel.SetActive(false);		
		score = 500;
		myScore.text = score.ToString();
		myScore.text = (500-score).ToString()+"/"+"500";
		guage.width = (int)guageFull;
		gameEnd = false;
		gamePause = false;
		selected = false;
		
		foreach (Transform child in parent.transform) {
			GameObject.Destroy(child.gameObject);
		}
		grid = GetComponent<Grid>();
		grid.init();
		
		for (int i=0; i<G.cols; i++) {
			for (int j=0; j<G.rows; j++) {
				makeCube(j, i, 0);
			}
		}
		find.enabled = false;
		guest.reset();
		guest.gameObject.SetActive(true);
        guest.startPlay(Vars.guestAnimalNum.ToString());
		
		Invoke("gameStart",3.0f);
	}
	
	void setGameEnd() {
		
		curBlock = null;
		block_1.SetActive(false);
		block_2.SetActive(false);
		block_3.SetActive(false);
	}

	/// <summary>
	/// isStart is cleared here, so Escape and resume will search again afterward.
	/// </summary>
	void leaveRoom() {
		find.text = "leave Room";
		isStart = false;
		SA_Singleton<GooglePlayRTM>.instance.LeaveRoom();
	}
	
	/// <summary>
	/// Launches one effect per cleared line toward a random point with x from 160 to 299 and y from
	/// 375 to 509; only the first effect plays a sound. Then it tells the opponent the count
	/// through ATTACK.
	/// </summary>
	void sendAttack(int num) {
		bool isSound = true;
		for (int i=0; i<num; i++) {
			GameObject ef = NGUITools.AddChild(effPanel, attackMy);
			ef.transform.localPosition = effPos;
			ef.transform.localScale = new Vector3(0.5f,0.5f,1);
			int x = Random.Range(160, 300);
			int y = Random.Range(375, 510);
			
			ef.GetComponent<AttackEffect>().setTarget(x, y);
			ef.GetComponent<AttackEffect>().idx = new Vector2(x, y);
			ef.GetComponent<AttackEffect>().manager = gameObject.GetComponent<MultiManager>();
			ef.GetComponent<AttackEffect>().send = true;
			ef.GetComponent<AttackEffect>().isSound = isSound;
			isSound = false;
		}
		
		string sendMessage = "ATTACK="+num;
		rtmManager.sendMessage(sendMessage);
	}
	/// <summary>
	/// effPos is the last placed piece's position, which parkBlock records for sendAttack.
	/// </summary>
	public GameObject attackMy, attackGuest, effPanel, boomEffect, addScorePrefab;
	Vector3 effPos = new Vector3();
	public void attackGuestMotion(Vector2 idx) {
		GameObject bm = NGUITools.AddChild(effPanel, boomEffect);
		bm.transform.localPosition = new Vector3(idx.x, idx.y, 0);
		guest.gameObject.animation.Play("AttackGuestAni");
	}
	
	/// <summary>
	/// Picks up to num different filled cells at random; each pick is removed from the list, and
	/// picking stops early when none are left. Each effect is aimed 60 units below its cube, and
	/// the chosen cells are sent as ATTACKREMOVE in "rowcol," form. The held piece's placement is
	/// checked again at the last anchor.
	/// </summary>
	public void receiveAttack(string r_str) {
		
		int num = int.Parse(r_str);
		List<Index> blockArr = new List<Index>();
		for (int i=0; i<G.rows; i++) {
			for (int j=0; j<G.cols; j++) {
				if (grid.nums[i,j] == 1) {
					blockArr.Add(new Index(i,j));
				}
			}
		}
		
		string sendMessage = "ATTACKREMOVE=";
		bool isSound = true;
		for (int i=0; i<num; i++) {
			if (blockArr.Count == 0) {
				break;
			}
			int r = Random.Range(0, blockArr.Count);
			
			GameObject ef = NGUITools.AddChild(effPanel, attackGuest);
			ef.transform.localScale = new Vector3(0.5f,0.5f,1);
			ef.transform.localPosition = new Vector3(230,440,0);
			int x = (int)GameObject.Find("CUBE"+blockArr[r].row+blockArr[r].col).transform.localPosition.x;
			int y = (int)GameObject.Find("CUBE"+blockArr[r].row+blockArr[r].col).transform.localPosition.y;
			ef.GetComponent<AttackEffect>().setTarget(x, y-60);
			ef.GetComponent<AttackEffect>().manager = gameObject.GetComponent<MultiManager>();
			ef.GetComponent<AttackEffect>().idx = new Vector2(blockArr[r].row, blockArr[r].col);
			ef.GetComponent<AttackEffect>().isSound = isSound;
			sendMessage += blockArr[r].row.ToString()+blockArr[r].col.ToString()+",";
			blockArr.RemoveAt(r);
			isSound = false;
		}
		
		sendMessage += ":";
		
		rtmManager.sendMessage(sendMessage);
		if (curBlock != null) {
			checkEnableBlock((int)startpos.x, (int)startpos.y);
		}
	}
	
	/// <summary>
	/// The hit cell's nums entry becomes 0, so it counts as empty for placement and line checks;
	/// its colors entry is not changed.
	/// </summary>
	public void makeBoomEffect(Vector3 pos, Vector2 idx) {
		GameObject bm = NGUITools.AddChild(effPanel, boomEffect);
		bm.transform.localPosition = pos;
		grid.nums[(int)idx.x, (int)idx.y] = 0;
		grid.grid[(int)idx.x, (int)idx.y].GetComponent<CUBE>().attack();
		
		parent.animation.Play("AttackMyAni");
	}
	
	/// <summary>
	/// On return from the background (b false), a running match is ended as a loss with the room
	/// status shown; before a match starts, the game is only paused.
	/// </summary>
	void OnApplicationPause (bool b) {
        if (b)
        {
        }
        else
        {
            if (isStart) {
				leaveRoom();
				Vars.isWin = false;
				GameLose();
				connectPanel.SendMessage("replayDisable");
				find.enabled = true;
		        find.text = SA_Singleton<GooglePlayRTM>.instance.currentRoom.status.ToString();
				find.text += "\n"+SA_Singleton<GooglePlayRTM>.instance.currentRoom.participants.Count;
			} else {
				GamePause();
			}
        }
    }
}
