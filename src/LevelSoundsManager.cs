/*
 * Exposes the most recently awoken instance statically and mutes or unmutes all registered audio
 * sources together.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelSoundsManager : MonoBehaviour
{
    public static LevelSoundsManager me;
    public List<AudioSource> srces = new List<AudioSource>();

    void Awake()
    {
        me = this;
    }


    public void TurnSound(bool on)
    {
      srces.ForEach((audioSrc) => { audioSrc.mute= !on;});
    }
}
