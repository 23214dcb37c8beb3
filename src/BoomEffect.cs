/*
 * Plays sprite frames 2 to 5, 0.07 seconds apart, and destroys itself when the counter reaches 6.
 */
using UnityEngine;

public class BoomEffect : MonoBehaviour {
	public UISprite img;
	
	int imgNum = 1;
	
	// Use this for initialization
	void Start () {
		Invoke("changeImg",0.07f);
	}
	
	void changeImg()
	{
		imgNum++;
		if(imgNum == 6)
		{
			Destroy(gameObject);
		}
		else
		{
			img.spriteName = "eff_present_2_" + imgNum;
			
			img.MakePixelPerfect();
			img.transform.localScale = new Vector3(0.4f,0.4f,1f);
			
			Invoke("changeImg",0.07f);
		}
	}
}
