using UnityEngine;

namespace Effects.Modifiers
{ 
    /// <summary>
    /// General class that modifies properties of units. Filters units by UnitAffectingModifier.Filter and activates when certain (EventHook) events in the game occur.
    /// </summary>
    public abstract class UnitAffectingModifier : Modifier
    { 
        /// <summary>
        /// Chooses which global static event this modifier subscribes to.
        /// </summary>
        public enum EventHookType
        { 
            OnInstantiatedEnemy,
            OnFriendlyUpgrade,
            OnUnitDeath,
        }

        public Filters.Filter Filter;

        public EventHookType EventHook;

        /// <summary>
        /// Called when the IsEnabled is true and chosen EventHook method is hooked.
        /// </summary>
        /// <param name="unit">The unit that passed the filter.</param>
        protected abstract void EventHandler(Unit unit);

        /// <summary>
        /// Subscribes to a static event, so OnDeactivate must run before this object is destroyed,
        /// or the handler stays subscribed.
        /// </summary>
        protected override void OnActivate()
        {
            if (EventHook == EventHookType.OnInstantiatedEnemy)
            {
                EnemyInstantiator.OnEnemyInstantiated += UnitEventHandler;
            }
            else if (EventHook == EventHookType.OnFriendlyUpgrade)
            {
                CellWall.OnUpgrade += UnitEventHandler;
            }
            else if (EventHook == EventHookType.OnUnitDeath)
            {
                HealthSystem.OnAnyUnitDeath += UnitEventHandler;
            }
        }

        /// <summary>
        /// EventHook must be unchanged since activation, or the wrong event is unsubscribed.
        /// </summary>
        protected override void OnDeactivate()
        {
            if (EventHook == EventHookType.OnInstantiatedEnemy)
            {
                EnemyInstantiator.OnEnemyInstantiated -= UnitEventHandler;
            }
            else if (EventHook == EventHookType.OnFriendlyUpgrade)
            {
                CellWall.OnUpgrade -= UnitEventHandler;
            }
            else if (EventHook == EventHookType.OnUnitDeath)
            {
                HealthSystem.OnAnyUnitDeath -= UnitEventHandler;
            }
        }

        private void UnitEventHandler(Unit unit)
        {
            // Null units are ignored. A missing Filter throws, because TryPass is called on it.
            if (unit != null && Filter.TryPass(unit))
            {
                EventHandler(unit);
            }
        }
    }
}
