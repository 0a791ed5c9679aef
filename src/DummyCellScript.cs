/*
 * Runs a placeholder cell's visual lifecycle. The cell starts hidden and may first play a
 * solidification animation. It then starts at zero scale and grows as callers feed progress to
 * SetSpawnStatus, until FinishSpawning restores full scale and marks it SpawnedAtBase. Update
 * drives two independent effects: a jiggle that sways the Appearance child along local z, and a
 * slurp that scales the whole object by a curve.
 */
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;

public class DummyCellScript : MonoBehaviour
{
    public enum DummyCellState
    {
        SpawnedAtBase,
        Idle
    }

    public GameObject Appearance;
    public AnimationCurve FadeInCurve;
    public AnimationCurve JiggleShape;
    public AnimationCurve SlurpForm;
    public Animation SolidificationAnimation;

    public float JiggleInterval = 4f;
    public float JiggleStrength = 0.08f;
    public float JiggleDuration = 0.7f;
    public float SlurpAwayDuration = 0.5f;

    private float slurpTimer;

    public DummyCellState CurrentState;

    /// <summary>
    /// Captured in Awake; both spawn methods move the object back here on respawn.
    /// </summary>
    private Vector3 originalPosition;
    private Vector3 originalScale;

    /// <summary>
    /// Set by FinishSpawning and each accepted Jiggle; it is both the jiggle clock and the interval
    /// gate, so a fresh spawn delays the first jiggle by JiggleInterval.
    /// </summary>
    private float lastJiggleOrSpawn;
    private bool isJiggling;
    private bool isSlurpingAway;

    [UsedImplicitly]
    private void Awake()
    {
        // Unity skips Update on inactive objects, so nothing animates until a spawn method
        // reactivates it.
        Hide();
        originalPosition = transform.position;
        originalScale = transform.localScale;
        CurrentState = DummyCellState.Idle;
    }

    [UsedImplicitly]
    private void Update()
    {
        if (isJiggling)
        {
            float timeElapsed = Time.time - lastJiggleOrSpawn;
            if (timeElapsed < JiggleDuration)
            {
                float normalizedTime = timeElapsed / JiggleDuration;
                Vector3 jigglePosition = Vector3.forward * JiggleStrength;
                Vector3 normalPosition = Vector3.zero;
                Vector3 basePosition = Vector3.back * JiggleStrength;

                // With JiggleStrength 0.08, a curve value of 0 puts Appearance at z=+0.08 and 1
                // puts it at z=-0.08.
                Appearance.transform.localPosition = Vector3.Lerp(normalPosition + jigglePosition, normalPosition + basePosition, JiggleShape.Evaluate(normalizedTime));
            }
            else
            {
                StopJiggling();
            }
        }

        if (isSlurpingAway)
        {
            slurpTimer += Time.deltaTime;

            if (slurpTimer <= SlurpAwayDuration)
            {
                float normalizedTime = slurpTimer / SlurpAwayDuration;
                float slurpForm = SlurpForm.Evaluate(normalizedTime);
                gameObject.transform.localScale = new Vector3(slurpForm, slurpForm, slurpForm);
            }
            else
            {
                // Past the duration, scale snaps to zero for Idle and to originalScale for
                // SpawnedAtBase, not to the curve's last sample.
                if (CurrentState == DummyCellState.Idle)
                {
                    gameObject.transform.localScale = Vector3.zero;
                }
                else
                {
                    gameObject.transform.localScale = originalScale;
                }

                isSlurpingAway = false;
            }
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Solidify()
    {
        if (SolidificationAnimation != null)
        {
            StartCoroutine(WaitForSolid(SolidificationAnimation));
        }
        else
        {
            StartSpawning();
        }
    }

    private IEnumerator WaitForSolid(Animation anim)
    {
        // WrapMode.Once makes each clip stop, so the isPlaying loop below can end.
        foreach (AnimationState state in anim)
        {
            state.wrapMode = WrapMode.Once;
        }

        anim.Play();
        
        do
        {
            yield return null;
        } while (anim.isPlaying);
        
        // Each state is posed at 0.01s with full weight and sampled once, then disabled, which
        // leaves the pose without playing.
        foreach (AnimationState state in anim)
        {
            state.time = .01f;
            state.weight = 1f;

            state.enabled = true;
        }

        anim.Sample();
        
        foreach (AnimationState state in anim)
        {
            state.enabled = false;
        }

        StartSpawning();
    }

    public void SlurpAway()
    {
        isSlurpingAway = true;
        slurpTimer = 0f;
    }

    public void StartSpawning()
    {
        CurrentState = DummyCellState.Idle;

        gameObject.SetActive(true);
        transform.position = originalPosition;
        transform.localScale = Vector3.zero;
    }
    
    public void SetSpawnStatus(float spawnStatus)
    {
        // The curve value picks the scale, so a value of 0.5 gives half of originalScale; Lerp
        // clamps it to between zero and originalScale.
        transform.localScale = Vector3.Lerp(Vector3.zero, originalScale, FadeInCurve.Evaluate(spawnStatus));
    }

    public void FinishSpawning()
    {
        CurrentState = DummyCellState.SpawnedAtBase;

        gameObject.SetActive(true);
        transform.position = originalPosition;
        transform.localScale = originalScale;

        lastJiggleOrSpawn = Time.time;
        StopJiggling();
    }

    public void Jiggle()
    {
        // Strict comparison: with an interval of 4, a call exactly 4 seconds later is ignored.
        if (Time.time - lastJiggleOrSpawn > JiggleInterval)
        {
            lastJiggleOrSpawn = Time.time;
            StartJiggle();
        }
    }

    private void StartJiggle()
    {
        isJiggling = true;
    }

    private void StopJiggling()
    {
        isJiggling = false;
    }
}
