/*
 * Command that stops the given AudioSource, such as one started by PlayLoopingSound.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("iCommand/Commands/Stop Looping Sound")]

public class StopLoopingSound : ICommand {
    public AudioSource soundToStop;

    override public IEnumerator ExecuteCommand()
    {
        soundToStop.Stop();
        yield return null;
    }
}
