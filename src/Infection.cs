using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Infection is used as an enemy spore that spawns more of itself
/// within some constraints and might spawn other entites.
/// Is instatiated when a virus attacks a FriendlyUnit.
/// </summary>
public class Infection : MonoBehaviour, IKillable
{
    /////////////////////////////////// PROPERTIES ////////////////////////////////////////

    /// <summary>
    /// Seconds between spawns of new infections.
    /// </summary>
    public float SpawnInterval = 5f;

    /// <summary>
    /// How long should this infection live (seconds)?
    /// </summary>
    public float InfectionLifeTime = 10f;

    /// <summary>
    /// Counts down to the next spawn.
    /// </summary>
    private float spawnCounter;

    /// <summary>
    /// Friendly game object the infection currently occupies.
    /// Gets destroyed after some time. See WaitToStartAnimation.
    /// </summary>
    public GameObject InfectedCell;

    /// <summary>
    /// Infection will attempt to spawn each enemy prefab in this list.
    /// </summary>
    public List<Enemy> SpawnedEnemies;

    /// <summary>
    /// Sound event for infecting.
    /// </summary>
    public AudioEvent OnInfectedSound;

    /// <summary>
    /// Sound event for spawning enemies.
    /// </summary>
    public AudioEvent OnSpawnSound;

    /// <summary>
    /// Sound event for dying.
    /// </summary>
    public AudioEvent OnDeathSound;
    /// <summary>
    /// Guards SpawnEnemy so the spawn sound plays once per batch rather than once per enemy; reset
    /// after the loop.
    /// </summary>
    private bool soundPlayed;

    /// <summary>
    /// Score value given for killing the infection.
    /// </summary>
    public int InfectionPointValue = 30;

    /// <summary>
    /// Score removed from player at penalty of letting a virus infect.
    /// </summary>
    public int ScoreReduction = 10;

    /// <summary>
    /// Position the infected cell sinks to.
    /// </summary>
    private Vector3 infectedCellAnimationTarget;

    /// <summary>
    /// Position the infection rises to.
    /// </summary>
    private Vector3 infectionAnimationTarget;

    /// <summary>
    /// Virus-infected is used in animation.
    /// </summary>
    public GameObject Virus;

    /// <summary>
    /// True when the infection is still animating.
    /// </summary>
    private bool animationRunning;

    /// <summary>
    /// Time between infection appearing and the infected friendly
    /// starting to vanish.
    /// </summary>
    public float WaitToStartAnimation = 0.25f;

    /// <summary>
    /// Seconds the animation should take.
    /// </summary>
    public float AnimationDuration = 1f;

    /// <summary>
    /// Base speed of the virus.
    /// </summary>
    private float virusSpeed;

    /// <summary>
    /// Set to the last enemy instantiated in a batch, so only that one is tracked here.
    /// </summary>
    private Enemy spawn;
    private Vector3 spawnTarget;
    private Vector3 spawnPosition;
    public float SpawnAnimationDuration;
    private float spawnAnimationCounter;

    /// <summary>
    /// Time this cell has been alive for.
    /// </summary>
    public float TimeAlive;

    /// <summary>
    /// True if any nkcell is currently targeting me.
    /// </summary>
    [HideInInspector]
    public bool TargetedByNKCell;

    

    /////////////////////////////////// PRIVATE METHODS ///////////////////////////////////
    #region Private methods

    private void Awake()
    {
        // Runs in Awake so a scene instance wrongly placed in the list is reported before the
        // first spawn.
        foreach (var spawn in this.SpawnedEnemies)
        {
            if (!PrefabAsserter.IsPrefabOriginal(spawn.gameObject))
            {
                Debug.LogError("Spawnee in my spawn list is not a prefab", this);
            }
        }
    }

    /// <summary>
    /// Start runs after Virus.Attack has assigned InfectedCell and Virus on the new instance; both
    /// are dereferenced here without a null check.
    /// </summary>
    private void Start()
    {
        //Plays the sound when the infection has spawned.
        OnInfectedSound.PlaySound(transform);

        //Lose points based on infection time start.
        Singleton<ScoreTracker>.Instance.AddDamageTaken(ScoreReduction);

        // From here the infection begins hidden below the floor and rises back to its spawn
        // position.
        animationRunning = true;

        //Animation target to go to.
        infectionAnimationTarget = transform.position;

        float padding = 0.5f;

        // Sinks the infection by its own half-height plus padding, e.g. an extent of 0.5 puts it
        // 1.0 below its target.
        transform.position += new Vector3(0, -(gameObject.GetComponentInChildren<Renderer>().bounds.extents.y + padding));

        //Animation target to go to.
        infectedCellAnimationTarget = InfectedCell.transform.position + new Vector3(0, -(InfectedCell.GetComponentInChildren<Renderer>().bounds.extents.y + padding));

        // The virus speed is read before disabling Enemy so its approach can be animated here,
        // with Enemy's own movement stopped.
        virusSpeed = Virus.GetComponent<Enemy>().OriginalSpeed;
        Virus.GetComponent<Enemy>().enabled = false;

        // The first spawn happens a full interval after infection, not at once.
        this.spawnCounter = this.SpawnInterval;

        AntidoteAnalyticLogger.Log(AntidoteEventType.CellInfected);

        this.SpawnAnimationDuration = 1f;
        this.spawnTarget = this.transform.position + new Vector3(0, 1f);

        // Subtracting a negative offset places spawns 0.5 above the sunken start position.
        this.spawnPosition = transform.position - new Vector3(0, -0.5f);
    }

    /// <summary>
    /// Timers use fixedDeltaTime here while animation steps use deltaTime; inside FixedUpdate Unity
    /// returns the fixed step for both.
    /// </summary>
    private void FixedUpdate()
    {
        this.TimeAlive += Time.fixedDeltaTime;

        if (animationRunning)
        {
            InfectionAnimation();
        }

        //General death timer.
        InfectionLifeTime -= Time.fixedDeltaTime;
        // Death is checked before spawning, so no batch spawns on the tick the infection expires.
        if (InfectionLifeTime <= 0)
        {
            Kill();
            return;
        }

        //Spawning timer
        this.spawnCounter -= Time.fixedDeltaTime;
        if (this.spawnCounter > 0)
        {
            return;
        }

        // Resetting to the full interval rather than adding it drops any overshoot, so spawns
        // drift slightly later than exact multiples.
        this.spawnCounter = this.SpawnInterval;
        this.SpawnEnemy();
    }

    private void SpawnEnemy()
    {
        //Spawns every enemy on the list of spawned enemies to be spawned from this infection.

        foreach (Enemy e in SpawnedEnemies)
        {
            spawn = EnemyInstantiator.InstantiateEnemy(e, this.spawnPosition, 0);

            if (OnSpawnSound != null && !soundPlayed)
            {
                this.OnSpawnSound.PlaySound(this.transform);
                this.soundPlayed = true;
            }


        }

        this.soundPlayed = false;
    }

    /// <summary>
    /// Growth and movement both use SpawnAnimationDuration as a rate, so a value of 1 grows scale
    /// by 1 per second for 1 second.
    /// </summary>
    private void SpawnEnemyAnimation()
    {
        // Enemy grows from infection.
        this.spawn.transform.localScale += new Vector3(this.SpawnAnimationDuration * Time.deltaTime, this.SpawnAnimationDuration * Time.deltaTime, this.SpawnAnimationDuration * Time.deltaTime);

        this.spawnAnimationCounter += Time.deltaTime;
        if (this.spawnAnimationCounter >= this.SpawnAnimationDuration)
        {
            // Enemy behaviour is re-enabled only once growth completes, then tracking resets for
            // the next spawn.
            this.spawn.GetComponent<Enemy>().enabled = true;
            this.spawn = null;
            this.spawnAnimationCounter = 0;
        }
        else
        {
            // Enemy grows and moves up
            this.spawn.transform.position = Vector3.MoveTowards(this.spawn.transform.position, this.spawnTarget, this.SpawnAnimationDuration * Time.deltaTime);
        }
    }

    private void InfectionAnimation()
    {

        if (Virus != null)
        {
            // Snaps to the end once within one step so MoveTowards never needs to overshoot.
            if (Vector3.Distance(Virus.transform.position, transform.position) > virusSpeed * Time.deltaTime)
            {
                Virus.transform.position = Vector3.MoveTowards(Virus.transform.position, transform.position, virusSpeed * Time.deltaTime);
                // The virus shrinks at the same rate it moves, so it visibly vanishes into the
                // infection.
                Virus.transform.localScale -= new Vector3(virusSpeed * Time.deltaTime, virusSpeed * Time.deltaTime, virusSpeed * Time.deltaTime);
            }
            else
            {
                // Killing the virus is expected to destroy it, making Virus null so this branch
                // runs once.
                Virus.GetComponent<Virus>().Kill();
                GetComponentInChildren<ParticleSystem>().Play();

            }
        }



        //Infection will start appearing after some time.
        this.WaitToStartAnimation -= Time.fixedDeltaTime;
        // WaitToStartAnimation is consumed as a countdown, so the serialized value does not
        // survive play.
        if (this.WaitToStartAnimation > 0)
        {
            return;
        }


        //Infected is animated to appear to submerge into the floor.
        if (this.InfectedCell != null)
        {


            // Speed is 1 / AnimationDuration units per second, e.g. a 1 s duration moves 1 unit
            // per second.
            if (Vector3.Distance(this.InfectedCell.transform.position, this.infectedCellAnimationTarget) > Time.deltaTime * (1 / this.AnimationDuration))
            {
                InfectedCell.transform.position = Vector3.MoveTowards(this.InfectedCell.transform.position, this.infectedCellAnimationTarget, Time.deltaTime * (1 / this.AnimationDuration));
            }
            else
            {
                //Instakill the cell and unassign it from this infection.
                this.InfectedCell.GetComponent<HealthSystem>().InstakillFriendly();
                // Hands the floor cell over to this infection once the friendly has been
                // instakilled; the friendly is expected to clear InfectedCell, letting the rise
                // branch run.
                Singleton<GridDataContainer>.Instance.UpdateFloorCell(Singleton<GridDataContainer>.Instance.Map[this.transform.position], null, this.gameObject, 1, true);
            }
        }
        else
        {
            if (Vector3.Distance(this.transform.position, this.infectionAnimationTarget) > Time.deltaTime * (1 / this.AnimationDuration))
            {
                this.transform.position = Vector3.MoveTowards(this.transform.position, this.infectionAnimationTarget, Time.deltaTime * (1 / this.AnimationDuration));
            }
            else
            {
                // Ends the animation; spawning and the life timer continue independently.
                animationRunning = false;

            }
        }



    }
    #endregion Private methods

    #region  IKillable Members
    /// <summary>
    /// Kills the virus and friendly too, so an infection killed mid-animation leaves neither
    /// behind.
    /// </summary>
    public void Kill()
    {
        //Death sound plays when killed.

        if (OnDeathSound != null)
        {
            OnDeathSound.PlaySound(transform);
        }

        //Qualifying death with showing any animations, sounds etc.
        if (Virus != null)
        {
            Virus.GetComponent<Virus>().Kill();
        }

        if (InfectedCell != null)
        {
            InfectedCell.GetComponent<HealthSystem>().InstakillFriendly();
        }

        // Frees the floor cell, clearing both references and marking it as not blocked by this
        // infection.
        Singleton<GridDataContainer>.Instance.UpdateFloorCell(Singleton<GridDataContainer>.Instance.Map[transform.position], null, null, 1, false);

        // Called last because it is expected to destroy this object, firing OnDestroy's analytics
        // event.
        GetComponent<HealthSystem>().InstakillEnemy();
    }

    private void OnDestroy()
    {
        AntidoteAnalyticLogger.Log(AntidoteEventType.InfectedCellDestroyed);
    }
    #endregion
}
