using UnityEngine;

public class ComboEff : MonoBehaviour {
	
	// Use this for initialization
	void Start () 
	{
		Invoke("remove",1.5f);
	}
	
	void remove()
	{
		Destroy(gameObject);
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
