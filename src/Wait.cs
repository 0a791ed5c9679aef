/*
 * Command that waits timeToWait seconds of scaled game time, so Time.timeScale stretches or pauses
 * the wait.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("iCommand/Commands/Wait")]
public class Wait : ICommand{

    public float timeToWait;

    override public IEnumerator ExecuteCommand()
    {
        yield return new WaitForSeconds(timeToWait);
    }
}
