/*
 * Mirrors the current stem cell's wall spawner in the HUD. Every frame, the spinner shows the
 * normalized spawn time left. When the spawned count changes, the icon bounces on the increase or
 * decrease curve, one wall icon is enabled per wall, the overflow credit marks counts above the
 * icon total, and Amount is updated. The spawner is looked up in Update until it is found.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UICellWall : Singleton<UICellWall> {

  public Text Amount;
  public RectTransform SugarIcon;

  [SerializeField]
  private AnimationCurve increasedBounce;
  [SerializeField]
  private AnimationCurve decreasedBounce;
  [SerializeField]
  private Image wallProgressSpinner;
  [SerializeField]
  private List<UpgradeCredit> wallIcons;
  [SerializeField]
  private UpgradeCredit overFlowCredit;

  private int lastAmount = 0;
  private int wallAmount = 0;
  private float spinnerTargetAmount = 0.0f;
  private Vector3 iconStartSize;

  private CellWallSpawner cellWallSpawner;
  private GameManager gm;

  // Use this for initialization
  void Start () {
    gm = GameManager.Instance;

    if (SugarIcon != null) {
      // Stores the icon's base scale, which BounceIcon multiplies and restores at the end.
      iconStartSize = SugarIcon.localScale;
    }
  }

  // Update is called once per frame
  void Update () {
    if (gm != null && cellWallSpawner != null) {
      // Update the spinner for the next one
      wallProgressSpinner.fillAmount = cellWallSpawner.NormalizedSpawnTimeLeft;

      wallAmount = cellWallSpawner.SpawnedAmount;

      if (wallAmount != lastAmount) {
        if (wallAmount > lastAmount) {
          // A curve needs at least two keys to have a duration; with fewer keys, no bounce plays.
          if (increasedBounce.length > 1) {
            StartCoroutine(BounceIcon(increasedBounce));
          }
        } else {
          if (decreasedBounce.length > 1) {
            StartCoroutine(BounceIcon(decreasedBounce));
          }
        }

        // We always have upgrades gain a single icon each
        int leftOver = wallAmount;

        // For example, 5 walls with 3 icons turns the overflow credit on. If Amount exists,
        // leftOver is set to 0 and all icons are turned off; if it does not, all 3 icons are
        // turned on.
        if (leftOver > wallIcons.Count) {
          if (overFlowCredit != null) {
            overFlowCredit.Enabled = true;
          }

          // Update the amount text if present
          if (Amount != null) {
            Amount.text = leftOver.ToString();
            // Clear the left over because we've already displayed it.
            leftOver = 0;
          }
        } else {
          if (overFlowCredit != null) {
            overFlowCredit.Enabled = false;
          }
        }

        for (int i = 0; i < wallIcons.Count; i++) {
          if (leftOver > 0) {
            wallIcons[i].Enabled = true;
            leftOver--;
          } else {
            wallIcons[i].Enabled = false;
          }
        }

        if (Amount != null) {
          Amount.text = Mathf.Abs(wallAmount).ToString();
        }

        lastAmount = wallAmount;
      }
    } else {
      gm = GameManager.Instance;
      // This retries every frame while either reference is missing, and it needs
      // StemCell.CurrentStemCell to be set.
      cellWallSpawner = StemCell.CurrentStemCell.GetComponentInChildren<CellWallSpawner>();
    }
	}

  IEnumerator BounceIcon (AnimationCurve curve) {
    float startTime = Time.time;
    // The bounce lasts until the time of the last key. Each frame the scale is the start size
    // times the curve value.
    float duration = curve.keys[curve.length - 1].time;

    while (Time.time < startTime + duration) {
      SugarIcon.transform.localScale = iconStartSize * curve.Evaluate(Time.time - startTime);
      yield return null;
    }

    SugarIcon.transform.localScale = iconStartSize;
    yield return null;
  }
}
