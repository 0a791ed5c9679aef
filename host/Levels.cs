/*
 * Registers each level's scene builder and builds everything a level scene holds. Each registered
 * builder makes its enemy prefabs, then calls BuildLevel with the stem cell's health, an optional
 * tutorial and the spawners and pre-built units it placed. BuildLevel sets up the camera, the
 * board with its managers and ground collider, the stem cell, and one canvas carrying the scoring,
 * the overlay, the pause, charge, replay and upgrade menus and the splats, and runs the tutorial
 * last. The remaining helpers make prefabs through EngineLoop.CreatePrefab, place objects on hexes
 * through Hex, and fill private fields through Set, which searches a type's base types.
 */
using System;
using System.Linq;
using System.Reflection;
using Effects.Levels;
using Gamelogic.Grids;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The levels' scenes, each named by its LevelID: the board, the stem cell, the spawners with their waves and the
/// enemies they send, and the in-level menus.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// Each lambda is registered under its scene's name.
    /// </summary>
    private static void RegisterLevels()
    {
        // One prefab an enemy type a level: the wave indicator tells a type's first wave by its prefab.
        SceneManager.RegisterScene("Level01", () =>
        {
            // Built once and passed to all three waves, so the level holds a single Salmonella
            // prefab.
            Enemy salmonella = Bacteria(EnemyUnitNames.Salmonella, 2f, 3f, 5);
            // Stem cell health 10; BuildTutorial receives the menus' canvas; one pre-built
            // monocyte stands at (2, -1); one spawner at (6, -3) sends waves after delays of 2, 10
            // and 18, four enemies each, spaced 1.5, 1 and 1.
            BuildLevel(10f, BuildTutorial,
                PreBuilt(UnitNames.Monocyte, new FlatHexPoint(2, -1)),
                Spawner(new FlatHexPoint(6, -3), Wave(2f, salmonella, 4, 1.5f), Wave(10f, salmonella, 4, 1f), Wave(18f, salmonella, 4, 1f)));
        });
        SceneManager.RegisterScene("Level02", () =>
        {
            Enemy salmonella = Bacteria(EnemyUnitNames.Salmonella, 2f, 3f, 5);
            // No tutorial, so the call at the end of BuildLevel is skipped. The spawners stand at
            // (6, -3) and (-6, 3); the second sends Cholera and then two flu viruses, whose
            // infections spawn the flu virus itself because no other enemy is given.
            BuildLevel(10f, null,
                Spawner(new FlatHexPoint(6, -3), Wave(2f, salmonella, 4, 1.5f), Wave(12f, salmonella, 5, 1f)),
                Spawner(new FlatHexPoint(-6, 3), Wave(8f, Bacteria(EnemyUnitNames.Cholera, 3f, 2f, 8), 4, 1f), Wave(14f, Virus(EnemyUnitNames.VirusFlu, 1.5f, 2f, 10), 2, 2f)));
        });
        SceneManager.RegisterScene("Level03", () =>
        {
            // Each enemy type appears in a single wave, so each is built inline; the king bacteria
            // has 12 hitpoints and a damage of 3, and the allergen is typed as a toxin.
            BuildLevel(12f, null,
                Spawner(new FlatHexPoint(6, -3), Wave(2f, Bacteria(EnemyUnitNames.Cholera, 3f, 2f, 8), 5, 1f), Wave(14f, Bacteria(EnemyUnitNames.TheKingBacteria, 1f, 12f, 30, 3f), 1, 1f)),
                Spawner(new FlatHexPoint(0, -6), Wave(6f, Bacteria(EnemyUnitNames.Salmonella, 2f, 3f, 5), 6, 1f), Wave(12f, Allergen(2.5f, 1f, 3), 4, 1f)));
        });
    }

    /// <summary>
    /// A level: the camera over the board, the stem cell at its centre and the in-level menus, beside what the caller has
    /// placed (its spawners and pre-built units); the tutorial, when given, adds its scripts to the menus' canvas.
    /// </summary>
    private static void BuildLevel(float stemCellHealth, Action<Transform> tutorial, params Component[] placed)
    {
        // A null parent makes a root object; the camera stands 20 units above the origin, and the
        // 90 degree turn about x points it straight down.
        Transform camera = Add<Camera>("Main Camera", null).transform;
        camera.position = new Vector3(0f, 20f, 0f);
        camera.rotation = Quaternion.Euler(90f, 0f, 0f);
        GameObject board = new GameObject("Board");
        board.AddComponent<GridDataContainer>();
        board.AddComponent<PathContainer>();
        // The level effects' manager is internal to the game.
        board.AddComponent(typeof(LevelEffect).Assembly.GetType("Effects.Levels.LevelEffectsManager"));
        // Each level's DropManager gets a dropper effect prefab of its own.
        board.AddComponent<DropManager>().ItemDropperEffect = ItemDropperEffect();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        board.AddComponent<InputShouter>();
        // The ground the pointer hits, its top at the board's height.
        board.AddComponent<BoxCollider>().size = new Vector3(40f, 1f, 40f);
        // The box is 1 unit high and centred at -0.5, so it spans y from -1 to 0.
        board.GetComponent<BoxCollider>().center = new Vector3(0f, -0.5f, 0f);
        BuildStemCell(stemCellHealth);

        Transform canvas = new GameObject("InGameCanvas").transform;
        ScoreTracker score = canvas.gameObject.AddComponent<ScoreTracker>();
        // The chained assignment gives all four of these multipliers the value 2.
        score.AntibodyMultiplier = score.SlowedMultiplier = score.THelperMultiplier = score.BasophilMultiplier = 2;
        score.FriendlyDeathMultiplier = 1;
        score.CellWallDeathMultiplier = 5;
        canvas.gameObject.AddComponent<ScoreDataManager>();
        MenuController menus = canvas.gameObject.AddComponent<MenuController>();
        menus.InGameOverlay = Panel("InGameOverlay", canvas);
        Transform overlay = menus.InGameOverlay.transform;
        menus.CurrentLevelNumber = Label("CurrentLevelNumber", overlay);
        menus.CurrentLevelName = Label("CurrentLevelName", overlay);
        // The button's Image is kept so the pause button can switch between the Pause and Play
        // sprites set next.
        menus.PauseButtonImage = Button("PauseButton", overlay, menus.PauseButtonPress).GetComponent<Image>();
        menus.PauseImage = Sprite("Pause");
        menus.PlayImage = Sprite("Play");
        SpeedChanger speed = Add<SpeedChanger>("SpeedButton", overlay);
        // Pointer down and pointer up reach the speed changer through two separate EventTrigger
        // entries.
        EventTrigger hold = speed.gameObject.AddComponent<EventTrigger>();
        hold.triggers.Add(Trigger(EventTriggerType.PointerDown, speed.OnPointerDown));
        hold.triggers.Add(Trigger(EventTriggerType.PointerUp, speed.OnPointerUp));
        menus.ScoreCanvas = Panel("ScoreCanvas", overlay);
        // The Score label is made under the score canvas beside ScoreUI, not under it.
        Add<ScoreUI>("ScoreUI", menus.ScoreCanvas.transform).Amount = Label("Score", menus.ScoreCanvas.transform);
        menus.SugarCanvas = Panel("SugarCanvas", overlay);
        UISugar sugar = Add<UISugar>("UISugar", menus.SugarCanvas.transform);
        sugar.Amount = Label("Sugar", sugar.transform);
        // The cast needs the icon's transform to be a RectTransform; a plain Transform would throw
        // InvalidCastException.
        sugar.SugarIcon = (RectTransform)Panel("SugarIcon", sugar.transform).AddComponent<Image>().transform;
        Set(sugar, "sugarProgressSpinner", Add<Image>("SugarSpinner", sugar.transform));
        // The bounce curve rises from 1 at time 0 to 1.2 at time 0.5.
        Set(sugar, "outOfSugarBounce", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 1.2f)));
        Set(sugar, "outOfSugarColor", Color.red);
        UICellWall walls = Add<UICellWall>("UICellWall", overlay);
        walls.Amount = Label("WallStock", walls.transform);
        walls.SugarIcon = (RectTransform)Panel("WallIcon", walls.transform).AddComponent<Image>().transform;
        Set(walls, "wallProgressSpinner", Add<Image>("WallSpinner", walls.transform));
        // Template for the encyclopedia links that the overlay's button strip makes; a click calls
        // ButtonPressed.
        GameObject page = EngineLoop.CreatePrefab("EncyclopediaLink");
        EncyclopediaLink link = page.AddComponent<EncyclopediaLink>();
        link.OnlyShowOnce = true;
        link.Image = page.AddComponent<Image>();
        page.AddComponent<Button>().onClick.AddListener(link.ButtonPressed);
        Add<HorizontalLayoutGroup>("EncyclopediaButtons", overlay).gameObject.AddComponent<UIEncyclopaediaButtonStrip>().ButtonPrefab = page;
        BuildDebugMenu(overlay);

        menus.PauseMenu = Panel("PauseMenu", canvas, false);
        Transform pause = menus.PauseMenu.transform;
        Label("PauseTitle", pause, "PAUSED");
        Button("ResumeButton", pause, menus.PauseButtonPress, "RESUME");
        Button("RestartButton", pause, menus.RestartCurrentLevel, "RESTART");
        Button("MenuButton", pause, menus.BackToMenu, "MENU");
        Button("PauseEncyclopediaButton", pause, menus.OpenEncyclopedia, "ENCYCLOPEDIA");
        Button("LoadoutEditButton", pause, menus.OpenLoadout, "LOADOUT");
        Transform sound = Button("PauseSoundButton", pause, menus.ToggleSound).transform;
        // Both muted icons start hidden, so the pause menu opens showing sound and music as on.
        menus.SoundIcon = Label("PauseSoundOn", sound, "SOUND ON").gameObject;
        menus.SoundsMutedIcon = Label("PauseSoundsMuted", sound, "SOUND OFF").gameObject;
        menus.SoundsMutedIcon.SetActive(false);
        Transform music = Button("PauseMusicButton", pause, menus.ToggleMusic).transform;
        menus.MusicIcon = Label("PauseMusicOn", music, "MUSIC ON").gameObject;
        menus.MusicMutedIcon = Label("PauseMusicMuted", music, "MUSIC OFF").gameObject;
        menus.MusicMutedIcon.SetActive(false);
        // The charge menus' BuyMenu serves twice: as the out-of-charges menu and as the won menu's
        // no-more-charges menu.
        ChargeManagerUI charges = BuildChargeMenus(canvas);
        menus.OutOfChargesMenu = charges.BuyMenu;
        menus.GameWonMenuPrefab = GameWonMenu(charges.BuyMenu);
        menus.GameLostMenuPrefab = GameLostMenu();
        menus.WaveIndicatorPrefab = WaveIndicator();
        BuildReplayMenus(canvas);
        BuildUpgradeMenu(canvas);
        BuildSplats(canvas);

        // The tutorial runs after every menu above exists on the canvas it receives.
        if (tutorial != null)
        {
            tutorial(canvas);
        }
        Sounds(canvas.gameObject);
    }

    /// <summary>
    /// The stem cell with its health display, its sugar, the face and the slots where wall pieces grow.
    /// </summary>
    private static void BuildStemCell(float hitpoints)
    {
        GameObject stem = new GameObject("StemCell");
        HealthSystem health = stem.AddComponent<HealthSystem>();
        health.MaxHitpoints = hitpoints;
        stem.AddComponent<StemCell>();
        SugarGenerator sugar = stem.AddComponent<SugarGenerator>();
        // The stem cell drips 1 sugar each base interval of 2.
        sugar.SugarDripAmount = 1;
        sugar.BaseDripInterval = 2f;
        sugar.SugarGeneratedParticles = stem.AddComponent<ParticleSystem>();
        CellWallSpawner spawner = stem.AddComponent<CellWallSpawner>();
        spawner.InitialSpawnInterval = 5f;
        spawner.CellBubbleBase = new GameObject("CellBubble");
        spawner.CellBubbleBase.transform.SetParent(stem.transform, false);
        // Six wall slots at 0, 60, 120, 180, 240 and 300 degrees, named WallPiece1 to WallPiece6,
        // each with an Appearance child.
        for (int i = 0; i < 6; i++)
        {
            DummyCellScript piece = Add<DummyCellScript>("WallPiece" + (i + 1), stem.transform);
            piece.Appearance = new GameObject("Appearance");
            piece.Appearance.transform.SetParent(piece.transform, false);
            spawner.Slots.Add(new CellWallSlot { DummyCell = piece, RotationAngleDeg = i * 60f });
        }
        // The face is set before the face controller starts.
        StemCellFace face = stem.AddComponent<StemCellFace>();
        stem.AddComponent<UVFaceController>();
        // The damaged face is shown for 0.5.
        face.damagedFaceDuration = 0.5f;
        // The idle and damaged faces each get one frame lasting between 1 and 2 with chance 1; Set
        // reaches their private Frames field.
        foreach (UVFaceController.Face look in new[] { face.idleFace, face.damagedFace })
        {
            Set(look, "Frames", new[] { new UVFaceController.Face.FaceFrame { DurationMin = 1f, DurationMax = 2f, Chance = 1f } }.ToList());
        }
        // Walls are dragged from the stem cell, or grown by holding on a free hex.
        stem.AddComponent<SphereCollider>().radius = 1f;
        // CellWallPrefab makes a new prefab on each call, so the placer gets one of its own.
        stem.AddComponent<CellWallPlacer>().CellWallPrefab = CellWallPrefab();
        // One ghost cell is shared by tapping and by dragging.
        GameObject ghost = new GameObject("GhostCell");
        ghost.AddComponent<Enlargen>();
        TapToPlace tap = stem.AddComponent<TapToPlace>();
        tap.GhostCell = ghost;
        // A tap has a confirm time of 1; a drag counts once it lasts 0.3 and covers 0.5 inches.
        tap.TapToPlaceConfirmTime = 1f;
        DragToPlace drag = stem.AddComponent<DragToPlace>();
        drag.GhostCell = ghost;
        drag.MinimumDragDuration = 0.3f;
        drag.SignificantDragDistanceInches = 0.5f;
        Sounds(stem);

        Canvas display = Add<Canvas>("HealthDisplay", stem.transform);
        StemCellHealthVisuals visuals = display.gameObject.AddComponent<StemCellHealthVisuals>();
        // The health visuals' fields are private, so Set fills them with this health system and a
        // health chunk prefab.
        Set(visuals, "healthSystem", health);
        Set(visuals, "healthChunkPrefab", EngineLoop.CreatePrefab("HealthChunk"));
    }

    /// <summary>
    /// The debug menu, gone from a player's build: a button shows the win and lose state, and the cheats' handlers.
    /// </summary>
    private static void BuildDebugMenu(Transform overlay)
    {
        Transform debug = Panel("DebugMenu", overlay).transform;
        debug.gameObject.AddComponent<FailsafeDebugDestructor>();
        DebugUI state = Add<DebugUI>("DebugState", debug);
        state.TextField = state.gameObject.AddComponent<Text>();
        // The DEBUG button switches the state display on and off.
        Button("DebugButton", debug, () => state.gameObject.SetActive(!state.gameObject.activeSelf), "DEBUG");
        // CheatManager.Instance is read when a button is clicked, not while the menu is built.
        Button("KillAllEnemies", debug, () => CheatManager.Instance.KillAllActiveEnemies(), "KILL ENEMIES");
        Button("UnlockUnits", debug, () => CheatManager.Instance.UnlockAllUnits(true), "UNLOCK UNITS");
        Button("UnlockLevels", debug, () => CheatManager.Instance.UnlockAllLevels(true), "UNLOCK LEVELS");
        Button("InfiniteCharges", debug, () => CheatManager.Instance.InfiniteCharges(true), "INFINITE CHARGES");
        Button("NegativeSugar", debug, () => CheatManager.Instance.AllowNegativeSugar(true), "NEGATIVE SUGAR");
        Button("StemCellHealth", debug, () => CheatManager.Instance.SetStemcellHealth(100f), "STEM CELL 100");
        Button("KillAllFriendlies", debug, () => CheatManager.Instance.KillAllFriendlies(), "KILL FRIENDLIES");
        Button("FastSpeed", debug, () => CheatManager.Instance.SetGameSpeed(4f), "SPEED 4");
        Button("NormalSpeed", debug, () => CheatManager.Instance.SetGameSpeed(1f), "SPEED 1");
        Button("FastWalls", debug, () => CheatManager.Instance.FastCellWallProduction(true), "FAST WALLS");
        // LAG sets an amount of 5, and NO LAG turns lag off with 0.
        Button("LagOn", debug, () => CheatManager.Instance.SetLagAmount(true, 5), "LAG");
        Button("LagOff", debug, () => CheatManager.Instance.SetLagAmount(false, 0), "NO LAG");
    }

    /// <summary>
    /// The units a wall's unit can become, first the unit: a wall takes two upgrades.
    /// </summary>
    private static readonly UnitNames[][] UpgradeTree =
    {
        new[] { UnitNames.Leukocyte, UnitNames.Monocyte, UnitNames.Myeloblast, UnitNames.Lymphocyte },
        new[] { UnitNames.Monocyte, UnitNames.M1Macrophage, UnitNames.M2Macrophage, UnitNames.MyeloidDentritic },
        new[] { UnitNames.Myeloblast, UnitNames.Neutrophil, UnitNames.Basophil, UnitNames.Eosinophil },
        new[] { UnitNames.Lymphocyte, UnitNames.BCell, UnitNames.THelper, UnitNames.NKCell }
    };

    /// <summary>
    /// The menu of a tapped wall: for each unit a wall can hold, the buttons of the units it can become; and selling.
    /// </summary>
    private static void BuildUpgradeMenu(Transform canvas)
    {
        // UpgradeGUI lives on its own child of the canvas, with the menu panel under it.
        UpgradeGUI upgrades = Add<UpgradeGUI>("UpgradeGUI", canvas);
        upgrades.Panel = Panel("UpgradeMenu", upgrades.transform);
        Button("SellButton", upgrades.Panel.transform, upgrades.Sell, "SELL");
        // Each branch of UpgradeTree gives one button panel keyed by its first unit, holding a buy
        // button for each unit after it; for the Leukocyte branch these are BuyMonocyte,
        // BuyMyeloblast and BuyLymphocyte.
        foreach (UnitNames[] branch in UpgradeTree)
        {
            Transform buttons = Panel("Upgrades" + branch[0], upgrades.Panel.transform).transform;
            upgrades.Menus.Add(new UpgradeGUI.UpgradeMenu { Unit = branch[0], Buttons = buttons.gameObject });
            foreach (UnitNames unit in branch.Skip(1))
            {
                BuyUpgrade buy = Add<BuyUpgrade>("Buy" + unit, buttons);
                buy.MyUnit = unit;
                // A locked unit's button is covered by the lock, which flashes it.
                FlashButtonColor flash = Button(unit + "Button", buy.transform, buy.OnClick, unit.ToString().ToUpper()).AddComponent<FlashButtonColor>();
                // The flash targets the unit's own button and turns it red.
                flash.TargetButton = flash.GetComponent<Button>();
                flash.FlashColor = Color.red;
                buy.LockedIndicator = Button(unit + "Locked", buy.transform, flash.Flash, "LOCKED");
                // A fill image and a missing-sugar label make up each buy button's sugar display.
                SugarSpinner spinner = Panel(unit + "Sugar", buy.transform, false).AddComponent<SugarSpinner>();
                spinner.Fill = spinner.gameObject.AddComponent<Image>();
                spinner.Missing = Label(unit + "SugarMissing", spinner.transform);
                buy.SugarComponent = spinner.gameObject;
            }
        }
    }

    /// <summary>
    /// The splats: short-lived texts over the board for sugar made, spent and refunded, and a wall at its last upgrade.
    /// </summary>
    private static void BuildSplats(Transform canvas)
    {
        SplatManager splats = Add<SplatManager>("Splats", canvas);
        // Each splat is its own prefab, such as SugarMadeSplat, holding a label named after it.
        splats.SugarSplat = Splat("SugarMade", "+");
        splats.SugarSpentSplat = Splat("SugarSpent", "");
        splats.SugarRefundedSplat = Splat("SugarRefunded", "");
        splats.DamageSplat = Splat("Damaged", "!");
        splats.NotEnoughSugarSplat = Splat("NotEnoughSugar", "NOT ENOUGH SUGAR");
        splats.MaxUpgradesReachedSplat = Splat("MaxUpgrades", "MAX UPGRADES");
    }

    private static Splat Splat(string name, string text)
    {
        GameObject prefab = EngineLoop.CreatePrefab(name + "Splat");
        prefab.AddComponent<RectTransform>();
        Splat splat = prefab.AddComponent<Splat>();
        // Each splat lasts 1.
        splat.SplatDuration = 1f;
        splat.TextTarget = Label(name, prefab.transform, text);
        return splat;
    }

    /// <summary>
    /// The menu passed in is the charge menus' buy menu, kept as NoMoreChargeMenu.
    /// </summary>
    private static GameObject GameWonMenu(GameObject outOfCharges)
    {
        GameObject prefab = EngineLoop.CreatePrefab("GameWonMenu");
        GameWonMenuController won = prefab.AddComponent<GameWonMenuController>();
        Label("WonTitle", prefab.transform, "YOU WON!");
        won.ScoreCurrent = Label("ScoreCurrent", prefab.transform);
        won.ScoreBest = Label("ScoreBest", prefab.transform);
        won.TimeTaken = Label("TimeTaken", prefab.transform);
        won.ScoreBreakdown = Label("ScoreBreakdown", prefab.transform);
        won.BonusExplanation = Label("BonusExplanation", prefab.transform, "Enemies marked, slowed or buffed score more.").gameObject;
        // The bonus text starts hidden; the ? button below toggles it.
        won.BonusExplanation.SetActive(false);
        won.NoMoreChargeMenu = outOfCharges;
        Button("BonusButton", prefab.transform, won.ToggleBonusExplanation, "?");
        Button("NextLevelButton", prefab.transform, won.OnPlayNextLevel, "NEXT LEVEL");
        Button("WonRestartButton", prefab.transform, won.RestartCurrentLevel, "RESTART");
        Button("WonMenuButton", prefab.transform, won.ChangeSceneToLevelSelect, "MENU");
        return prefab;
    }

    private static GameObject GameLostMenu()
    {
        GameObject prefab = EngineLoop.CreatePrefab("GameLostMenu");
        // The lost menu uses only the base controller's restart and level-select actions.
        BaseMenuController lost = prefab.AddComponent<BaseMenuController>();
        Label("LostTitle", prefab.transform, "THE STEM CELL IS LOST");
        Button("LostRestartButton", prefab.transform, lost.RestartCurrentLevel, "RESTART");
        Button("LostMenuButton", prefab.transform, lost.ChangeSceneToLevelSelect, "MENU");
        return prefab;
    }

    /// <summary>
    /// The strip where the coming waves' enemies slide by, with the flag of the last wave.
    /// </summary>
    private static GameObject WaveIndicator()
    {
        GameObject prefab = EngineLoop.CreatePrefab("WaveIndicator");
        WaveIndicatorUI strip = Panel("WaveStrip", prefab.transform).AddComponent<WaveIndicatorUI>();
        // The strip is 600 by 100; each incoming enemy is shown from the IncomingEnemy template.
        strip.GetComponent<RectTransform>().sizeDelta = new Vector2(600f, 100f);
        GameObject model = EngineLoop.CreatePrefab("IncomingEnemy");
        model.AddComponent<RectTransform>();
        model.AddComponent<Image>().sprite = Sprite("Incoming");
        strip.ModelIndicator = model;
        strip.CheckFlag = Label("LastWaveFlag", strip.transform, "LAST WAVE").gameObject;
        return prefab;
    }

    /// <summary>
    /// Replaying from the pause or game-over menus asks first, or offers charges when too few are left.
    /// </summary>
    private static void BuildReplayMenus(Transform canvas)
    {
        // Six question menus share one controller and one background; the two out-of-charges menus
        // offer to buy charges, and their no button returns to the menu after a game over but only
        // goes back after a pause.
        ReplayChargeUI replay = Add<ReplayChargeUI>("ReplayMenus", canvas);
        Transform menus = replay.transform;
        replay.BgPanel = Panel("ReplayBackground", menus);
        replay.GameOverConfirmReplayMenu = Question("GameOverReplay", menus, "REPLAY FOR A CHARGE?", replay.OnReplayClick, replay.OnBackClick);
        replay.PauseConfirmReplayMenu = Question("PauseReplay", menus, "RESTART FOR A CHARGE?", replay.OnReplayClick, replay.OnBackClick);
        replay.GameOverOutOfChargesReplayMenu = Question("GameOverNoCharges", menus, "OUT OF CHARGES", replay.OnBuyChargesClick, replay.OnBackToMenuClick);
        replay.PauseOutOfChargesReplayMenu = Question("PauseNoCharges", menus, "OUT OF CHARGES", replay.OnBuyChargesClick, replay.OnBackClick);
        replay.ConfirmReplayMenu = Question("ConfirmReplay", menus, "REPLAY?", replay.OnReplayClick, replay.OnBackClick);
        replay.ConfirmExitMenu = Question("ConfirmExit", menus, "BACK TO THE MENU?", replay.OnBackToMenuClick, replay.OnBackClick);
    }

    /// <summary>
    /// A menu asking a question, with a yes and a no button (named after the menu).
    /// </summary>
    private static GameObject Question(string name, Transform parent, string question, UnityEngine.Events.UnityAction yes, UnityEngine.Events.UnityAction no)
    {
        // Child names follow the menu's name, such as ConfirmExitText, ConfirmExitYes and
        // ConfirmExitNo.
        GameObject menu = Panel(name, parent);
        Label(name + "Text", menu.transform, question);
        Button(name + "Yes", menu.transform, yes, "YES");
        Button(name + "No", menu.transform, no, "NO");
        return menu;
    }

    /// <summary>
    /// A cell wall, turned into the unit, that stands on the hex from the level's start.
    /// </summary>
    private static PreBuiltUnit PreBuilt(UnitNames type, FlatHexPoint point)
    {
        // A root object at the hex's world position, with a cell wall prefab of its own to turn
        // into the unit.
        PreBuiltUnit unit = Add<PreBuiltUnit>("PreBuilt" + type, null);
        unit.transform.position = Hex(point);
        unit.UnitType = type;
        unit.CellWallPrefab = CellWallPrefab();
        return unit;
    }

    /// <summary>
    /// A bare cell wall, which the upgrades turn into the units.
    /// </summary>
    private static GameObject CellWallPrefab()
    {
        GameObject prefab = EngineLoop.CreatePrefab("CellWall");
        Panel("Graphics", prefab.transform).AddComponent<MeshRenderer>();
        // The HealthSystem and the wall itself both get a maximum of 10.
        prefab.AddComponent<HealthSystem>().MaxHitpoints = 10f;
        prefab.AddComponent<SphereCollider>().radius = 0.8f;
        CellWall wall = prefab.AddComponent<CellWall>();
        wall.MaxHealth = 10;
        wall.Weight = 20;
        // A bare wall starts as a Leukocyte, the first unit of UpgradeTree's first branch.
        wall.CurrentState = new Upgrade { Identifier = UnitNames.Leukocyte };
        wall.FortifiedWallsPrefab = FortifiedWalls();
        Sounds(prefab);
        return prefab;
    }

    private static Vector3 Hex(FlatHexPoint point)
    {
        // A new flat hex map with cell size 2 by 1.7320508 is made on each call; its indexer gives
        // the point's world position.
        return new FlatHexMap(new Vector2(2f, 1.7320508f))[point];
    }

    private static Spawner Spawner(FlatHexPoint point, params Wave[] waves)
    {
        // Named after its hex point, so spawners on different hexes get different names.
        GameObject go = new GameObject("Spawner" + point);
        go.transform.position = Hex(point);
        Spawner spawner = go.AddComponent<Spawner>();
        spawner.BuildTimeSeconds = 3f;
        spawner.Waves = waves;
        WaveIndicator indicator = go.AddComponent<WaveIndicator>();
        indicator.EnemyImages = ScriptableObject.CreateInstance<EnemyImagesScriptableObject>();
        // Distinct keeps one image per enemy type: Level01's three Salmonella waves add one entry,
        // and Level02's second spawner adds two.
        foreach (EnemyUnitNames type in waves.Select(w => w.SpawnPattern.EnemyToSpawn.TypeName).Distinct())
        {
            indicator.EnemyImages.EnemyImages.Add(new WaveIndicatorData { EnemyUnitName = type, EnemyImage = Sprite(type.ToString()) });
        }
        return spawner;
    }

    private static Wave Wave(float delay, Enemy enemy, int count, float interval)
    {
        // The pattern prefab is named by count and enemy, such as 4 Salmonella, because
        // EnemyPrefab names an enemy after its type.
        EnemySpawnPattern pattern = EngineLoop.CreatePrefab(count + " " + enemy.name).AddComponent<EnemySpawnPattern>();
        pattern.EnemyToSpawn = enemy;
        pattern.HowManyEnemiesTotal = count;
        pattern.SpawnInterval = interval;
        return new Wave { Delay = delay, SpawnPattern = pattern };
    }

    private static Sprite Sprite(string name)
    {
        // Every sprite gets the same 64 by 64 rect and a zero pivot; only the name differs between
        // calls.
        Sprite sprite = UnityEngine.Sprite.Create(null, new Rect(0f, 0f, 64f, 64f), Vector2.zero);
        sprite.name = name;
        return sprite;
    }

    /// <summary>
    /// Sets a serialized private field, as a scene does.
    /// </summary>
    private static void Set(object target, string field, object value)
    {
        Type type = target.GetType();
        // GetField with these flags does not see a base class's private fields through a derived
        // type, so the loop climbs BaseType until a type declares the field; a name that no type
        // declares ends in a null type, and the next GetField call throws.
        while (type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic) == null)
        {
            type = type.BaseType;
        }
        type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
