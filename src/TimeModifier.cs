/*
 * Keeps Unity's Time.timeScale in step with a set of live modifiers. Each modifier is built by a
 * static factory that registers it with a private singleton manager, and Revoke takes it out
 * again; every register or revoke recomputes the scale from scratch rather than adjusting it.
 * Override modifiers live on their own list and the newest one wins outright, while the rest are
 * applied in the order they were added, starting from 1. Callers must hold on to the returned
 * instance, as it is the only handle for revoking it.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimeModifier {
    public enum ModifierType
    {
        Add,        //These will all happen when calculating the timescale, with the order of how they were added
        Multiply,
        SetValue,
        Override    //The top one will be the final one for the timescale
    }

    public readonly float Value;
    public readonly ModifierType Type;

    private TimeModifier(ModifierType type, float value)
    {
        Value = value;
        Type = type;
    }

    /// <summary>
    /// For non-Override types only: an Override passed here is registered as Add with the same
    /// value.
    /// </summary>
    public static TimeModifier NewTimeModifier(ModifierType type, float value, float transition = 0.1f)
    {
        if(type == ModifierType.Override)
        {
            Debug.LogWarning("Override modifiers should be created through NewOverrideTimeModifier()! Defaulting to Add.");
            type = ModifierType.Add;
        }
        var tm = new TimeModifier(type, value);
        TimeModifierManager.RegisterModifier(tm);
        return tm;
    }

    public static TimeModifier NewOverrideTimeModifier(float value, float transition = 0.1f)
    {
        var tm = new TimeModifier(ModifierType.Override, value);
        TimeModifierManager.RegisterModifier(tm);
        return tm;
    }

    public void Revoke()
    {
        TimeModifierManager.RevokeModifier(this);
    }

    private class TimeModifierManager
    {
        private static TimeModifierManager instance;
        private List<TimeModifier> overrideStack = new List<TimeModifier>();
        /// <summary>
        /// Order in this list matters, since Add, Multiply and SetValue do not commute.
        /// </summary>
        private List<TimeModifier> modifierStack = new List<TimeModifier>();

        private static TimeModifierManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new TimeModifierManager();
                return instance;
            }
        }

        public static void RegisterModifier(TimeModifier tm)
        {
            Instance.Register(tm);
        }

        private void Register(TimeModifier tm)
        {
            if (tm.Type == ModifierType.Override)
                overrideStack.Add(tm);
            else
                modifierStack.Add(tm);
            RecalculateTimeScale();
        }

        public static void RevokeModifier(TimeModifier tm)
        {
            Instance.Revoke(tm);
        }

        private void Revoke(TimeModifier tm)
        {
            // List.Remove drops only the first matching reference and does nothing if the modifier
            // is absent, so a second Revoke just recomputes.
            if (tm.Type == ModifierType.Override)
                overrideStack.Remove(tm);
            else
                modifierStack.Remove(tm);
            RecalculateTimeScale();
        }

        private void RecalculateTimeScale()
        {
			//If there is an override on top, use it instead of additional modifiers
			if (overrideStack.Count > 0)
			{
				// The last registered override wins: with overrides 0 then 0.5 the scale is 0.5,
				// and revoking the 0.5 one brings back 0.
				Time.timeScale = overrideStack[overrideStack.Count - 1].Value;
				return;
            }

            float finalTimescale = 1.0f;

            // Folds the stack in insertion order: Add 0.5 then Multiply 2 gives (1 + 0.5) * 2 = 3,
            // the reverse order gives 1 * 2 + 0.5 = 2.5, and a SetValue discards everything before
            // it.
            for (int i = 0; i < modifierStack.Count; ++i)
            {
                switch (modifierStack[i].Type)
                {
                    case ModifierType.Add:
                        finalTimescale += modifierStack[i].Value;
                        break;
                    case ModifierType.Multiply:
                        finalTimescale *= modifierStack[i].Value;
                        break;
                    case ModifierType.SetValue:
                        finalTimescale = modifierStack[i].Value;
                        break;
                    case ModifierType.Override:
                        Debug.LogError("Timemodifiers of this type should not be on stack!");
                        break;
                }
            }

            if (finalTimescale < 0)
            {
                Time.timeScale = 1.0f;
                Debug.LogError("Timemodifier stack total is negative! Defaulting to 1.");
                return;
            }
            Time.timeScale = finalTimescale;

            // Always make sure the game freezes when needed.
            if (GameManager.Instance.CurrentGameState != GameDefines.GameState.GameplayScreen)
            {
                // Outside the gameplay screen the stack result is dropped for 1; the override
                // branch returns earlier, so overrides are not subject to this.
                Time.timeScale = 1f;
            }
        }
    }
}
