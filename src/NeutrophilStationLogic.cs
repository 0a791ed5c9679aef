/*
 * Spawns neutrophils on a timer up to a cap and tracks the ones it owns. The cap and the interval
 * change with the T-helper buff on its floor cell, with basophils boosting it, and with
 * antibody-marked enemies nearby. Start subscribes NewBuff to UpdateStamp.OnNewBuff and Kill
 * unsubscribes it. Neutrophils call RemoveFromList when they leave to attack, heal or switch. Each
 * removal frees a slot for a replacement.
 */
using System.Collections.Generic;
using System.Linq;
using Gamelogic.Grids;
using UnityEngine;

public class NeutrophilStationLogic : FriendlyUnit, IBasophilAffectable, IDowngradable, IKillable
{
	public float BaseSpawnInterval;
	[Tooltip("This number to the power of enemies with antibody attached in the neighborhood affects the SpawnInterval ")]
	public float AntibodySpawnRateEffector = 0.9f;
	/// <summary>
	/// Recomputed every frame from antibody-marked enemies in the neighborhood.
	/// </summary>
	private float antibodyEffector = 1f;

	public float BuffSpawnIntervalMultiplicative = 0.9f;
	public int MaxCount;
	[Tooltip("How much should each basophil affecting the neutrophilstation reduce the spawn interval (percent)")]
	public float BasophilFactor;
	public GameObject NeutrophilPrefab;
	public List<GameObject> CurrentlyActiveNeutrophils;
	[HideInInspector]
	public Vector3 SpawnPoint;

	public AudioEvent SpawnNeutrophil;

	private float spawnTimer;
	private float buffSpawnInterval;
	private int curCount;
	private SugarGenerator sugarGenerator;
	private int baseCount;
	private int basophilMultiplier;
	private List<BasophilLogic> basophilsAffectingMe;

	public float SpawnInterval
	{
		get
		{
			// Example: base 10 with one buff level at 0.9 gives 10 plus -1. Two basophils at
			// factor 0.1 give a multiplier of 0.8. Two marked enemies at 0.9 give 0.81. The
			// interval is 9 × 0.8 × 0.81, about 5.83.
			return (BaseSpawnInterval + buffSpawnInterval) * (1f - BasophilFactor * basophilMultiplier) * antibodyEffector;
		}
	}

	public bool IsBasophilAffected
	{
		get
		{
			return basophilsAffectingMe.Count > 0;
		}
	}

	protected void Start()
	{
		// The unbuffed cap, kept so ApplyBuff can add buff levels to it.
		baseCount = MaxCount;
		SpawnPoint = this.transform.position;
		this.OnBuiltSound.PlaySound(this.transform);
		curCount = 0;
		CurrentlyActiveNeutrophils = new List<GameObject>();
		// BeBasophilBoosted may run before Start and create the list, so an existing list is kept.
		if (basophilsAffectingMe == null)
		{
			basophilsAffectingMe = new List<BasophilLogic>();
		}
		UpdateStamp.OnNewBuff += NewBuff;
		ApplyBuff();
		FindMyeloidDentriticCellsInRange();
		sugarGenerator = GetComponent<SugarGenerator>();
		if (sugarGenerator == null)
		{
			Debug.Log(gameObject + " needs a SugarGenerator component.", this);
		}
		spawnTimer = 0f;

		AchievementManager.Instance.AchievementDoNotFail(AchievementEnum.RoyalAirForce);
		AchievementManager.Instance.AchievementDoNotFail(AchievementEnum.AirForceOne);
	}

	protected void Update()
	{
		if (DisableBehaviour)
		{
			return;
		}
		spawnTimer += Time.deltaTime;
		// The timer keeps growing at the cap, so a freed slot is refilled at once if the interval
		// has passed.
		if (spawnTimer >= SpawnInterval && curCount < MaxCount)
		{
			GameObject neutrophil = Instantiate(NeutrophilPrefab, SpawnPoint, Quaternion.identity);
			AddNeutrophil(neutrophil);
			spawnTimer = 0f;
			SpawnNeutrophil.PlaySound(transform);
		}
		if (curCount < MaxCount)
		{
			// While under its cap the station sets its sugar generator on cooldown.
			sugarGenerator.OnCooldown = true;
		}

		CalculateAntibodyBuffOnSpawnRate();
	}

	private void CalculateAntibodyBuffOnSpawnRate()
	{
		var markedByAntibodyEnemyCount =
			EnemyContainer.Instance.GetEnemiesInNeighborhoodAllTypes(MyFlatHexPoint).Count(x => x.IsMarkedByAntibody);
		antibodyEffector = Mathf.Pow(AntibodySpawnRateEffector, markedByAntibodyEnemyCount);
	}
	private void NewBuff(FlatHexPoint point, IEnumerable<FlatHexPoint> neighborhood)
	{
		if (neighborhood.Contains(MyFlatHexPoint))
		{
			ApplyBuff();
		}
	}

	void ApplyBuff()
	{
		// Gives the offset from base: base times multiplier to the buff level, minus base. With no
		// buff it is zero.
		buffSpawnInterval = BaseSpawnInterval * Mathf.Pow(BuffSpawnIntervalMultiplicative, MyFloorCell.THelperBuff) - BaseSpawnInterval;
		MaxCount = baseCount + MyFloorCell.THelperBuff;
		
		// When the cap drops, the oldest neutrophils are removed and killed until the count fits.
		while (curCount > MaxCount)
		{
			GameObject neutrophil = CurrentlyActiveNeutrophils.First();
			RemoveFromList(neutrophil);
			neutrophil.GetComponent<NeutrophilLogic>().Kill();
		}
	}

	public void AddNeutrophil(GameObject newNeutrophil)
	{
		newNeutrophil.transform.parent = transform.parent;
		newNeutrophil.GetComponent<NeutrophilLogic>().ParentNeutrophilStation = this;
		CurrentlyActiveNeutrophils.Add(newNeutrophil);
		curCount++;
	}

	/// <summary>
	/// The count is lowered only when sender was in the list.
	/// </summary>
	public void RemoveFromList(GameObject sender)
	{
		if (CurrentlyActiveNeutrophils.Remove(sender))
		{
			curCount--;
		}
	}

	public void StopBeingBasophilBoosted(BasophilLogic sender)
	{
		// Only a registered sender lowers the multiplier, so repeated or unknown calls change
		// nothing.
		if (basophilMultiplier > 0 && basophilsAffectingMe.Contains(sender))
		{
			basophilMultiplier--;
			basophilsAffectingMe.Remove(sender);
		}
	}

	public void BeBasophilBoosted(BasophilLogic sender)
	{
		if (basophilsAffectingMe == null)
		{
			basophilsAffectingMe = new List<BasophilLogic>();
		}
		// Each basophil counts once.
		if (basophilsAffectingMe.Contains(sender))
		{
			return;
		}

		basophilsAffectingMe.Add(sender);
		basophilMultiplier++;
	}

	public void FindMyeloidDentriticCellsInRange()
	{
		// Each myeloid dendritic cell in range is told about this station.
		List<GameObject> list = FriendlyContainer.Instance.GetFriendliesOfTypeInDoubleNeighborHood<MyeloDentriticLogic>(MyFlatHexPoint);
		foreach (GameObject dendriticCell in list)
		{
			dendriticCell.GetComponentInChildren<MyeloDentriticLogic>().AddNeutrophilStationInRange(gameObject);
		}
	}

	public void Kill()
	{
		UpdateStamp.OnNewBuff -= NewBuff;
		foreach (GameObject neutrophil in CurrentlyActiveNeutrophils)
		{
			// Enemies reserved by this station's neutrophils are released so others can target
			// them.
			GameObject target = neutrophil.GetComponent<NeutrophilLogic>().CurrentTarget;
			if (target != null && target.GetComponent<Enemy>() != null)
			{
				target.GetComponent<Enemy>().IsReserved = false;
			}
			Digester digester = neutrophil.GetComponent<Digester>();
			Debug.Log(digester);
			// A neutrophil that is busy digesting is detached and left alive; others are destroyed
			// with the station.
			if (digester != null && digester.Busy)
			{
				neutrophil.transform.parent = null;
			}
			else
			{
				Destroy(neutrophil);
			}
		}
		Destroy(gameObject);
	}

	public void Downgrade()
	{
		Kill();
	}
}
