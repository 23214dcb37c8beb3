/*
 * Animates one numbered domino: Init shows it and reveals its shadow 0.05 seconds later, motion
 * schedules its fall, and reset cancels pending calls and hides it. Domino 10 also messages
 * GameManager after falling.
 */
using UnityEngine;

public class DominoScript : MonoBehaviour {
	
	public UISprite hide;
	public UISprite shadow;
	public GameObject domino;
	

	int num;
	
	// Use this for initialization
	void Start () {
		// Everything after the first seven characters is parsed, and depth 3 + num draws higher
		// numbers above lower ones.
		num = int.Parse(gameObject.name.Substring(7, gameObject.name.Length-7));
		
		shadow.enabled = false;
		domino.GetComponent<UISprite>().depth = 3 + num;
		domino.SetActive(false);
	}
	

	void Init(){
		shadow.enabled = false;
		domino.SetActive(true);
		domino.animation.Play ("Domino_In");
		Invoke ("showShadow",0.05f);

	}
	
	void showShadow(){
		hide.enabled = false;
		shadow.enabled = true;
		Singleton<AudioManager>.Instance.Play (Vars.soundSource.getSnd ("domino"));
	}

	public void motion(float t){
		Invoke ("dominoMotion", t);
	}
	
	public void reset(){
		// With no arguments this cancels every pending Invoke on this script, including showShadow
		// and animalMotion.
		CancelInvoke();
		shadow.enabled = false;
		hide.enabled = true;
		
		domino.animation.Stop();
		domino.transform.localEulerAngles = new Vector3(0,0,0);
		domino.SetActive(false);
	}
	void dominoMotion(){
		if(num==10){
			domino.animation.Play("DominoMotionLast");
			Invoke ("animalMotion", 0.1f);
		} else{
			domino.animation.Play ("DominoMotion");
		}
		Invoke ("dominoSnd", 0.2f);
	}

	void dominoSnd (){
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd ("btn"),0.3f);
	}
	
	void animalMotion(){
		GameObject.Find("GameManager").SendMessage("animalMotion");
	}
}
