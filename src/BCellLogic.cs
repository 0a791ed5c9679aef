/*
 * Runs a B cell tower that charges on one nearby enemy and then tags every unmarked neighbour of
 * the same concrete type with an antibody. Update alternates between two phases, keyed by
 * preparingAntibody. While idle it searches with FindAntigen, which picks a target, sets the
 * known-antigen factor and starts a charge timer. While charging it steers the sitter, fades in
 * the laser and starts PlayBlastAnimation once the timer expires; that coroutine calls
 * DoAnAntibodyBlast, which clears the phase flags. The preparedAntigens list is static, so every B
 * cell shares the preparation counts until WipeStaticData replaces the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AntidoteDamageClassLibrary;

using Gamelogic.Grids;

using UnityEngine;

public class BCellLogic : FriendlyUnit, IDowngradable, IKillable
{

    [HeaderAttribute("B cell spesific variables")]
    [Tooltip("How often B Cell should blast out antibodies")]
    public float BaseFireInterval = 5f;
    
    [Tooltip("The antibody prefab")]
    public GameObject Antibody;

    [Tooltip("How many percents should antigen preparation time decrease for each known antigen")]
    public float DecreasePercentageForKnownAntigens;

    [Tooltip("Max amount of decrease provided by the Known Antigen Factor")]
    public int MaxDecreaseTimes;

    /// <summary>
    /// Multiplier from CheckAntigenStatus; 1 for an enemy type not seen before, smaller for types
    /// already prepared.
    /// </summary>
    private float knownAntigenFactor = 1f;

    private float buffedFireInterval = 1f;

    [HideInInspector]
    public SlowField Slow;

    [SerializeField]
    private float ringPulseSpeed = 3;

    /// <summary>
    /// The getter multiplies three factors, while the setter stores only the buff factor. For
    /// example, base 5, known factor 0.8 and buff 1 give a charge time of 4 seconds.
    /// </summary>
    public float BuffedFireInterval
    {
        get 
        { 
            return BaseFireInterval * knownAntigenFactor * buffedFireInterval; 
        }
        set
        {
            buffedFireInterval = value;
        }
    }

    private ObdeliaTimer timer;

    private AntibodyData antibodyInProduction;
    
    private bool preparingAntibody = false;

	[SerializeField]
	private ParticleSystem[] aoeParticles;
	
    [SerializeField]
    private LineRenderer laser;

    [SerializeField]
    private Color laserStartColor;

    [SerializeField]
    private Color laserEndColor;

    [SerializeField]
    private Transform sitterMeshTr;

    [Header("Visualization variables")]
    public Transform Sitter;

    [SerializeField]
    private Transform laserRing;

    private Renderer laserRingRenderer;

    private Material laserRingMaterial;
    private Color  laserRingColor;

    private Vector3 ringStartScale = Vector3.zero;

    private Transform targetEnemy;

    private List<Animator> animators;

    private bool blastAnimationPlaying;

    /// <summary>
    /// Shared by all B cells, so one cell's preparations shorten the charge of every other cell.
    /// Start creates it only when null, so an existing list survives new B cells.
    /// </summary>
    private static List<AntibodyData> preparedAntigens = null;

    public AudioEvent ShootingSound;

    public static void WipeStaticData()
    {
        preparedAntigens = new List<AntibodyData>();
    }

	// Use this for initialization 
    private void Awake()
    {
        OnBuiltSound.PlaySound(this.transform);
  }
	private void Start ()
    {
        Slow = GetComponent<SlowField>();
        // Slow must be fetched first, because ApplyBuff works through it.
        Slow.SlowSurroundingEnemies();
        ApplyBuff();
        UpdateStamp.OnNewBuff += NewBuff;
        // Keeps only animators that have both the charging and shoot parameters, so the SetBool
        // and SetTrigger calls later always find them.
        animators = GetComponentsInChildren<Animator>().Where(x => x.HasParameter("charging") && x.HasParameter("shoot")).ToList();
        if (preparedAntigens == null)
        {
            preparedAntigens = new List<AntibodyData>();
        }

        if (laser == null)
        {
            laser = GetComponentInChildren<LineRenderer>();
        }

        if (laserRing != null)
        {
            ringStartScale = laserRing.localScale;
            laserRingRenderer = laserRing.GetComponent<Renderer>();
            // Copies the material so tint changes affect only this ring and not other users of the
            // shared material. The starting tint is read as the base colour that the fade scales.
            laserRingMaterial = new Material(laserRingRenderer.material);
            laserRingColor = laserRingMaterial.GetColor("_TintColor");
            laserRingRenderer.material = laserRingMaterial;
            // Hidden until FindAntigen starts a charge.
            laserRingRenderer.enabled = false;
        }
	}

    // Update is called once per frame
	private void Update () 
	{
        if (DisableBehaviour)
            return;

            if (!preparingAntibody)
            {
                if (Sitter)
                {    
                    // While idle, the sitter eases back toward the identity rotation a little each
                    // frame.
                    Sitter.transform.rotation = Quaternion.Lerp(Sitter.transform.rotation, Quaternion.identity, Time.deltaTime);
                }
                FindAntigen();
            }
            else
            {
                if (timer.TimerHasExpired)
                {
                    // The timer stays expired until the blast clears preparingAntibody, so this
                    // flag stops a second coroutine from starting on later frames.
                    if (blastAnimationPlaying)
                        return;
                    StartCoroutine(PlayBlastAnimation(0.2f));
                    blastAnimationPlaying = true;
                    if (laserRingRenderer)
                    {
                        laserRingRenderer.enabled = false;
                    }
                }

                // If the target dies mid-charge, only the aiming and laser are skipped; the expiry
                // check above has already run, so the blast still happens.
                if (Sitter == null || targetEnemy == null) return;
                Sitter.LookAt(targetEnemy);

                // Cancels the pitch left by LookAt so the sitter only turns horizontally. It then
                // adds 180 minus the mesh's local yaw to offset how the mesh faces.
                Sitter.Rotate(-Sitter.transform.eulerAngles.x, 0, 0);
                Sitter.Rotate(0, 180 - sitterMeshTr.localEulerAngles.y, 0);

                if (laser)
                {
                    laser.SetPosition(0, laser.transform.position);
                    laser.SetPosition(1, targetEnemy.position + (Vector3.up * 0.6f));
                    // Alpha follows the timer's normalised progress, so the laser fades in from
                    // invisible to full over the charge.
                    Color alpha = new Color(1, 1, 1, timer.NormalizedProgress);
                    laser.SetColors(laserStartColor * alpha, laserEndColor * alpha);

                    if (laserRingRenderer)
                    {
                        // The pulse frequency rises from ringPulseSpeed to twice that as progress
                        // goes from 0 to 1; with the default 3, it goes from 3 to 6.
                        laserRing.localScale = ringStartScale * Mathf.Sin(Time.time * (ringPulseSpeed + (timer.NormalizedProgress * ringPulseSpeed)));
                        laserRingMaterial.SetColor("_TintColor", laserRingColor * alpha);
                    }
                }
            }
	}

    private void FindAntigen()
    {
        // Takes the first affectable, unmarked enemy in the order the container returns, so the
        // choice is not ordered by distance in this code.
        Enemy closestAntigen = EnemyContainer.Instance.GetEnemiesInNeighborHood(MyFlatHexPoint).FirstOrDefault(x => x.AntibodyAffectable && !x.IsMarkedByAntibody);
        
        if (closestAntigen == null)
            return;

        targetEnemy = closestAntigen.transform;

        // Must run before the timer starts, because BuffedFireInterval reads the
        // knownAntigenFactor it sets.
        CheckAntigenStatus(closestAntigen);

        preparingAntibody = true;
        
        timer = ObdeliaTimer.StartGametimeTimer(BuffedFireInterval);

        animators.ForEach(x =>
        {
            x.SetBool("charging", true);
            x.applyRootMotion = false;
        });

        ShootingSound.PlaySound(this.transform);

        if (laser)
        {
            laser.enabled = true;
        }

        if (laserRingRenderer)
        {
            laserRingRenderer.enabled = true;
        }
    }

    private void CheckAntigenStatus(Enemy closestAntigen)
    {
        // Matches on the enemy's concrete runtime type, so all instances of one enemy class share
        // one entry.
        AntibodyData prepped = preparedAntigens.FirstOrDefault(x => x.EnemyType.GetType() == closestAntigen.GetType());

        if (prepped != null)
        {
            // The reduction is capped at MaxDecreaseTimes steps. With a decrease of 0.1 and a cap
            // of 3, TimesPrepared 2 gives 0.8, and any count above 3 gives 0.7. The count is read
            // before it is incremented, so the second encounter uses 1 and gives 0.9.
            knownAntigenFactor = prepped.TimesPrepared <= MaxDecreaseTimes ? 1 - (prepped.TimesPrepared * DecreasePercentageForKnownAntigens) : 1 - (MaxDecreaseTimes * DecreasePercentageForKnownAntigens);

            prepped.TimesPrepared++;

            antibodyInProduction = prepped;
            
        }
        else
        {
            knownAntigenFactor = 1f;
            // First sighting: no reduction, and the count starts at 1.
            antibodyInProduction = new AntibodyData() { EnemyType = closestAntigen, TimesPrepared = 1 };
            preparedAntigens.Add(antibodyInProduction);
        }
    }

    IEnumerator PlayBlastAnimation(float duration = 0.1f)
    {
       animators.ForEach(x =>
        {
            x.SetBool("charging", false);
            x.SetTrigger("shoot");
            x.applyRootMotion = true;
        });
       // The wait uses scaled game time; Update passes 0.2 seconds so the shoot animation leads
       // the antibodies.
       yield return new WaitForSeconds(duration);
       DoAnAntibodyBlast();
       if (laser)
       {
           laser.enabled = false;
       }
	}
    private void DoAnAntibodyBlast()
    {
		if (aoeParticles != null)
		{
			foreach (ParticleSystem pSys in aoeParticles)
			{
				pSys.Play();
			}
		}

        var enemiesInNeighbourHood = EnemyContainer.Instance.GetEnemiesInNeighborhoodAllTypes(MyFlatHexPoint).ToList();
        // Narrows the whole neighbourhood to unmarked enemies of the prepared type, which is wider
        // than the single target that was charged on.
        enemiesInNeighbourHood = enemiesInNeighbourHood.Where(x => x.GetType() == antibodyInProduction.EnemyType.GetType() && !x.IsMarkedByAntibody).ToList();
        enemiesInNeighbourHood.ForEach(AddAntibody);

        if (enemiesInNeighbourHood.Count >= AchievementManager.Instance.Jackpot)
            AchievementManager.Instance.AchievementProgress(AchievementEnum.Jackpot);

        // Clearing both flags returns Update to the idle search on the next frame.
        preparingAntibody = false;
        blastAnimationPlaying = false;
    }

	private void AddAntibody(Enemy e)
	{
        // Spawns at the enemy's attach point when it has one, otherwise at its root. Parenting to
        // that transform makes the antibody follow the enemy.
        GameObject	antibody = Instantiate(Antibody, e.AntibodyAttachPoint == null ? e.transform.position : e.AntibodyAttachPoint.position, e.AntibodyAttachPoint == null ? Quaternion.identity : e.AntibodyAttachPoint.rotation);
        if (antibody != null)
        {
            antibody.transform.parent = e.AntibodyAttachPoint == null ? e.transform : e.AntibodyAttachPoint;
            e.NotifyOnAntibodyAttached(antibody);
        }
	}

    private void ApplyBuff()
    {
        Slow.ApplyBuff();
    }

    private void NewBuff(FlatHexPoint point, IEnumerable<FlatHexPoint> neighborhood)
    {
        // Buff changes are broadcast globally, so each cell reapplies only when its own hex is in
        // the affected neighbourhood.
        if (neighborhood.Contains(MyFlatHexPoint))
        {
            ApplyBuff();
        }
    }

    /// <summary>
    /// Unsubscribes from the static event before destruction so the event no longer calls into a
    /// destroyed unit, and lifts the slow on nearby enemies.
    /// </summary>
    public void Kill()
    {
        UpdateStamp.OnNewBuff -= NewBuff;
        Slow.RemoveSlowOnSurroundingEnemies();
        Destroy(this.gameObject);
    }

    public void Downgrade()
    {
        Kill();
    }
}
