/*
 * Flies a projectile along a random curve to a target, then reports that it has arrived. setTarget
 * plays AttackAni and, after 0.3 seconds, attack builds the curve and starts Update. When t passes
 * lifeTime, moveEnd calls manager and destroys the object.
 */
using UnityEngine;

public class AttackEffect : MonoBehaviour {
	public Bezier myBezier;
	private float t;
	
	public MultiManager manager;
	
	public bool send;
	public bool isSound;
	
	public float addTime = 0.02f;
	public float lifeTime = 1f;
	
	private bool start = false;
	
	Vector3 targetPos = new Vector3(0f,0f,0f);
	public Vector2 idx = new Vector2(0f,0f);
 	
	void Awake()
	{
		
	}	
	
	// Use this for initialization
	void Start () {
		
	}
	
	void Update () 
	{
		
		if(start == false) return;
		
		Vector3 point = myBezier.GetPointAtTime(t);
		transform.localPosition = point;
		// t grows by a fixed step each frame rather than by elapsed time, so the defaults 0.02 and
		// 1 end the flight after about 51 frames.
		t += addTime;
		
		if(t>lifeTime)
		{
			moveEnd();
		}
	}
	
	public void setTarget(int x, int y)
	{
		targetPos = new Vector3(x,y,0f);
		animation.Play("AttackAni");
		
		Invoke("attack",0.3f);
	}
	
	void attack()
	{
		start = true;
		
		myBezier = new Bezier(transform.localPosition, Random.insideUnitSphere*500f, Random.insideUnitSphere*0f, targetPos);
			
		if(isSound)
		AudioManager.Instance.Play(Vars.soundSource.getSnd("boom_move"),0.4f);
	}
	
	void moveEnd()
	{
		if(isSound)	AudioManager.Instance.Play(Vars.soundSource.getSnd("boom"),0.3f);
		// When send is false, a boom is shown at the target; when it is true, attackGuestMotion
		// runs with idx instead.
		if(send == false)	manager.makeBoomEffect(targetPos, idx);
		
		if(send == true) manager.attackGuestMotion(idx);
		
		Destroy(gameObject);
	}
}
