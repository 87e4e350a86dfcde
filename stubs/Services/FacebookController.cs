// Stand-in for Facebook posting, not rebuilt: nothing is posted and nothing is rewarded, so
// isAlreadyPostedComment stays false; the post is only printed.
using UnityEngine;

public class FacebookController {
    public static readonly FacebookController me = new FacebookController();
    public bool isAlreadyPostedComment;

    public void PostToFB(int message) {
        Debug.Log("Facebook would post message " + message);
    }
}
