/*
 * Runs the tutorial. On Start it reads "ShowGameHelp" (default 1). If it is on, the level is
 * marked as a help level and the player's ground anchor and swipe start shift by
 * GroundAnchorOffset; if it is off, the triggers and this object are destroyed. A popup brings
 * time to a stop, turns off normal swipe control, animates a hint finger and mutes effects.
 * SwipeAction accepts only the awaited gesture; TurnOnTime then restores time, controls and sound,
 * and the gesture is performed on the player. HidePopup shows a well-done banner for 1.5 s and
 * clears the first player's caller.
 */
using UnityEngine;
using System.Collections;

public class GameHelpController : MonoBehaviour {
    /// <summary>
    /// Set in Start, so other scripts reach the tutorial through this reference.
    /// </summary>
    public static GameHelpController me;

    public  ControlsSwipeHelp scriptSwipeHelp;
    public PlayerController _player;
    bool isRapid;

    public Transform rootUI;

    public float GroundAnchorOffset = -300f;
    public GameObject Popup;
    public UILabel mLabel_popupText;
    public Transform GroundAnchorPlayer;

    public GameObject Popup_WellDone;
    public UILabel mLabel_WellDone;

    public GameObject trigers;
    public bool showHelpDebug = true;

    public GameObject finger;

    public float PopupShowTime = 1f;
    public bool isHelpEnebled;
    public bool isStartOver;

    float RapidStartTime = 0f;

    SWIPE curAction;

    // Use this for initialization
    void Start() {
        me = this;
        isRapid = false;

        if (PlayerPrefs.GetInt("ShowGameHelp", 1) == 1) {
            LevelStartupCounter.me.isHelpLevel = true;
            GroundAnchorPlayer.transform.position += new Vector3(GroundAnchorOffset, 0f, 0f);
            ControlsSwipe.me.start_x = GroundAnchorOffset;
        } else {
            LevelStartupCounter.me.isHelpLevel = false;
            Destroy(trigers);
            Destroy(gameObject);
        }

        StartCoroutine(InitScale());
	}

    void Update() {
        if (isRapid) {
            // Uses real time because scaled time stops as timeScale falls. Lerp clamps its factor,
            // and the factor 2 brings time to a halt in half a real second: after 0.25 s,
            // timeScale is 0.5.
            Time.timeScale = Mathf.Lerp(1, 0, (Time.realtimeSinceStartup-RapidStartTime) * 2);
        }
    }

    IEnumerator InitScale() {
        yield return new WaitForSeconds(0.1f);
        transform.localScale = rootUI.localScale;
    }

    public void ShowPopup(SWIPE act, string pText) {
        curAction = act;
        isRapid = true;
        RapidStartTime = Time.realtimeSinceStartup;
        scriptSwipeHelp.enabled = true;
        ControlsSwipe.me.enabled = false;
        Popup.SetActiveRecursively(true);
        // The clip is chosen by gesture name, e.g. SWIPE.SwipeUp gives "Anim_finger_SwipeUp". It
        // is sent to a PlayOnce(AnimationState) receiver such as AnimationExtras, which keeps
        // playing on real time while the game is stopped.
        string temp = "Anim_finger_" + act.ToString();
        finger.SendMessage("PlayOnce", finger.animation[temp]);
        finger.transform.parent.transform.localPosition = new Vector3(0f, -484, 0f);
        mLabel_popupText.text = pText;
        // Effects stay muted while the game is frozen behind the popup.
        LevelStartupCounter.me.MuteAllPlayersSFX(true);
        isHelpEnebled = true;
    }

    public void ShowPopupOnButtonChicken(string pText) {
        isRapid = true;
        RapidStartTime = Time.realtimeSinceStartup;
        scriptSwipeHelp.enabled = false;
        ControlsSwipe.me.enabled = false;
        Popup.SetActiveRecursively(true);
        // Any clip already running on the finger is stopped before the tap clip starts.
        finger.SendMessage("StopAnim");
        string temp = "Anim_finger_Tap";
        finger.animation.Play(temp);
        finger.animation[temp].speed = 1f;
        finger.SendMessage("PlayOnce", finger.animation[temp]);
        mLabel_popupText.text = pText;
        // Moves the finger over the first chicken button so that the hint points at it.
        finger.transform.parent.transform.position = GameMenu_Controller.me.btn_Chiken[0].transform.position;
        LevelStartupCounter.me.MuteAllPlayersSFX(true);
        isHelpEnebled = true;
    }


    public void HidePopup(string mText) {
        mLabel_WellDone.text = mText;
        LevelStartupCounter.me.players[0].SendCaller(null);
        LevelStartupCounter.me.players[0].groundAnchour.SendMessage("ResetCaller", SendMessageOptions.DontRequireReceiver);
        StartCoroutine(ShowWellDone());
    }

    IEnumerator ShowWellDone() {
        Popup_WellDone.SetActiveRecursively(true);
        yield return new WaitForSeconds(1.5f);
        Popup_WellDone.SetActiveRecursively(false);       
    }

    public void TurnOnTime() {
        Time.timeScale = 1f;
        isRapid = false;
        scriptSwipeHelp.enabled = false;
        // Swipe control returns only after the start trigger has set isStartOver; before that it
        // stays off.
        if (ControlsSwipe.me.isStartOver) {
            ControlsSwipe.me.enabled = true;
        }

        Popup.SetActiveRecursively(false);
        // Restores the "Sound" preference (default 1, meaning on) rather than simply unmuting.
        bool soundIsOn = (PlayerPrefs.GetInt("Sound", 1) == 0) ? false : true;
        LevelStartupCounter.me.MuteAllPlayersSFX(!soundIsOn);
        isHelpEnebled = false;
    }

    public void SwipeAction(SWIPE act) {
        // A swipe up also satisfies an awaited tap, since both lead to StartJump. Any other
        // gesture is ignored, leaving the popup up and time stopped.
        if (act == curAction || (curAction == SWIPE.Tap && act == SWIPE.SwipeUp)) {
            TurnOnTime();
            switch (act) {
                case SWIPE.Tap:
                    _player.StartJump();
                    break;

                case SWIPE.SwipeRight:
                    _player.TryBoost();
                    break;

                case SWIPE.SwipeDown:
                    _player.TryCatch();
                    break;

                case SWIPE.SwipeUp:
                    _player.StartJump();
                    break;

                default:

                    break;
            }
        }
    }	
}
