/*
 * Spawns a Marker prefab HeightOffset along the unit's up axis, parents it to the unit, and
 * destroys it with the unit.
 */
using UnityEngine;

public class AntibodySystem : MonoBehaviour
{
	public float AntibodyFactor = 1.0f;

	public float HeightOffset;

	public GameObject Marker;
	private GameObject marker;

	private void Start()
	{
		marker = Instantiate(Marker, this.transform.position + this.transform.up * HeightOffset, this.transform.rotation);
		marker.transform.parent = this.transform;
	}

	private void OnDestroy()
	{
		if (marker != null)
		{
			Destroy(marker);
		}
	}
}
