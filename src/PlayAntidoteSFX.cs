/*
 * Command that plays its configured audio event at this object's position and finishes after one
 * frame.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("iCommand/Commands/Play Antidote SFX")]
public class PlayAntidoteSFX : ICommand
{
    public AudioEvent Audio;

    public override IEnumerator ExecuteCommand()
    {
        Audio.PlaySound(transform);
        yield return null;
    }
}
