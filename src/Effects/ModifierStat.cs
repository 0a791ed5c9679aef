/*
 * Holds a serializable stat whose value is a base value times a multiplier sampled from a curve at
 * a seed. Randomize must run before Value is read; until then the unserialized multiplier is 0, so
 * Value returns 0.
 */
namespace Effects
{
    using UnityEngine;

    [System.Serializable]
    public class ModifierStat
    {
        public string Name;
        [SerializeField]
        private float baseValue;
        public AnimationCurve SeedMultiplierCurve;
        public ValueUnit Unit;
        public bool RoundedValue;
        [Tooltip("When not enabled, not shown in the item details and return null if value is used.")]
        public bool Enabled = true;
        public bool Hidden;

        private float SeedMultiplier;

        public ModifierStat()
            : this(string.Empty)
        {
        }

        public ModifierStat(string name)
            : this(name, false)
        {
        }

        public ModifierStat(string name, bool roundedValue)
            : this(name, ValueUnit.None, roundedValue)
        {
        }

        public ModifierStat(string name, ValueUnit unit)
            : this(name, unit, false)
        {
        }

        public ModifierStat(string name, ValueUnit unit, bool roundedValue)
        {
            this.Name = name;
            this.Unit = unit;
            this.RoundedValue = roundedValue;
            // Every constructor chains here, so baseValue starts at 1 unless the serialized field
            // overrides it.
            this.baseValue = 1;
        }

        public float Value
        {
            get
            {
                // A disabled stat only logs an error and still returns the computed number.
                if (!Enabled)
                {
                    Debug.LogError("Modifier " + Name + "is used, but marked as disabled!");
                }
                    
                var result = baseValue * SeedMultiplier;
                // For example, baseValue 3 times multiplier 0.9 gives 2.7, which rounds to 3.
                return RoundedValue ? Mathf.Round(result) : result;
            }
        }


        public void Randomize(float seed)
        {
            SeedMultiplier = SeedMultiplierCurve.Evaluate(seed);
        }
    }
}
