/*
 * Shows the replay menus and spends charges to restart the current level. TryToReplay picks one of
 * four menus, based on whether the charge balance covers the selected level's cost and whether the
 * level is in game over or paused, and shows the background panel behind it. The button handlers
 * then do one of these: spend charge and reload, go back to level select, close, or hand off to
 * the charge purchase menu. Most of them finish with Deactivate, which hides every panel this
 * class holds.
 */
using UnityEngine;

public class ReplayChargeUI : Singleton<ReplayChargeUI> {
  [Tooltip("This menu will be opened when the user can afford replay during the game over screen")]
  public GameObject GameOverConfirmReplayMenu;
  [Tooltip("This menu will be opened when the user cannot afford replay during the game over screen")]
  public GameObject GameOverOutOfChargesReplayMenu;
  [Tooltip("This menu will be opened when the user can afford replay during the pause screen")]
  public GameObject PauseConfirmReplayMenu;
  [Tooltip("This menu will be opened when the user cannot afford replay during the pause screen")]
  public GameObject PauseOutOfChargesReplayMenu;
  [Tooltip("The background Panel")]
  public GameObject BgPanel;
  [Tooltip("The confirm exit menu")]
  public GameObject ConfirmExitMenu;
  [Tooltip("Confirm exit menu.")]
  public GameObject ConfirmReplayMenu;

  /// <summary>
  /// Set by TryToReplay and cleared by Deactivate, so DisableIfActive can skip hiding panels that
  /// are already hidden.
  /// </summary>
  private bool elementActive = false;

  public void Start() {
    // All panels start hidden, so nothing shows until TryToReplay runs.
    Deactivate();
    elementActive = false;
  }

  public void TryToReplay() {
    // A balance equal to the cost counts as affordable; for example, 3 charges against a cost of 3
    // opens a confirm menu.
    if (ChargeManager.Instance.AmountOfCharge >= LevelManager.Instance.CurrentlySelectedLevel.Data.Cost /* Use Up Charge */) {
      if (CurrentLevelStateManager.Instance.IsGameOver) {
        GameOverConfirmReplayMenu.SetActive(true);
      } else {
        PauseConfirmReplayMenu.SetActive(true);
      }
    } else {
      if (CurrentLevelStateManager.Instance.IsGameOver) {
        GameOverOutOfChargesReplayMenu.SetActive(true);
      } else {
        PauseOutOfChargesReplayMenu.SetActive(true);
      }
    }
    BgPanel.SetActive(true);
    elementActive = true;
  }

  //
  // Game Over Buttons
  //

  public void OnReplayClick() {
    SFXManager.Instance.GlobalButtonPress.PlaySound(transform);
    // TryToUseCharge checks the balance again at click time. The pause is cleared and the level
    // reloaded only when the charge is spent; otherwise the menus just close.
    if (ChargeManager.Instance.TryToUseCharge(LevelManager.Instance.CurrentlySelectedLevel.Data.Cost)) {
      GameManager.Instance.GamePaused = false;
      GameManager.Instance.ReloadLevel();
    } else {
      Debug.Log("Sanity check failed");
    }
    Deactivate();
  }

  public void OnConfirmReplayClick() {
    // Swaps whichever confirm menu is open for the second confirmation step. BgPanel stays visible
    // because Deactivate is not called here.
    GameOverConfirmReplayMenu.SetActive(false);
    PauseConfirmReplayMenu.SetActive(false);
    ConfirmReplayMenu.SetActive(true);
  }

  public void OnConfirmExitClick() {
    GameOverConfirmReplayMenu.SetActive(false);
    GameOverOutOfChargesReplayMenu.SetActive(false);
    ConfirmExitMenu.SetActive(true);
  }

  //
  // Game Over Buttons
  //

  public void OnBackToMenuClick() {
    SFXManager.Instance.GlobalButtonPress.PlaySound(transform);
    Deactivate();
    GameManager.Instance.GamePaused = false;
    GameManager.Instance.LoadLevelSelect();
  }

  public void OnBackClick() {
    SFXManager.Instance.GlobalButtonPress.PlaySound(transform);
    Deactivate();
    GameManager.Instance.GamePaused = false;
  }

  public void OnBuyChargesClick() {
    // The purchase menu belongs to ChargeManager's UI, so these panels are hidden once it has been
    // asked to open.
    ChargeManager.Instance.UIRef.OpenOutOfChargesMenu();
    Deactivate();
  }

  public void Deactivate() {
    BgPanel.SetActive(false);
    GameOverConfirmReplayMenu.SetActive(false);
    GameOverOutOfChargesReplayMenu.SetActive(false);
    PauseOutOfChargesReplayMenu.SetActive(false);
    PauseConfirmReplayMenu.SetActive(false);
    ConfirmReplayMenu.SetActive(false);
    ConfirmExitMenu.SetActive(false);
    elementActive = false;
  }

  public void DisableIfActive() {
    // Lets outside code close the replay UI without resetting panels that are not showing.
    if (elementActive) {
      Deactivate();
    }
  }
}
