/*
 * Command that spawns the prefab at a fixed position with an Euler-angle rotation, then holds the
 * command for WaitTime real seconds, ignoring time scale.
 */
using UnityEngine;
using System.Collections;
using System;

public class InstantiatePrefab : ICommand
{
    public GameObject Prefab;
    public Vector3 Positon;
    public Vector3 Rotation;
    public float WaitTime;

    public override IEnumerator ExecuteCommand()
    {
        UnityEngine.Object.Instantiate(Prefab, Positon, Quaternion.Euler(Rotation));

        yield return new WaitForSecondsRealtime(WaitTime);
    }
}
