using IAP.Products;
using UnityEngine;

namespace IAP
{
	/// <summary>
	/// Raises the silo's regeneration buff and the silo and player protein capacity when bought
	/// (ServerMockUp.BuyProteinRegenMultiplier).
	/// </summary>
	[CreateAssetMenu(fileName = "ProteinMachineUpgrade", menuName = "Antidote/IAP/Protein Machine Upgrade")]
	public class ProteinMachineUpgrade : StoreProduct
	{
		public float RateMultiplierBonus;
		public uint CapacityFlatBonus;
	}
}
