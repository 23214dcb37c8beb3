/*
 * Plays the same burst frames as a reusable effect: boom shows the sprite and steps it every 0.15
 * seconds.
 */
using UnityEngine;

public class BoomScript : MonoBehaviour {
	public UISprite img;
	int imgNum = 1;
	
	// Use this for initialization
	void Start () 
	{
		img.enabled = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	public void boom()
	{
		img.enabled = true;
		Invoke("changeImg",0.15f);
	}
	
	void changeImg()
	{
		imgNum++;
		if(imgNum == 6) 
		{
			// Going back to frame 1 and hiding the sprite lets boom run the animation again.
			imgNum = 1;
			img.spriteName = "eff_present_2_" + imgNum;
			img.enabled = false;
		}
		else
		{
			img.spriteName = "eff_present_2_" + imgNum;
			
			img.MakePixelPerfect();
			img.transform.localScale = new Vector3(1.2f,1.2f,1f);
			
			Invoke("changeImg",0.15f);
			if(imgNum == 3)
			{
				// At frame 3, partway through, TitleManager is told to run getItemMotion.
				GameObject.Find("TitleManager").SendMessage("getItemMotion");
			}
		}
	}
}
