namespace Effects.Filters
{ 
    /// <summary>
    /// Unit passes filter only if it does not have HardenedEffect but has a mutation with FilterMutationStrainIdentifier and type name of FilterTypeName.
    /// </summary>
    public class HardenedFilter : Filter
    { 
        public int FilterMutationStrainIdentifier;

        public EnemyUnitNames FilterTypeName;

        /// <summary>
        /// Passes only unhardened enemies whose mutation strain and type both match the configured
        /// values.
        /// </summary>
        protected override bool OnTryPass(Unit target)
        { 
            // A direct cast, so a non-Enemy target throws instead of failing the filter.
            var enemy = (Enemy)target;
            var mutation = target.GetComponent<Mutation>();
            
            // The strain is compared only after the null check, so a target without a Mutation
            // fails instead of throwing.
            return !target.HasEffect(Units.UnitEffectType.HardenedEffect) 
                && mutation != null && mutation.CurrentMutation.StrainIdentifier == FilterMutationStrainIdentifier
                && enemy.TypeName == FilterTypeName;
        }
    }
}
