using UnityEngine;
using System.Linq;

namespace Effects.Filters
{
    /// <summary>
    /// Determines if Unit is an Enemy and passes filter if its type is one of types in the TypesToPass array.
    /// </summary>
    public class EnemyTypeFilter : Filter
    {
        /// <summary>
        /// Typenames(= prefab names) of the enemies that are allowed to pass the filter.
        /// </summary>
        public EnemyUnitNames[] TypesToPass;


        /// <summary>
        /// Only Enemy units can pass. Friendly units and any other Unit type always fail, even when
        /// TypesToPass would match.
        /// </summary>
        protected override bool OnTryPass(Unit target)
        {
            Enemy enemy = target as Enemy;
            if (enemy != null)
            {
                // An empty or null TypesToPass never lets anything pass. Null throws once Contains
                // is called.
                return TypesToPass.Contains(enemy.TypeName);
            }

            return false;
        }
    }
}
