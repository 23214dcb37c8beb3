using UnityEngine;

public class Panel_domino : MonoBehaviour {

	// Use this for initialization
	void Start () {
 
	}
	
	// Update is called once per frame
	void Update () {
	
	}	
}
