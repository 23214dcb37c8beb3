/*
 * Counts down five seconds in timeLabel, one tick per second through Invoke. At 1 it sends
 * noMoveReset to MultiManager, and at 0 it deactivates itself and sends checkMove.
 */
using UnityEngine;

public class Panel_noMove : MonoBehaviour {
	public UILabel timeLabel;
	private int time = 5;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private void init(){
		time = 5;
		timeLabel.text = time.ToString();
		Invoke("timeSet",1);
	}
	
	private void timeSet(){
		time --;
		if(time == 0){
			reset();
			resetBlock();
		}else{
			if(time == 1)	GameObject.Find("MultiManager").SendMessage("noMoveReset");
			timeLabel.text = time.ToString();
			Invoke("timeSet",1);
		}
	}
	
	private void resetBlock(){
		GameObject.Find("MultiManager").SendMessage("checkMove");
	}
	
	
	private void reset(){
		time = 5;
		// Cancels any pending timeSet call before the object is deactivated, so the next init
		// starts a fresh countdown.
		CancelInvoke();
		gameObject.SetActive(false);
	}
}
