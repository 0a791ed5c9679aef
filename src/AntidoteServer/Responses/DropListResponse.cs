/*
 * Carries the result of a level-drop request: the overall success flag and one entry per drop
 * created.
 */
using UnityEngine;

namespace AntidoteServer.Responses
{
	public class DropResponse : Response
	{
		/// <summary>
		/// A plain string here, unlike the enum used by ItemResponse.
		/// </summary>
		public readonly string TypeIdentifier;
		public readonly string ServerInstanceIdentifier;

		public DropResponse(bool operationSuccess, string typeIdentifier, string serverInstanceIdentifier)
			: base(operationSuccess)
		{
			TypeIdentifier = typeIdentifier;
			ServerInstanceIdentifier = serverInstanceIdentifier;
		}
	}
	public class DropListResponse : Response
	{
		public readonly DropResponse[] Drops;

		public DropListResponse(bool operationSuccess, DropResponse[] drops)
			: base(operationSuccess)
		{
			Drops = drops;
		}
	}
}
