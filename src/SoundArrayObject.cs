using UnityEngine;

public class SoundArrayObject : MonoBehaviour
{

	// Use this for initialization
    public AudioClip[] SoundClips;
	void Start ()
    {

        // Plays one random clip at start, so SoundClips must not be empty.
        audio.clip = SoundClips[Random.Range(0, SoundClips.Length)];
        audio.Play();
	}
	
	// Update is called once per frame
	void 
		Update () {
	   
	}
}
