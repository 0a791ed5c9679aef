namespace Buffs
{ 
    /// <summary>
    /// Adds a flat value to a stat.
    /// Addition is added in the first step, meaning that it can be changed by <see cref="MultiplicativeBuff"/>
    /// </summary>
    public class AdditiveBuff : Buff
    { 
        public readonly float Addition;

        /// <summary>
        /// Weight defaults to 0.
        /// </summary>
        public AdditiveBuff(float addition) : this(addition, 0)
        {
        }

        public AdditiveBuff(float addition, int weight) : base( weight)
        {
            Addition = addition;
        }

        /// <summary>
        /// Adds to whatever BuffedValue holds at call time. e.g. base 10 with +5 and then ×2 gives
        /// 30.
        /// </summary>
        public override void Calculate(Stat stat)
        {
            stat.BuffedValue += Addition;
        }
    }
}
