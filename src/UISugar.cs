/*
 * Drives the sugar HUD. Each frame it polls SugarBank, and when the amount changes it bounces the
 * icon, animates a radial spinner for progress toward the next credit, and opens one UpgradeCredit
 * slot per whole credit. Credits are counted in UpgradeManager's single cost, so every upgrade
 * must share one price. ErrorFlash plays a separate out-of-sugar effect and restores the icon
 * afterwards.
 */
using System.Collections;
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class UISugar : Singleton<UISugar> {
    public Text Amount;
    public RectTransform SugarIcon;

    [SerializeField]
    private AnimationCurve increasedBounce;
    [SerializeField]
    private AnimationCurve decreasedBounce;
    [SerializeField]
    private AnimationCurve outOfSugarBounce;
    [SerializeField]
    private Transform outOfSugarAnimationTarget;
    [SerializeField]
    private Color outOfSugarColor;
    [SerializeField]
    private Image sugarProgressSpinner;
    [SerializeField]
    private List<UpgradeCredit> upgradeCredits;
    [SerializeField]
    private UpgradeCredit overFlowCredit;

    private Color originalColor;

    private float lastAmount;
    private int sugarAmount;
    private float unitCost;
    private float spinnerTargetAmount;
    private Vector3 iconStartSize;
    private Vector3 outOfSugarTransformOriginalSize;
    private Coroutine spinnerLerp;
    private int singleCost;
    private GameManager gm;
    private Color iconOldCol;
    private Color iconOldOlCol;
    private Coroutine bounce;

    public float ErrorFlashTimer = 0.5f;

    void Start(){
        // singleCost must be above zero, because UpdateCredits divides by it with integer / and %,
        // which throw on zero.
        singleCost = UpgradeManager.Instance.SingleCost;
        gm = GameManager.Instance;
        if(outOfSugarAnimationTarget != null){
            outOfSugarTransformOriginalSize = outOfSugarAnimationTarget.localScale;
        }
        if(SugarIcon != null){
            iconStartSize = SugarIcon.localScale;
        }

        if(UpgradeManager.Instance.UseSingleCost == false){
            Debug.LogError("Unit costs are not same! New pricetag-free UI can't operate!");
        }
    }

    void Update(){
        if(gm != null && SugarBank.Instance != null){
            sugarAmount = SugarBank.Instance.GetSugarAmount();
            if(sugarAmount != lastAmount){
                UpdateCredits(sugarAmount);
            }
        } else {
            // While either GameManager or SugarBank is missing, the GameManager is looked up again
            // every frame.
            gm = GameManager.Instance;
        }
    }

    void ResetCredits(UnityEngine.SceneManagement.Scene a, UnityEngine.SceneManagement.Scene b){
        upgradeCredits.ForEach(x => x.Enabled = false);
    }

    void UpdateCredits(int sugarAmount){
        // Snapping the spinner to the interrupted lerp's target means the new lerp or snap starts
        // from a settled value.
        if(spinnerLerp != null){
            StopCoroutine(spinnerLerp);
            sugarProgressSpinner.fillAmount = spinnerTargetAmount;
        }
        // How much have we gathered each increment
        // do an animation by running time from 0 to 1
        // and the amount gathered this level of banking
        // lerping that
        if(sugarAmount > lastAmount){
            if(increasedBounce.length > 1){
                StartCoroutine(BounceIcon(increasedBounce));
            }
            // Fraction toward the next credit: with singleCost 10 and 23 sugar, 23 % 10 = 3 gives
            // 0.3.
            spinnerTargetAmount = (sugarAmount % singleCost) / (float) singleCost;
            spinnerLerp = StartCoroutine(SpinnerLerp(spinnerTargetAmount,1f));
        } else {
            if(decreasedBounce.length > 1){
                StartCoroutine(BounceIcon(decreasedBounce));
            }
            // A decrease snaps the spinner straight to the new fraction, without a lerp.
            sugarProgressSpinner.fillAmount = (sugarAmount % singleCost) / (float) singleCost;
            spinnerTargetAmount = sugarProgressSpinner.fillAmount;
        }

        int showedSpaces = (sugarAmount / singleCost);

        // With 3 slots and singleCost 10, 45 sugar gives 4, more than fit, so the overflow credit
        // opens, Amount shows 4 and all 3 slots close. Amount is written only in this case.
        if(showedSpaces > upgradeCredits.Count) {
            if(overFlowCredit != null){
                overFlowCredit.Enabled = true;
            }
            if(Amount != null){
                Amount.text = showedSpaces.ToString();
            }
            showedSpaces = 0;

        } else {
            if(overFlowCredit != null){
                overFlowCredit.Enabled = false;
            }
        }

        // Slots open from index 0 upward, one per credit; with 20 sugar and cost 10, the first two
        // open and the rest close.
        for(int i = 0; i < upgradeCredits.Count; i++){
            if(showedSpaces > 0){
                upgradeCredits[i].Enabled = true;
                showedSpaces--;
            } else {
                upgradeCredits[i].Enabled = false;
            }
        }

        lastAmount = sugarAmount;
    }

    IEnumerator SpinnerLerp(float targetAmount, float speed){
        if(sugarProgressSpinner == null)yield break;

        float startAmount = sugarProgressSpinner.fillAmount;
        // speed is seconds per full turn of the spinner: going from 0.8 to 0.1 takes 0.7 × 1 = 0.7
        // seconds.
        float duration = Math.Abs(targetAmount - startAmount) * speed;
        float endTime = Time.time + duration;
        // A target within 0.005 of empty or full snaps the spinner to 0 instead of lerping, so an
        // exact multiple of the cost shows an empty ring.
        if(targetAmount < 0.005f || targetAmount > 0.995){
            sugarProgressSpinner.fillAmount = 0;
        } else {
            while(Time.time < endTime){
                // t falls from 1 to 0, moving the fill from startAmount to targetAmount; equal
                // amounts give zero duration, so the loop is skipped.
                sugarProgressSpinner.fillAmount = Mathf.Lerp(targetAmount, startAmount, (endTime - Time.time) / duration );
                yield return null;
            }
            sugarProgressSpinner.fillAmount = targetAmount;
        }
        yield return null;
    }

    IEnumerator BounceIcon(AnimationCurve curve){
        float startTime = Time.time;
        // The last key's time is the bounce length. These coroutines are not stored, so
        // overlapping bounces each write the scale and each restore it at the end.
        float duration = curve.keys[curve.length-1].time;
        while(Time.time < startTime + duration) {
            SugarIcon.transform.localScale = iconStartSize * curve.Evaluate(Time.time - startTime);
            yield return null;
        }
        SugarIcon.transform.localScale = iconStartSize;
        yield return null;
    }

    IEnumerator OutOfSugarVisuals(AnimationCurve curve){
        float startTime = Time.time;
        // Saves the icon colour and outline colour before tinting, so they can be restored when
        // the effect ends or is cut short.
        iconOldCol = SugarIcon.GetComponent<Image>().color;
        SugarIcon.GetComponent<Image>().color = outOfSugarColor;

        iconOldOlCol = ChangeOutlineColor(SugarIcon.gameObject, Color.white);
        float duration = curve.keys[curve.length-1].time;
        while(Time.time < startTime + duration) {
            if(outOfSugarAnimationTarget != null){
                outOfSugarAnimationTarget.transform.localScale = outOfSugarTransformOriginalSize * curve.Evaluate(Time.time - startTime);
            }
            yield return null;
        }

        ChangeOutlineColor(SugarIcon.gameObject, iconOldOlCol);
        SugarIcon.GetComponent<Image>().color = iconOldCol;


        yield return null;
    }

    void ResetOoSVisuals(){
        ChangeOutlineColor(SugarIcon.gameObject, iconOldOlCol);
        SugarIcon.GetComponent<Image>().color = iconOldCol;
    }

    /// <summary>
    /// Prefers a NicerOutline, falls back to Outline, and returns the previous effect colour, or
    /// black when the object has neither.
    /// </summary>
    Color ChangeOutlineColor(GameObject gameObject, Color color){
        Color returnValue = Color.black;
        var nicerOutline = gameObject.GetComponent<NicerOutline>();
        if(nicerOutline != null){
            returnValue = nicerOutline.effectColor;
            nicerOutline.effectColor = color;
        } else {
            var outline = gameObject.GetComponent<Outline>();
            if(outline != null){
                returnValue = outline.effectColor;
                outline.effectColor = color;
            }
        }
        return returnValue;
    }

    public void ErrorFlash(){
        // Restoring the colours before restarting matters, because the next OutOfSugarVisuals
        // saves the current colours, which would otherwise be the out-of-sugar tint.
        if(bounce != null){
            StopCoroutine(bounce);
            ResetOoSVisuals();
        }

        if(outOfSugarBounce.keys.Length > 1){
            bounce = StartCoroutine(OutOfSugarVisuals(outOfSugarBounce));
        }
    }
}
