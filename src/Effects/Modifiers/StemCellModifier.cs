/*
 * On activation, applies each enabled stat once to the current stem cell, its sugar generator, the
 * sugar bank and the stem cell's CellWallSpawner. Deactivation leaves all of these values as set.
 */
using UnityEngine;

namespace Effects.Modifiers
{
    /// <summary>
    /// Modifier which modifies features of the StemCell.
    /// </summary>
    public class StemCellModifier : Modifier
    {
        public ModifierStat LeukocyteSpawnIntervalMultiplier;

        public ModifierStat InitialSugarMultiplier;

        public ModifierStat SugarDripIntervalMultiplier;

        public ModifierStat SugarDripAmountMultiplier;

        public ModifierStat HealthAmount;

        private StemCell stemCell;

        private CellWallSpawner cellWallSpawner;

        protected override void OnActivate()
        {
            stemCell = StemCell.CurrentStemCell.GetComponent<StemCell>();
            cellWallSpawner = stemCell.GetComponent<CellWallSpawner>();

            if (SugarDripAmountMultiplier.Enabled)
            {
                // The product is truncated. With a multiplier of 1.5, 2 becomes 3.
                stemCell.SugarGenerator.SugarDripAmount = (int)(stemCell.SugarGenerator.SugarDripAmount * SugarDripAmountMultiplier.Value);
            }

            if (SugarDripIntervalMultiplier.Enabled)
            {
                // The value is added to DripIntervalBoost rather than multiplied, so two
                // applications of 0.2 add 0.4.
                stemCell.SugarGenerator.DripIntervalBoost += SugarDripIntervalMultiplier.Value;
            }

            if (InitialSugarMultiplier.Enabled)
            {
                // Scales the sugar held at activation time and truncates the result: 150 at 1.5
                // becomes 225, and 5 at 1.5 becomes 7.
                SugarBank.Instance.SetSugarAmount((int)(SugarBank.Instance.GetSugarAmount() * InitialSugarMultiplier.Value));
            }

            if (LeukocyteSpawnIntervalMultiplier.Enabled)
            {
                // Multiplies the CellWallSpawner's initial spawn interval.
                cellWallSpawner.InitialSpawnInterval *= LeukocyteSpawnIntervalMultiplier.Value;
            }

            if (HealthAmount.Enabled)
            {
                // Sets the max health to HealthAmount itself, not to a multiple of the old value.
                stemCell.GetComponent<HealthSystem>().SetMaxHealth(HealthAmount.Value);
            }
        }

        protected override void OnDeactivate()
        {
        }
    }
}
