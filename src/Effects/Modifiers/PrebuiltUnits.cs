/*
 * On activation and on deactivation, collects every PreBuiltUnit in the scene and iterates over
 * them.
 */
using UnityEngine;

namespace Effects.Modifiers
{
    public class PrebuiltUnits : Modifier
    {
        protected override void OnDeactivate()
        {
            foreach (PreBuiltUnit prebuilt in GetPreBuiltUnits())
            {
            }
        }

        protected override void OnActivate()
        {
            foreach (PreBuiltUnit prebuilt in GetPreBuiltUnits())
            {
            }
        }
        
        private PreBuiltUnit[] GetPreBuiltUnits()
        {
            // FindObjectsOfType searches the whole scene and by default returns only active
            // objects.
            return FindObjectsOfType<PreBuiltUnit>();
        }

    }
}
