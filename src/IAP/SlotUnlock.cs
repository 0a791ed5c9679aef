using IAP.Products;
using UnityEngine;

namespace IAP
{
	/// <summary>
	/// Adds Amount loadout slots when bought (ServerMockUp.BuySlotUnlock).
	/// </summary>
	[CreateAssetMenu(fileName = "SlotUnlock", menuName = "Antidote/IAP/Slot Unlock")]
	public class SlotUnlock : StoreProduct
	{
		public uint Amount;
	}
}
