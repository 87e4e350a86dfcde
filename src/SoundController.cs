/*
 * Plays sound effects and music through a fixed pool of AudioSource channels that Awake adds to
 * this game object, and exposes the instance through a static field. A clip is chosen by its index
 * in Sounds, by a name looked up in that array, or passed in directly, and each call targets one
 * channel by index. Fades run as iTween volume tweens. A cross-fade tweens the channel down, then
 * iTween calls PlayFade by name, which starts the new clip and tweens the volume back up.
 */
using System.Globalization;
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public static SoundController me;
    public int AudioSourcesCount;
    AudioSource[] Channel;
    public AudioClip[] Sounds;
    public AudioClip[] jumpSounds;
    public AudioClip[] catchSounds;
    public AudioClip[] throwSounds;
    public AudioClip alarmSound;
    public AudioClip[] laugthSounds;
    public AudioClip collectSound;
    public AudioClip collectbonusSound;
    public AudioClip megaJumpSound;
    public AudioClip nitroSound;
    public AudioClip playerOnFire;
    public AudioClip hitFromChikenSound;
    public AudioClip hitFromChikenWithProt;
    public AudioClip crocoHamham;
    public AudioClip crocoMissSound;

    private void Awake()
    {
        me = this;
        // Every other method indexes this array, so channel numbers must be below
        // AudioSourcesCount; the array is sized once here.
        Channel = new AudioSource[AudioSourcesCount];
        for (int i = 0; i < AudioSourcesCount; i++)
        {
            Channel[i] = gameObject.AddComponent<AudioSource>();
        }
    }


    /// <summary>
    /// Linear search over Sounds by clip name. It returns the first match's index, or -1 when
    /// nothing matches, and callers treat -1 as a silent no-op.
    /// </summary>
    private int FindClipByName(string ClipName)
    {
        for (int i = 0; i < Sounds.Length; i++)
        {
            if (ClipName == Sounds[i].name) return i;
        }
        return -1;
    }

    public void audioPlay(int ClipID, int aChannel,bool isloop=false)
    {
        Channel[aChannel].loop = isloop;
        Channel[aChannel].clip = Sounds[ClipID];
        Channel[aChannel].Play();
    }

    public void audioPlay(string ClipName, int aChannel, bool isloop = false)
    {
        int ix = FindClipByName(ClipName);
        if (ix >= 0)
            audioPlay(ix, aChannel, isloop);
    }

    public void audioPlay(AudioClip clip, int chanell)
    {
        Channel[chanell].loop = false;
        Channel[chanell].clip = clip;
        Channel[chanell].Play();
    }

    public void audioFade(int aChannel, float fadeVolume, float fadeTime)
    {
        iTween.AudioTo(gameObject, iTween.Hash("audiosource", Channel[aChannel], "volume",
            fadeVolume, "easeType", "easeInOutExpo", "time", fadeTime));
    }

    public void audioFade(int aChannel, float fadeVolumeFrom, float fadeVolumeTo, float fadeTime)
    {
        Channel[aChannel].volume = fadeVolumeFrom;
        iTween.AudioTo(gameObject, iTween.Hash("audiosource", Channel[aChannel], "volume",
            fadeVolumeTo, "easeType", "easeInOutExpo", "time", fadeTime));
    }

    public void audioPlayWithFade(int ClipID, int aChannel, float fadeTime)
    {
        // Packs clip, channel and time as "clip,channel,time", so 3, 1 and 0.5 give "3,1,0.5".
        // Invariant culture keeps the decimal separator a period, so it cannot clash with the
        // commas PlayFade splits on.
        string Params = ClipID.ToString() + "," + aChannel.ToString() + "," + fadeTime.ToString(CultureInfo.InvariantCulture);
        iTween.AudioTo(gameObject, iTween.Hash("audiosource", Channel[aChannel], "volume",
            0d, "easeType", "easeInOutExpo", "oncomplete", "PlayFade", "oncompleteparams", Params, "time", fadeTime));
    }

    public void audioPlayWithFade(string ClipName, int aChannel, float fadeTime)
    {
        int ix = FindClipByName(ClipName);
        if (ix < 0)
           return;
        string Params= ix.ToString() + "," + aChannel.ToString() + "," + fadeTime.ToString(CultureInfo.InvariantCulture);

        iTween.AudioTo(gameObject, iTween.Hash("audiosource", Channel[aChannel], "volume",
            0d, "easeType", "easeInOutExpo", "oncomplete", "PlayFade", "oncompleteparams", Params, "time", fadeTime));
    }

    /// <summary>
    /// Runs when the fade-out tween completes. It keeps the channel's current loop setting,
    /// restarts the channel with the new clip and fades its volume up to 1 over the same time.
    /// </summary>
    void PlayFade(string par)
    {
        string[] mas = par.Split(',');
        audioPlay(int.Parse(mas[0]), int.Parse(mas[1]), Channel[int.Parse(mas[1])].loop);
        iTween.AudioTo(gameObject, iTween.Hash("audiosource", Channel[int.Parse(mas[1])], "volume",
            1d, "easeType", "easeInOutExpo", "time", float.Parse(mas[2], CultureInfo.InvariantCulture)));
    }

    public void audioStop(int chanell)
    {
        if (Channel[chanell].isPlaying) Channel[chanell].Stop();

    }

    public void ChangeTempo(float tempo, int chanell)
    {
        Channel[chanell].pitch = tempo;
    }

    public void Mute(int aChannel, bool isPlay)
    {
        Channel[aChannel].mute = isPlay;
    }

    public void MuteAllSFX(bool isPlay)
    {
        // The loop starts at 1, so channel 0 keeps its mute state; the level sound manager and the
        // AudioListener's own source are then switched as well.
        for (int i = 1; i < Channel.Length; i++)
        {
            Channel[i].mute = isPlay;
        }
        if (LevelSoundsManager.me)
        {
            LevelSoundsManager.me.TurnSound(!isPlay);
        }

       AudioListener audioListener = FindObjectOfType(typeof(AudioListener)) as AudioListener;
       AudioSource audio= audioListener.audio;
       if (audio != null)
       {
           audio.mute = isPlay;
       }
    }
	
}
