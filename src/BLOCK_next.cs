/*
 * Shows the upcoming piece as a smaller preview with no point marker, spacing cells by G.r times
 * 0.3 and sizing each 20 pixels. reset sets rotateNum to -1, which makes makeBlock draw a fresh
 * random type, rotation and colour before building; getType and getRotate expose that choice.
 */
using UnityEngine;

public class BLOCK_next : MonoBehaviour
{
	//다음 블럭은 점이 없다


	private UISprite sprite;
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
	int rotateNum = -1; //did not assigned rotation, because data (currentType, currentRotation) does not come in yet

	public bool used=false;

	Vector3 pos_Ori;
	public int colorNum;
	public Color color;
	public UIAtlas atlas;

	static int maxNormalColorType = 10;
	public static Type GetRandomColor()
	{
		// Integer Random.Range excludes 10, so this returns 1 to 9, that is b_2 to b_10.
		int randomNum = Random.Range(1, maxNormalColorType);
		return (Type)randomNum;
	}
	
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
		rotateNum = -1;
		used = false;
		transform.localPosition = pos_Ori;
		transform.localScale = new Vector3 (0.4f, 0.4f, 1);
		foreach (Transform child in transform) {
			// Only children named exactly grid are removed, which matches the name every built
			// cell receives.
			if (child.name == "grid") {
				Destroy (child.gameObject);
			}
		}
		makeBlock ();
	}

	void makeBlock ()
	{
		// When rotateNum is not -1 the current type is rebuilt at its stored rotation without a
		// new draw.
		if(rotateNum == -1){
			type = GetRandomColor();
			rotateNum = Random.Range (0, 4);
			colorNum = (int)type;
			color = BLOCKDATA.GetColor (colorNum);
		}
		num = BLOCKDATA.get ((int)type, rotateNum);
		int row = num.Length;
		//세로로 몇개의 블럭을 만들 것인지
		int col = 0;
		
		if (row > 0) {
			col = num [0].Length;
			//가로로 몇개의 블럭을 만들 것인지
		}
		//블럭을 만드려는 형태의 배열을 모두 체크해서 1이면 블럭을 넣는다 (row), (col) 0이면 넣지 안느 ㄴ다
		float startX = (row * G.r * 0.3f) / 2.0f - G.r / 2.0f;
		float startY = (col * G.r * 0.3f) / 2.0f - G.r / 2.0f;

		for (int i=0; i<num.Length; i++) {
			for (int j=0; j<num[i].Length; j++) {
				if(num[i][j] != 0){
					GameObject child = new GameObject();
					UISprite gridSprite = child.AddComponent<UISprite>();
					child.transform.parent = transform;
					child.transform.localScale = new Vector3 (1, 1, 1);
					gridSprite.atlas = atlas;
					gridSprite.type = UISprite.Type.Sliced;
					gridSprite.spriteName = "bricks_"+colorNum;
					gridSprite.width = 20;
					gridSprite.height = 20;
					gridSprite.name = "grid";
					child.transform.localPosition = new Vector3 (-startX + i * G.r * 0.3f, -startY + j * G.r * 0.3f, 0);
				}
			}
		}
	}
	
	public int[][] getNum() {
		return num;
	}
	
	public int getType(){
		return (int)type;
	}
	
	/// <summary>
	/// Returns -1 until makeBlock has run after a reset.
	/// </summary>
	public int getRotate(){
		return rotateNum;
	}
}
