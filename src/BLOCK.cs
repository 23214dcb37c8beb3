/*
 * Builds a draggable piece from a shape array and keeps it at its tray position at 0.4 scale. Each
 * reset path destroys the old grid children, zeroes score, sets a type and calls makeBlock.
 * makeBlock gets the shape for that type and a rotation from BLOCKDATA and adds one centred child
 * per nonzero cell, counting them into score. A domino flag, set by setDomino or tutorial step 3,
 * marks one random filled cell on the next build only.
 */
using UnityEngine;
using System.Collections.Generic;

public class BLOCK : MonoBehaviour
{
	private UISprite sprite;
	public GameObject point;
	public enum Type
	{
		b_1, 
		b_2, 
		b_3, 
		b_4, 
		b_5, 
		b_6, 
		b_7, 
		b_8,
		b_9,
		b_10
	}

	public Type type { get; set; }

	public int[][] num;
	int rotateNum = -1;
	public int addY;

	public bool used=false;

	Vector3 pos_Ori;
	public int colorNum;
	public Color color;

	public GameObject prefab;
	public UIAtlas atlas;
	
	public int score;
	
	bool isDomino=false;

	void Awake ()
	{	
		transform.localScale = new Vector3(0.4f,0.4f,1);
		pos_Ori = transform.localPosition;
	}

	void Start ()
	{
		

	}
	
	public void reset ()
	{
		// Integer Random.Range excludes the upper bound, so this yields 1 to 9: types b_2 to b_10,
		// never b_1.
		type = (Type)Random.Range(1,10);
		used = false;
		transform.localPosition = pos_Ori;
		transform.localScale = new Vector3 (0.4f, 0.4f, 1);
		point.SetActive (false);
		foreach (Transform child in transform) {
			if (child.name.Contains ("grid")) {
				Destroy (child.gameObject);
			}
		}
		score = 0;
		makeBlock (0);
	}
	public void resetWithoutOneBlock ()
	{
		// The range 2 to 9 also leaves out b_2, giving b_3 to b_10.
		type = (Type)Random.Range(2,10);
		used = false;
		transform.localPosition = pos_Ori;
		transform.localScale = new Vector3 (0.4f, 0.4f, 1);
		point.SetActive (false);
		foreach (Transform child in transform) {
			if (child.name.Contains ("grid")) {
				Destroy (child.gameObject);
			}
		}
		score = 0;
		makeBlock (0);
	}
	
	public void setDomino(){
		isDomino = true;
	}
	
	/// <summary>
	/// rNum 0 means a random rotation; any other value n selects rotation n-1, so callers pass the
	/// wanted rotation plus one.
	/// </summary>
	void makeBlock (int rNum=0)
	{
		if(rNum==0){
			rotateNum = Random.Range (0, 4); //0 because didnt assign rotation now
		} else {
			rotateNum = rNum-1;
		}
		
		colorNum = (int)type;
		int fix = colorNum;
		// Values above 8 fold back onto the low sprite indices: b_10 (value 9) gives fix 1, so
		// bricks_1.
		if(colorNum > 8){
			fix -= 8;
		}
		
		color = BLOCKDATA.GetColor((int)type);
		//설정하려는 타입,그 타입의 돌려져서 나와야할 형태
		
		num = BLOCKDATA.get ((int)type, rotateNum);
		int row = num.Length;
		//세로로 몇개의 블럭을 만들 것인지
		int col = 0;
		
		if (row > 0) {
			col = num [0].Length;
			//가로로 몇개의 블럭을 만들 것인지
		}
		//블럭을 만드려는 형태의 배열을 모두 체크해서 1이면 블럭을 넣는다 (row), (col) 0이면 넣지 안느 ㄴ다
		float startX = (row * G.r) / 2.0f - G.r / 2.0f;
		float startY = (col * G.r) / 2.0f - G.r / 2.0f;
		
		GetComponent<UISprite> ().width = 400;
		GetComponent<UISprite> ().height = 400;
		
		
		// The flag is cleared here so only this build gets a domino, and the chosen filled cell is
		// set to 2 for the loop below.
		if (isDomino) {
			isDomino = false;
			List<Index> indexList = new List<Index>();
			for(int x = 0; x < num.Length; x++){
				for (int y = 0; y < num[x].Length; y++) {
					if(num[x][y] !=0 ){
						indexList.Add(new Index(x,y));
					}
				}
			}
			int rand =Random.Range(0,indexList.Count);
			num[indexList[rand].row][indexList[rand].col] = 2;
		}

		for (int i=0; i<num.Length; i++) {
			for (int j=0; j<num[i].Length; j++) {
				// The point marker goes on cell (0,0) whether or not it is filled, and addY
				// becomes 120 plus that cell's y offset.
				if (i == 0 && j == 0) {
					point.SetActive (true);
					point.transform.localPosition = new Vector3 (-startX + i * G.r, -startY + j * G.r, -300);
					
					addY = 120 + (int)(startY + j * G.r);
				}
				if(num[i][j] != 0){
					score++;
					GameObject child = NGUITools.AddChild (gameObject, prefab);
					child.name = "grid"+i+j;
					child.GetComponent<UISprite>().spriteName = "bricks_"+fix;
					
					child.GetComponent<UISprite>().depth = 2;
					child.transform.localPosition = new Vector3 (-startX + i * G.r, -startY + j * G.r, -350);
					// A domino cell is drawn with bricks_8 instead of the type colour and gets a
					// 58-pixel domino sprite above it at depth 3.
					if(num[i][j] == 2){
						GameObject domino = NGUITools.AddChild(child.gameObject,prefab);
						domino.name = "domino";
						domino.GetComponent<UISprite>().spriteName = "domino";
						domino.GetComponent<UISprite>().width = 58;
						domino.GetComponent<UISprite>().height = 58;
						domino.GetComponent<UISprite>().depth = 3;
						
						child.GetComponent<UISprite>().spriteName = "bricks_8";
					}
				}
			}
		}
	}
	
	public int[][] getNum() {
		return num;
	}

	void selected ()
	{
		transform.localScale = new Vector3 (1, 1, 1);
	}
	
	public void setAlpha(float alpha){
		foreach (Transform child in transform) {
			if (child.name.Contains ("grid")) {
				child.gameObject.GetComponent<UISprite>().alpha = alpha;
			}
		}
		
	}
	
	/// <summary>
	/// Wraps rotation 3 back to 0 and passes rotateNum + 1 so makeBlock keeps this rotation instead
	/// of drawing a random one.
	/// </summary>
	void rotate ()
	{
		used = false;
		transform.localPosition = pos_Ori;
		transform.localScale = new Vector3 (0.4f, 0.4f, 1);
		point.SetActive (false);
		foreach (Transform child in transform) {
			if (child.name.Contains ("grid")) {
				Destroy (child.gameObject);
			}
			if (child.name == "grid_front") {
				Destroy (child.gameObject);
			}
		}
		rotateNum++;
		if (rotateNum == 4) {
			rotateNum = 0;
		}
		score = 0;
		makeBlock (rotateNum + 1);
	}
	
	void resetPos() {
		setAlpha (1);
		transform.localPosition = pos_Ori;
		transform.localScale = new Vector3 (0.4f, 0.4f, 1);
	}

	public Vector2 getPointPos() {
		return new Vector2(point.transform.localPosition.x, point.transform.localPosition.y);
	}
	
	/// <summary>
	/// Step 1 gives b_4 at rotation 3, step 2 b_6 at rotation 2, step 3 b_2 at rotation 2 with a
	/// domino cell; other values do nothing.
	/// </summary>
	public void setTuto(int num) {
		if(num==1){
			type = Type.b_4;
			used = false;
			transform.localPosition = pos_Ori;
			transform.localScale = new Vector3 (0.4f, 0.4f, 1);
			point.SetActive (false);
			foreach (Transform child in transform) {
				if (child.name.Contains ("grid")) {
					Destroy (child.gameObject);
				}
			}
			score = 0;
			makeBlock (4);
		}
		if(num==2){
			type = Type.b_6;
			used = false;
			transform.localPosition = pos_Ori;
			transform.localScale = new Vector3 (0.4f, 0.4f, 1);
			point.SetActive (false);
			foreach (Transform child in transform) {
				if (child.name.Contains ("grid")) {
					Destroy (child.gameObject);
				}
			}
			score = 0;
			makeBlock (3);
		}	
		if(num==3){
			type = Type.b_2;
			isDomino = true;
			used = false;
			transform.localPosition = pos_Ori;
			transform.localScale = new Vector3 (0.4f, 0.4f, 1);
			point.SetActive (false);
			foreach (Transform child in transform) {
				if (child.name.Contains ("grid")) {
					Destroy (child.gameObject);
				}
			}
			score = 0;
			makeBlock (3);
		}	
	}
}
