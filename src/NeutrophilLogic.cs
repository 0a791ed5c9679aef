/*
 * Drives one neutrophil. It circles its parent station and every half second looks for a nearby
 * enemy, preferring antibody-marked ones, or else a damaged friendly to heal. It flies there and
 * then digests the enemy or dies. Update is a state machine over private flags: moveToStation
 * sends it home first. A live CurrentTarget means chase, or wait while digesting. With no target,
 * an attacking flag sends it home before patrolling resumes. SwitchStations reuses these flags to
 * route the unit through a myeloid cell to a new station. The new parent is applied only when the
 * unit reaches the old station.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class NeutrophilLogic : MonoBehaviour
{
	public float KillPoints = 5f; 
	public const float CloseEnoughToTarget = 0.1f;
	public float OriginalSpeed;
	public AnimationCurve FlightHeight = new AnimationCurve(new Keyframe(0, 1));
	public float PatrolSpeed = 2;
	public float DistanceFromStation = 0.7f;

	[Header("SFX")]
	public AudioEvent StartAttack;
	public AudioEvent StartEating;

	[Header("Visual effect variables")]
	[SerializeField]
	public Transform Visual;
	[SerializeField]
	public Material KillReplaceMaterial;
	[SerializeField]
	public GameObject KillEffect;
	[SerializeField]
	public ParticleSystem OnHItParticles;
	[SerializeField]
	public GameObject HealEffect;
	public float HeightCurveVariation;


	[HideInInspector] public GameObject CurrentTarget;
	[HideInInspector] public NeutrophilStationLogic ParentNeutrophilStation;
	[HideInInspector] public bool SwitchingStations;

	private float speed;
	private NeutrophilStationLogic newParentNeutrophilStation;
	private Vector3 PNSposition;
	private GameObject targetStation;
	private bool digesting;
	private float angle;
	private bool moveToStation;
	private bool attacking;


	protected void Start()
	{
		speed = OriginalSpeed;
		angle = 0;
		if (ParentNeutrophilStation)
		{
			PNSposition = ParentNeutrophilStation.transform.position;
		}
		this.TypeSafeInvokeRepeating(FindEnemies, 0, 0.5f);

		// PingPong makes the height curve bounce back and forth as Time.time grows past its last
		// key.
		FlightHeight.postWrapMode = WrapMode.PingPong;

		// With HeightCurveVariation 0.2, each draw lies in 0.8 to 1.2, and both are added to every
		// key time, shifting the curve by 1.6 to 2.4.
		var randomStart = Random.Range(1 - HeightCurveVariation, 1 + HeightCurveVariation);
		var randomEnd = Random.Range(1 - HeightCurveVariation, 1 + HeightCurveVariation);
		Keyframe[] keys = FlightHeight.keys;
		for (int i = 0; i < keys.Length; i++)
		{
			keys[i].time += randomStart;
			keys[i].time += randomEnd;
		}
		FlightHeight.keys = keys;

		if (Visual == null)
			Visual = GetComponentInChildren<Renderer>().transform;
	}

	protected void Update()
	{
		if (moveToStation)
		{
			// Arrival is within 0.05 units of the station.
			if (Vector3.Distance(transform.position, ParentNeutrophilStation.transform.position) > 0.05f)
			{
				transform.position = Vector3.MoveTowards(transform.position, ParentNeutrophilStation.transform.position, speed * Time.deltaTime);
			}
			else
			{
				// During a switch, reaching the old station is when the stored new parent takes
				// over and its position becomes the patrol centre.
				if (SwitchingStations)
				{
					ParentNeutrophilStation = newParentNeutrophilStation;
					PNSposition = ParentNeutrophilStation.transform.position;
					moveToStation = false;
				}
				else
					moveToStation = false;
			}
		}
		else if (CurrentTarget != null)
		{
			// While digesting, the unit stays put until the Digester callback EnemyDigested runs.
			if (digesting)
			{
				return;
			}
			else
			{
				if (HaveArrivedAtTarget())
				{
					if (SwitchingStations)
					{
						// A switch goes in two legs: first to the myeloid cell, then its target
						// becomes the new station. Reaching the station ends the switch and
						// restores OriginalSpeed.
						if (CurrentTarget.GetComponent<MyeloDentriticLogic>() != null)
						{
							CurrentTarget = targetStation;
						}
						else if (CurrentTarget.GetComponentInChildren<NeutrophilStationLogic>() != null)
						{
							SwitchingStations = false;
							speed = OriginalSpeed;
							CurrentTarget = null;
						}
					}
					else if (CurrentTarget.GetComponent<Enemy>() != null)
					{
						StartDigesting();
						OnHItParticles.Emit(50);

						ScaleToSize scaleToSize = GetComponent<ScaleToSize>();
						if (scaleToSize != null)
							scaleToSize.enabled = true;
					}
					else if (CurrentTarget.GetComponent<CellWall>() != null)
					{
						if (HealEffect)
							Instantiate(HealEffect, CurrentTarget.transform.position, HealEffect.transform.rotation);
						Kill();
					}
					else
					{
						Kill();
					}
				}
				else
				{
					if (CurrentTarget.GetComponent<Enemy>() != null)
					{
						transform.position = Vector3.MoveTowards(transform.position,
								   CurrentTarget.transform.position,
								   speed * Time.deltaTime);

						//The closer we get, the less height it is.
						float heightOverride = Mathf.Lerp(Visual.transform.position.y, CurrentTarget.transform.position.y + 1, Mathf.Pow(Vector3.SqrMagnitude(PNSposition - transform.position) / Vector3.SqrMagnitude(PNSposition - CurrentTarget.transform.position), 3f));
						Visual.transform.position = new Vector3(Visual.transform.position.x, heightOverride, Visual.transform.position.z);
					}
					else
					{
						transform.position = Vector3.MoveTowards(transform.position,
															   CurrentTarget.transform.position,
															   speed * Time.deltaTime);
					}
				}
			}
		}
		else
		{
			// A target that was destroyed leaves attacking set, so the unit first returns home
			// before patrolling again.
			if (attacking)
			{
				moveToStation = true;
				attacking = false;
			}
			else
				Patrol();
		}
	}

	private void Patrol()
	{
		//animation stuff
		Visual.transform.localPosition = new Vector3(0, FlightHeight.Evaluate(Time.time), 0);

		// Inside the circle, the unit moves along +x to its edge and resets angle. Cos 0 equals 1,
		// so the circle resumes at that point.
		if (Vector3.Distance(transform.position, ParentNeutrophilStation.transform.position) < DistanceFromStation)
		{
			Vector3 upPosition = new Vector3(ParentNeutrophilStation.transform.position.x + DistanceFromStation, 0, ParentNeutrophilStation.transform.position.z);
			transform.position = Vector3.MoveTowards(transform.position, upPosition, PatrolSpeed * Time.deltaTime);
			angle = 0;
		}
		else
		{
			// Angle grows in seconds, so the unit circles at PatrolSpeed radians per second with
			// radius DistanceFromStation at height 0.
			angle += Time.deltaTime;

			float patrolPositionX = ParentNeutrophilStation.transform.position.x + Mathf.Cos(angle * PatrolSpeed) * DistanceFromStation;
			float patrolPositionY = 0;
			float patrolPositionZ = ParentNeutrophilStation.transform.position.z + Mathf.Sin(angle * PatrolSpeed) * DistanceFromStation;

			transform.position = new Vector3(patrolPositionX, patrolPositionY, patrolPositionZ);
		}
	}

	private void StartDigesting()
	{
		StartEating.PlaySound(transform);
		// EnemyDigested is passed as the callback that ends the digesting state.
		GetComponent<Digester>().Eat(CurrentTarget.GetComponent<Enemy>(), EnemyDigested, false);
		CurrentTarget.GetComponent<Enemy>().IsBeingEaten = true;

		if (CurrentTarget.GetComponentInChildren<Animator>() != null)
		{
			CurrentTarget.GetComponentInChildren<Animator>().Stop();
		}

		// The explode effect on the enemy lasts as long as the Digester's digestion time.
		CurrentTarget.AddComponent<NeutrophilExplode>().Setup(GetComponent<Digester>().DigestionTime, KillReplaceMaterial, KillEffect);
		digesting = true;
	}

	protected void EnemyDigested()
	{
		digesting = false;
		AntidoteAnalyticLogger.Log(AntidoteEventType.NeutrophilKill, CurrentTarget.GetComponent<Enemy>().PointsValue);
		ScoreTracker.Instance.ScoreEnemy(CurrentTarget.GetComponent<Enemy>(),
		                                 ParentNeutrophilStation == null ? false : ParentNeutrophilStation.MyFloorCell.THelperBuff > 0, false);
		Kill();
	}

	public void Kill()
	{
		Destroy(gameObject);
	}

	bool HaveArrivedAtTarget()
	{
		if (CurrentTarget.GetComponent<Enemy>() != null)
		{
			return Vector3.Distance(transform.position, CurrentTarget.transform.position) < CloseEnoughToTarget;
		}
		return Vector3.Distance(transform.position, CurrentTarget.transform.position) < CloseEnoughToTarget;
	}

	private void FindEnemies()
	{
		// Runs every half second from Start but searches only while the unit has no target.
		if (CurrentTarget != null) return;

		System.Type[] excludedEnemies = new System.Type[1];
		excludedEnemies[0] = typeof(Bacteria);

		// Bacteria are never chosen, and under basophil influence Gefilus enemies are also
		// filtered out.
		IEnumerable<Enemy> enemyList = EnemyContainer.Instance.GetEnemiesInDoubleNeighborHood(excludedEnemies, GridDataContainer.Instance.Map[transform.position]);
		var possibleEnemies = ParentNeutrophilStation.IsBasophilAffected // basophil ? no-bacteria
                                  ? enemyList.Where(x => x.TypeName != EnemyUnitNames.Gefilus).ToArray()
                                  : enemyList.ToArray();
		
		var goodEnemy = possibleEnemies.FirstOrDefault(x => x.IsMarkedByAntibody);
		// An antibody-marked enemy wins; otherwise the first candidate is taken.
		var enemyIWillKill = goodEnemy ?? possibleEnemies.FirstOrDefault(); //markedbyab : any enemy
		
		if (enemyIWillKill != null)
		{
			attacking = true;
			moveToStation = false;
			// Leaving the station's list lowers its count, so the station may spawn a replacement.
			ParentNeutrophilStation.RemoveFromList(gameObject);
			// Reserving the enemy marks it as claimed; the station clears this if it is killed.
			enemyIWillKill.IsReserved = true;
			CurrentTarget = enemyIWillKill.gameObject;
			StartAttack.PlaySound(transform);
			Visual.transform.localPosition = new Vector3(0, FlightHeight.Evaluate(Time.time), 0);

			Visual.GetComponentsInChildren<TrailRenderer>().ToList().ForEach(x => x.enabled = true);
		}
		else
		{
			FindHealable();
		}

	}

	private void FindHealable()
	{
		CellWall target = null;
		float distance = 0f;
		List<GameObject> friendliesInRange = null;

		friendliesInRange = FriendlyContainer.Instance.GetFriendliesInDoubleNeighborhood(GridDataContainer.Instance.Map[transform.position]);
		foreach (GameObject friendlyNearMe in friendliesInRange)
		{
			HealthSystem healthSystem = friendlyNearMe.GetComponent<HealthSystem>();
			if (healthSystem.CurrentHitpoints < healthSystem.MaxHitpoints)
			{
				// Distance is measured in 2D via ToolClass.V3toV2, and the closest damaged
				// friendly is kept.
				float curDistance = Vector2.Distance(ToolClass.V3toV2(transform.position), ToolClass.V3toV2(friendlyNearMe.gameObject.transform.position));
				if (target == null || distance > curDistance)
				{
					target = friendlyNearMe.GetComponent<CellWall>();
					distance = curDistance;
				}
			}
		}
		if (target != null)
		{
			// The unit first flies back to its station, then to the wall.
			moveToStation = true;
			ParentNeutrophilStation.RemoveFromList(gameObject);
			CurrentTarget = target.gameObject;
			// One hitpoint is healed at selection time, not on arrival; arriving at the wall only
			// ends the unit.
			CurrentTarget.GetComponent<HealthSystem>().Heal(1);
			AchievementManager.Instance.AchievementProgress(AchievementEnum.RepairStation, 1);
		}
	}

	/// <summary>
	/// AddNeutrophil sets ParentNeutrophilStation to the new station, so the old parent is held in
	/// oldParent and restored. The new parent is stored for when the cell arrives.
	/// </summary>
	public void SwitchStations(GameObject targetStation, GameObject targetMyeloid, float speed)
	{
		moveToStation = true;
		CurrentTarget = targetMyeloid;
		this.targetStation = targetStation;
		SwitchingStations = true;
		ParentNeutrophilStation.RemoveFromList(gameObject);
		NeutrophilStationLogic oldParent = ParentNeutrophilStation;
		targetStation.GetComponentInChildren<NeutrophilStationLogic>().AddNeutrophil(gameObject);
		// Speed stays overridden until the new station is reached.
		newParentNeutrophilStation = ParentNeutrophilStation;
		ParentNeutrophilStation = oldParent;
		this.speed = speed;
	}
}
