/*
 * Moves the object along a random curve toward another object's position once setTarget is called,
 * then destroys it.
 */
using UnityEngine;

public class ParticleCube : MonoBehaviour {
	public Bezier myBezier;
	private float t;
	float tt;
	
	public ParticleCube()
	{
		
	}
	void Awake()
	{
		// The integer Random.Range gives 1 to 4, so the extra step is 0.0017 to 0.0067. Each frame
		// then advances t by 0.0107 to 0.0157, so a flight lasts about 64 to 94 frames.
		tt = Random.Range(1,5)/600f;
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(myBezier == null) return;
		
		Vector3 point = myBezier.GetPointAtTime(t);
		transform.localPosition = point;
		
		t += 0.009f + tt;
		
		if(t>1f)
		{
			moveEnd();
		}
	}
	
	public void setTarget(GameObject obj)
	{
		myBezier = new Bezier(transform.localPosition, Random.insideUnitSphere*500f, Random.insideUnitSphere*0f, obj.transform.localPosition);
	}
	
	void moveEnd()
	{
		Destroy(gameObject);
	}
}
