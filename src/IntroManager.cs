using UnityEngine;

public class IntroManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Invoke("goTitle",0.01f);

	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
	void goTitle()
	{
		SA_Singleton<AndroidGoogleAnalytics>.instance.SessionStart();
		
		Application.LoadLevel("Title");
	}
}
