/*
 * Shows an extra prefab as a child of the unit while the modifier is active, keeping it upright in
 * world space. Activation creates it and deactivation destroys it.
 */
using UnityEngine;

namespace Effects.Units.Modifiers
{
    /// <summary>
    /// Sets visualisation of unit to AdditionalVisualPrefab that rotates so that it is always facing up. Useful for 3D-particle systems.
    /// </summary>
    public class AdditionalVisual : UnitModifier
    {
        public GameObject AdditionalVisualPrefab;

        public bool FreezeRotation;

        private GameObject visualisation;

        private void LateUpdate()
        {
            if (visualisation != null)
            {
                // Running in LateUpdate overrides the rotation inherited from the parent after
                // this frame's updates, so the visual always faces along world forward with world
                // up.
                visualisation.transform.rotation = Quaternion.LookRotation(Vector3.forward, Vector3.up);
            }
        }

        protected override void OnActivate()
        {
            if (AdditionalVisualPrefab != null)
            {
                visualisation = Instantiate(AdditionalVisualPrefab);
                visualisation .transform.SetParent(transform);
                // The offset is in the parent's local space, so the parent's scale changes the
                // height.
                visualisation.transform.localPosition = new Vector3(0, 2, 0);
            }
        }

        protected override void OnDeactivate()
        {
            if (visualisation != null)
            {
                Destroy(visualisation);
            }
        }
    }
}
