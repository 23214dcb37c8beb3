// Stand-in for the NGUI widget library: widgets hold what the screen would show (the console player
// prints it), buttons send their message, and tweens and the spring really move things and call back.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public int depth;

	public float alpha { get { return color.a; } set { color.a = value; } }

	/// <summary>There is no art here, so a sprite keeps its size.</summary>
	public void MakePixelPerfect() { }
}

public class UISprite : UIWidget
{
	public enum Type { Simple, Sliced }

	public string spriteName = "";
	public UIAtlas atlas;
	public Type type;
}

public class UILabel : UIWidget
{
	public string text = "";
	public Font trueTypeFont;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIAtlas : MonoBehaviour
{
}

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None, SoftClip }
}

public class UIPanel : MonoBehaviour
{
	public UIDrawCall.Clipping clipping;
	public Vector4 baseClipRegion;
}

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnPress }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnClick()
	{
		if (trigger == Trigger.OnClick) Send();
	}

	void OnPress(bool isPressed)
	{
		if (isPressed && trigger == Trigger.OnPress) Send();
	}

	void Send()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		GameObject receiver = target != null ? target : gameObject;
		receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>Shared part of the tweens: runs while enabled, ends on the end value, then calls back.</summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;
	float elapsed;

	protected abstract void Sample(float factor);

	void Update()
	{
		elapsed += Engine.deltaTime;
		float factor = duration <= 0f ? 1f : Mathf01(elapsed / duration);
		Sample(factor);
		if (factor < 1f) return;
		elapsed = 0f;
		enabled = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished)) eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
	}

	static float Mathf01(float f) { return f < 0f ? 0f : (f > 1f ? 1f : f); }
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float f) { transform.localPosition = from * (1f - f) + to * f; }
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void Sample(float f)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.alpha = from * (1f - f) + to * f;
	}
}

/// <summary>Springs the object's localPosition to target, then disables itself.</summary>
public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	void Update()
	{
		Vector3 d = target - transform.localPosition;
		float step = 1f - (float)System.Math.Exp(-strength * Engine.deltaTime);
		if (d.x * d.x + d.y * d.y + d.z * d.z < 1f)
		{
			transform.localPosition = target;
			enabled = false;
		}
		else
		{
			transform.localPosition = transform.localPosition + d * step;
		}
	}
}

public static class NGUITools
{
	/// <summary>A copy of the prefab under parent, at position zero with scale one.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Engine.Instantiate(prefab);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = new Vector3(1f, 1f, 1f);
		return go;
	}
}
