using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Spawner specific script.
/// Handels calculations required for the indicator
/// </summary>
public class WaveIndicator : MonoBehaviour
{
    public EnemyImagesScriptableObject EnemyImages;
    /// <summary>
    /// Lead time in seconds. Indicators appear this long before a wave starts, or at the moment of
    /// the check if the start is sooner.
    /// </summary>
    public float HowManySecodsBeforeSpawnWeIndicate = 5;

    private List<StrippedWaveData> waveData;

    private WaveIndicatorUI waveIndicatorUI;
    private float timeSinceStartCalled;

    private bool firstCall;
    private int amountOfSpawners;
    private StrippedWaveData lastWave;
    private List<Enemy> warningGiven;

    /// <summary>
    /// See <see cref="MonoBehaviour"/>.
    /// </summary>
    private void Awake()
    {
        waveData = new List<StrippedWaveData>();

        firstCall = true;
        amountOfSpawners = 0;
    }

    /// <summary>
    /// See <see cref="MonoBehaviour"/>.
    /// </summary>
    private void Start()
    {
        waveIndicatorUI = MenuController.Instance.WaveIndicator.GetComponentInChildren<WaveIndicatorUI>();

        // Checks once per second, so an indicator can appear up to about 1s later than the lead
        // time.
        this.TypeSafeInvokeRepeating(CheckForWaveStartTimes, 0.0f, 1.0f);
        timeSinceStartCalled = 0;
        warningGiven = new List<Enemy>();
    }

    private void Update()
    {
        timeSinceStartCalled += Time.deltaTime;
    }

    /// <summary>
    /// Adds Wave Data to the list. The Spawner calls this method for each wave it has.
    /// </summary>
    public void AddWaveData(IEnumerable<StrippedWaveData> data)
    {
        waveData.AddRange(data);
        // Counts calls, one for each spawner, and uses that count to split the indicator's height
        // into lanes.
        amountOfSpawners++;
    }

    /// <summary>
    /// Depend on how much a spawner has waves and how much spawners there are
    /// Waves are displayed in a entire separate UI element
    /// </summary>
    private void CheckForWaveStartTimes()
    {
        if (firstCall && waveData != null)
        {
            // Picked once on the first check, so wave data added after that cannot become the last
            // wave.
            lastWave = waveData.OrderBy(x => x.WaveStartTime).LastOrDefault();
            waveIndicatorUI.CalculateLaneHeight(amountOfSpawners);
            firstCall = false;
        }

        foreach (StrippedWaveData w in waveData)
        {
            if (w.WaveStartTime <= timeSinceStartCalled + HowManySecodsBeforeSpawnWeIndicate && !w.IsIndicated)
            {
                var img = EnemyImages.EnemyImages.Where(x => x.EnemyUnitName == w.EnemyType.TypeName).Select(x => x.EnemyImage).FirstOrDefault();
                // Marked before the skip below, so waves that start at time 0 are never shown and
                // never retried.
                w.IsIndicated = true;

                //Check if the wave is flooded at the start of the build phase
                if (Math.Abs(w.WaveStartTime) < .01f) continue;

                //Insures Wave indicator still displays after the last waves has been spawned 
                if (w == lastWave)
                {
                    IndicateForLastWave(HowManySecodsBeforeSpawnWeIndicate + w.LastEnemyTime);
                }

                StartCoroutine(NewEnemyIncoming(w.EnemyType, img));
                // The slide lasts for the lead time, or for the time left until the start when
                // that is shorter, so it ends when the wave starts.
                waveIndicatorUI.Indicate(img, HowManySecodsBeforeSpawnWeIndicate >= w.WaveStartTime - timeSinceStartCalled ? w.WaveStartTime - timeSinceStartCalled : HowManySecodsBeforeSpawnWeIndicate, w.Order);
            }
        }
    }

    private void IndicateForLastWave(float duration)
    {
        waveIndicatorUI.IndicateForLastWave(duration);
    }

    /// <summary>
    /// Gives enemy information about a certain unit, to help the player counter them
    /// </summary>
    public IEnumerator NewEnemyIncoming(Enemy enemy, Sprite img)
    {
        // Keyed on the enemy prefab, so each enemy type gets only one encyclopedia prompt per
        // indicator.
        if (warningGiven.Contains(enemy)) yield break;
        warningGiven.Add(enemy);

        yield return new WaitForSeconds(HowManySecodsBeforeSpawnWeIndicate);

        // The enemy TypeName must match a PageNames member exactly, or Enum.Parse throws.
        Singleton<UIEncyclopaediaButtonStrip>.Instance.ShowButtons((Encyclopedia.PageNames)Enum.Parse(typeof(Encyclopedia.PageNames), enemy.TypeName.ToString()));

    }
}

public class StrippedWaveData
{
    public Enemy EnemyType;
    public float WaveStartTime;
    public bool IsIndicated;
    public int Order;
    public float LastEnemyTime;
}
