/*
 * Shows a floating "+score" label that tweens and then destroys itself. init starts it 60 units
 * below the given point and moves it to the target over 0.7 seconds. next instead lifts it 50
 * units while fading it out over one second.
 */
using UnityEngine;

public class AddScore : MonoBehaviour {
    public UILabel scoreTxt;

    public void init(int score, Vector3 from, Vector3 to)
    {
        Debug.Log(from);
        gameObject.transform.localPosition = from - new Vector3(0, 60, 0);
        scoreTxt.text = "+" + score.ToString();
        TweenPosition tweenPosition = gameObject.AddComponent<TweenPosition>();
        tweenPosition.from = transform.localPosition;
        tweenPosition.to = to;
        tweenPosition.duration = 700f * 0.001f;
        tweenPosition.enabled = true;

        // Destruction is timed to the tween's 0.7-second duration, so the label disappears as it
        // reaches the target.
        Invoke("remove", 700f * 0.001f);
    }

    void next()
    {
        TweenPosition tweenPosition = gameObject.AddComponent<TweenPosition>();
        tweenPosition.from = transform.localPosition;
        tweenPosition.to = transform.localPosition + new Vector3(0, 50, 0);
        tweenPosition.duration = 500f * 0.001f;
        tweenPosition.enabled = true;

        TweenAlpha tweenAlpha = gameObject.AddComponent<TweenAlpha>();
        tweenAlpha.from = 1f;
        tweenAlpha.to = 0f;
        tweenAlpha.duration = 1f;
        tweenAlpha.enabled = true;
        Invoke("remove", 1f);
    }

    void remove()
    {
        Destroy(gameObject);
    }
}
