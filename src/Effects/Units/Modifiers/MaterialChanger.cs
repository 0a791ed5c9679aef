using System.Linq;
using UnityEngine;

namespace Effects.Units.Modifiers
{
	/// <summary>
	/// Changes unit's body material
	/// </summary>
	public class MaterialChanger : UnitModifier
	{
		[SerializeField] Material hardeningMaterial;

		[HideInInspector]
		public SkinnedMeshRenderer modifierRenderer;

		public bool sharedMaterial = false;
		
		public Material HardeningMaterial
		{
			get
			{
				// Once sharedMaterial is true, every later read returns the same material, and
				// SetTexture below changes it for every unit that uses it. No material means no copy.
				if (sharedMaterial || hardeningMaterial == null)
				{
					return hardeningMaterial;
				}
				
				// By default each modifier copies the material once and then sets the flag, so
				// later reads return this copy instead of making a new one.
				hardeningMaterial = new Material(hardeningMaterial);
				sharedMaterial = true;
				
				return hardeningMaterial;
			}
			set { hardeningMaterial = value; }
		}

		protected override void OnActivate()
		{
			modifierRenderer =
				AffectedUnit.GetComponentInChildren<SkinnedMeshRenderer>();
			
			// Add hardening material to unit.
			if (modifierRenderer != null && HardeningMaterial != null)
			{
				// One slot larger than the current set, so the hardening material goes on as an
				// extra layer on top of the existing ones.
				var newMaterials = new Material[modifierRenderer.sharedMaterials.Length + 1];

				for (var i = 0; i < modifierRenderer.sharedMaterials.Length; i++)
				{
					newMaterials[i] = modifierRenderer.sharedMaterials[i];
				}

				var material = HardeningMaterial;

				// Uses the first material that has _BaseTexture as the mask; First throws if none
				// of them has it.
				material.SetTexture("_Mask", modifierRenderer.sharedMaterials.Where(x => x.HasProperty("_BaseTexture")).First().GetTexture("_BaseTexture"));
				
				newMaterials[modifierRenderer.sharedMaterials.Length] = material;

				modifierRenderer.sharedMaterials = newMaterials;
			}
		} 

        protected override void OnDeactivate()
        {
        }	
    }
}
