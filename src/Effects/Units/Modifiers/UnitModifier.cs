/*
 * Base for modifiers on the Unit found on this object or its nearest parent, looked up on every
 * access.
 */
using UnityEngine;

namespace Effects.Units.Modifiers
{
	public abstract class UnitModifier : Modifier
	{
		public Unit AffectedUnit { get { return GetComponentInParent<Unit>(); } }
	}
}
