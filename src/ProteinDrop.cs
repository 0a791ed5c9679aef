using AntidoteServer.Responses;
using UnityEngine;

public class ProteinDrop : ItemDrop
{
	public override void PickUp ()
	{
		// Unlike the base PickUp, this plays no Collect animation.
		Singleton<ServerManager>.Instance.PickUpProtein (this, PickUpComplete);
	}

	private void PickUpComplete (ProteinDrop drop, PlayerStatResponse response)
	{
		// A failed answer (the drop was gone from the server) leaves the protein.
		if (response.OperationSuccess)
		{
			Singleton<ProteinManager>.Instance.Protein = response.ProteinAmount;
		}
		// Removed immediately, whether or not the response succeeded.
		Destroy (gameObject);
	}
}
