/*
 * Virus is an enemy that follows its path and, when a friendly unit blocks it, stands still, shows
 * targeting effects for AttackDuration seconds, and then turns that unit's cell into an Infection.
 * EnemyBehavior runs a two-state machine: in Idle the virus moves and looks for a target, and in
 * Targeting it holds still while the AttackAnimation coroutine counts down to Attack(). While an
 * antibody marks it, the Idle state stops early until the mutation timer from StartMutationTimer
 * expires; the virus then mutates and its materials are restored. A chosen unit stays reserved
 * until AbortMovementToAttack or ChildKill releases it.
 */
using System.Collections;
using UnityEngine;
using Gamelogic.Grids;

public class Virus : Enemy
{
    private enum VirusState
    {
        Idle,
        Targeting,
    }
    /////////////////////////////////// PROPERTIES ////////////////////////////////////////
    /// <summary>
    /// Amount of damage the virus deals to the attacked friendly unit
    /// </summary>
    public float DamageDone = 1f;

    /// <summary>
    /// Affectcs HP gun shots need to kill it when fully mutated. 
    /// </summary>
    public float DifficultyFactor = 2;

    /// <summary>
    /// How long does the viruses targeting phase last?
    /// </summary>
    [Tooltip("How long does the viruses targeting phase last?")]
    public float AttackDuration = 3f;

    /// <summary>
    /// Infection object to spawn.
    /// </summary>
    public GameObject InfectionPrefab;

    /// <summary>
    /// Reference to the viruses mutationsystem
    /// </summary>
    private Mutation mutationSystem;

    /// <summary>
    /// Timer used for determining when a mutation should be completed.
    /// </summary>
    private ObdeliaTimer mutationTimer;

    /// <summary>
    /// Sending flow to targeting particle gfx.
    /// </summary>
    [SerializeField]
    private GameObject[] attackEffects;

    /// <summary>
    /// The FriendlyUnit being attacked.
    /// </summary>
    private FriendlyUnit attackTarget;

    /// <summary>
    /// Non-null while AttackAnimation runs, and TargetingInProgress reads it.
    /// </summary>
    private Coroutine targetingCoroutine;

    private VirusState myState = VirusState.Idle;

    /// <summary>
    /// True once this virus has infected a friendly unit.
    /// </summary>
    private bool achViralPacifism;

    #region MaterialSwap
    /// <summary>
    /// Pairs a renderer with the material it shows while an antibody marks the virus;
    /// StartMutationTimer stores originalMat so that material can be put back.
    /// </summary>
    [System.Serializable]
    private struct VirusRendMatTuple
    {
        public Renderer renderer;
        public Material antibodiedMaterial;
        [HideInInspector]
        public Material originalMat;
    };

    [SerializeField]
    private VirusRendMatTuple[] antibodiedRends;
    #endregion

    /////////////////////////////////// PUBLIC METHODS ////////////////////////////////////

    protected override void ChildStart()
    {
        mutationSystem = GetComponent<Mutation>();

        
        Singleton<AchievementManager>.Instance.AchievementDoNotFail(AchievementEnum.Disinfection);
        Singleton<AchievementManager>.Instance.AchievementDoNotFail(AchievementEnum.ViralPacifism);
    }

    protected override float GetDamage()
    {
        return DamageDone;
    }

    protected override void EnemyBehavior()
    {
        switch (myState)
        {
            case VirusState.Idle:
                {
                    CanMove = true;

                    if (IsMarkedByAntibody)
                    {
                        // Mutate moves CurrentMutation one step down or up the Strains list (see
                        // Mutation). The antibody is then destroyed and each renderer gets back
                        // the material saved in StartMutationTimer.
                        if (mutationTimer.TimerHasExpired)
                        {
                            mutationSystem.Mutate();
                            Destroy(Antibody.gameObject);
                            foreach(var mp in antibodiedRends)
                            {
                                mp.renderer.sharedMaterial = mp.originalMat;
                            }
                        }
                        else
                            return;
                    }
                    
                    // A target is only looked for while the path is blocked; FindTarget checks the
                    // cell at NextCellOnBlockedPath.
                    if (IsEnemyWaitingForPath)
                    {
                        if (FindTarget())
                        {
                            myState = VirusState.Targeting;
                        }
                    }
                    break;
                }
            case VirusState.Targeting:
                {
                    CanMove = false;
                    // A running attack is cancelled if the target object has gone. Otherwise the
                    // target's behaviour is disabled and the countdown starts, and entering
                    // Targeting without a target falls back to Idle.
                    if (TargetingInProgress)
                    {
                        if (attackTarget == null)
                        {
                            StopTargeting();
                        }
                    }
                    else
                    {
                        if (attackTarget != null)
                        {
                            attackTarget.DisableBehaviour = true;
                            targetingCoroutine = StartCoroutine(AttackAnimation(AttackDuration));
                        }
                        else
                        {
                            AbortMovementToAttack();
                        }
                    }

                    break;
                }
        }
        
    }

    void StopTargeting()
    {
        // Only called when TargetingInProgress is true, so targetingCoroutine is set here.
        StopCoroutine(targetingCoroutine);
        targetingCoroutine = null;
        AbortMovementToAttack();
    }

    protected override void Attack(GameObject target)
    {
        this.myState = VirusState.Targeting;
        this.attackTarget = target.GetComponent<FriendlyUnit>();
        // IsReserved is set here and cleared again by AbortMovementToAttack or ChildKill.
        this.attackTarget.IsReserved = true;

        transform.LookAt(attackTarget.transform.position);
    }

    private bool TargetingInProgress { get { return targetingCoroutine != null; } }

    /// <summary>
    /// Starts the mutationtimer.
    /// </summary>
    protected override void StartMutationTimer()
    {
        // The duration scales with difficulty: MutationTime is BaseMutationTime times
        // DifficultyManager.Difficulty, so 4 seconds at difficulty 1.5 gives 6.
        mutationTimer = ObdeliaTimer.StartGametimeTimer(mutationSystem.MutationTime);
        // Change material
        for (int i = 0; i < antibodiedRends.Length; i++)
        {
            // A foreach variable would be a read-only copy of each struct, so originalMat has to
            // be stored through the index.
            antibodiedRends[i].originalMat = antibodiedRends[i].renderer.sharedMaterial;
            antibodiedRends[i].renderer.sharedMaterial = antibodiedRends[i].antibodiedMaterial;
        }
    }

    public void Attack()
    {
        // The Infection takes over both the unit and this virus: it instakills the unit and draws
        // the virus into itself before killing it (see Infection.InfectionAnimation). Both are
        // removed from the friendly and enemy lists here, and the unit's floor cell now holds the
        // infection.
        var infectionObject = EnemyInstantiator.InstantiateInfection(this.InfectionPrefab, this.attackTarget.transform.position);
        Infection infection = infectionObject.GetComponent<Infection>();
        if (infection != null)
        {
            EnemyContainer.Instance.Infections.Add(infection);
            Singleton<GridDataContainer>.Instance.UpdateFloorCell(attackTarget.MyFlatHexPoint, null, infectionObject, 1, true);

            FriendlyContainer.Instance.Friendlies.Remove(this.attackTarget);
            this.attackTarget.DisableBehaviour = false;
            infection.InfectedCell = this.attackTarget.gameObject;
            infection.Virus = this.gameObject;
            EnemyContainer.Instance.Enemies.Remove(this.gameObject.GetComponent<Enemy>());
            Singleton<AchievementManager>.Instance.AchievementFailed(AchievementEnum.Disinfection);
            // Marks this virus as having infected, so its later death in ChildKill does not fail
            // ViralPacifism.
            achViralPacifism = true;
        }
        // The effects are hidden and the sound is played even if the spawned object has no
        // Infection component.
        SetAttackVisuals(false);
        if (OnAttackSound != null) OnAttackSound.PlaySound(transform);
    }

    /// <summary>
    /// Shows the targeting effects for a while, then infects the target.
    /// </summary>
    IEnumerator AttackAnimation(float duration)
    {
        SetAttackVisuals(true);
        // The target may vanish during the wait; EnemyBehavior then calls StopTargeting, which
        // stops this coroutine before Attack runs.
        yield return new WaitForSeconds(duration);
        Attack();
    }

    void SetAttackVisuals(bool value)
    {
        foreach (var effect in attackEffects)
        {
            effect.SetActive(value);
        }
    }

    public bool FindTarget()
    {
        // A virus that already has a target does not pick another.
        if (attackTarget != null) { return false; }

        GameObject possibleFriendly = Singleton<GridDataContainer>.Instance.Grid[NextCellOnBlockedPath].AntidoteObject;
        if (possibleFriendly == null) { return false; }

        FriendlyUnit friendly = possibleFriendly.GetComponent<FriendlyUnit>();
        if (friendly == null) { return false; }
        // The unit is reserved as soon as it is found, before EnemyBehavior switches to Targeting.
        friendly.IsReserved = true;
        attackTarget = friendly;
        transform.LookAt(attackTarget.transform.position);
        return true;
    }

    private void AbortMovementToAttack()
    {
        // Returns to Idle, releases any reserved unit, resets the speed and hides the targeting
        // effects; it also works when there is no target.
        myState = VirusState.Idle;
        Moving = false;
        if (attackTarget != null)
        {
            attackTarget.IsReserved = false;
        }
        attackTarget = null;
        NormalizeSpeed();
        SetAttackVisuals(false);
    }

    protected override void CancelAction()
    {
        if (TargetingInProgress) { StopTargeting(); }
    }

    protected override void ChildKill()
    {
        // Releases the reservation and stops any running attack before the virus dies.
        if (attackTarget != null)
        {
            attackTarget.IsReserved = false;
        }
        if (TargetingInProgress) { StopTargeting(); }

        // ViralPacifism fails when a virus dies without having infected, unless the game is
        // already over.
        if(!achViralPacifism && !CurrentLevelStateManager.Instance.IsGameOver)
        {
            Singleton<AchievementManager>.Instance.AchievementFailed(AchievementEnum.ViralPacifism);
        }
    }
}
