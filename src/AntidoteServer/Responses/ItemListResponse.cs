/*
 * Returns item snapshots together with a success flag for inventory-style requests.
 */
using UnityEngine;

namespace AntidoteServer.Responses
{
	public class ItemListResponse : Response
	{
		public readonly ItemResponse[] Items;

		public ItemListResponse(bool operationSuccess, ItemResponse[] items)
			: base(operationSuccess)
		{
			Items = items;
		}
	}
}
