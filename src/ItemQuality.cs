/*
 * A serializable quality tier holding a minimum seed, a display name and a colour.
 */
using UnityEngine;

[System.Serializable]
public class ItemQuality
{
    [SerializeField]
    public float MinSeed;
    [SerializeField]
    public string Name;
    [SerializeField]
    public Color Color;
}
