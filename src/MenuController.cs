/*
 * Singleton in-game menu hub: it builds the won, lost and wave-indicator menus as children from
 * prefabs, sets up the overlay and level labels at start, and switches between overlay, pause, won
 * and lost views. Escape closes or steps back in an open encyclopedia, and otherwise flips
 * GameManager's pause flag. The pause menu shows or hides through ShowPauseMenu and HidePauseMenu,
 * which also stop or restart ScoreTracker scoring. The buttons for restart, level select,
 * encyclopedia, loadout and mute go to the matching managers, and the mute icons are redrawn from
 * the managers' flags after each toggle.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using Persistence;
using UnityEngine;
using UnityEngine.UI;

public class MenuController : Singleton<MenuController>
{
    [Header("Menu objects")]
    public GameObject GameWonMenuPrefab;
    [HideInInspector]
    public GameObject GameWonMenu;
    
    public GameObject GameLostMenuPrefab;
    [HideInInspector]
    public GameObject GameLostMenu;
    
    public GameObject InGameOverlay;
    public GameObject PauseMenu;
    public GameObject TapToPlaceTimerMenu;
    public GameObject TapToPlaceTimerMenu2;
    public GameObject ScoreCanvas;
    public GameObject SugarCanvas;

    public bool CenteredUpgradeGUIToggle;

    public GameObject WaveIndicatorPrefab;

    [HideInInspector]
    public GameObject WaveIndicator;
    public GameObject OutOfChargesMenu;
    
    [Header("Dynamic pause button variables")]
    public Image PauseButtonImage;

    public Sprite PauseImage;
    public Sprite PlayImage;

    [Header("Audio")] 
    public AudioEvent GameLost;
    public AudioEvent GameWon;
    public GameObject SoundsMutedIcon;
    public GameObject SoundIcon;
    public GameObject MusicMutedIcon;
    public GameObject MusicIcon;

    public Text CurrentLevelNumber;
    public Text CurrentLevelName;

    private void Awake()
    {
        // The duplicate check passes when exactly one MenuController is in the scene or this one
        // is the Instance; otherwise the object is queued for destruction at the end of the frame.
        var allMenuControllers = FindObjectsOfType<MenuController>();
        if (allMenuControllers.Count() != 1 && Instance != this)
        {
            Debug.LogError("ERROR: there are two in game menus in this scene. Destroying this one.");
            Destroy(gameObject);
        }

        // The menus are made in Awake, so GameWonMenu and GameLostMenu exist before Start hides
        // them and before any won or lost call can reach them.
        GameWonMenu = CreateChildMenu(GameWonMenuPrefab);
        GameLostMenu = CreateChildMenu(GameLostMenuPrefab);
        WaveIndicator = CreateChildMenu(WaveIndicatorPrefab);
    }

    private GameObject CreateChildMenu(GameObject childPanelPrefab)
    {
        var inGameMenu = Instantiate(childPanelPrefab);
        // Passing false keeps the prefab's local RectTransform layout instead of preserving its
        // world position under the new parent.
        inGameMenu.transform.SetParent(transform, false);
        return inGameMenu;
    }

    [UsedImplicitly]
    private void Start()
    {
        //Hide Game won/lost menu at the start of the level.
        InGameOverlay.SetActive(true);
        // The pause menu matches the current pause flag, so a level entered while paused starts
        // with the menu showing.
        PauseMenu.SetActive(GameManager.Instance.GamePaused);
        GameWonMenu.SetActive(false);
        GameLostMenu.SetActive(false);

        // The level is looked up by matching LevelID against GameManager's last loaded level.
        CurrentLevelName.text = "< " + Singleton<LevelManager>.Instance.levels.Where(x => x.Data.LevelID.Equals(GameManager.Instance.LastLoadedLevel)).FirstOrDefault().Data.FriendlyName.ToUpper() + " >";
        // The number shown is the level's list index plus one, so the level at index 0 shows "<
        // LEVEL 1 >".
        CurrentLevelNumber.text = "< LEVEL " + (Singleton<LevelManager>.Instance.levels.IndexOf(Singleton<LevelManager>.Instance.levels.Where(x => x.Data.LevelID.Equals(GameManager.Instance.LastLoadedLevel)).FirstOrDefault()) + 1) + " >";
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape closes or steps back in an open encyclopedia before it can pause or unpause
            // the game.
            if (Singleton<Encyclopedia.UIEncyclopedia>.Instance.IsOpen)
            {
                Singleton<Encyclopedia.UIEncyclopedia>.Instance.BackOrClose();
            }
            else
            {
                PauseButtonPress();
            }

            // Any Escape press also dismisses the replay charge UI, whichever branch ran.
            ReplayChargeUI.Instance.DisableIfActive();
        }
    }

    public void PauseButtonPress()
    {
        // Only the flag is flipped here.
        GameManager.Instance.GamePaused = !GameManager.Instance.GamePaused;
        Singleton<SFXManager>.Instance.GlobalButtonPress.PlaySound(transform);
    }

    internal void ShowPauseMenu()
    {
        // Scoring stops while paused, so time spent in the pause menu does not count toward the
        // level.
        ScoreTracker.Instance.StopScoring();
        PauseMenu.SetActive(true);
        PauseButtonImage.sprite = PlayImage;
    }

    internal void HidePauseMenu()
    {
        ScoreTracker.Instance.StartScoring();
        PauseMenu.SetActive(false);
        PauseButtonImage.sprite = PauseImage;
        ReplayChargeUI.Instance.DisableIfActive();
    }

    public void ActivateGameWonMenu()
    {
        // Music fades out over 0.6 seconds on both the won and lost paths.
        Singleton<MusicManager>.Instance.FadeOut(0.6f);
        GameWon.PlaySound(transform);
        ScoreTracker.Instance.StopScoring();
        ScoreCanvas.SetActive(false);
        SugarCanvas.SetActive(false);
        SwitchOverlayTo(GameWonMenu, true);
        // RefreshContent runs after the menu is activated, and only if the prefab carries a
        // GameWonMenuController.
        var controller = GameWonMenu.GetComponent<GameWonMenuController>();
        if (controller != null)
        {
            controller.RefreshContent();
        }
    }

    /// <summary>
    /// Hides the in-game overlay and pause menu and shows only the chosen menu; the isGamePaused
    /// argument is not read.
    /// </summary>
    private void SwitchOverlayTo(GameObject menuToSwitchTo, bool isGamePaused)
    {
        InGameOverlay.SetActive(false);
        PauseMenu.SetActive(false);
        menuToSwitchTo.SetActive(true);
    }

    public void ActivateGameLostMenu()
    {
        ScoreTracker.Instance.StopScoring();
        Singleton<MusicManager>.Instance.FadeOut(0.6f);
        GameLost.PlaySound(transform);
        ScoreCanvas.SetActive(false);
        SugarCanvas.SetActive(false);
        SwitchOverlayTo(GameLostMenu, true);
    }

    public void BackToMenu()
    {
        GameManager.Instance.GamePaused = false;
        Singleton<SFXManager>.Instance.GlobalButtonPress.PlaySound(transform);                
        GameManager.Instance.LoadLevelSelect();
    }

    public void RestartCurrentLevel()
    {
        Singleton<SFXManager>.Instance.GlobalButtonPress.PlaySound(transform);
        
        // Same rule as BaseMenuController: a direct reload only when charges are disabled,
        // otherwise the replay charge UI handles the restart.
        if (ChargeManager.Instance != null && ChargeManager.Instance.Disabled)
        {
            GameManager.Instance.GamePaused = false;
            GameManager.Instance.ReloadLevel();
        }
        else
        {
            if (ReplayChargeUI.Instance != null)
                ReplayChargeUI.Instance.TryToReplay();
        }
    }

    public void OpenEncyclopedia()
    {
        Singleton<SFXManager>.Instance.GlobalButtonPress.PlaySound(transform);
        Singleton<Encyclopedia.UIEncyclopedia>.Instance.Open();
        ReplayChargeUI.Instance.DisableIfActive();
    }

    public void OpenLoadout()
    {
        UIInventory.Instance.Open();
    }

    /// <summary>
    /// Each muted and unmuted icon pair is driven from one flag, so exactly one icon of each pair
    /// is active.
    /// </summary>
    public void UpdateMuteToggleVisualizers()
    {
        MusicMutedIcon.SetActive(Singleton<MusicManager>.Instance.MusicMuted);
        MusicIcon.SetActive(!Singleton<MusicManager>.Instance.MusicMuted);
        SoundsMutedIcon.SetActive(Singleton<SFXManager>.Instance.SoundMuted);
        SoundIcon.SetActive(!Singleton<SFXManager>.Instance.SoundMuted);
    }

    public void ToggleMusic()
    {
        Singleton<MusicManager>.Instance.MusicMuted = !Singleton<MusicManager>.Instance.MusicMuted;
        UpdateMuteToggleVisualizers();
    }

    public void ToggleSound()
    {
        Singleton<SFXManager>.Instance.SoundMuted = !Singleton<SFXManager>.Instance.SoundMuted;
        UpdateMuteToggleVisualizers();
    }
}
