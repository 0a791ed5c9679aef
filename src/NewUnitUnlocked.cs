/*
 * Waits in unscaled real time, then fires the animator trigger and plays the particle system with
 * its children. After another real-time wait it destroys the whole object, so it still runs while
 * timeScale is zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NewUnitUnlocked : MonoBehaviour
{
    public Animator TargetAnimator;
    public ParticleSystem WaitForEndParticleSystem;
    public float WaitTime = 2f;
    public float LifeTimeAfterFiring = 5f;
    public string AnimationStateName = "Collect";

    // Use this for initialization
    void Start ()
    {
        StartCoroutine(WaitAndFire(WaitTime));
    }

    IEnumerator WaitAndFire(float duration)
    {
        yield return new WaitForSecondsRealtime(duration);

        TargetAnimator.SetTrigger(AnimationStateName);
        WaitForEndParticleSystem.Play(true);
        yield return new WaitForSecondsRealtime(LifeTimeAfterFiring);
        Destroy(this.gameObject);
    }
}
