/*
 * Command that calls every listener on the UnityEvent synchronously, then ends one frame later; a
 * null event just skips the call.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

[AddComponentMenu("iCommand/Commands/Run UnityEvent")]
public class InvokeUnityEvent : ICommand {
    public UnityEvent eventsToRun;

    override  public IEnumerator ExecuteCommand()
    {
        if (eventsToRun != null){
            eventsToRun.Invoke();
        }
        yield return null;
    }
}
