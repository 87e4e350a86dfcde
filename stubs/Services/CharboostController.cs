// Stand-in for the Chartboost ad service, not rebuilt: no ad is shown, the request is only printed.
using UnityEngine;

public class CharboostController {
    public static readonly CharboostController instance = new CharboostController();

    public void ShowPopup() {
        Debug.Log("Chartboost would show an ad popup");
    }
}
