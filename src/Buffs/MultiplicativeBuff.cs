namespace Buffs
{
    /// <summary>
    /// Multiplies the stat with a value.
    /// Multiplication is done in the second step, meaning that <see cref="AdditiveBuff"/> runs before.
    /// </summary>
    public class MultiplicativeBuff : Buff
    {
        public readonly float Multiplicator;

        public MultiplicativeBuff(float multiplicator) : this(multiplicator, 0)
        {
        }

        public MultiplicativeBuff(float multiplicator, int weight) : base(weight)
        {
            Multiplicator = multiplicator;
        }

        public override void Calculate(Stat stat)
        {
            // Scales the value accumulated so far. e.g. 10 + 5 then ×1.5 gives 22.5, and a
            // multiplicator of 0 zeroes it.
            stat.BuffedValue *= Multiplicator;
        }
    }
}
