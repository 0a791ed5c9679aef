using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The upgrade menu of a tapped cell wall (pressed and released on it): the BuyUpgrade buttons of the units its current
/// unit can become, and the sell button. A wall at its last upgrade shows the max-upgrades splat instead. A tap anywhere
/// else closes the menu.
/// </summary>
public class UpgradeGUI : Singleton<UpgradeGUI>
{
	[Serializable]
	public class UpgradeMenu
	{
		public UnitNames Unit;
		public GameObject Buttons;
	}

	public GameObject Panel;
	[Tooltip("The buttons shown for each unit a wall can hold.")]
	public List<UpgradeMenu> Menus;

	public CellWall Candidate { get; private set; }

	private CellWall pressed;

	public bool IsActive
	{
		get { return Candidate != null; }
	}

	private void Awake()
	{
		InputShouter.OnMouseDown += Pressed;
		InputShouter.OnMouseUp += Tapped;
		CellWall.OnUpgrade += Upgraded;
		Panel.SetActive(false);
	}

	private void OnDestroy()
	{
		InputShouter.OnMouseDown -= Pressed;
		InputShouter.OnMouseUp -= Tapped;
		CellWall.OnUpgrade -= Upgraded;
	}

	private void Pressed(CellInteractionEventArgs args)
	{
		pressed = WallHit(args);
	}

	private void Tapped(CellInteractionEventArgs args)
	{
		if (EventSystem.current.IsPointerOverGameObject())
		{
			return;
		}

		CellWall wall = WallHit(args);
		if (IsActive || wall == null || wall != pressed)
		{
			Deactivate();
		}
		else if (wall.MaxUpgradesReached)
		{
			Singleton<SplatManager>.Instance.ShowSplat(SplatType.MaxUpgradesReached, wall.transform.position);
		}
		else
		{
			Candidate = wall;
			Menus.ForEach(menu => menu.Buttons.SetActive(menu.Unit == wall.CurrentState.Identifier));
			Panel.SetActive(true);
		}
	}

	private static CellWall WallHit(CellInteractionEventArgs args)
	{
		return args.HitObject != null ? args.HitObject.GetComponentInParent<CellWall>() : null;
	}

	public void Deactivate()
	{
		Candidate = null;
		Panel.SetActive(false);
	}

	/// <summary>
	/// Sells the wall for the sugar its unit cost.
	/// </summary>
	public void Sell()
	{
		FriendlyContainer.Instance.SellFriendlyUnit(Candidate.MyFlatHexPoint);
		Deactivate();
	}

	private void Upgraded(FriendlyUnit unit)
	{
		if (IsActive && unit.transform.parent == Candidate.transform)
		{
			Singleton<SplatManager>.Instance.ShowSplat(SplatType.SugarSpent, Candidate.transform.position, Candidate.CurrentState.Cost);
		}
	}
}
