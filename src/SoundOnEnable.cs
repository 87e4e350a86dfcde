/*
 * Plays the shared alarm sound each time the object is enabled, if a sound controller exists, and
 * stops it on disable.
 */
using UnityEngine;

public class SoundOnEnable : MonoBehaviour
{

   

    void OnEnable()
    {
        if (SoundController.me!=null)
        {
             audio.clip = SoundController.me.alarmSound;
             audio.Play();
        }
       
      
    }

    void OnDisable()
    {
        audio.Stop();
    }
}
