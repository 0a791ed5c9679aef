/*
 * Every so often this destroys a limited number of random toxins near its cell, and allergens too
 * unless a basophil affects it. It also keeps a slow field on surrounding enemies. A game-time
 * timer drives FixedUpdate: shortly before it expires the fire animation is triggered once, and on
 * expiry the blast plays, the camera shakes, targets are killed and the timer restarts with
 * KillInterval. THelper buffs shorten that interval and refresh the slow field, and Kill also
 * kills the recorded toxins and removes the slow.
 */
using System; 
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Gamelogic.Grids;
using Random = UnityEngine.Random;

/// <summary>
/// Basic class for sloh cells. Has a 
/// SlowField
/// </summary>
public class LymphocyteLogic : FriendlyUnit, IBasophilAffectable, IDowngradable, IKillable, IUpgradable
{
    [Tooltip("Used only on first build, allows Sloh to be built more repsonsively.")]
    public float InitialKillInterval = 1f;
    public float BaseKillInterval = 4f;
    public float BuffKillInterval;
    public float BuffKillIntervalMultiplicative = 0.8f;
    public int ToxinKillAmount;
    public float ToxinSinkingSpeed = 0.1f;
    public GameObject SlowField;
    public Vector3 ToxinDeathSpinAngles;
    public Animator GunnerAnimator;
    private ObdeliaTimer killToxinTimer;
    private bool toxinSinking =false;
    private List<GameObject> targetToxins;
    [HideInInspector]
    public SlowField Slow;
    [SerializeField]
    private ParticleSystem[] AOEParticles;
    [SerializeField]
    private ParticleSystem ToxinKillParticles;
    private bool animationFired = false;
    
    void Start () 
    {
        OnBuiltSound.PlaySound(transform);
        UpdateStamp.OnNewBuff += NewBuff;
        this.Slow = GetComponent<SlowField>();
        this.Slow.SlowSurroundingEnemies();
        this.ApplyBuff();

        targetToxins = new List<GameObject>();
        // The first cycle uses InitialKillInterval, and later cycles use KillInterval.
        killToxinTimer = ObdeliaTimer.StartGametimeTimer(InitialKillInterval);

        if (GunnerAnimator == null) {
            GunnerAnimator = gameObject.GetComponentInChildren<Animator>();
        }
    }

    public float KillInterval
    {
        get
        {
            // BuffKillInterval is zero or negative when the multiplier is at most 1, so adding it
            // shortens the base interval.
            return BaseKillInterval + BuffKillInterval;
        }
    }

    public AudioEvent BlastSound;

    void FixedUpdate () 
    {
        if (DisableBehaviour) {
            return;
        }
        if (killToxinTimer.TimerHasExpired)
        {
            BlastSound.PlaySound(this.transform);
            FindTargets();
            // A new CameraShake component is added to the main camera on every blast.
            Camera.main.gameObject.AddComponent<CameraShake>().Setup(Camera.main.transform, 10, 1.12f, 0.05f);
            
            killToxinTimer = ObdeliaTimer.StartGametimeTimer(KillInterval);
            
            if (AOEParticles != null) {
                foreach (var AOEParticle in AOEParticles)
                {
                    AOEParticle.Play(true);
                }
            }
            // Re-arms the fire animation for the next cycle.
            this.animationFired = false;
        } else if (killToxinTimer.TimeLeft < 0.3f && !animationFired) {
            if (GunnerAnimator != null) {
                GunnerAnimator.SetTrigger("Fire");
            }
            this.animationFired = true;
        }
    }

    void OnDestroy()
    {
        // Kill destroys the object without unsubscribing, so the event handler is removed here.
        UpdateStamp.OnNewBuff -= NewBuff;
    }

    void FindTargets()
    {
        Type[] targetType;
        // While basophil-affected, only toxins are eligible.
        if (isBasophilEffected) {
            targetType = new Type[] {typeof(Toxin)};
        } else {
            targetType = new Type[] {typeof(Toxin), typeof(Allergen)}; 
        }
        List<Enemy> cloneToxins = (EnemyContainer.Instance.GetEnemiesInNeighborhood(targetType, MyFlatHexPoint)).ToList();
        if (cloneToxins.Count <= 0)
        {
            return;
        }
        // Picks up to ToxinKillAmount distinct enemies at random; each pick is removed from the
        // list, so none is hit twice. Example: 5 candidates and an amount of 3 kill 3, while 2
        // candidates kill both and then stop.
        for (int i = 0; i < ToxinKillAmount; i++)
        {
            if (cloneToxins.Count <= 0)
            {
                return;
            }
            int randIndex = UnityEngine.Random.Range(0, cloneToxins.Count);
            // One particle is emitted one unit above each victim.
            ToxinKillParticles.transform.position = cloneToxins[randIndex].transform.position + (Vector3.up * 1);
            ToxinKillParticles.Emit(1);
            TargetToxin(cloneToxins[randIndex]);
            cloneToxins.RemoveAt(randIndex);
        }
    }

    private void TargetToxin(Enemy en)
    {
        // The enemy is recorded, reserved, disabled and removed from the container list before
        // Kill, so other lookups of that list no longer return it.
        targetToxins.Add(en.gameObject);
        en.IsReserved = true;
        en.enabled = false;
        EnemyContainer.Instance.Enemies.Remove(en);
        en.Kill();
    }

    void ApplyBuff()
    {
        Slow.ApplyBuff();
        // Example: base 4, multiplier 0.8 and two THelpers give 4 × 0.64 − 4 = −1.44, for an
        // interval of 2.56.
        BuffKillInterval = BaseKillInterval * Mathf.Pow(BuffKillIntervalMultiplicative, MyFloorCell.THelperBuff) - BaseKillInterval;
    }

    void NewBuff(FlatHexPoint point, IEnumerable<FlatHexPoint> neighborhood)
    {
        if(neighborhood.Contains(MyFlatHexPoint))
        {
            this.ApplyBuff();
        }
    }

    public void Kill()
    {
        // Destroyed entries are skipped.
        foreach (GameObject item in targetToxins)
        {
            if (item == null)
            {
                continue;
            }
            item.GetComponent<Toxin>().Kill();
        }
        Slow.RemoveSlowOnSurroundingEnemies();
        Destroy(gameObject);
    }

    public void KillWhenUpgraded()
    {
        Kill();
    }

    public void Downgrade()
    {
        this.KillWhenUpgraded();
    }

    /// <summary>
    /// Set and cleared by the basophil methods below, and read at the next blast in FindTargets.
    /// </summary>
    private bool isBasophilEffected;

    public void StopBeingBasophilBoosted(BasophilLogic sender)
    {
        this.isBasophilEffected = false;
    }

    public void BeBasophilBoosted(BasophilLogic sender)
    {
        this.isBasophilEffected = true;
    }
}
