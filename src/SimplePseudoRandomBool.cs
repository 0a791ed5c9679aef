using UnityEngine;

/// <summary>
/// A random bool that comes true at about the given chance in the long run, with fewer streaks and
/// droughts than independent rolls: each roll leans toward the rate by the gap between the expected
/// and the actual number of hits, spread over the smoothing count.
/// </summary>
public class SimplePseudoRandomBool
{
    private readonly float chance;
    private readonly int smoothing;
    private int rolls;
    private int hits;

    public SimplePseudoRandomBool(float chance, int smoothing)
    {
        this.chance = chance;
        this.smoothing = Mathf.Max(1, smoothing);
    }

    public bool Roll()
    {
        float expectedHits = chance * rolls;
        float probability = Mathf.Clamp01(chance + (expectedHits - hits) / smoothing);
        rolls++;
        bool hit = Random.value < probability;
        if (hit)
        {
            hits++;
        }

        return hit;
    }
}
