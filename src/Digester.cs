/*
 * Drains a held enemy's health over time while playing chew particles whose emission follows the
 * current digestion rate. Start instantiates the particle prefab as a child and reads its emission
 * curve. Eat stores the target, starts the particles, silences the target's own particle emission
 * and starts the Digest coroutine. Digest damages the target every frame and runs the caller's
 * callback once health reaches zero, then Stop clears the target and halts the particles. Busy is
 * true for as long as a target is held.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;





/// <summary>
/// an enemy-neutralizing unit
///
/// </summary>
public class Digester : MonoBehaviour
{
    [Header("Behavior variables")]
    [Tooltip("The rate at which this digester removes enemy health in HP per second")]
    public float DigestionRateBase;

    [Tooltip("things with antibodies and toxins for myeloblasts are critical hits : digested faster.")]
    public float CriticalHitDigestionRateBase = 1.75f;

    [Tooltip("The amount by which digestion rate is increased. Stacks based on THelper count.")]
    public float BuffKillRateAddition = 0.1f;
    private bool useCriticalDigestionRate;

    // Buffs
    internal int DigestionBuffCounter;

    public float DigestionParticleAmountMultiplier = 5;

    /// <summary>
    /// The critical rate replaces the base rate rather than multiplying it, and the buff term is
    /// added in both cases. Example: base 1, addition 0.1, counter 3 gives 1.3; with the critical
    /// flag set it gives 1.75 + 0.3 = 2.05.
    /// </summary>
    public float DigestionRate {
        get {
            if (this.useCriticalDigestionRate) {
                return this.CriticalHitDigestionRateBase + (this.BuffKillRateAddition * this.DigestionBuffCounter);    
            }
            return this.DigestionRateBase + (this.BuffKillRateAddition * this.DigestionBuffCounter);
        }
    }
    
    /// <summary>
    /// Seconds left to finish the current target at the present rate; for example 10 HP at 2 HP/s
    /// gives 5. Returns 0 when nothing is held.
    /// </summary>
    public float DigestionTime
    {
        get {
            if (currentTarget == null) {
                return 0;
            }
            return currentTarget.GetComponent<HealthSystem>().GetHealth() / DigestionRate; 
        }
    }

    



    [Header("SFX")]
    public AudioEvent OnEatingFinishedSound;
    public AudioEvent OnChewingSound;

    [Header("VFX")]
    public GameObject ChewParticleSystemPrefab;
    public AnimationCurve DigestionRateCurve;
    private float DigestionCurveMax;



    private GameObject chewParticleSystem;
  
    private void Start()
    {
        if (!PrefabAsserter.IsPrefabOriginal(ChewParticleSystemPrefab)) 
        {
            Debug.LogError("My munch particles should be a prefab!", this);
        }

        CreateChewParticleSystem();
        if (chewParticleSystem) {
            // The inspector value of DigestionRateCurve is overwritten by the prefab's own
            // emission curve.
            this.DigestionRateCurve = chewParticleSystem.GetComponentInChildren<ParticleSystem>().emission.rate.curve;
            // The highest key value is kept so Eat can scale the emission rate; the curve must
            // have at least one key.
            this.DigestionCurveMax = DigestionRateCurve.keys.OrderByDescending(x => x.value).First().value;
        }
    }

    void CreateChewParticleSystem()
    {
        // Parenting the particles to the digester makes them follow it, and stopping every system
        // means they only play between Eat and Stop.
        this.chewParticleSystem = Instantiate(ChewParticleSystemPrefab, transform.position, transform.rotation);
        this.chewParticleSystem.transform.parent = this.transform;
        foreach (ParticleSystem ps in chewParticleSystem.GetComponentsInChildren<ParticleSystem>()) {
            ps.Stop();
        }
    }



    // whether eating
    public bool Busy
    {
        get { return this.currentTarget != null; }
    }

    // start eating a target
    public void Eat(Enemy target, Action digestFinishedCallback, bool useCriticalDigestionRate)
    {
        // The flag is set even when a target is already held, and Digest reads DigestionRate every
        // frame, so it changes the rate of the digestion already under way.
        this.useCriticalDigestionRate = useCriticalDigestionRate;
        // A second Eat while busy does not retarget or restart the coroutine.
        if (this.currentTarget == null) {
            this.SetCurrentTarget(target);

            foreach (ParticleSystem ps in chewParticleSystem.GetComponentsInChildren<ParticleSystem>()) {
                ParticleSystem.EmissionModule em = ps.emission;
                // The curve keeps its shape and is scaled by curve max × rate × multiplier; for
                // example a max of 1, a rate of 2 and a multiplier of 5 give a scale of 10.
                em.rate = new ParticleSystem.MinMaxCurve(DigestionCurveMax * DigestionRate * DigestionParticleAmountMultiplier, DigestionRateCurve);
                ps.Play();
            }

            if (target != null) {
                // Select is used only for its side effect of turning off emission on each of the
                // target's particle systems; ToList forces that deferred query to run.
                target.GetComponentsInChildren<ParticleSystem>().Select(x => {
                    ParticleSystem.EmissionModule em = x.emission;
                    em.enabled = false;
                    return x;
                }).ToList();
            }
            
            StartCoroutine(Digest(digestFinishedCallback));
        }
    }

    public void Stop()
    {
        // Clearing the target ends Digest's loop at its next condition check.
        this.currentTarget = null;
        
        foreach (ParticleSystem ps in chewParticleSystem.GetComponentsInChildren<ParticleSystem>()) {
            ps.Stop();
        }
    }

    void SetCurrentTarget(Enemy target)
    {

        this.currentTarget = target;
    }

    public void InstantlyKillEnemy()
    {
        if (this.currentTarget != null) {
            this.currentTarget.Kill();
            Stop();
        }
    }

    private Enemy currentTarget;

    IEnumerator Digest(Action digestFinishedCallback)
    {
        
        // Each frame, subtract a dt-sized chunk of damage until
        // the target is dead or destroyed

        HealthSystem targetHealthSystem = currentTarget.GetComponent<HealthSystem>();

        if (currentTarget.GetComponent<Toxin>() != null) {
            Singleton<AchievementManager>.Instance.AchievementFailed(AchievementEnum.IDontLikeTheTaste);
        }

        if (targetHealthSystem == null) {
            targetHealthSystem = currentTarget.GetComponentInChildren<HealthSystem>();
        }

        // The loop stops when the target is cleared or destroyed, since Unity objects compare
        // equal to null once destroyed, or when its hitpoints reach zero.
        while (currentTarget != null && targetHealthSystem.CurrentHitpoints > 0)
        {
            
            // The damage is scaled by frame time, so at 2 HP/s a 0.02 s frame removes 0.04 HP.
            targetHealthSystem.DamageEnemy(DigestionRate * Time.deltaTime);

            if (targetHealthSystem.CurrentHitpoints <= 0)
            {

                // This runs in the frame health reaches zero, and the loop condition then fails,
                // so the callback fires only once.
                digestFinishedCallback();
            }

            yield return null;
        }

        Stop();

        yield return null;
    }
}
