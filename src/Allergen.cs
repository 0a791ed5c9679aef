/*
 * Enemy with a fixed damage value that plays a sound each time that damage is read. From start
 * until destroy it listens for path changes. When the changed cell is its own and holds an
 * antidote, it damages itself by its full maximum health.
 */
using Gamelogic.Grids;
using UnityEngine;

public class Allergen : Enemy, IKillable
{
    public float Damage;
    public AudioEvent OnDamageSound;
	
    protected override void ChildStart()
    {
        UpdateStamp.OnPathChanged += OnPathChanged;
    }

    protected override void EnemyBehavior()
    { }

    protected override float GetDamage()
    {
        OnDamageSound.PlaySound(this.transform);
        return Damage;
    }

    private void OnPathChanged(FlatHexPoint point)
    {
        if (point == this.MyFlatHexPoint && MyFloorCell.AntidoteObject != null)
        {
            HealthSystem.DamageEnemy(HealthSystem.GetMaxHealth());
        }
    }

    private void OnDestroy()
    {
        UpdateStamp.OnPathChanged -= OnPathChanged;
    }
}
