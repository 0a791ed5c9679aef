using System;
using Gamelogic.Grids;
using UnityEngine;

/// <summary>
/// Hit points of a unit root (cell wall, enemy, stem cell, infection). Reaching 0 kills it once: both death events,
/// then the object's IKillable.Kill; an enemy is destroyed, a friendly also gives up its hex.
/// </summary>
public class HealthSystem : MonoBehaviour
{
	public float MaxHitpoints;

	[Tooltip("Shown on the damage renderer while the unit is hurt.")]
	[SerializeField]
	private Material damageMaterial;
	[SerializeField]
	private Renderer damageRenderer;

	private Material undamagedMaterial;
	private float upgradeBoost;
	private bool killed;

	/// <summary>
	/// Raised with the new hit points whenever they change.
	/// </summary>
	public event Action<float> HealthChanged;
	public event Action<Unit> OnUnitDeath;
	public static event Action<Unit> OnAnyUnitDeath;

	public float CurrentHitpoints { get; private set; }

	private void Awake()
	{
		CurrentHitpoints = MaxHitpoints;
		if (damageRenderer != null)
		{
			undamagedMaterial = damageRenderer.sharedMaterial;
		}
	}

	public float GetHealth()
	{
		return CurrentHitpoints;
	}

	public float GetMaxHealth()
	{
		return MaxHitpoints;
	}

	/// <summary>
	/// Changes the maximum; the hit points keep their share of it.
	/// </summary>
	public void SetMaxHealth(float value)
	{
		float share = MaxHitpoints > 0 ? CurrentHitpoints / MaxHitpoints : 1f;
		MaxHitpoints = value;
		SetHitpoints(share * value);
	}

	public void Heal(float amount)
	{
		SetHitpoints(CurrentHitpoints + amount);
	}

	/// <summary>
	/// Replaces the previous boost of the maximum; a gain heals as much.
	/// </summary>
	public void UpgradeBoost(float boost)
	{
		float gain = boost - upgradeBoost;
		upgradeBoost = boost;
		MaxHitpoints += gain;
		SetHitpoints(CurrentHitpoints + Mathf.Max(gain, 0f));
	}

	public void SetCurrentDamageMaterial(Material material, Renderer rend)
	{
		damageMaterial = material;
		damageRenderer = rend;
		undamagedMaterial = rend != null ? rend.sharedMaterial : null;
		ShowDamage();
	}

	public bool IsDead()
	{
		return CurrentHitpoints <= 0;
	}

	public void DamageEnemy(float damage)
	{
		SetHitpoints(CurrentHitpoints - damage);
		if (IsDead())
		{
			InstakillEnemy();
		}
	}

	public void DamageFriendly(float damage)
	{
		SetHitpoints(CurrentHitpoints - damage);
		if (IsDead())
		{
			InstakillFriendly();
		}
	}

	/// <summary>
	/// Kills and destroys the enemy or infection; an infection leaves EnemyContainer.Infections.
	/// </summary>
	public void InstakillEnemy()
	{
		if (!Die())
		{
			return;
		}
		Infection infection = GetComponent<Infection>();
		if (infection != null)
		{
			EnemyContainer.Instance.Infections.Remove(infection);
			// Infection.Kill frees its hex and then calls this; only a kill that starts here must still run it.
			if (GridDataContainer.Instance.Grid[GridDataContainer.Instance.Map[transform.position]].Infection == gameObject)
			{
				infection.Kill();
			}
		}
		else
		{
			GetComponent<IKillable>().Kill();
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// Kills the friendly: it leaves FriendlyContainer and frees its hex, then its own and its child unit's Kill run.
	/// </summary>
	public void InstakillFriendly()
	{
		if (!Die())
		{
			return;
		}
		FriendlyUnit friendly = GetComponent<FriendlyUnit>();
		if (friendly != null)
		{
			FriendlyContainer.Instance.Friendlies.Remove(friendly);
			FlatHexPoint point = friendly.MyFlatHexPoint;
			GridDataContainer.Instance.UpdateFloorCell(point, null, null, 1, false);
			UpdateStamp.PathChanged(point);
		}
		GetComponent<IKillable>().Kill();
		foreach (IKillable killable in GetComponentsInChildren<IKillable>())
		{
			if (((Component)killable).gameObject != gameObject)
			{
				killable.Kill();
			}
		}
	}

	/// <summary>
	/// Zeroes the hit points and raises the death events, once; false if already dead.
	/// </summary>
	private bool Die()
	{
		if (killed)
		{
			return false;
		}
		killed = true;
		SetHitpoints(0f);
		Unit unit = GetComponent<Unit>();
		OnUnitDeath?.Invoke(unit);
		OnAnyUnitDeath?.Invoke(unit);
		return true;
	}

	private void SetHitpoints(float value)
	{
		CurrentHitpoints = Mathf.Clamp(value, 0f, MaxHitpoints);
		HealthChanged?.Invoke(CurrentHitpoints);
		ShowDamage();
	}

	private void ShowDamage()
	{
		if (damageMaterial != null && damageRenderer != null)
		{
			damageRenderer.sharedMaterial = CurrentHitpoints < MaxHitpoints ? damageMaterial : undamagedMaterial;
		}
	}
}
