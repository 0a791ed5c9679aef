/*
 * Reaches an arm out to an enemy and pulls it back, shrinking it on the way, then hands control
 * back through a callback. Grab marks the enemy, records it with its original scale, reserves it
 * and starts the GrabAnimation coroutine. Afterwards the caller uses KillTarget or ReleaseTarget;
 * ReleaseTarget clears the reservation flags and can restore the recorded scale. Only one target
 * is held at a time.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Pulling animation and logic for units whose role is to consume enemies.
/// </summary>
public class Grabber : MonoBehaviour
{
    /// <summary>
    /// Selects which local scale axis of the arm is stretched during the grab.
    /// </summary>
    private enum extendAxis
    {
        x,
        y,
        z
    };

    [SerializeField]
    private extendAxis axis = extendAxis.z;

    public GameObject MyArm;
    public float GrabDuration = 0.4f;
    public float ExtendMultiplier = 1f;
    public float TargetScaleTo;
    public float BaseSize;
    public bool HideArm = true;

    [SerializeField]
    private AudioEvent OnGrab;

    private Enemy currentTarget;
    public bool Busy
    {
        get { return this.currentTarget != null; }
    }

    private Vector3 currentTargetScale;
    private Quaternion startRotation;

    void Start()
    {
        if (HideArm && MyArm != null)
        {
            MyArm.SetRenderers(false);
        }
    }

    /// <summary>
    /// Start grabbing a target
    /// </summary>
    /// <param name="target">The target</param>
    /// <param name="grabFinishedCallback">Callback to call when grab is complete</param>
    /// <param name="delayTime">Delay before the grab starts</param>
    public void Grab(Enemy target, Action grabFinishedCallback, float delayTime)
    {
        // Grabbed is called before the busy check, so the enemy is notified even when this grabber
        // ignores the request.
        target.Grabbed();
        if (this.currentTarget == null)
        {

            this.SetCurrentTarget(target);

            StartCoroutine(GrabAnimation(currentTarget.gameObject, grabFinishedCallback, delayTime));
        }


    }

    public void Grab(Enemy target, Action grabFinishedCallback)
    {
        Grab(target, grabFinishedCallback, 0f);
    }

    /// <summary>
    /// Release current target after grabcentering has finished without consuming the enemy.
    /// </summary>
    public void ReleaseTarget(bool returnToOriginalSize)
    {
        if (this.currentTarget != null)
        {
            currentTarget.IsReserved = false;
            currentTarget.IsBeingEaten = false;
            currentTarget.Holder = null;
            if (returnToOriginalSize)
            {
                // Restores the scale recorded in SetCurrentTarget, undoing the shrink applied
                // during the animation.
                currentTarget.transform.localScale = currentTargetScale;
            }
        }
        currentTarget = null;
        if (HideArm && MyArm != null)
        {
            MyArm.SetRenderers(false);
        }
    }

    /// <summary>
    /// The target is not cleared here, so Busy stays true until ReleaseTarget is called.
    /// </summary>
    public void KillTarget()
    {
        if (currentTarget != null)
        {
            currentTarget.Kill();
            if (HideArm && MyArm != null)
            {
                MyArm.SetRenderers(false);
            }
        }
    }

    void SetCurrentTarget(Enemy target)
    {
        currentTarget = target;
        currentTargetScale = target.transform.localScale;
        currentTarget.IsReserved = true;
        currentTarget.IsBeingEaten = true;

        // The arm is shown whatever HideArm says, and the animation hides it again at the end.
        MyArm.SetRenderers(true);
    }

    // The actual grab animation
    IEnumerator GrabAnimation(GameObject go, Action grabFinishedCallback, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        // A target destroyed during the delay is not reached for; the callback still runs and the
        // arm is hidden.
        if (go == null)
        {
            grabFinishedCallback();
            MyArm.GetComponentsInChildren<Renderer>().ToList().ForEach(x => x.enabled = false);
            yield break;
        }
        // The direction points from the arm to the enemy's centre, its position raised by CenterY.
        Vector3 vDir = go.transform.position + new Vector3(0f, go.GetComponent<Enemy>().CenterY) - MyArm.transform.position;
        vDir.Normalize();

        Vector3 vPosition = MyArm.transform.position;
        startRotation = MyArm.transform.rotation;

        MyArm.GetComponentsInChildren<Renderer>().ToList().ForEach(x => x.enabled = true);
        MyArm.transform.LookAt(new Vector3(go.transform.position.x, go.transform.position.y, go.transform.position.z));
        float AnimationTime = GrabDuration;
        float AnimationCounter = 0.0f;

        float Scale = 0f;
        float Ratio = 0.0f;

        // The full reach is the distance to the enemy times ExtendMultiplier.
        float ArmRadius = Vector3.Distance(go.transform.position, transform.position) * ExtendMultiplier;
        Vector3 vS = MyArm.transform.localScale;

        if (OnGrab != null)
        {
            OnGrab.PlaySound(transform);
        }

        // The loop ends early if the enemy is destroyed mid-grab.
        while (AnimationCounter < AnimationTime && go != null)
        {
            AnimationCounter += Time.deltaTime;
            Ratio = AnimationCounter / AnimationTime;

            if (Ratio > 1f) { Ratio = 1f; }

            // sin(Ratio·π) goes 0→1→0, so the arm stretches from BaseSize to ArmRadius at the
            // halfway point and retracts again. At Ratio 0.75, sin ≈ 0.707 gives about 70% of the
            // way toward ArmRadius.
            Scale = Mathf.Lerp(BaseSize, ArmRadius, Mathf.Sin(Ratio * Mathf.PI));
            
            switch (axis)
            {
                case extendAxis.x:
                    vS.x = Scale;
                    break;
                case extendAxis.y:
                    vS.y = Scale;
                    break;
                case extendAxis.z:
                    vS.z = Scale;
                    break;
            }
            MyArm.transform.localScale = vS;


            // In the second half the enemy rides the retracting arm tip and shrinks toward
            // TargetScaleTo times its original scale. Example: TargetScaleTo 0.5 and Ratio 0.75
            // give SizeScale 0.5, change 0.25 and 0.75 of the original scale.
            if (Ratio >= .5f && go != null)
            {
                float SizeScale = (1f - Ratio) * 2f;
                float SizeScaleChange = (1f - TargetScaleTo) * (1f - SizeScale);

                Vector3 vGrabPos = vPosition + (vDir * Scale);
                go.transform.position = vGrabPos;
                go.transform.localScale = currentTargetScale * (1f - SizeScaleChange);
            }

            yield return null;
        }

        if (currentTarget != null)
        { 
        currentTarget.transform.position = currentTarget.gameObject.transform.position;
        }
        // The callback runs whether or not the enemy survived the animation.
        grabFinishedCallback();
        MyArm.GetComponentsInChildren<Renderer>().ToList().ForEach(x => x.enabled = false);
        // Restores the rotation recorded before LookAt turned the arm.
        MyArm.transform.rotation = startRotation;
        yield return null;
    }

    void OnDestroy()
    {
        if (MyArm != null)
        {
            // The arm object is destroyed together with this component.
            Destroy(MyArm);
        }
                
    }
}
