/*
 * Declares a component whose constructor, Start and SetupGraphConnections do nothing.
 */
using UnityEngine;

public class UIEncyclopediaTree : MonoBehaviour {

    public UIEncyclopediaTree()
    {
    }

    void Start()
    {
	}

    public void SetupGraphConnections()
    {
    }
}
