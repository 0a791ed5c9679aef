/*
 * Command that loads the clip into the target's AudioSource and plays it, ending one frame later
 * without waiting for the clip.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("iCommand/Commands/Play Sound")]
public class PlaySound : ICommand {
    public AudioClip soundToPlay;
    public GameObject targetASource;
    override public IEnumerator ExecuteCommand()
    {
        targetASource.GetComponent<AudioSource>().clip = soundToPlay;
        targetASource.GetComponent<AudioSource>().Play ();
        yield return null;
    }
}
