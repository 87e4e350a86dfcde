/*
 * When a Player-layer collider tagged Player enters, achievement 0 is completed. Other layers fall
 * through the switch and are ignored.
 */
using UnityEngine;

public class GameHelp_Trigger_CompleteTutorial : MonoBehaviour {

    // Use this for initialization
    void Start() {

    }


    void OnTriggerEnter(Collider other) {
        switch (other.gameObject.layer) {
            case GameObjectLayers.Player: {
                    if (other.CompareTag("Player")) {
                        GC_Ahievments.me.CompleteAchivements(0);
                    }
                }
                break;
        }
    }    
}
