/*
 * Enemy that periodically spawns toxin enemies at its position and animates a blob blend shape
 * over each emission interval. Start clamps the interval, starts the emission timer and makes sure
 * the mesh has the blob shape. Each physics step the base loop calls EnemyBehavior, which emits
 * when the timer expires unless an antibody marks it. Once the mutation timer started by an
 * antibody runs out, it mutates, shakes, and removes that antibody. Achievement counters copied at
 * start count down locally.
 */
using Gamelogic.Grids;
using System.Collections;
using Assets.Scripts.Meshes;
using UnityEngine;

public class Bacteria : Enemy, IKillable
{
    public Enemy Toxin;
    public AnimationCurve ToxinEmissionBlob;
    public Transform AntibodyShakeBone;
    
    public float Damage = 1f;

    public float ToxinEmissionInterval = 5f;
    
    public string BlobShapeName = "Blob";

    private SkinnedMeshRenderer blobRenderer;
    private int blobKeyIndex;

    private Mutation mutationSystem;
    private ObdeliaTimer toxinSpawnTimer;
    private ObdeliaTimer mutationTimer;

    // Achievement variables
    private int achMotherOfToxins;
    /// <summary>
    /// Countdowns copied from the manager at start. Progress is reported only on the decrement that
    /// lands exactly on zero: a copy of 3 reports on the third toxin, while a copy of zero or less
    /// never reports.
    /// </summary>
    private int achChangeling;
    private bool achNoSpawnZone;

    protected override void ChildStart()
    {
	    if (ToxinEmissionInterval < 0.2f)
	    {
		    Debug.LogWarning("Warning! This bacteria was spawning with too small and interval", this);
		    ToxinEmissionInterval = 0.2f;
	    }
	    
        toxinSpawnTimer = ObdeliaTimer.StartGametimeTimer(ToxinEmissionInterval);

        mutationSystem = GetComponent<Mutation>();
        blobRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
        if (blobRenderer != null)
        {
            blobKeyIndex = blobRenderer.sharedMesh.GetBlendShapeIndex(BlobShapeName);
            // When the shape is missing, a spherified copy is built from the bounds' extent
            // length, and the vertex and normal offsets to it become one full-weight frame.
            // Because this frame goes into the shared mesh, later bacteria using that mesh find
            // the shape.
            if (blobKeyIndex == -1)
            {
				var blobMesh = MorphMeshGenerator.Spherify(
					this.blobRenderer.sharedMesh.Copy(), this.blobRenderer.sharedMesh.bounds.extents.magnitude * 1.5f, this.blobRenderer.sharedMesh.bounds.extents.magnitude);
	
				this.blobRenderer.sharedMesh.AddBlendShapeFrame(this.BlobShapeName, 1, this.blobRenderer.sharedMesh.vertices.VertexDeltas(blobMesh.vertices), this.blobRenderer.sharedMesh.normals.VertexDeltas(blobMesh.normals), null);

                blobKeyIndex = blobRenderer.sharedMesh.GetBlendShapeIndex(BlobShapeName);
                blobRenderer = null;
            }
        }

        achMotherOfToxins = Singleton<AchievementManager>.Instance.MotherOfToxins;
        achChangeling = Singleton<AchievementManager>.Instance.Changeling;
        // Marks NoSpawnZone as not failed on each spawn; the first toxin this bacteria emits then
        // fails it, once, guarded by achNoSpawnZone.
        Singleton<AchievementManager>.Instance.AchievementDoNotFail(AchievementEnum.NoSpawnZone);
    }

    protected override void EnemyBehavior()
    {
        // The timer is not restarted while marked, so it stays expired and emission happens on the
        // first step after the antibody is gone.
        if (toxinSpawnTimer.TimerHasExpired && !IsMarkedByAntibody)
        {
            var spawnPosition = this.transform.position;
            spawnPosition.y += 0.5f;

            var toxin = EnemyInstantiator.InstantiateEnemy(this.Toxin, spawnPosition, 0);
            // Parented beside the bacteria rather than under it, so destroying the bacteria does
            // not destroy the toxin.
            toxin.transform.parent = this.transform.parent;
            OnAttackSound.PlaySound(transform);

            // After emitting toxins, reset timer
            toxinSpawnTimer = ObdeliaTimer.StartGametimeTimer(ToxinEmissionInterval);

            // Progress achievements every time emits toxin
            achMotherOfToxins--;
            if (achMotherOfToxins == 0)
            {
                Singleton<AchievementManager>.Instance.AchievementProgress(AchievementEnum.MotherOfToxins);
            }

            if (!achNoSpawnZone)
            {
                Singleton<AchievementManager>.Instance.AchievementFailed(AchievementEnum.NoSpawnZone);
                achNoSpawnZone = true;
            }
        }

        if (blobRenderer != null)
        {
            blobRenderer.SetBlendShapeWeight(blobKeyIndex, ToxinEmissionBlob.Evaluate(toxinSpawnTimer.NormalizedProgress));
        }

        //Change on being affected by antibody
        if (IsMarkedByAntibody && mutationTimer != null && mutationTimer.TimerHasExpired)
        {
            // Cleared so a mark mutates once; the next antibody starts a new timer.
            mutationTimer = null;
            mutationSystem.Mutate();
            achChangeling--;
            if (achChangeling == 0)
            {
                Singleton<AchievementManager>.Instance.AchievementProgress(AchievementEnum.Changeling);
            }
            // Lasts 0.4 s and swings up to 100 degrees; a frequency of 0.05 makes the sine
            // argument Time.time × 20.
            StartCoroutine(AntibodyShake(0.4f, 100f, 0.05f));
        }
    }

	/// <summary>
	/// Sways the bone's local Y rotation around its start value each frame until the duration runs
	/// out, then destroys the antibody, which ends the mark. With no bone, the antibody is
	/// destroyed within the StartCoroutine call.
	/// </summary>
	private IEnumerator AntibodyShake(float duration, float strength = 30, float frequency = 0.38f)
    {
        if (AntibodyShakeBone != null)
        {
            var startYRot = this.AntibodyShakeBone.localEulerAngles.y;

            while (duration > 0f)
            {
                duration -= Time.deltaTime;
                AntibodyShakeBone.transform.localEulerAngles = 
                    new Vector3(AntibodyShakeBone.localEulerAngles.x, startYRot + Mathf.Sin(Time.time * (1/frequency)) * strength, AntibodyShakeBone.localEulerAngles.z);
                yield return null;
            }
        }

        Destroy(Antibody.gameObject);
        yield return null;
    }
    
    /// <summary>
    /// Reached through NotifyOnAntibodyAttached; each call replaces the timer, so a new antibody
    /// restarts the countdown.
    /// </summary>
    protected override void StartMutationTimer()
    {
        mutationTimer = ObdeliaTimer.StartGametimeTimer(mutationSystem.MutationTime);
    }
    
    protected override float GetDamage()
    {
        return Damage;
    }

    private void OnDestroy()
    {
        if (IsMarkedByAntibody && achChangeling == Singleton<AchievementManager>.Instance.Changeling) // IF enemy has been marked with antibody and didn't mutate, decrement
        {
            Singleton<AchievementManager>.Instance.NoMutation--;
            if (Singleton<AchievementManager>.Instance.NoMutation == 0)
            {
                Singleton<AchievementManager>.Instance.AchievementProgress(AchievementEnum.NoMutation);
            }
        }
    }
}
