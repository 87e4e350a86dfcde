// Stand-in for NGUI's helper functions the scripts call: playing a UI sound and drawing an int.
using UnityEngine;

public static class NGUITools {
    static AudioSource mSource;

    /// <summary>
    /// Plays the clip on one shared audio source, made on first use.
    /// </summary>
    public static AudioSource PlaySound(AudioClip clip) {
        if (clip == null) return null;
        if (mSource == null) mSource = new GameObject("NGUITools sound").AddComponent<AudioSource>();
        mSource.clip = clip;
        mSource.Play();
        return mSource;
    }

    /// <summary>
    /// An int from min to max, both included.
    /// </summary>
    public static int RandomRange(int min, int max) {
        return Random.Range(min, max + 1);
    }
}
