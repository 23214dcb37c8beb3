/*
 * Holds sound clips assigned in the Unity inspector and returns one by string key from getSnd. On
 * Awake it publishes itself through the shared Vars.soundSource field and marks its GameObject to
 * survive scene loads. Callers in later scenes can then reach the same clips through that field.
 */
using UnityEngine;

public class SoundSource : MonoBehaviour {

	public AudioClip btn;
	public AudioClip drop;
	public AudioClip remove;
	public AudioClip spwan;
	public AudioClip win;
	public AudioClip gameover;
	public AudioClip cancel;
	public AudioClip pop1;
	public AudioClip pop2;
	public AudioClip pop3;
	public AudioClip pop4;
	public AudioClip pop5;
	public AudioClip pop6;
	public AudioClip getItem;
	public AudioClip newAnimal;

    public AudioClip domino;
    public AudioClip boom;

    public AudioClip boom_move;
    public AudioClip boom_receive;
    public AudioClip wow;

	public AudioClip combo_1;
	public AudioClip combo_2;
	public AudioClip combo_3;
	
	void Awake () {
		Vars.soundSource = GetComponent<SoundSource>();
		DontDestroyOnLoad(gameObject);
	}

	void Start () {
	
	}
	

	void Update () {
	
	}

	public AudioClip getSnd(string name) {

		// Falls back to btn when the name matches no key, including null or an unknown name such
		// as "pop7".
		AudioClip thisClip = btn;
		// Keys are case-sensitive and all distinct, so at most one test matches. For example
		// "pop3" returns pop3, while "Pop3" matches nothing and returns btn.
		if (name == "btn") { thisClip = btn; }
		if (name == "drop") { thisClip = drop; }
		if (name == "remove") { thisClip = remove; }
		if (name == "spwan") { thisClip = spwan; }
		if (name == "win") { thisClip = win; }
		if (name == "gameover") { thisClip = gameover; }
		if (name == "cancel") { thisClip = cancel; }
		if (name == "pop1") { thisClip = pop1; }
		if (name == "pop2") { thisClip = pop2; }
		if (name == "pop3") { thisClip = pop3; }
		if (name == "pop4") { thisClip = pop4; }
		if (name == "pop5") { thisClip = pop5; }
		if (name == "pop6") { thisClip = pop6; }
		if (name == "getItem") { thisClip = getItem; }
		if (name == "newAnimal") { thisClip = newAnimal; }

        if(name == "domino") { thisClip = domino; }
        if (name == "boom") { thisClip = boom; }
		if (name == "boom_move") { thisClip = boom_move; }
		if (name == "boom_receive") { thisClip = boom_receive; }

		if (name == "wow") { thisClip = wow; }

		if (name == "combo_1") { thisClip = combo_1; }
		if (name == "combo_2") { thisClip = combo_2; }
		if (name == "combo_3") { thisClip = combo_3; }
		                                  
		return thisClip;
	}
}
