/*
 * Command that writes TheMessage to the Unity console; it has no component menu entry.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class LogMessage : ICommand {
    public string TheMessage;

    override public IEnumerator ExecuteCommand()
    {
        Debug.Log(TheMessage);
        yield return null;
    }
}
