using UnityEngine;

public class Combo : MonoBehaviour {
	public UILabel comboCount;
	// Use this for initialization
	
	public void init(int num)
	{
		comboCount.text = num.ToString();
		Invoke("remove",2f);
	}
	
	void remove()
	{
		Destroy(gameObject);
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
