/*
 * Pairs a spawn pattern prefab with its start delay and difficulty.
 */
using UnityEngine;

[System.Serializable]
public class Wave
{
    public float Delay;
    public EnemySpawnPattern SpawnPattern;
    public WaveDifficulty Difficulty;
}
