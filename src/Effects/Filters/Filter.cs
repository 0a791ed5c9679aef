using UnityEngine;

namespace Effects.Filters
{
    /// <summary>
    /// Base for unit filters. Subclasses supply OnTryPass, and TryPass adds the FilterEnabled
    /// bypass on top of it.
    /// </summary>
    public abstract class Filter : MonoBehaviour
    {
        /// <summary>
        /// When NOT checked, all units pass the filter.
        /// </summary>
        [Tooltip("When NOT checked, all units pass the filter.")]
        public bool FilterEnabled = true;


        /// <summary>
        /// Whether the unit passes the filter or not. If disabled, always true.
        /// </summary>
        /// <param name="target">The target to be tested.</param>
        /// <returns></returns>
        public bool TryPass(Unit target)
        {
            // OnTryPass runs only when the filter is enabled, so its type checks and casts are
            // skipped while it is disabled.
            if (FilterEnabled)
            {
                return OnTryPass(target);
            }

            return true;
        }

        /// <summary>
        /// How the filter determines if the target should pass.
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        protected abstract bool OnTryPass(Unit target);

    }
}
