/*
 * Command that sets the AudioSource to loop and starts it; StopLoopingSound ends it. A missing
 * source logs an error and the command ends at once.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("iCommand/Commands/Play Looping Sound")]
public class PlayLoopingSound : ICommand {
    public AudioSource soundToPlay;
    override public IEnumerator ExecuteCommand()
    {
        if(soundToPlay == null) {
            Debug.LogError("No sound attached to this PlaySound command", this);
            yield break;
        }
        soundToPlay.loop = true;
        soundToPlay.Play();
        yield return null;
    }
}
