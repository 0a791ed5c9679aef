/*
 * Runs a macrophage as a three-stage loop. When both its Grabber and Digester are idle, Update
 * picks a nearby enemy, turns the Sitter toward it and starts a grab. GrabFinished then hands the
 * same enemy to the Digester, and DigestFinished logs and scores it and ends the Grabbing
 * animation. The target field is shared by all three stages and is replaced only while both
 * components are idle, so the callbacks act on the enemy the grab started with. The floor cell's
 * T-helper buff count is copied into the Digester at start and again whenever a new buff's
 * neighborhood includes this cell.
 */
using Gamelogic.Grids;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(Grabber))]
[RequireComponent(typeof(Digester))]
public class MacrophageLogic : FriendlyUnit, IBasophilAffectable, IDowngradable, IKillable
{
    public GameObject Sitter;

    private Grabber grabber;
    private Digester digester;
    private Enemy target;

    private Animator animator;

    public AudioEvent OnMunch;
    public delegate void CallBackOnSound();

    private bool isBasophilBoosted;

    // Use this for initialization
    void Start()
    {
        grabber = GetComponent<Grabber>();
        digester = GetComponent<Digester>();

        animator = GetComponentInChildren<Animator>();

        // ApplyBuff writes into the Digester, so both components must be fetched before this
        // subscription and the first call.
        UpdateStamp.OnNewBuff += NewBuff;
        ApplyBuff();

        OnBuiltSound.PlaySound(transform);

        Sitter.transform.Rotate(Vector3.up, 210);
    }

    // Update is called once per frame
    void Update()
    {
        if (DisableBehaviour)
            return;

        if (!grabber.Busy && !digester.Busy)
        {
            target = GetClosestEnemy();
            if (target != null)
            {
                TurnFaceTo(target);

                animator.SetBool("Grabbing", true);
                grabber.Grab(target, GrabFinished);
            }
        }
    }

    private Enemy GetClosestEnemy()
    {
        if (isBasophilBoosted)
        {
            var enemy = EnemyContainer.Instance.GetEnemyInNeighborhoodPrioritizeAntibodyButExclude(new[] { typeof(Allergen) }, MyFlatHexPoint);
            // While boosted, Allergens are excluded and a Gefilus result is dropped rather than
            // replaced, so the macrophage stays idle for that frame.
            return enemy != null && enemy.TypeName != EnemyUnitNames.Gefilus ? enemy : null;
        }

        return EnemyContainer.Instance.GetEnemyInNeighborhoodPrioritizeAntibody(MyFlatHexPoint);
    }

    void DigestFinished()
    {
        AntidoteAnalyticLogger.Log(AntidoteEventType.M1MacrophageKill, target.PointsValue);
        // The second argument is true whenever the floor cell has at least one T-helper buff; the
        // third reports the basophil boost.
        Singleton<ScoreTracker>.Instance.ScoreEnemy(target, MyFloorCell.THelperBuff > 0, isBasophilBoosted);
        animator.SetBool("Grabbing", false);
    }

    void GrabFinished()
    {
        digester.Eat(target, DigestFinished, target.IsMarkedByAntibody);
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
        digester.DigestionBuffCounter = MyFloorCell.THelperBuff;
    }

    public void BeBasophilBoosted(BasophilLogic sender)
    {
	    isBasophilBoosted = true;
    }

    public void StopBeingBasophilBoosted(BasophilLogic sender)
    {
		isBasophilBoosted = false;
    }

    private void OnDestroy()
    {
        // Also when destroyed without Kill, as on a scene change.
        UpdateStamp.OnNewBuff -= NewBuff;
    }

    public void Kill()
    {
        // Unsubscribed here as well as in OnDestroy; removing a handler that is no longer attached
        // is a no-op for C# events.
        UpdateStamp.OnNewBuff -= NewBuff;
        grabber.ReleaseTarget(true);
        digester.Stop();
        Destroy(gameObject);
    }

    private void TurnFaceTo(Enemy target)
    {
        Vector3 currentTarget = new Vector3(target.transform.position.x, transform.position.y,
            target.transform.position.z);

        Sitter.transform.LookAt(currentTarget, Vector3.up);
        // Rotate with a single vector treats it as Euler angles, so this adds one degree about the
        // vertical axis on top of LookAt.
        Sitter.transform.Rotate(Vector3.up);
    }

    public void Downgrade()
    {
        Kill();
    }
}
