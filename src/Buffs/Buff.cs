namespace Buffs
{ 
    /// <summary>
    /// Base type for Buffs.
    /// </summary>
    public abstract class Buff
    {
        /// <summary>
        /// Stored for callers; Buff itself never reads it.
        /// </summary>
        public readonly int Weight;

        /// <summary>
        /// Does the calculation on a stat.
        /// </summary>
        /// <param name="stat"></param>
        public abstract void Calculate(Stat stat);

        public Buff(int weight)
        {
            Weight = weight;
        }
    }
}
