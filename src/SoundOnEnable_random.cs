/*
 * Plays a laugh clip picked at random from the shared sound controller each time the object is
 * enabled; disabling does nothing.
 */
using UnityEngine;

public class SoundOnEnable_random : MonoBehaviour {

	// Use this for initialization
    void OnEnable()
    {
        if (SoundController.me!=null)
        {
            audio.clip = SoundController.me.laugthSounds[Random.Range(0, SoundController.me.laugthSounds.Length)];
            audio.Play();
        }
      
    }

    void OnDisable()
    {
    }
}
