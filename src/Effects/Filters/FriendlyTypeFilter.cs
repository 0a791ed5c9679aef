using UnityEngine;
using System.Linq;

namespace Effects.Filters
{
    /// <summary>
    /// Determines if Unit is a FriendlyUnit and passes filter if the current state of its cell wall is one of types in the TypesToPass array.
    /// </summary>
    public class FriendlyTypeFilter : Filter
    {
        /// <summary>
        /// Typenames of the friendly units that are allowed to pass the filter.
        /// </summary>
        public UnitNames[] TypesToPass;


        protected override bool OnTryPass(Unit target)
        {
            // Enemies and other non-friendly units fail here, before any CellWall lookup.
            FriendlyUnit friendly = target as FriendlyUnit;
            if (friendly != null)
            {
                // Matches on the current state of the parent CellWall, not on the unit's own type.
                // Throws if the friendly has no CellWall among its parents.
                return TypesToPass.Contains(friendly.GetComponentInParent<CellWall>().CurrentState.Identifier);
            }

            return false;
        }
    }
}
