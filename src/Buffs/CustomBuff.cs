namespace Buffs
{
    /// <summary>
    /// Delegate Buff that calls the delegate with the stat in question on <see cref="Stat.CalculateBuffedValue"/>
    /// </summary>
    public class CustomBuff : Buff
    { 
        public readonly System.Action<Stat> BuffLogic;

        public CustomBuff(System.Action<Stat> buffLogic) : this(buffLogic, 0)
        {
        }

        public CustomBuff(System.Action<Stat> buffLogic, int weight) : base( weight)
        {
            BuffLogic = buffLogic;
        }

        public override void Calculate(Stat stat)
        {
            // The delegate may change BuffedValue or any other member of stat, and a null delegate
            // throws here.
            BuffLogic(stat);
        }
    }
}
