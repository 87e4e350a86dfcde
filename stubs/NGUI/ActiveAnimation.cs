// Stand-in for NGUI's ActiveAnimation: plays a clip of an engine Animation forward or in reverse,
// enabling its object first when asked, and stays on that object as a small driver that
// deactivates it once a reverse play has ended, when asked.
using UnityEngine;

namespace AnimationOrTween {
    public enum Direction { Reverse = -1, Forward = 1 }
    public enum EnableCondition { DoNothing, EnableThenPlay }
    public enum DisableCondition { DisableAfterReverse = -1 }
}

public class ActiveAnimation : MonoBehaviour {
    Animation mAnim;
    AnimationState mState;
    bool mDisableWhenDone;

    /// <summary>
    /// An empty clip name plays the animation's default clip.
    /// </summary>
    public static ActiveAnimation Play(Animation anim, string clipName, AnimationOrTween.Direction playDirection,
        AnimationOrTween.EnableCondition enableBeforePlay, AnimationOrTween.DisableCondition disableCondition) {
        if (enableBeforePlay == AnimationOrTween.EnableCondition.EnableThenPlay) anim.gameObject.SetActiveRecursively(true);
        if (string.IsNullOrEmpty(clipName)) clipName = anim.clip.name;

        AnimationState state = anim[clipName];
        bool reverse = playDirection == AnimationOrTween.Direction.Reverse;
        float time = state.time;
        anim.Play(clipName);
        state.speed = reverse ? -Mathf.Abs(state.speed) : Mathf.Abs(state.speed);
        // Turning round mid-play goes on from where it is; from a rest it starts from its own end.
        state.time = (time > 0f && time < state.length) ? time : (reverse ? state.length : 0f);

        ActiveAnimation aa = anim.GetComponent<ActiveAnimation>();
        if (aa == null) aa = anim.gameObject.AddComponent<ActiveAnimation>();
        aa.mAnim = anim;
        aa.mState = state;
        aa.mDisableWhenDone = reverse && disableCondition == AnimationOrTween.DisableCondition.DisableAfterReverse;
        return aa;
    }

    void Update() {
        if (!mDisableWhenDone || (mState.enabled && mState.time > 0f)) return;
        mDisableWhenDone = false;
        mAnim.gameObject.SetActiveRecursively(false);
    }
}
