using UnityEngine;

public class FailsafeDebugDestructor : MonoBehaviour {

	// Use this for initialization
	void Awake () {

		if(!Debug.isDebugBuild)
		{
			// Deactivating first stops the object's other components from running before the
			// deferred Destroy takes effect.
			gameObject.SetActive(false);
			Destroy(gameObject);
		}
	}
}
