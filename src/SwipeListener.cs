/*
 * Turns the first touch on screen into swipe events. When a touch begins, its position is recorded
 * and OnSwipeStart is raised; if the finger holds still, the gesture is dropped. When the touch
 * ends, its length and start point decide between OnSwipe with a direction and OnSwipeFailure.
 * Swipes can optionally be limited to this object's RectTransform, and touches that start inside
 * NoSwipeAreas are rejected.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class SwipeListener : MonoBehaviour {
  public enum SwipeDirection {
    Up,
    Down,
    Left,
    Right,
  }

  public delegate void SwipeEventHandler(SwipeDirection direction);

  /// <summary>
  /// These start as empty delegates, so they can be raised with no subscribers and no null check.
  /// </summary>
  public event SwipeEventHandler OnSwipe = (direction) => { };
  public event System.EventHandler OnSwipeFailure = (sender, args) => { };
  public event System.EventHandler OnSwipeStart = (sender, args) => { };

  /// <summary>
  /// Multiplied by Screen.dpi, so the threshold is in inches; at 5 and 326 dpi a swipe must be
  /// longer than 1630 pixels.
  /// </summary>
  public float MinSwipeDistance = 5f;

  public bool SwipeOnlyInTransform = false;
  public RectTransform[] NoSwipeAreas;

  private Vector2 swipeStart;
  private Vector2 swipeEnd;

  private bool swiping = false;

  // Update is called once per frame
  void Update () {
    if (Input.touchCount > 0) {
      Touch touch = Input.GetTouch(0);

      switch (touch.phase) {
        case TouchPhase.Began:
          TouchStart(touch);
          break;
        case TouchPhase.Stationary:
          // A stationary phase clears the flag, so a press, hold and release raises neither
          // OnSwipe nor OnSwipeFailure.
          swiping = false;
          break;
        case TouchPhase.Ended:
          TouchEnd(touch);
          DetectSwipe();
          break;
        default:
          break;
      }
    }
  }

  void TouchStart (Touch touch) {
    swipeStart = touch.position;
    swiping = true;
    OnSwipeStart(this, new System.EventArgs());
  }

  void TouchEnd (Touch touch) {
    swipeEnd = touch.position;
  }

  void DetectSwipe () {
    if (swiping) {
      float distance = (swipeEnd - swipeStart).magnitude;

      if ((SwipeOnlyInTransform && IsSwipeInsideTransform(swipeStart)) ||
          !SwipeOnlyInTransform) {

        // Only the start point is tested against the excluded areas; where the swipe ends does not
        // matter.
        if (distance > MinSwipeDistance * Screen.dpi && !IsInNoSwipeArea(swipeStart)) {
          SwipeDirection direction = GetSwipeDirection(swipeStart, swipeEnd);
          OnSwipe(direction);
        } else {
          OnSwipeFailure(this, new System.EventArgs());
        }
      } else {
        OnSwipeFailure(this, new System.EventArgs());
      }
    }
  }

  SwipeDirection GetSwipeDirection (Vector2 start, Vector2 end) {
    Vector2 swipe = end - start;
    Vector2 axis = Vector2.zero;

    // The longer axis wins, and a tie goes to the vertical axis. For example, a delta of (30, -40)
    // gives Down.
    if (Mathf.Abs(swipe.x) > Mathf.Abs(swipe.y)) {
      axis = Vector2.right * Mathf.Sign(swipe.x);
    } else {
      axis = Vector2.up * Mathf.Sign(swipe.y);
    }

    if (axis.x != 0 && axis.x > 0) {
      return SwipeDirection.Right;
    } else if (axis.x != 0 && axis.x <= 0) {
      return SwipeDirection.Left;
    } else if (axis.y != 0 && axis.y > 0) {
      return SwipeDirection.Up;
    } else {
      return SwipeDirection.Down;
    }
  }

  bool IsSwipeInsideTransform(Vector2 start) {
    // The cast holds because RequireComponent makes sure a RectTransform is present.
    return RectTransformUtility.RectangleContainsScreenPoint((RectTransform)gameObject.transform, start);
  }

  bool IsInNoSwipeArea(Vector2 start) {
    foreach (RectTransform rt in NoSwipeAreas) {
      if (RectTransformUtility.RectangleContainsScreenPoint(rt, start)) {
        return true;
      }
    }
    return false;
  }
}
