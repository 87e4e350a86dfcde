// Stand-in for NGUI's tweens: a tween moves its value from `from` to `to` over `duration` seconds
// of real time (it goes on while the game is paused) when played forward, and back when played in
// reverse; when a play ends, the scene's eventReceiver gets the callWhenFinished message.
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
    public float duration = 1f;
    public float factor;    // 0 at from, 1 at to
    public GameObject eventReceiver;
    public string callWhenFinished;
    int direction;          // 1 forward, -1 reverse, 0 resting
    float lastTime;

    public void Play(bool forward) {
        direction = forward ? 1 : -1;
        lastTime = Time.realtimeSinceStartup;
        enabled = true;
    }

    public void Reset() {
        factor = 0f;
        Sample(factor);
    }

    void Update() {
        if (direction == 0) return;
        factor = Mathf.Clamp(factor + direction * (Time.realtimeSinceStartup - lastTime) / duration, 0f, 1f);
        lastTime = Time.realtimeSinceStartup;
        Sample(factor);
        if (direction > 0 ? factor < 1f : factor > 0f) return;
        direction = 0;
        if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
    }

    protected abstract void Sample(float f);
}

public class TweenPosition : UITweener {
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float f) {
        transform.localPosition = from + (to - from) * f;
    }
}

public class TweenScale : UITweener {
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void Sample(float f) {
        transform.localScale = from + (to - from) * f;
    }
}

public class TweenAlpha : UITweener {
    public float from = 1f;
    public float to = 1f;
    float mAlpha = 1f;

    /// <summary>
    /// Kept here, and on the colour of the object's widget when it has one.
    /// </summary>
    public float alpha {
        get { return mAlpha; }
        set {
            mAlpha = value;
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) { Color c = w.color; c.a = value; w.color = c; }
        }
    }

    protected override void Sample(float f) {
        alpha = Mathf.Lerp(from, to, f);
    }
}
