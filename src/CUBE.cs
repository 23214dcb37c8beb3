/*
 * Drives one board cell. setNum resets the transform and shows a brick or domino sprite for a
 * stored cell value, reset plays a clearing animation chosen earlier by setDelNum, and cubeReset
 * empties the cell. On trigger contact the cell reads its grid coordinates from its own name and
 * reports them to whichever of MultiManager or GameManager is present.
 */
using UnityEngine;

public class CUBE : MonoBehaviour
{
	public UISprite inner;
	public UISprite domino;
	
	public bool isTool = false;

	public int innerNum;

	public UILabel attackLabel;

	public GameObject frame;

	int delNum;
	void Awake ()
	{
		attackLabel.enabled = false;
	}

	void Start ()
	{
		frame.SetActive(false);
	}
	
	public void attack (){
		inner.enabled = false;
		domino.enabled = false;
	}
	public void attackReset(){
		attackLabel.enabled = false;
		inner.alpha = 1;
	}

	
	void OnTriggerEnter (Collider other)
	{
		// Characters at indices 5 and 6 must each be one digit: a name with 3 and 7 there gives i
		// = 3, j = 7, and any non-digit makes int.Parse throw.
		int i = int.Parse(gameObject.name.Substring(5,1));
		int j = int.Parse(gameObject.name.Substring(6,1));
		if(GameObject.Find("MultiManager")){
			GameObject.Find("MultiManager").GetComponent<MultiManager>().checkEnableBlock(i,j);
		}
		if(GameObject.Find("GameManager")){
			GameObject.Find ("GameManager").GetComponent<GameManager>().checkEnableBlock(i,j);
		}
	}

	void Update ()
	{
	
	}
	//블럭 한조각의 함수
	//setNum 될때 무조건 show
	public void setNum (int num)
	{
		animation.Stop ();
		transform.localEulerAngles = new Vector3 (0, 0, 180);
		transform.localScale = new Vector3 (70, 70, 10);
		transform.localPosition = new Vector3 (0, 0, -300);

		if (num == 0) {
			innerNum = 0;
			inner.enabled = false;
			domino.enabled = false;
		}
		else if(num > 100){
			int fix = num-100;
			if(fix > 8){
				fix -= 8;
			}
			
			inner.enabled = true;
			inner.GetComponent<UISprite>().spriteName = "domino";
			
			inner.alpha = 1;
			inner.animation.Play ("NewShow");
		}
		else {
			domino.enabled = false;
			
			// Values above 8 fold back, so 10 gives bricks_2.
			int fix = num;
			if(fix > 8){
				fix -= 8;
			}
			
			inner.enabled = true;
			inner.GetComponent<UISprite>().spriteName = "bricks_"+fix;
			inner.alpha = 1;
			inner.animation.Play ("NewShow");
		}
	}
	void reset(){
		
		transform.localPosition += new Vector3(0,0,-50);
		
		// delNum 0 to 4 picks the rotation animation and only 0 also hides the inner sprite; any
		// other value just shifts z by -50.
		if(delNum == 0){
			animation.Play ("Rotation_C");
			inner.animation.Play ("NewHide");
		}
		if(delNum == 1){
			animation.Play ("Rotation_B");
		}
		if(delNum == 2){
			animation.Play ("Rotation_U");
		}
		if(delNum == 3){
			animation.Play ("Rotation_R");
		}
		if(delNum == 4){
			animation.Play ("Rotation_L");
		}
	}
	//블록이 클리어 되었을때 초기화
	void resetPos(){
		
		transform.localPosition = new Vector3 (0, 0, -300);
		
	}
	
	public void setDelNum(int num){
		delNum = num;
	}

	public void cubeReset(){
		animation.Stop ();
		transform.localEulerAngles = new Vector3 (0, 0, 180);
		transform.localScale = new Vector3 (70, 70, 10);
		transform.localPosition = new Vector3 (0, 0, -300);
		resetPos ();
		inner.enabled = false;
		domino.enabled = false;
	}
}
