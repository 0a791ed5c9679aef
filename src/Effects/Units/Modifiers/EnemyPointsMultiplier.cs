namespace Effects.Units.Modifiers
{
	/// <summary>
	/// Multiplies the points value of an enemy unit.
	/// </summary>
	public class EnemyPointsMultiplier : UnitModifier
	{
		public float PointsMultiplier;

		protected override void OnActivate()
		{
			var enemyUnit = AffectedUnit as Enemy;
			// The cast to int truncates, so 5 points times 1.5 gives 7, not 8.
			enemyUnit.PointsValue = (int)(enemyUnit.PointsValue * PointsMultiplier);
		}

		protected override void OnDeactivate()
		{
		}
	}
}
