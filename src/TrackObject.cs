using UnityEngine;

[System.Serializable]
public class TrackObject
{
    /// <summary>
    /// Holds the object with its initial transform and enabled state; it has no behaviour of its
    /// own.
    /// </summary>
    public string stashedName;
    public GameObject obj; //the object itself
    public Vector3 InitialPosition; //where we initually spawned the track
    public Quaternion InitialRotation;
    public Vector3 InitialScale;
    public bool InitialEnableState;
    public bool moved; //flag to see if this object has been relocated already.
}
