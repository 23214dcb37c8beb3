/*
 * Hides its UITexture, then after 0.3 s shows each texture in tex for 0.15 s and destroys its
 * GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class clearEffect : MonoBehaviour {

	public List<Texture2D> tex;
	UITexture texture;
	int textureNum = -1;

	void Start () {
		texture = GetComponent<UITexture>();
		texture.enabled = false;
		Invoke("changeTexture", 0.3f);
	}
	
	void changeTexture() {


		textureNum ++;
		// With three textures, frames appear at 0.3, 0.45 and 0.6 s and the object is destroyed at
		// 0.75 s; an empty list destroys it at 0.3 s.
		if(textureNum >= tex.Count) {
			texture.enabled = false;
			removeEff();
		}
		else {
			texture.enabled = true;
			texture.mainTexture = tex[textureNum];
			Invoke("changeTexture", 0.15f);
		}
	}

	void removeEff() {
		Destroy(gameObject);
	}
}
