using JetBrains.Annotations;
using UnityEngine;

public class DisableOnAndroid : MonoBehaviour
{
	[UsedImplicitly]
	private void Awake ()
	{
		// On Android, removes the whole GameObject, children included, as soon as it wakes.
		if (Application.platform == RuntimePlatform.Android)
		{
			Destroy (gameObject);
		}
	}
}
