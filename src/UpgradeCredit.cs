/*
 * Animates one credit slot on the sugar HUD: open slots sit at their authored position, and closed
 * ones slide away by disabledOffset. Setting Enabled starts an open or close coroutine only when
 * the state changes, and runningCoroutine stops any animation still running, so the last change
 * wins.
 */
using System.Collections;
using UnityEngine;

public class UpgradeCredit : MonoBehaviour {
    private RectTransform tr;
    private Vector3 originalPosition;
    private Coroutine rc;

    [SerializeField]
    private bool enabled;
    [SerializeField]
    private Vector2 disabledOffset = new Vector2(0f, 100f);
    [SerializeField]
    private float openSpeed = 0.1f;
    [SerializeField]
    private float closeSpeed = 0.1f;

    private Coroutine runningCoroutine {
        set {
            if(rc != null){
                StopCoroutine(rc);
            }
            rc = value;
        }
        get {
            return rc;
        }
    }

    void Start(){
        tr = GetComponent<RectTransform>();
        // The authored position is the open position; a slot serialized as closed is shifted by
        // the offset at Start.
        originalPosition = tr.localPosition; 

        if(enabled == false){
            tr.localPosition += (Vector3) disabledOffset;
        }
    }

    public bool Enabled {
        set {
            if(enabled == true && value == false) {
                CloseAnimation();
                enabled = value;
            } else if (enabled == false && value == true){
                OpenAnimation();
                enabled = value;
            }
        }
        get {
            return enabled;
        }
    }

    void CloseAnimation(){
        runningCoroutine = StartCoroutine(CloseAnimationIE());
    }

    IEnumerator CloseAnimationIE(){
        float endTime = Time.time + closeSpeed;

        Vector3 tPos = originalPosition + (Vector3) disabledOffset;

        while(Time.time < endTime){
            // The slide starts from the open position, not the current one, so a close that cuts
            // into a half-finished open jumps back first. With offset (0, 100) and closeSpeed 0.1,
            // the slot is 50 units up after 0.05 seconds.
            tr.localPosition = Vector3.Lerp(tPos, originalPosition, (endTime - Time.time) / closeSpeed);
            yield return null;
        }
        tr.localPosition = tPos;
        yield return null;
    }
    
    IEnumerator OpenAnimationIE(){
        float endTime = Time.time + openSpeed;

        // The slide starts from the current position, so an interrupted close reverses smoothly.
        Vector3 sPos = tr.localPosition;
        while(Time.time < endTime){
            tr.localPosition = Vector3.Lerp(originalPosition, sPos, (endTime - Time.time) / openSpeed);
            yield return null;
        }
        tr.localPosition = originalPosition;
        yield return null;
    }

    void OpenAnimation(){
        runningCoroutine = StartCoroutine(OpenAnimationIE());
    }
}
