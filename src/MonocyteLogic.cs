/*
 * Runs a monocyte with the same grab-then-digest loop as the macrophage. When its Grabber and
 * Digester are both idle, Update picks a nearby enemy, turns VisualRoot toward it and grabs it;
 * AfterGrab passes it to the Digester, and DigestFinished logs and scores it. Its T-helper buff
 * instead raises the health of the parent CellWall, and is reapplied when a new buff reaches this
 * cell. There are two teardown paths: Kill releases the held enemy, while KillWhenUpgraded, which
 * Downgrade also uses, kills it.
 */
using System.Collections.Generic;
using System.Linq;
using Gamelogic.Grids;
using UnityEngine;

[RequireComponent(typeof(Digester))]
[RequireComponent(typeof(Grabber))]
public class MonocyteLogic : FriendlyUnit, IBasophilAffectable, IDowngradable, IKillable, IUpgradable
{
    private Grabber grabber;
    private Digester digester;
    private Animator animator;
    private Enemy target;
    private bool isBasophilBoosted;

    public Transform VisualRoot;

    //Public fields
    public float BuffHealthAdditive = 3;

    // Use this for initialization
    void Start()
    {
        grabber = GetComponent<Grabber>();
        digester = GetComponent<Digester>();
        OnBuiltSound.PlaySound(transform);
        animator = GetComponentInChildren<Animator>();

        // Without an assigned root, turning falls back to the parent of the child Animator's
        // object, so an Animator must exist in that case.
        if (VisualRoot == null)
            VisualRoot = animator.transform.parent;

        UpdateStamp.OnNewBuff += NewBuff;
        // ApplyBuff reads MyFloorCell and the parent CellWall, and runs once here before any buff
        // event arrives.
        ApplyBuff();

        Singleton<AchievementManager>.Instance.AchievementDoNotFail(AchievementEnum.MonoMonocyte);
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
                grabber.Grab(target, AfterGrab);
            }
        }
    }

    void AfterGrab()
    {
        digester.Eat(target, DigestFinished, target.IsMarkedByAntibody);
    }

    public void DigestFinished()
    {
        AntidoteAnalyticLogger.Log(AntidoteEventType.MonocyteKill, target.PointsValue);
        // The basophil flag is always passed as false here, even while this unit is boosted.
        Singleton<ScoreTracker>.Instance.ScoreEnemy(target, MyFloorCell.THelperBuff > 0, false);
        animator.SetBool("Grabbing", false);
    }

    Enemy GetClosestEnemy()
    {
        if (isBasophilBoosted)
        {
            var enemy = EnemyContainer.Instance.GetEnemyInNeighborhoodPrioritizeAntibodyButExclude(new[] { typeof(Allergen) }, MyFlatHexPoint);
            return enemy != null && enemy.TypeName != EnemyUnitNames.Gefilus ? enemy : null;
        }

		return EnemyContainer.Instance.GetEnemyInNeighborhoodPrioritizeAntibody(MyFlatHexPoint);
    }

    void ApplyBuff()
    {
        //add to health on t-helper buff
        gameObject.GetComponentInParent<CellWall>().Health.UpgradeBoost(MyFloorCell.THelperBuff * BuffHealthAdditive);
    }

    void NewBuff(FlatHexPoint point, IEnumerable<FlatHexPoint> neighborhood)
    {

        if (neighborhood.Contains(MyFlatHexPoint))
        {
            ApplyBuff();
        }
    }

    public void Kill()
    {
        grabber.ReleaseTarget(true);
        digester.Stop();
        UpdateStamp.OnNewBuff -= NewBuff;
        Destroy(gameObject);
    }

    public void KillWhenUpgraded()
    {
        // Unlike Kill, the held and the digested enemy are destroyed rather than released.
        grabber.KillTarget();
        digester.InstantlyKillEnemy();
        UpdateStamp.OnNewBuff -= NewBuff;
        Destroy(gameObject);
    }

    private void TurnFaceTo(Enemy target)
    {
        Vector3 currentTarget = new Vector3(target.transform.position.x, VisualRoot.position.y,
            target.transform.position.z);

        VisualRoot.LookAt(currentTarget, Vector3.up);
    }

    public void Downgrade()
    {
        KillWhenUpgraded();
    }

    public void StopBeingBasophilBoosted(BasophilLogic sender)
    {
        isBasophilBoosted = false;
    }

    public void BeBasophilBoosted(BasophilLogic sender)
    {
        isBasophilBoosted = true;
    }
}
