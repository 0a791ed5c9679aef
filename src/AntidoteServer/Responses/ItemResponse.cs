/*
 * Gives an immutable snapshot of one item as a response, with a success flag. The stabilization
 * progress is computed when the response is built and does not update afterwards.
 */
using UnityEngine;

namespace AntidoteServer.Responses
{
	public class ItemResponse : Response
	{
		public readonly Loadout.ItemType TypeIdentifier;
		public readonly string ServerInstanceIdentifier;
		public readonly float Seed;
		public readonly float StabilizationProgress;
		public readonly bool Stabilized;

		public ItemResponse(bool operationSuccess, Loadout.ItemType typeIdentifier, string serverInstanceIdentifier, float seed, float stabilizationProgress, bool stabilized)
			: base(operationSuccess)
		{
			TypeIdentifier = typeIdentifier;
			ServerInstanceIdentifier = serverInstanceIdentifier;
			Seed = seed;
			StabilizationProgress = stabilizationProgress;
			Stabilized = stabilized;
		}

		/// <summary>
		/// Used for failures; every item field keeps its default value: a null id, zero seed and
		/// zero progress.
		/// </summary>
		public ItemResponse(bool operationSuccess)
			: base(operationSuccess)
		{
		}
	}
}
