/*
 * Drives a sugar-producing unit that watches its neighborhood for enemies of any type. While one
 * is present it turns VisualRoot toward that enemy, keeps the SugarGenerator on cooldown and earns
 * risk score over time; otherwise it eases back to the facing it had at start. A basophil effect
 * hides all enemies from it, so generation goes on and the unit stays relaxed. A T-helper buff
 * multiplier is recomputed at start and on each new buff that reaches this cell.
 */
using System.Collections.Generic;
using System.Linq;
using Gamelogic.Grids;
using UnityEngine;

[RequireComponent (typeof(SugarGenerator))]
public class MyeloblastLogic : FriendlyUnit, IBasophilAffectable, IDowngradable, IKillable, IUpgradable
{
    [Tooltip("The visual root around which the look rotation is applied")]
    [Header("Myeloblast properties")]
    public Transform VisualRoot;

    private Quaternion initialVisualRootFaceForward;

    [Tooltip("How fast to turn to enemy (% of remaining rotation per second)")]
    public float TurnToEnemySpeed = 0.95f;

    [Tooltip("How fast to turn to relaxed position (% of remaining rotation per second)")]
    public float TurnToRelaxedSpeed = 0.8f;

    [Tooltip("The number of points per second gained for risk - when an enemy is blocking sugar generation")]
    public float riskPointsPerSecond = 2f;
	
	[Tooltip("Amount of multiplier boost to score each t helper grants")]
	public float THelperMultiplicativeScorebuff = 5f;
	
	private float currentTurnspeed = 360f;
	
	private bool isBasophilAffected;
	private SugarGenerator sugarGenerator;
    private Enemy target;
    private Animator myeloblastAnimator;

    private Quaternion targetRotation;
    private float riskScoreCounter;
	private float currentTHelperBuffMultiplier;
	
    void Start ()
	{
		sugarGenerator = GetComponent<SugarGenerator>();
		myeloblastAnimator = GetComponentInChildren<Animator>();
	    // The generation handler only fires an animator trigger, so it is subscribed only when an
	    // Animator was found.
	    if (myeloblastAnimator != null)
	    {
			sugarGenerator.sugarGenerated += SugarGeneratedHandler;
	    }

	    if (!VisualRoot)
	    {
		    if (myeloblastAnimator != null)
		    {
			    VisualRoot = myeloblastAnimator.transform;
		    }
		    else
		    {
			    Debug.Log("Myeloblast needs visual root!", this);
		    }
	    }
		
		UpdateStamp.OnNewBuff += NewBuff;
		ApplyBuff();
		OnBuiltSound.PlaySound(transform);
	    if (VisualRoot)
	    {
		    // Captured after setup as the relaxed rest pose that Update returns to.
		    initialVisualRootFaceForward = VisualRoot.rotation;
	    }
	}

	void Update ()
	{
		if (DisableBehaviour)
			return;

		target = GetClosestEnemy();
	    if (target != null)
	    {
		    Vector3 relativePos =  target.transform.position - VisualRoot.position;
			// Flattened so the unit turns only about the vertical axis.
			relativePos.y = 0;
			targetRotation = Quaternion.LookRotation(relativePos, Vector3.up);

			currentTurnspeed = TurnToEnemySpeed;
			UpdateRiskScoreCounter();
			// Set again on every frame with an enemy nearby, so generation stays paused for as
			// long as the enemy remains.
			sugarGenerator.OnCooldown = true;

	    }
	    else
	    {
		    targetRotation = initialVisualRootFaceForward;
		    currentTurnspeed = TurnToRelaxedSpeed;
	    }

	    UpdateRotation();
	}

    void SugarGeneratedHandler()
    {
        myeloblastAnimator.SetTrigger("Generate");
    }

	private Enemy GetClosestEnemy()
	{
        // While affected, reporting no enemy lets sugar generation continue and stops risk score
        // from accruing.
        if(isBasophilAffected)
        {
            return null;
        }

		return EnemyContainer.Instance.GetEnemiesInNeighborhoodAllTypes(MyFlatHexPoint).FirstOrDefault();
	}

	void UpdateRotation()
	{
		// Lerp moves deltaTime × speed of the remaining rotation each frame. At 60 fps and 0.95
		// that is about 1.6% per frame, so the turn eases in rather than running at a fixed rate.
		VisualRoot.rotation =
			Quaternion.Lerp(VisualRoot.rotation, targetRotation,
				Time.deltaTime * currentTurnspeed);
	}

	void UpdateRiskScoreCounter()
	{
		riskScoreCounter += Time.deltaTime * riskPointsPerSecond;
		// Only whole points are scored and the fraction carries over. Example: at 2 points per
		// second the counter passes 1 after about half a second, say at 1.02, so 1 point is added
		// and 0.02 is kept.
		if (riskScoreCounter > 1)
		{
			int value = Mathf.FloorToInt(riskScoreCounter);
			riskScoreCounter -= value;
			Singleton<ScoreTracker>.Instance.AddScore(value);
		}
	}
	
	void ApplyBuff()
	{
		// Example: two T-helper buffs with the default 5 give a multiplier of 10.
		currentTHelperBuffMultiplier = MyFloorCell.THelperBuff * THelperMultiplicativeScorebuff;
	}

	void NewBuff(FlatHexPoint point, IEnumerable<FlatHexPoint> neighborhood)
	{

		if (neighborhood.Contains(MyFlatHexPoint))
		{
			ApplyBuff();
		}
	}

    public void StopBeingBasophilBoosted(BasophilLogic sender)
    {
        isBasophilAffected = false;
    }

    public void BeBasophilBoosted(BasophilLogic sender)
    {
        isBasophilAffected = true;
    }

    public void Kill()
    {
		UpdateStamp.OnNewBuff -= NewBuff;
        Destroy(gameObject);
    }

    public void KillWhenUpgraded()
    {
        // Detached at once because Destroy takes effect only after the current frame, so the
        // former parent no longer has it as a child in the meantime.
        transform.parent = null;
		UpdateStamp.OnNewBuff -= NewBuff;
		Destroy(gameObject);
    }

    public void Downgrade()
    {
        KillWhenUpgraded();
    }
}
