/*
 * Base for enemies that walk the hex grid toward the stem cell. Start finds the target cell,
 * subscribes to path changes and then runs the subclass's ChildStart. Each physics step, an idle
 * enemy asks the path container for its next cell and walks there in two legs through the
 * midpoint. When a leg ends it may wander, then runs EnemyBehavior and checks for arrival, where
 * it damages the stem cell and kills itself. Slow fields on neighbouring friendlies reset its
 * speed at each midpoint. Subclasses supply damage and the antibody and cancel hooks.
 */
using UnityEngine;
using Gamelogic.Grids;
using System.Linq;
using System.Collections.Generic;

public abstract class Enemy : Unit, IKillable
{
    private const float InfectionHeight = 0.5f;

    public AnimationCurve MovePattern;
    public EnemyUnitNames TypeName;

    [Tooltip("This allows enemies to be more or less affected by slow fields.")]
    public float SlowFieldBoost = 1;

    public float OriginalSpeed = 2;
    public GameObject DefaultParticles;
    public int PointsValue = 5;
    public SlowEffects SlowEffects;
    public Transform AntibodyAttachPoint;
    public float CenterY;

    [Tooltip("Tick  this if enemy can be marked with an antibody")]
    public bool AntibodyAffectable;
    
    [Tooltip("Untracked enemies are not considered as enemies that need to be killed by the game end conditions.")]
    public bool Untracked = false;

    public AudioEvent OnDeathSound, OnAttackSound, OnSpawnSound;
    public AudioEvent MovementSound;
    /// <summary>
    /// Phase within each one-second movement cycle, from 0 to 1, at which the movement sound
    /// starts; its window is 0.1 wide.
    /// </summary>
    public float MovementSoundTiming;
    private bool movementSoundPlaying;
    public AudioEvent PassiveSound;
    private ObdeliaTimer passiveSoundTimer;
    
    // Extra attributes for squashing mechanism
    [HideInInspector]
    public bool IsBeingEaten = false; // Is being eaten by a squashing unit
    [HideInInspector]
    public MyeloDentriticLogic Holder;  // Dendritic Cell that he is on
    [HideInInspector]
    public bool Slowed;

    [HideInInspector] public bool MoveIntoCells;
    
    [Tooltip("Indicates if the Enemy can wander from it's path.")]
    public bool CanWander;
    public float WanderChance;

    protected GameObject Target;
    protected bool Moving;
    protected bool IsEnemyWaitingForPath;
    protected FlatHexPoint NextCell;
    protected FlatHexPoint NextCellOnBlockedPath;

    protected GameObject Antibody;

    protected bool CanMove;
    /// <summary>
    /// Random phase in 0–1 added to time for the move curve and sound, so enemies do not step in
    /// unison.
    /// </summary>
    private float randomisedAnimationOffset;
    private float speed;
    /// <summary>
    /// goal is the destination cell centre, raised over infected cells. tempGoal is the current
    /// leg's target, the midpoint first and then goal. halfWayReached tells which leg is active.
    /// </summary>
    private Vector3 goal;
    private Vector3 tempGoal;
    private bool halfWayReached;

    private bool slowedLastFrame;

    private bool slowedThisFrame;

    [HideInInspector]
    public int AchHotPotato;
    /// <summary>
    /// Set while surrounded and waiting for a path, so entering and leaving that state each count
    /// once.
    /// </summary>
    private bool trapped;

    private void Start()
    {
        IsEnemyWaitingForPath = false;
        CanMove = true;
        // Captured once at start; the arrival check compares against this grid point's object.
        Target = Singleton<GridDataContainer>.Instance.GetGridPointFromWorldPosition(StemCell.CurrentStemCell.transform.position).gameObject;
        UpdateStamp.OnPathChanged += RestartMovement;
        speed = OriginalSpeed;
        ChildStart();
        if (OnSpawnSound != null) OnSpawnSound.PlaySound(transform);

        // Falls back to the first child particle system, and failing that to an empty child
        // object, so Kill and the slow toggles always have an object to use.
        if (DefaultParticles == null)
        {
            DefaultParticles =
                GetComponentsInChildren<ParticleSystem>().Select(x => x == null ? null : x.gameObject).FirstOrDefault
                    ();
        }
        if (DefaultParticles == null)
        {
            DefaultParticles = new GameObject();
            DefaultParticles.transform.parent = transform;
        }
        randomisedAnimationOffset = Random.Range(0, 1f);
        if (PassiveSound != null)
        {
            passiveSoundTimer = ObdeliaTimer.StartGametimeTimer(Random.Range(2f, 5));
        }
    }

    protected abstract void ChildStart();

    private void FixedUpdate()
    {
        // Clearing Moving makes the enemy ask for a fresh path step once it is released, and
        // CancelAction runs on every step while it is held.
        if (IsBeingEaten || Holder != null) // Check if unit is being eaten
        {
            Moving = false;
            CancelAction(); // Stop action if being eaten
            return;
        }

        if (CanMove)
        {
            if (!Moving)
            {
                // The path container reports through the out flag whether the enemy must wait, and
                // may update the blocked-path cell through the ref argument.
                NextCell = Singleton<PathContainer>.Instance.GetNextStepInPath(MyFlatHexPoint, out IsEnemyWaitingForPath, MoveIntoCells, ref NextCellOnBlockedPath);
                UpdateMoveData(Singleton<GridDataContainer>.Instance.Map[NextCell]);
                Moving = true;
            }

            Move();
            // Wandering is tried only on a step where Move finished the second leg. A successful
            // wander sets Moving, so the next step continues it instead of querying the path.
            if(!Moving && this.CanWander) this.Wander();
        }
        
        // Runs even when CanMove is false, so subclass behaviour continues while movement is
        // disabled.
        EnemyBehavior();

        slowedThisFrame = false;

        if (Target != null)
        {
            DetermineFinish();
        }
        
    }

    protected abstract void EnemyBehavior();

    public void Wander()
    {
        if (Random.value < WanderChance)
        {
            // Truncating a float in [0, 5.999999] gives 0–5, choosing one of up to six hex
            // neighbours by enumeration order. At edges with fewer neighbours, a high index
            // matches none and nothing happens.
            int ind = (int)Random.Range(0, 5.999999f);
            var neighbors = Singleton<GridDataContainer>.Instance.Grid.GetNeighbors<FloorCell, FlatHexPoint>
                (this.MyFlatHexPoint);
            int i = 0;
            foreach (FlatHexPoint point in neighbors)
            {
                if (i == ind)
                {
                    if (!Singleton<GridDataContainer>.Instance.Grid[point].IsPassable)
                    {
                        return;
                    }
                    // An antidote in the chosen cell is attacked, and the enemy still moves into
                    // that cell.
                    if (Singleton<GridDataContainer>.Instance.Grid[point].AntidoteObject != null)
                        Attack(Singleton<GridDataContainer>.Instance.Grid[point].AntidoteObject);
                    UpdateMoveData(Singleton<GridDataContainer>.Instance.Map[point]);
                    Moving = true;
                    return;
                }
                i++;
            }
        }
    }

    protected virtual void Attack(GameObject target)
    {
    }

    protected abstract float GetDamage();

    private void OnDestroy()
    {
        EnemyContainer.Instance.Enemies.Remove(this);
        UpdateStamp.OnPathChanged -= RestartMovement; // remove event;
    }

    /// <summary>
    /// Reacts only when the changed cell is the one being walked to. If that cell now holds an
    /// antidote, the enemy heads back to its own cell centre; otherwise it re-targets the same
    /// cell, with the midpoint recomputed from its current cell.
    /// </summary>
    public void RestartMovement(FlatHexPoint point)
    {
        if (NextCell == point)
        {
            if (Singleton<GridDataContainer>.Instance.Grid[point].AntidoteObject != null)
            {
                UpdateMoveData(Singleton<GridDataContainer>.Instance.Map[MyFlatHexPoint]);
                if (Singleton<GridDataContainer>.Instance.Grid[MyFlatHexPoint].Infection != null) // if target cell also has a virus use height
                {
                    // When the goal is the enemy's own cell, UpdateMoveData sets tempGoal equal to
                    // goal before raising goal for infection. So tempGoal needs the same raise
                    // here.
                    tempGoal.y += InfectionHeight;
                }
            }
            else
            {
                UpdateMoveData(Singleton<GridDataContainer>.Instance.Map[NextCell]);
            }
        }
    }

    public void UpdateMoveData(Vector3 newGoal)
    {
        Moving = true;
        goal = newGoal;
        // The midpoint is taken from the current cell's centre, not the transform: cell centre
        // (0,0,0) and goal (2,0,0) give tempGoal (1,0,0). When the goal is the current cell, the
        // midpoint equals it and the first leg is skipped.
        tempGoal = (Singleton<GridDataContainer>.Instance.Map[MyFlatHexPoint] + newGoal)/2;
        halfWayReached = false;

        if (tempGoal == newGoal)
        {
            halfWayReached = true;
            tempGoal = goal;
        }

        // Only goal is raised, so the enemy climbs to the height on the second leg.
        if (Singleton<GridDataContainer>.Instance.Grid[Singleton<GridDataContainer>.Instance.Map[newGoal]].Infection != null) // Check if the goal's cell has a virus. If so, enemy will traverse the distance to a height.
        {
            goal.y += InfectionHeight;
        }

        // Checked only when new move data is set. Waiting for a path with six or more friendlies
        // around marks the enemy trapped once; leaving the waiting state clears the mark and
        // counts toward Trapaton.
        if (!trapped && IsEnemyWaitingForPath && (FriendlyContainer.Instance.GetFriendliesInNeighborhood(MyFlatHexPoint).Count >= 6))
        {
            trapped = true;
            Singleton<AchievementManager>.Instance.AchievementProgress(AchievementEnum.YouAreGoingNoWhere);
            Singleton<AchievementManager>.Instance.TrapatonCheck();
        }
        else if (trapped && !IsEnemyWaitingForPath)
        {
            trapped = false;
            Singleton<AchievementManager>.Instance.Trapaton++;
        }
    }

    private void Move()
    {
        // Steps by at most DistanceToMove per call and finishes a leg once within one step of its
        // target, without snapping onto it.
        if (Vector3.Distance(transform.position, tempGoal) > DistanceToMove)
        {
            var lookTarget = tempGoal;
            lookTarget.y = transform.position.y;
            this.transform.LookAt(lookTarget);
            this.transform.position = Vector3.MoveTowards(this.transform.position, tempGoal, DistanceToMove);
            float t = randomisedAnimationOffset + Time.time;
            // Plays once each time the fractional part of t enters the window after
            // MovementSoundTiming. With a timing of 0.3, it sounds once per second when the phase
            // enters 0.3–0.4.
            if (MovementSoundTiming + 0.1f > t - Mathf.Floor(t) && t - Mathf.Floor(t) > MovementSoundTiming)
            {
                if (!movementSoundPlaying)
                {
                    movementSoundPlaying = true;
                    MovementSound.PlaySound(transform);
                }
            }
            else
            {
                movementSoundPlaying = false;
            }
        }
        else if (!halfWayReached)
        {
            tempGoal = goal;
            halfWayReached = true;
            // The recursive call spends this step on the second leg, and the slow is re-evaluated
            // once per cell, at the midpoint.
            Move();
            ApplySlowFromSurroundingLymphocytes();
        }
        else
        {
            Moving = false;
        }
    }

    private float DistanceToMove
    {
        get
        {
            float t = Time.time + randomisedAnimationOffset;
            // Per-step distance is fixed step × speed × curve at the current phase; for example
            // 0.02 × 2 × 0.5 = 0.02.
            return (Time.fixedDeltaTime * speed) * MovePattern.Evaluate(t - Mathf.Floor(t));
        }
    }

    /// <summary>
    /// Sets speed relative to OriginalSpeed, replacing earlier changes, while ChangeCurrentSpeed
    /// compounds on the current speed; both clamp at zero.
    /// </summary>
    public void ChangeSpeed(float speedChange)
    {
        speed = OriginalSpeed * speedChange;
        if (speed < 0)
        {
            speed = 0;
        }
    }

    public void ChangeCurrentSpeed(float speedChange)
    {
        speed = speed * speedChange;
        if (speed < 0)
        {
            speed = 0;
        }
    }

    private void DetermineFinish()
    {
        // Arrival means a squared distance under 1, that is, within one unit of the target point.
        if (Vector3.SqrMagnitude(transform.position - Target.transform.position) < 1.0f)
        {
            var stemCellTransform = StemCell.CurrentStemCell.transform;
            if (stemCellTransform != null)
            {
                var stemCellHealth = stemCellTransform.GetComponent<HealthSystem>();
                if (stemCellHealth != null)
                {
                    if (this.GetDamage() > 0)
                    {
                        StemCell.CurrentStemCell.GetComponent<StemCell>().DamageTaken(transform.position + Vector3.up*0.75f);
                        Singleton<ScoreTracker>.Instance.AddDamageTaken(GetDamage());
                        stemCellHealth.DamageFriendly(GetDamage());
                    }
                }
            }
            EnemyContainer.Instance.Enemies.Remove(this);
            // Destroy takes effect only after the frame, and FixedUpdate can run more than once
            // before then. Clearing Target stops this check from damaging the stem cell again.
            Target = null;
            Kill();
        }
    }

    public void NormalizeSpeed()
    {
        speed = OriginalSpeed;
    }

    public void Grabbed()
    {
        if (Holder != null)
        {
            Holder.OfferedEnemyGrabbed();
        }
    }

    public void Kill()
    {
        EnemyContainer.Instance.Enemies.Remove(this);
        if (OnDeathSound != null) OnDeathSound.PlaySound(transform);
        if (DefaultParticles != null)
        {
            // The ToList calls force the lazy Select lambdas to run, so emission is really turned
            // off.
            GetComponentsInChildren<ParticleSystem>().Select(x => x.emission).ToList().Select(x => x.enabled = false)
                .ToList(); //Gotta love linq <3	
            var particles = DefaultParticles.GetComponent<ParticleSystem>();
            if (particles != null)
            {
                Destroy(DefaultParticles, particles.duration * 2);
            }
            else
            {
                Destroy(DefaultParticles, 0.1f);
            }
            // Detaching lets the particles outlive the enemy and be destroyed on their own timer:
            // twice their duration, or 0.1 s.
            DefaultParticles.transform.parent = null;
        }
        ChildKill();
        UpdateStamp.OnPathChanged -= RestartMovement; // remove event;
        Destroy(this.gameObject);
    }

    protected virtual void ChildKill()
    {
    }

    public void ApplySlowFromSurroundingLymphocytes() // Slow lymphocytes
    {
        if (!slowedThisFrame)
        {
            var lymphocytes = FriendlyContainer.Instance.GetFriendliesInNeighborhood(this.MyFlatHexPoint);
            // Each slow field's multiplier compounds: 0.5 and 0.8 give 0.4, and with a
            // SlowFieldBoost of 2 that becomes 0.16 of OriginalSpeed. With no fields, mult stays 1
            // and the speed returns to OriginalSpeed.
            float mult = 1f;
            this.Slowed = false;
            int cnt = 0;
            foreach (var lym in lymphocytes)
            {
                if (lym.GetComponentInChildren<SlowField>() != null)
                {
                    this.Slowed = true;
                    mult *= lym.GetComponentInChildren<SlowField>().SlowMultiplier;
                    cnt++;
                }
            }

            if (this.Slowed)
            {
                mult = Mathf.Pow(mult, SlowFieldBoost);
            }

            // DownToACrawl is a count threshold, and progress is reported on every evaluation that
            // meets it, not only the first.
            if (cnt >= Singleton<AchievementManager>.Instance.DownToACrawl)
            {
                Singleton<AchievementManager>.Instance.AchievementProgress(AchievementEnum.DownToACrawl);
            }

            // Effects change only on transitions. Entering a slow enables SlowEffects, then hides
            // and stops the default particles; leaving the slow reverses this.
            if (this.slowedLastFrame && !this.Slowed)
            {
                if (this.SlowEffects != null)
                {
                    SlowEffects.Disable();
                }
                this.DefaultParticles.GetComponentsInChildren<Renderer>().Select(x => x.enabled = true).ToList();
                this.DefaultParticles.GetComponentsInChildren<ParticleSystem>().ToList().ForEach(x => x.Play());
            }
            else if (!this.slowedLastFrame && this.Slowed)
            {
                if (this.SlowEffects != null)
                {
                    SlowEffects.Enable();
                }
                this.DefaultParticles.GetComponentsInChildren<Renderer>().Select(x => x.enabled = false).ToList();
                this.DefaultParticles.GetComponentsInChildren<ParticleSystem>().ToList().ForEach(x => x.Stop());
            }

            ChangeSpeed(mult);
        }
        // Updated outside the guard, so the next call compares against the latest Slowed value.
        slowedLastFrame = this.Slowed;
    }

    /// <summary>
    /// Unity's overloaded null check treats a destroyed antibody object as gone, so destroying the
    /// antibody ends the mark.
    /// </summary>
    public bool IsMarkedByAntibody { get { return Antibody != null; } }

    /// <summary>
    /// Only affectable enemies store the antibody and start the subclass's mutation timer. Others
    /// log an error and stay unmarked.
    /// </summary>
    public void NotifyOnAntibodyAttached(GameObject antibody)
    {
        if (AntibodyAffectable)
        {
            Antibody = antibody;
            StartMutationTimer();
        }
        else
        {
            Debug.LogError("Attached an antibody to an enemy that is not antibody affectable.");
        }
    }

    protected virtual void StartMutationTimer()
    {
    }

    protected virtual void CancelAction()
    {
    }
}
