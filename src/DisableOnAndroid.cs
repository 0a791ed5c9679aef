using JetBrains.Annotations;
using UnityEngine;

public class DisableOnAndroid : MonoBehaviour
{
	[UsedImplicitly]
	private void Awake ()
	{
		// Removes the whole GameObject, children included, as soon as it wakes.
		Destroy (gameObject);
	}
}
