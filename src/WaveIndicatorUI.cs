/*
 * Draws the incoming-wave strip. Each Indicate call clones ModelIndicator into a lane, scales it
 * to the enemy sprite and slides it from the right edge to the left edge over the given time
 * before destroying it. Awake caches both edge positions from the rect size, and
 * CalculateLaneHeight must run before Indicate because lane offsets are multiples of laneHeight.
 * The check flag reuses the same slide coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// See <see cref="WaveIndicator"/>
/// </summary>
public class WaveIndicatorUI : MonoBehaviour
{
    /// <summary>
    /// Animated/sliding across the screen
    /// </summary>
    public GameObject ModelIndicator;

    /// <summary>
    /// The last one, displayed stationary
    /// </summary>
    public GameObject CheckFlag;

    private Vector3 startPosition;
    private Vector3 endPosition;
    private RectTransform myRect;
    private float laneHeight;

    public void Awake()
    {
        myRect = GetComponent<RectTransform>();
        startPosition = new Vector3(myRect.rect.width / 2, myRect.rect.height / 2, 0);
        endPosition = new Vector3(-myRect.rect.width / 2, myRect.rect.height / 2, 0);        
        CheckFlag.SetActive(false);
    }

    public void CalculateLaneHeight(int amountOfSpawners)
    {
        // One more lane than spawners; the fraction reduces to 1 / laneCount, so 3 spawners on a
        // 400-high rect give 4 lanes of 100.
        var laneCount = (amountOfSpawners + 1f);
        var laneFraction = (100f / laneCount )/ 100 ;
        laneHeight = myRect.rect.height * laneFraction;
    }

    public void Indicate(Sprite enemyUnit, float timeToIndicateFor, int order)
    {
        var enemyIndicator = Instantiate(ModelIndicator, transform);

        // Order 0 sits at the rect's top edge (y = height / 2) and each higher order sits one
        // laneHeight lower.
        var offSetY = new Vector3(0, laneHeight * order, 0);
        enemyIndicator.GetComponent<RectTransform>().localPosition = startPosition - offSetY;
        enemyIndicator.GetComponent<RectTransform>().Rotate(new Vector3(0, 180, 0));
        float imgScale;
        // Fits the longer side of the enemy sprite to the same side of the template sprite:
        // template 100 high and an enemy sprite 200 by 150 give a scale of 0.5.
        if (enemyUnit.rect.height>enemyUnit.rect.width)
        {
            imgScale = enemyIndicator.GetComponent<Image>().sprite.rect.height
           / enemyUnit.rect.height;
        }
        else
        {
            imgScale = enemyIndicator.GetComponent<Image>().sprite.rect.width
          / enemyUnit.rect.width;
        }
        enemyIndicator.GetComponent<RectTransform>().localScale = enemyIndicator.GetComponent<RectTransform>().localScale * imgScale;

        // Swapped in only after the ratio is taken, since the ratio reads the template sprite
        // still on the clone.
        enemyIndicator.GetComponent<Image>().sprite = enemyUnit;
        StartCoroutine(IndicateEnemy(enemyIndicator, timeToIndicateFor, offSetY));
    }

    /// <summary>
    /// Animated the moving indictor when there are waves gonig to spawn shortly
    /// </summary>
    private IEnumerator IndicateEnemy(GameObject enemyIndicator, float timeToIndicateFor, Vector3 offSetY)
    {
        float elapsedTime = 0.0f;

        while (elapsedTime <= timeToIndicateFor)
        {
            // Elapsed time grows by scaled deltaTime, so the slide speeds up or slows down with
            // the timeScale set by TimeModifier.
            enemyIndicator.transform.localPosition = Vector3.Lerp(startPosition - offSetY, endPosition - offSetY, ((elapsedTime) / timeToIndicateFor));
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // Destroys whatever object was passed, including CheckFlag when started from
        // IndicateForLastWave.
        Destroy(enemyIndicator);
        yield return null;
    }

    /// <summary>
    /// Displayed when the last wave has been spawned. Is stationary
    /// </summary>
    public void IndicateForLastWave(float duration)
    {  
        CheckFlag.SetActive(true);
        CheckFlag.transform.localPosition = new Vector3(startPosition .x, startPosition.y - myRect.rect.height / 2);
        StartCoroutine(IndicateEnemy(CheckFlag, duration, new Vector3(0, myRect.rect.height / 2)));
    }
} 
