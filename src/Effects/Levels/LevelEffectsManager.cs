using System;

using UnityEngine;
using System.Linq;

namespace Effects.Levels
{   
    /// <summary>
    /// Keeps track of current level effects and handles creation and removal of level effects.
    /// </summary>
	class LevelEffectsManager : Singleton<LevelEffectsManager>
	{
		/// <summary>
		/// Rebuilt from the child hierarchy on every access, so the effects list is never cached,
		/// and indices refer to the current child order.
		/// </summary>
		private LevelEffect[] LevelEffects
		{
			get { return GetComponentsInChildren<LevelEffect>(); }
		}
        

		/// <summary>
		/// Adds new level effect.
		/// </summary>
		/// <param name="effectPrefab">Effect prefab</param>
		/// <returns>Instance of the effect</returns>
		public LevelEffect AddEffect(LevelEffect effectPrefab)
		{
			return AddEffect(effectPrefab, null);
		}

		/// <summary>
		/// Adds new level effect. Optionally takes a function that initializes the effect.
		/// </summary>
		/// <param name="effectPrefab">Effect prefabs</param>
		/// <param name="initializingMethod">Function for initializing the effect</param>
		/// <returns>Instance of the effect</returns>
		public LevelEffect AddEffect(LevelEffect effectPrefab, Action<LevelEffect> initializingMethod)
		{
			// The initializer runs before Activate, so configuration such as filter values is in
			// place when the effect subscribes to events.
			var effect = CreateEffect(effectPrefab);

			if (initializingMethod != null)
			{
				initializingMethod(effect);
			}

            effect.Activate();

			return effect;
		}

        /// <summary>
        /// Activate all active level effects.
        /// </summary>
        public void ActivateLevelEffects()
        {
            foreach (var effect in LevelEffects)
            {
                effect.Activate();
            }
        }

        /// <summary>
        /// Deactivate all active level effects.
        /// </summary>
        public void DeactivateLevelEffects()
        {
            foreach (var effect in LevelEffects)
            {
                effect.Deactivate();
            }
        }

        /// <summary>
        /// Remove all active level effects.
        /// </summary>
        public void RemoveLevelEffects()
        {
            // Destroy is deferred to the end of the frame, so the effect objects still exist for
            // the rest of this call.
            foreach (var effect in LevelEffects)
			{
                effect.Deactivate();
				Destroy(effect.gameObject);
            }
        }
		
		public bool HasEffect(LevelEffect effect)
		{
		    return LevelEffects.Contains(effect);
		}

		public bool HasEffect(LevelEffectType effectType)
		{
			var effects = LevelEffects.ToList();
			int index = effects.FindIndex(i => i.TypeIdentifier == effectType);
			return index != -1;
		}

		/// <summary>
		/// Removes only the first effect of this type. Any further duplicates stay active.
		/// </summary>
		public void RemoveEffect(LevelEffectType effectType)
		{
			var effects = LevelEffects.ToList();
			int index = effects.FindIndex(i => i.TypeIdentifier == effectType);
			if (index >= 0)
			{
				// Reads the property a second time. The index is valid because the child order has
				// not changed since FindIndex ran.
				var effect = LevelEffects[index];
				effect.Deactivate();
				Destroy(effect.gameObject);
			}
		}

		private LevelEffect CreateEffect(LevelEffect effectPrefab)
		{
			// Each effect is a separate child of the manager, which is what lets LevelEffects find
			// it.
			var effectClone = Instantiate(effectPrefab.gameObject);
			effectClone.transform.SetParent(transform);
			effectClone.transform.localPosition = Vector3.zero;
			
			return effectClone.GetComponent<LevelEffect>();
		}

	}
}
