/*
 * Plays one AnimationState by hand on real time instead of scaled time, so the clip keeps moving
 * while Time.timeScale is slowed or zero. PlayOnce picks the state and an optional callback.
 * Update then advances that state each frame. At its end the clip either rewinds (isLoop) or is
 * dropped, and the callback fires once. StopAnim drops the state without firing anything.
 */
using UnityEngine;

public class AnimationExtras : MonoBehaviour {
    float lastRealTime;

    AnimationState state;

    public bool isLoop = true;
    
    System.Action cb;

    /// <summary>
    /// Unlike the callback overload, this one leaves state.time where it was, so a half-played clip
    /// continues from its current point.
    /// </summary>
    public void PlayOnce(AnimationState state) {
        cb = null;
        lastRealTime = Time.realtimeSinceStartup;
        this.state = state;
    }
    
    public void PlayOnce(AnimationState state, System.Action CallBack) {
        cb = CallBack;
        lastRealTime = Time.realtimeSinceStartup;
        this.state = state;
        this.state.time = 0f;
    }



	void Update () {
        if (state != null) {
            state.weight = 1f;
            state.enabled = true;
            // Adds the real seconds since the previous Update. lastRealTime is refreshed at the
            // end of every Update, even with no state, so a new clip never gets a large first
            // step.
            state.time += Time.realtimeSinceStartup - lastRealTime;

            if (state.time >= state.length) {
                if (isLoop) {
                    state.time = 0f;
                } else {
                    state = null;
                    // The callback is copied and cleared before it runs, so it can call PlayOnce
                    // with a new callback without that one being wiped afterwards.
                    System.Action callback = cb;
                    cb = null;
                    if (callback != null) {
                        callback();
                    }
                }
            }
        }

        lastRealTime = Time.realtimeSinceStartup;
	}

    public void StopAnim() {
        state = null;
    }
}
