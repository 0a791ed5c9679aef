/*
 * Spawns a splat popup for a game event at a world position. The position is projected to screen
 * space through the main camera, the prefab for the event type is instantiated there, and the copy
 * is parented under this manager's object. Only the sugar spent and sugar refunded splats receive
 * textValue through SetTextTarget; every other type ignores it.
 */
using UnityEngine;

public class SplatManager : Singleton<SplatManager> {
    private const string UnrecognizedSplatTypeError = "That's not a splat type I recognize.";

    public Splat SugarSplat;
    public Splat SugarSpentSplat;
    public Splat SugarRefundedSplat;
    public Splat DamageSplat;
    public Splat NotEnoughSugarSplat;
    public Splat MaxUpgradesReachedSplat;

    public void ShowSplat(SplatType type, Vector3 position, int textValue = 0) {
        Vector3 projectedPosition = RectTransformUtility.WorldToScreenPoint(Camera.main, position);
        Splat mySplat = null;

        switch (type) {
            case SplatType.SugarGenerated:
                mySplat = Instantiate(SugarSplat, projectedPosition, Quaternion.identity);

                break;

            case SplatType.SugarSpent:
                mySplat = Instantiate(SugarSpentSplat, projectedPosition, Quaternion.identity);
                mySplat.SetTextTarget(textValue);
                
                break;

            case SplatType.SugarRefunded:
                mySplat = Instantiate(SugarRefundedSplat, projectedPosition, Quaternion.identity);
                mySplat.SetTextTarget(textValue);

                break;

            case SplatType.FriendlyDamaged:
                mySplat = Instantiate(DamageSplat, projectedPosition, Quaternion.identity);

                break;

            case SplatType.NotEnoughSugar:
                mySplat = Instantiate(NotEnoughSugarSplat, projectedPosition, Quaternion.identity);

                break;

            case SplatType.MaxUpgradesReached:

                mySplat = Instantiate(MaxUpgradesReachedSplat, projectedPosition, Quaternion.identity);

                break;

            default:

                Debug.LogError(UnrecognizedSplatTypeError);
                // Unknown types log an error and return before the parenting step, so a null splat
                // is never touched.
                return;
        }

        // With worldPositionStays false the local values are kept, so the next line puts the splat
        // back at the projected screen point.
        mySplat.transform.SetParent(gameObject.transform, false);
        mySplat.transform.position = projectedPosition;

    }



}
