using System.Collections.Generic;
using System.Linq;

namespace Buffs
{
    /// <summary>
    /// A value and the buffs on it.
    /// </summary>
    public class Stat
    {
        public float BaseValue;
        public readonly List<Buff> Buffs = new List<Buff>();

        public float BuffedValue { get; set; }

        /// <summary>
        /// From the base value: the additive buffs, then the multiplicative ones, then the custom ones.
        /// </summary>
        public float CalculateBuffedValue()
        {
            BuffedValue = BaseValue;
            foreach (Buff buff in Buffs.OfType<AdditiveBuff>().Concat<Buff>(Buffs.OfType<MultiplicativeBuff>()).Concat(Buffs.OfType<CustomBuff>()))
            {
                buff.Calculate(this);
            }
            return BuffedValue;
        }
    }
}
