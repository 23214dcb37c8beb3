/*
 * Shows one animal tile in a collection list. init must run first to fill in the name, number and
 * animal_idx sprite. After that, one state method sets the look: imgLock turns it into a
 * silhouette, setItem shows the new badge, gift and effect and enables the button, and imgUnLock
 * or getItem hide them again.
 */
using UnityEngine;

public class AnimalCollectScript : MonoBehaviour {
	public UISprite animalImg;
	public UISprite newImg;
	public UISprite gift;
	public UITexture effect;
	public UILabel num;
	public UILabel Aname;
	public UILabel unlock;
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	public void init(int idx, string a_name)
	{
		Aname.text = a_name.ToUpper();
		num.text = idx.ToString();
		animalImg.spriteName = "animal_" + idx.ToString();	
		animalImg.MakePixelPerfect();
		animalImg.transform.localScale = new Vector3(0.6f,0.6f,1f);
		// The unlock label is hidden by default and is shown only by imgLock.
		unlock.enabled = false;
	}
	
	public void imgLock()
	{
		GetComponent<UIButtonMessage>().enabled = false;
		
		newImg.enabled = false;
		// Black at 0.7 alpha turns the sprite into a dark silhouette.
		animalImg.color = new Color(0f,0f,0f,0.7f);
		
		effect.enabled = false;
		gift.enabled = false;
		unlock.enabled = true;
		Aname.text = string.Empty;
	}
	
	public void imgUnLock()
	{
		newImg.enabled = false;
		GetComponent<UIButtonMessage>().enabled = false;
		
		effect.enabled = false;
		gift.enabled = false;
	}
	
	public void setItem()
	{
		newImg.enabled = true;
		GetComponent<UIButtonMessage>().enabled = true;
		
		effect.enabled = true;
		gift.enabled = true;
	}
	
	public void getItem()
	{
		Debug.Log("getItem");
		
		newImg.enabled = false;
		GetComponent<UIButtonMessage>().enabled = false;
		
		effect.enabled = false;
		gift.enabled = false;
	}
}
