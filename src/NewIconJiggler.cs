/*
 * Bobs a UI element up and down every frame by adding a curve value, scaled by JiggleStrength, to
 * the local y it had at Start.
 */
using UnityEngine;

public class NewIconJiggler : MonoBehaviour
{
    public AnimationCurve HeightJigglePattern;
    public float JiggleStrength = 5;
    
    private float originalY;
    private RectTransform target;

    void Start()
    {
        target = this.GetComponent<RectTransform>();
        originalY = target.localPosition.y;
    }
  
    void Update()
    {
        Vector3 position = target.localPosition;
        // With the curve at 0.4 and strength 5, the icon sits 2 units above its start; as
        // Time.time keeps growing, the curve's wrap mode decides whether the motion repeats.
        position.y = HeightJigglePattern.Evaluate(Time.time) * JiggleStrength + originalY;
        target.localPosition = position;
    }
}
