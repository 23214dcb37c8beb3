using UnityEngine;

public class GetDomino : MonoBehaviour {
	// Use this for initialization
	void Start () {
		Invoke("motionEnd",1.5f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void motionEnd()
	{
		GameObject.Find("GameManager").SendMessage("getDomino");
		Destroy(this.gameObject);
	}
}
