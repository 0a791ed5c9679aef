/*
 * Runs an NK cell that slows surrounding enemies and, at most once per KillingInterval, picks the
 * closest infection, marks it as targeted and turns its Sitter toward it. When the Sitter is
 * within a few degrees of the aim, the cell fires a cure shot that arcs to the infection and then
 * calls the infection's Kill; with an Animator, the shot waits for a shoot animation delay first.
 * closestInfectedUnit serves as both the current target and the turn state. Firing clears it,
 * which ends the turn and makes the reached facing the start of the next one. Kill removes the
 * slow, frees marked infections that still exist and destroys the helper aim object.
 */
using Gamelogic.Grids;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NKCellLogic : FriendlyUnit, IDowngradable, IKillable
{
    public GameObject Sitter;
    private GameObject closestInfectedUnit;
    /// <summary>
    /// Sitter rotation the current turn starts from; after each shot it is set to the aim that was
    /// reached.
    /// </summary>
    private Quaternion original;
    private const float startingRotation = -35;
    private const float fixNKCellRotation = 180;
    public float BuffCooldownMultiplier = 0.5f;
    private const int angleCloseEnough = 5;
    /// <summary>
    /// Empty helper object at the cell's position whose rotation holds the aim for the current
    /// turn.
    /// </summary>
    private GameObject to;
    private float timeTurned;
    public float KillingInterval = 2f;
    public float TurningSpeed = 1f;
    public float AnimationShootDelay = 0.92f;
    public float CureShotFlyTime = 0.3f;
    private bool animationInProgress;
    private ObdeliaTimer timer;
    private int achImWorkingOnIt;
    private readonly List<GameObject> markedInfections = new List<GameObject>();

    public Animator Animator;
    public GameObject CureShot;
    public GameObject CureSplosion;
    public Transform SyringeBone;

    [HideInInspector]
    public SlowField Slow;

    /// <summary>
    /// Hides Component.transform with a cached copy that is set in Start.
    /// </summary>
    Transform transform;
    void Start()
    {

        transform = base.transform;
        if (Animator == null)
        {
            Animator = GetComponentInChildren<Animator>();
        }
        achImWorkingOnIt = Singleton<AchievementManager>.Instance.ImWorkingOnIt;
        Slow = GetComponent<SlowField>();
        // Slow is fetched before the buff subscription because ApplyBuff calls into it.
        Slow.SlowSurroundingEnemies();
        OnBuiltSound.PlaySound(transform);
        original = new Quaternion();
        original = transform.rotation;
        timer = ObdeliaTimer.StartGametimeTimer(KillingInterval);
        to = new GameObject();
        to.transform.position = transform.position;

        UpdateStamp.OnNewBuff += NewBuff;
        ApplyBuff();
    }

    void FixedUpdate()
    {
        if (DisableBehaviour)
            return;

        if (!animationInProgress && timer.TimerHasExpired)
        {
            if (closestInfectedUnit == null)
            {
                FindInfectedUnit();
                if (closestInfectedUnit != null)
                {
                    animationInProgress = true;
                    // The helper is pointed at the infection, then turned a further 180 degrees
                    // about the vertical axis.
                    to.transform.LookAt(closestInfectedUnit.transform.position);
                    to.transform.Rotate(new Vector3(0, 1), fixNKCellRotation);
                }
                // Restarted whether or not an infection was found, so searches happen at most once
                // per interval.
                timer = ObdeliaTimer.StartGametimeTimer(KillingInterval);
            }
        }
        if (animationInProgress)
        {
            TurnAndKillAnimation();
        }

    }

    void TurnAndKillAnimation()
    {
        timeTurned += Time.fixedDeltaTime;
        // Lerp clamps its factor at 1, so the turn finishes after 1 / TurningSpeed seconds, which
        // is one second at the default.
        Sitter.transform.rotation = Quaternion.Lerp(original, to.transform.rotation, timeTurned * TurningSpeed);
        // A shot fires only once per turn. Both branches clear closestInfectedUnit right away:
        // WaitForShootAnimation before its wait, and CureShotFly in its first step, because a
        // coroutine runs up to its first yield inside StartCoroutine.
        if (closestInfectedUnit != null && Quaternion.Angle(Sitter.transform.rotation, to.transform.rotation) < angleCloseEnough)
        {
            if(Animator != null)
            {
                Animator.SetTrigger("shoot");
                StartCoroutine(WaitForShootAnimation(AnimationShootDelay));
            }
            else
            {
                StartCoroutine(CureShotFly(Instantiate(CureShot, SyringeBone.transform.position, Quaternion.identity), CureShotFlyTime * Vector3.Distance(transform.position, closestInfectedUnit.transform.position), closestInfectedUnit.transform.position, closestInfectedUnit.GetComponent<Infection>().Kill));
            }

            // Counts shots down from the manager's threshold, and progress is reported only on the
            // shot that reaches exactly zero.
            achImWorkingOnIt--;
            if (achImWorkingOnIt == 0)
            {
                Singleton<AchievementManager>.Instance.AchievementProgress(AchievementEnum.ImWorkingOnIt);
            }
        }
        // After a shot, or if the target is gone, the reached aim becomes the next starting
        // rotation and the turn resets.
        if (closestInfectedUnit == null)
        {
            original = to.transform.rotation;
            animationInProgress = false;
            timeTurned = 0;
        }
    }

    private IEnumerator WaitForShootAnimation(float time)
    {
        // Kept locally because the field is cleared at once; after the wait, Unity's null check
        // skips an infection that has been destroyed.
        GameObject infectedUnit = closestInfectedUnit;
        closestInfectedUnit = null;
        yield return new WaitForSeconds(time);

        if(infectedUnit != null)
        {
           
            StartCoroutine(CureShotFly(Instantiate(CureShot, SyringeBone.transform.position, Quaternion.identity), CureShotFlyTime * Vector3.Distance(transform.position, infectedUnit.transform.position), infectedUnit.transform.position, infectedUnit.GetComponent<Infection>().Kill));
        }

        yield return null;
    }

    private IEnumerator CureShotFly(GameObject shot, float duration, Vector3 target, System.Action callBack = null)
    {
        closestInfectedUnit = null;
        Transform tr = shot.transform;
        Vector3 startPos = tr.position;
        
        // The caller computes duration as CureShotFlyTime times the distance to the infection, for
        // example 0.3 × 4 = 1.2 seconds.
        float endTime = Time.time + duration;
        while (Time.time < endTime)
        {
            // The remaining fraction u runs from 1 to 0, which moves the shot from its start to
            // the target. The lift factor 1 - (|u - 0.5| × 2)^2.1 is 0 at both ends and 1 halfway,
            // and it is scaled by 3 × duration upward. A 1.2 second shot therefore peaks 3.6 units
            // above the straight line.
            tr.position = Vector3.Lerp(target, startPos, (endTime - Time.time) / duration) + tr.InverseTransformDirection((1 - Mathf.Pow(Mathf.Abs(((endTime - Time.time) / duration)-0.5f) * 2, 2.1f)) * Vector3.up * duration * 3);
            yield return null;
        }
        if (CureSplosion != null)
        {
            Instantiate(CureSplosion, tr.position, Quaternion.identity);
        }
        
        Destroy(shot);
        // Runs the infection's Kill, bound when the shot was started, after the shot object has
        // been destroyed.
        callBack();
        yield return null;
    }

    void FindInfectedUnit()
    {
        closestInfectedUnit = EnemyContainer.Instance.GetClosestInfection(MyFlatHexPoint, true);

        if(closestInfectedUnit  != null)
        {
            // The mark is undone in Kill if the cell dies before its shot lands.
            closestInfectedUnit.GetComponent<Infection>().TargetedByNKCell = true;
            markedInfections.Add(closestInfectedUnit);
        }
    }

    void NewBuff(FlatHexPoint point, IEnumerable<FlatHexPoint> neighborhood)
    {

        if (neighborhood.Contains(MyFlatHexPoint))
        {
            ApplyBuff();
        }
    }

    void ApplyBuff()
    {
        // Buff handling is delegated entirely to the slow field.
        Slow.ApplyBuff();
    }

    public void Kill()
    {
        UpdateStamp.OnNewBuff -= NewBuff;
        Slow.RemoveSlowOnSurroundingEnemies();
        // Its shots die with it, so every infection it marked that still lives is freed for
        // another NK cell.
        foreach (GameObject infection in markedInfections)
        {
            if (infection != null)
            {
                infection.GetComponent<Infection>().TargetedByNKCell = false;
            }
        }
        UpdateStamp.OnNewBuff -= NewBuff;
        // The helper aim object is a separate scene object, so it has to be destroyed explicitly.
        Destroy(to);
        Destroy(gameObject);
    }

    public void Downgrade()
    {
        Kill();
    }
}
