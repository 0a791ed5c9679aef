/*
 * Hides or shows everything under Container by switching all its mesh and skinned mesh renderers
 * off or on; the GameObjects stay active, so their scripts and colliders keep working.
 */
using UnityEngine;

public class MeshHider : MonoBehaviour
{
    public GameObject Container;
    
    public void Hide()
    {
        SetVisible(false);
    }

    public void Show()
    {
        SetVisible(true);
    }

    private void SetVisible(bool state)
    {
        // GetComponentsInChildren also finds Container's own renderers, but skips renderers on
        // inactive children.
        foreach (var m in Container.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>())
            m.enabled = state;
        foreach (var m in Container.gameObject.GetComponentsInChildren<MeshRenderer>())
            m.enabled = state;
    }
}
