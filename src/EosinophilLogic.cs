/*
 * Fires antibiotics at bacteria in its grid neighborhood, with a fire interval shortened by
 * THelper buffs on its floor cell. Update picks a target only when the shooter is off cooldown and
 * no shot is pending. ShootWithDelay then reserves the target, waits, fires and clears the pending
 * flag. UpdateStamp buff events reapply the buff when this unit's cell is in the affected
 * neighborhood, and Kill unsubscribes before destroying the object.
 */
using System; 
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Gamelogic.Grids;
using Random = UnityEngine.Random;

/// <summary>
/// Basic class for eosinophil cells. Has a 
/// SugarGenerator, AntibioticShooter
/// </summary>
public class EosinophilLogic : FriendlyUnit, IDowngradable, IKillable
{
    private SugarGenerator sugarGenerator;
    private AntibioticShooter antibioticShooter;

    public Transform sitter;

    private Animator animator;
    private bool shooting = false;

    void Start () 
    {
        OnBuiltSound.PlaySound(transform);
        UpdateStamp.OnNewBuff += NewBuff;

        this.sugarGenerator = GetComponent<SugarGenerator>();
        this.antibioticShooter = GetComponent<AntibioticShooter>();
        this.animator = GetComponentInChildren<Animator>();
        this.ApplyBuff();
        if (this.sugarGenerator == null)
        {
            Debug.LogError(gameObject + " needs a SugarGenerator component.", this);
        }
        if (this.antibioticShooter == null)
        {
            Debug.LogError(gameObject + " needs a AntibioticShooter component.", this);
        }
    }

    void Update () 
    {
        if (DisableBehaviour) {
            return;
        }
        // The shooting flag covers the 0.15 s wait before Shoot is called, so the same unit does
        // not start a second shot meanwhile.
        if(!antibioticShooter.IsOnCooldown && !this.shooting)
        {

            
            var target = GetClosestTarget();

            if (target != null)
            {
                StartCoroutine(this.ShootWithDelay(0.15f, target));
                
                if (sitter) {
                    if (animator) {
                        animator.SetTrigger("Spit");
                    }
                    sitter.LookAt(target.transform, Vector3.up);
                    
                    // This extra rotation is added on top of LookAt to orient the sitter model.
                    sitter.transform.Rotate(sitter.transform.eulerAngles.x - 90, 180,0);
                }
            }

        }

    }

    IEnumerator ShootWithDelay(float waitTime, Enemy target)
    {
        
        // Reserving the target makes GetClosestTarget, which skips reserved enemies, leave it
        // alone during the delay.
        target.IsReserved = true;
        this.shooting = true;
        
        
        yield return new WaitForSeconds(waitTime);
        // A target destroyed during the wait compares equal to null, and no shot is fired.
        if (target != null) {
            antibioticShooter.Shoot(target);
            sugarGenerator.OnCooldown = true;
   
        } else {
            Debug.Log("target has escaped!");
        }
    
        
        // The flag is cleared on both paths, so a lost target does not block later shots.
        this.shooting = false;
    }

    void NewBuff(FlatHexPoint point, IEnumerable<FlatHexPoint> neighborhood)
    {
        if(neighborhood.Contains(MyFlatHexPoint))
        {
            this.ApplyBuff();
        }
    }

    /// <summary>
    /// Uses the floorcells Thelper count to apply buffs
    /// </summary>
    void ApplyBuff()
    {
        int thelperCount = MyFloorCell.THelperBuff;
        if (thelperCount > 0)
        {
            // Each THelper multiplies the interval once; base 2, multiplier 0.8 and two helpers
            // give 2 × 0.64 = 1.28.
            antibioticShooter.FireInterval = antibioticShooter.BaseFireInterval * Mathf.Pow(antibioticShooter.THelperFireIntervalMultiplier, thelperCount);
        }
        else
        {
            antibioticShooter.FireInterval = antibioticShooter.BaseFireInterval;
        }
    }

    public Enemy GetClosestTarget()
    {
        var bacterias = EnemyContainer.Instance.GetEnemiesInNeighborhood(new Type[] { typeof(Bacteria) }, MyFlatHexPoint);
        // Returns the first suitable, unreserved bacterium in the order the container gives, or
        // null when there is none.
        return bacterias.FirstOrDefault(x => antibioticShooter.IsSuitableTarget(x) && !x.IsReserved);
    }

    public void Kill()
    {
        UpdateStamp.OnNewBuff -= NewBuff;
        Destroy(this.gameObject);
    }

    public void Downgrade()
    {
        this.Kill();
    }
}
