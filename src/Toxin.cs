/*
 * Toxin is an enemy that follows the path and, once its way is blocked or the path changes at its
 * own cell, hits the friendly object in its floor cell once and then destroys itself. ChildStart
 * subscribes to path changes, runs an optional start boost and scales the toxin's looks by its
 * damage and wander chance. The overridden EnemyBehavior and PathChanged set the attacking flag,
 * and AttackCurrentCell deals the single hit. OnDestroy removes the path subscription.
 */
using Gamelogic.Grids;
using System.Collections;
using UnityEngine;

public class Toxin : Enemy
{
    /////////////////////////////////// PROPERTIES ////////////////////////////////////////
    public float Damage = 0.25f;
    public float StartBoost;
    public float StartBoostDuration;
    private bool attacking;

    [SerializeField]
    [Header("Dangerousness visualization variables")]
    private float visualsMaxDamage = 10;
    [SerializeField]
    private float visualsMaxScale = 1;
    [SerializeField]
    private ParticleSystem[] dangerParticles;
    [SerializeField]
    private float dangerParticleScaleMultiplier = 1;
    [SerializeField]
    private Gradient dangerParticleColor;
    [SerializeField]
    private Transform wanderVisualizerPivot;
    [SerializeField]
    private float wanderVisualMultiplier = 1;
    [SerializeField]
    private float wanderVisualSpeedMultiplier = 1;
    [SerializeField]
    private float maxWanderChance = 0.4f;

    /////////////////////////////////// PUBLIC METHODS ////////////////////////////////////

    protected override void ChildStart()
    {
        if (wanderVisualizerPivot == null)
        {
            Debug.LogError("I need my wander visualiser pivot!", this);
        }

        // Paired with the removal in OnDestroy, so the handler does not outlive this toxin.
        UpdateStamp.OnPathChanged += PathChanged;

        Singleton<AchievementManager>.Instance.AchievementDoNotFail(AchievementEnum.IDontLikeTheTaste);
        
        // The boost runs only for a positive StartBoost, and lasts StartBoostDuration seconds
        // before NormalizeSpeed restores the speed.
        if (StartBoost > 0)
        {
            StartCoroutine(Boost(StartBoostDuration));
        }
        SetDangerVisuals();
    }

    private void SetDangerVisuals()
    {
        // Damage above 1 maps linearly onto 0..1: with visualsMaxDamage 10, Damage 6 gives
        // (6-1)/10 = 0.5, while the default 0.25 clamps to 0. wanderClamp does the same for
        // WanderChance against maxWanderChance, so 0.2 of 0.4 gives 0.5.
        float dangerClamp = Mathf.Clamp(Damage - 1, 0f, visualsMaxDamage) / visualsMaxDamage;
        float wanderClamp = Mathf.Clamp(WanderChance, 0f, maxWanderChance) / maxWanderChance;

        var renderer = this.GetComponentInChildren<MeshRenderer>();
        if (renderer != null)
        {
            if (renderer.sharedMaterial.HasProperty("_Color3"))
            {
                MeshFilter filter = renderer.GetComponent<MeshFilter>();
                Mesh mesh = filter.mesh.Copy();
                // Every vertex gets the same UV (dangerClamp, 0), so the whole mesh carries the
                // danger level in its u coordinate for materials that have a _Color3 property.
                Vector2[] uvs = new Vector2[mesh.vertexCount];
                Vector2 scale = new Vector2(dangerClamp, 0);
                for (int i = mesh.vertexCount - 1; i >= 0; i--)
                {
                    uvs[i] = scale;
                }
                mesh.uv = uvs;
                filter.mesh = mesh;
            }
            // At dangerClamp 0.5 and visualsMaxScale 1, the renderer becomes 1.5 times its size.
            renderer.transform.localScale *= (1 + dangerClamp) * visualsMaxScale;
        }

        foreach (ParticleSystem ps in dangerParticles)
        {
            ps.startSize *= (1 + dangerClamp) * dangerParticleScaleMultiplier;
            ps.startColor = dangerParticleColor.Evaluate(dangerClamp);
        }
        if (wanderVisualizerPivot != null)
        {
            // Pivot children move outward by 0.5 to 1.5 times, by wanderClamp, times
            // wanderVisualMultiplier; the rotaters below speed up by the same factor.
            foreach (Transform trans in wanderVisualizerPivot)
            {
                trans.localPosition *= (0.5f + wanderClamp) * wanderVisualMultiplier;
            }
        }
        foreach (SimpleRotater rotater in this.GetComponentsInChildren<SimpleRotater>())
        {
            rotater.eulerSpeeds *= (0.5f + wanderClamp) * wanderVisualSpeedMultiplier;
        }

    }

    IEnumerator Boost(float duration)
    {
        // duration becomes an absolute end time, and the loop yields once per frame until
        // Time.time reaches it.
        duration += Time.time;
        ChangeSpeed(StartBoost);
        while (Time.time < duration)
        {
            yield return null;
        }
        NormalizeSpeed();
        yield return null;
    }

    private void PathChanged(FlatHexPoint point)
    {
        // Only a path change at this toxin's own hex, with an object on its floor cell, sets
        // attacking.
        if(point == MyFlatHexPoint && MyFloorCell.AntidoteObject != null)
        {
            attacking = true;
        }
    }

    protected override void EnemyBehavior()
    {
        // GetNextStepInPath writes IsEnemyWaitingForPath through its out parameter, so the
        // condition itself refreshes the flag. It is only called while the toxin is waiting, and
        // it is queried again to move onto the step if that cell is passable.
        if (IsEnemyWaitingForPath && Singleton<GridDataContainer>.Instance.Grid[Singleton<PathContainer>.Instance.GetNextStepInPath(MyFlatHexPoint, out IsEnemyWaitingForPath, true, ref NextCellOnBlockedPath)].IsPassable)
        {          
            UpdateMoveData(Singleton<GridDataContainer>.Instance.Map[Singleton<PathContainer>.Instance.GetNextStepInPath(MyFlatHexPoint, out IsEnemyWaitingForPath, true, ref NextCellOnBlockedPath)]);
            attacking = true;
        }

        if (attacking)
        {
            // attacking stays set until a friendly object is in the current cell;
            // AttackCurrentCell then runs only once, because it destroys the toxin.
            if (MyFloorCell.AntidoteObject != null)
            {
                //Can attack only if: 
                //1. Path is found; hence no path on ahead is available and instead is obstructed.
                //2. The current cell has a FriendlyUnit in it.

                AttackCurrentCell();

            }

        }
    }

    protected override void Attack(GameObject target)
    {
        // The target is ignored, because the hit lands on whatever is in the current floor cell.
        attacking = true;
    }

    private void AttackCurrentCell()
    {
        // A wall spawned within the last 0.05 seconds counts toward Splat, and any hit on a wall
        // without M2Buffed fails HoldTheLine.
        if(MyFloorCell.AntidoteObject.GetComponent<CellWall>().SpawnTime >= Time.time - 0.05f)
        {
            Singleton<AchievementManager>.Instance.AchievementProgress(AchievementEnum.Splat, 1);
        }

        if (!MyFloorCell.AntidoteObject.GetComponent<CellWall>().M2Buffed)
        {
            Singleton<AchievementManager>.Instance.AchievementFailed(AchievementEnum.HoldTheLine);
        }

        Transform wall = MyFloorCell.AntidoteObject.transform;
        HealthSystem health = wall.GetComponentInChildren<HealthSystem>();
        if(health != null)
        {
            health.DamageFriendly(GetDamage());
        }

        attacking = false;
        Target = null;

        // The toxin is spent by its single hit.
        GetComponent<HealthSystem>().InstakillEnemy();
    }

    protected override float GetDamage() { return Damage; }

    private void OnDestroy()
    {
        UpdateStamp.OnPathChanged -= PathChanged;
    }
}
