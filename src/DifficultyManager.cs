/*
 * Holds one global static difficulty value, starting at 1.0.
 */
using UnityEngine;

public class DifficultyManager : MonoBehaviour {
    public static float Difficulty = 1.0f;
}
