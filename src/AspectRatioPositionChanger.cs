/*
 * Moves this object once, at start, to a preset position chosen from the aspect of the first
 * camera found in it or its children.
 */
using UnityEngine;

public class AspectRatioPositionChanger : MonoBehaviour {

    private const float fourByThree = 4f / 3f;
    private const float threeByTwo = 3f / 2f;
    private const float closeToZero = .001f;

    public Vector3 FourByThreeCameraPosition;
    public Vector3 ThreeByTwoCameraPosition;

	// Use this for initialization
	void Start () {

        Camera camera = GetComponentInChildren<Camera>();
        
        // The difference is not taken as absolute, so any aspect up to 4:3 plus 0.001 takes this
        // branch; e.g. 1.25 gives about -0.08 and picks the 4:3 position.
        if( camera.aspect - fourByThree < closeToZero)
        {
            transform.position = FourByThreeCameraPosition;
        }
        else if (camera.aspect - threeByTwo < closeToZero)
        {
            transform.position = ThreeByTwoCameraPosition;
        }
        else
        {
            transform.position = Vector3.zero;
        }
	}
}
