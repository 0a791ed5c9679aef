using UnityEngine;

/// <summary>
/// Base class for all effects. These are applied by external objects and allow one to modify their behaviour in custom ways. This allows for powerful structures to be created because modularity.
/// </summary>
namespace Effects
{
    /// <summary>
    /// Generic base for effects tagged by a type identifier of type T. Its modifiers are the
    /// Modifier components on the same GameObject, fetched on each access.
    /// </summary>
    public abstract class Effect<T> : MonoBehaviour
    {
        public T TypeIdentifier;

        public string Name;

		public Modifier[] Modifiers
		{
			get { return GetComponents<Modifier>(); }
		}

		public virtual void Activate()
		{
			// Modifiers are activated in component order. Subclasses that override Activate
			// without calling base skip them.
			foreach (var modifier in Modifiers)
			{
				modifier.Activate();
			}
		}

		public virtual void Deactivate()
		{
			foreach (var modifier in Modifiers)
			{
				modifier.Deactivate();
			}
		}
	}
}
