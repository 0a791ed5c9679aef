/*
 * While active, shows particles and listens for the affected unit's death. On death, if still
 * enabled, it asks the drop manager for a drop at the unit's cell with this queue position.
 * Destroy removes the listener.
 */
using Gamelogic.Grids;
using UnityEngine;

namespace Effects.Units.Modifiers
{
	/// <summary>
	/// Drops items when enemy unit dies.
	/// </summary>
	public class ItemDropper : UnitModifier
	{ 
		public ParticleSystem VisualisationParticles;

		[HideInInspector]
		public int DropQueuePosition;

		protected override void OnDeactivate()
		{
			VisualisationParticles.Stop();
		}

		protected override void OnActivate()
		{
			// Start particles
			VisualisationParticles.Play();

			// Subscribe to enemy's death event.
			AffectedUnit.HealthSystem.OnUnitDeath += OnAffectedUnitDeath;
		}

		void OnAffectedUnitDeath(Unit enemy)
		{
			if (this.IsEnabled)
				Singleton<DropManager>.Instance.CreateItemDropAt(
					Singleton<GridDataContainer>.Instance.Map[Singleton<GridDataContainer>.Instance.Map[gameObject.transform.position]]
					, this.DropQueuePosition);
		}

		private void OnDestroy()
		{  
			if (AffectedUnit != null)
			    AffectedUnit.HealthSystem.OnUnitDeath -= OnAffectedUnitDeath;
	    }	
    }
}
