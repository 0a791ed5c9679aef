/*
 * Base for grid units that carry effects as child objects. Effects are instantiated from prefabs,
 * parented under the unit, optionally set up by a callback, and then activated. Effect queries and
 * removals scan the unit's current children on every call instead of keeping a list. The unit's
 * floor cell and hex point are derived from its world position through the shared grid container's
 * map.
 */
using UnityEngine;
using GameResources;
using Effects.Units;
using Gamelogic.Grids;

public abstract class Unit : MonoBehaviour 
{
    [HideInInspector]
    public bool IsReserved;
    public HealthSystem HealthSystem 
	{
		get 
		{
            // Falls back to a parent's HealthSystem when the unit object has none of its own. The
            // engine's null test is used, since ?? would take a missing component's placeholder.
            HealthSystem own = GetComponent<HealthSystem>();
            return own != null ? own : GetComponentInParent<HealthSystem>();
		}
	}

    public UnitEffect[] Effects
    {
        get
        {
            return GetComponentsInChildren<UnitEffect>();
        }
    }
    public UnitEffect AddEffect(UnitEffect effectPrefab)     
    {
        return AddEffect(effectPrefab, null);
    }

    /// <summary>
    /// The initializer runs before Activate, so it can set values that activation relies on.
    /// Passing null skips it.
    /// </summary>
    public UnitEffect AddEffect(UnitEffect effectPrefab, System.Action<UnitEffect> initializingMethod)
    {
        var effect = CreateEffect(effectPrefab);
        if (initializingMethod != null)
        {
            initializingMethod(effect);
        }

        effect.Activate();

        return effect;
    }

    public bool HasEffect(UnitEffect effect)
    {
        foreach (var envEffect in Effects)
        {
            if (envEffect == effect)
            {
                return true;
            }
        }

        return false;
    }

    public bool HasEffect(UnitEffectType effectType)
    {
        foreach (var effect in Effects)
        {
            if (effect.TypeIdentifier == effectType)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Matches by type identifier, not by instance, so every attached effect of the same type is
    /// destroyed, not only the one passed in.
    /// </summary>
    public void RemoveEffect(UnitEffect effect)
    {
        foreach (var envEffect in Effects)
        {
            if (envEffect.TypeIdentifier == effect.TypeIdentifier)
            {
                // Unity defers Destroy to the end of the frame, so Effects and HasEffect still
                // report the effect until then.
                Destroy(envEffect.gameObject);
            }
        }
    }

    public void RemoveEffect(UnitEffectType effectType)
    {
        foreach (var effect in Effects)
        {
            if (effect.TypeIdentifier == effectType)
            {
                Destroy(effect.gameObject);
            }
        }
    }

    private UnitEffect CreateEffect(UnitEffect effectPrefab)
    {
        var effectObj = Instantiate(effectPrefab.gameObject);
        // SetParent keeps the world position by default, so the local position is zeroed
        // afterwards to place the effect at the unit's origin.
        effectObj.transform.SetParent(transform);
        effectObj.transform.localPosition = Vector3.zero;

        return effectObj.GetComponent<UnitEffect>();
    }


    public FloorCell MyFloorCell
    {
        get
        {
            FlatHexPoint p = GridDataContainer.Instance.Map[transform.position];
            return GridDataContainer.Instance.Grid[p];
        }
    }
    public Gamelogic.Grids.FlatHexPoint MyFlatHexPoint { get { return GridDataContainer.Instance.Map[transform.position]; } }
}
