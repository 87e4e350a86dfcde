/*
 * Gives a character at least three AudioSource channels and plays clips on them by index or by
 * name from the shared SoundController list, or plays a given clip directly. Channel 0 plays the
 * looping run sound at runPitch, which ChangeTempo updates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class PlayerSoundController : MonoBehaviour
{
    public AudioClip runSound;
    public float runPitch;

    public List<AudioSource> Channels = new List<AudioSource>();

    public AudioClip[] Sounds { get { return SoundController.me.Sounds; } }

    void Start()
    {
        AudioSource[] srcs = gameObject.GetComponents<AudioSource>();

        if (srcs.Length < 3)
        {
            // Keeps the existing sources and adds only the missing count, for example one more
            // when two exist.
            Channels.AddRange(srcs);
            for (int i = 0; i < 3 - srcs.Length; i++)
            {
                Channels.Add(gameObject.AddComponent<AudioSource>());
            }
        }
        else if (Channels.Count < 3)
        {
            Channels.AddRange(srcs);
        }
    }

    public void audioPlay(int clipIndex, int chanell, bool isloop = false)
    {
        Channels[chanell].pitch = 1;
        Channels[chanell].loop = isloop;
        Channels[chanell].clip = Sounds[clipIndex];
        Channels[chanell].Play();
    }

    public void audioPlay(string clipName, int chanell, bool isloop = false)
    {
        for(int i = 0; i < Sounds.Length; ++i)
        {
            // The first clip with a matching name plays. If no clip matches, nothing plays.
            if(clipName == Sounds[i].name)
            {
                audioPlay(i, chanell, isloop);
                break;
            }
        }
    }

    public void audioPlay(AudioClip clip, int chanell)
    {
        Channels[chanell].pitch = 1;
        Channels[chanell].loop = false;
        Channels[chanell].clip = clip;
        Channels[chanell].Play();
    }

    public void ChangeTempo(float tempo, int chanell)
    {
        // Also stores the tempo in runPitch, so the next playRun starts at that pitch.
        Channels[chanell].pitch = runPitch = tempo;
    }

    public void MuteAll(bool mm)
    {
        Channels.ForEach(aud => aud.mute = mm);
    }

    public void StopOne(int index)
    {
        Channels[index].Stop();
    }

    public void playRun()
    {
        Channels[0].pitch = runPitch;
        Channels[0].clip = runSound;
        Channels[0].loop = true;
        Channels[0].Play();
    }
}
