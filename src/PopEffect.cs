/*
 * Plays crash_2 to crash_7 frames 0.1 seconds apart, then destroys itself.
 */
using UnityEngine;

public class PopEffect : MonoBehaviour {
	UISprite sprite;

	int imgNum = 1;

	void Start () 
	{
		Invoke("changeImg",0.15f);
	}

	public void setColor(int num)
	{
		// sprite is assigned only here, so setColor must be called before the first changeImg,
		// which runs 0.15 seconds after Start.
		sprite = GetComponent<UISprite>();
		sprite.color = BLOCKDATA.GetColor(num);
	}

	void changeImg()
	{
		imgNum++;
		sprite.spriteName = ("crash_" + imgNum);
		
		if(imgNum == 7)
		{
			Invoke("remove", 0.1f);
		}
		else
		{
			Invoke("changeImg", 0.1f);
		}
	}
	
	void remove()
	{
		Destroy(gameObject);
	}
	
	void Update () 
	{
		
	}
}
