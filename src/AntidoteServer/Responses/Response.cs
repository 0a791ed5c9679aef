/*
 * Serves as the base response that every request result carries, holding only whether the
 * operation succeeded.
 */
using UnityEngine;

namespace AntidoteServer.Responses
{
	public class Response
	{
		public readonly bool OperationSuccess;

		public Response(bool operationSuccess)
		{
			OperationSuccess = operationSuccess;
		}
	}
}
