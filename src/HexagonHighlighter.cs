using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places screen-space UI markers over world-space targets and destroys them on StopHighlight or
/// when this object is destroyed.
/// </summary>
public class HexagonHighlighter : MonoBehaviour
{
    // Prefab that will be spawned to highlight the targets.
    [Tooltip("Object used to highlight the target.")]
    public GameObject HighlightPrefab;
    public bool HighlightAtStart;
    public Transform[] WorldSpaceTargets;
    
    private List<GameObject> highlighterObjects = new List<GameObject>();

    private void Start()
    {
        if (HighlightAtStart)
        {
            Highlight();
        }
    }

    private void OnDestroy()
    {
        StopHighlight();
    }

    public void Highlight()
    {
        foreach (var target in WorldSpaceTargets)
        {
            HighlightTarget(target);
        }
    }

    /// <summary>
    /// The list is not cleared, so calling Highlight again keeps the references to the markers
    /// already destroyed.
    /// </summary>
    public void StopHighlight()
    {
        foreach (var highlighter in highlighterObjects)
        {
            Destroy(highlighter);
        }
    }

    private void HighlightTarget(Transform target)
    {
        // Spawn the prefab.
        var highlighter = Instantiate(HighlightPrefab, target.position, Quaternion.identity, transform);

        // Convert the position from world space to screen space.
        var screenPos = (Vector2) Camera.main.WorldToScreenPoint(target.position);

        // Set the position of the spawned canvas UI prefab.
        highlighter.transform.position = screenPos;
        highlighterObjects.Add(highlighter);
    }
}
