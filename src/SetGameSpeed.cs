/*
 * Command that sets the global Time.timeScale; at 0.5, a Wait of 1 second takes 2 real seconds.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("iCommand/Commands/Set TimeScale")]
public class SetGameSpeed : ICommand {
    public float TimeScale;

    override  public IEnumerator ExecuteCommand()
    {
        Time.timeScale = TimeScale;
        yield return null;
    }
}
