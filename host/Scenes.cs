/*
 * Builds each scene's objects in code: RegisterAll registers one builder under each scene name the
 * game loads, and Main calls it before loading First. The splash builder creates the GameManager
 * object carrying the game's managers, level list and store products, then the splash panels. The
 * level-select builder creates the table, the home menu and the charge menus. Small helpers each
 * create a named object under a parent with one component, label or button, and nest into
 * hierarchies. Sounds runs last on a root so that every audio field added before it gets a clip.
 */
using System.Linq;
using System.Reflection;
using IAP;
using IAP.Products;
using Persistence;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// What the game's scenes hold, built in code: for each scene the game loads by name, a builder
/// that creates its objects with their components and the values a scene would set. Art and sound
/// are blank placeholders.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// Main loads this name at start, so the splash builder runs before any other scene's builder.
    /// </summary>
    public const string First = "SplashScene";
    /// <summary>
    /// The same name is registered below and given to GameManager, so both refer to one builder.
    /// </summary>
    public const string LevelSelect = "LevelSelect";

    public static void RegisterAll()
    {
        SceneManager.RegisterScene(First, BuildSplashScene);
        SceneManager.RegisterScene(LevelSelect, BuildLevelSelect);
        RegisterLevels();
    }

    /// <summary>
    /// The splash panels, and the object that lives across scenes with the game's managers.
    /// </summary>
    private static void BuildSplashScene()
    {
        GameObject manager = new GameObject("GameManager");
        manager.AddComponent<AutoSave>();
        manager.AddComponent<GameManager>().LevelSelectScene = LevelSelect;
        LevelManager levels = manager.AddComponent<LevelManager>();
        // Arguments are id, friendly name, theme, cost and locked: only Level01 starts unlocked,
        // and Level03 costs 2.
        levels.levels.Add(Level("Level01", "Bloodstream", LevelTheme.Cardiovascular, 1, false));
        levels.levels.Add(Level("Level02", "Bone marrow", LevelTheme.Skeletal, 1, true));
        levels.levels.Add(Level("Level03", "Gut", LevelTheme.Digestive, 2, true));
        MusicManager music = manager.AddComponent<MusicManager>();
        // Each music source sits on its own child object of the manager.
        music.NoLoopAudioSource = Add<AudioSource>("Music", manager.transform);
        music.LoopingAudioSource = Add<AudioSource>("MusicLoop", manager.transform);
        manager.AddComponent<SFXManager>().AudioSourceGameObjectTemplate = EngineLoop.CreatePrefab("Sound").AddComponent<AudioSource>();
        manager.AddComponent<CheatManager>();
        manager.AddComponent<AchievementManager>();
        manager.AddComponent<FrameCounter>();
        manager.AddComponent<QualityManager>();
        Set(manager.AddComponent<UpgradeManager>(), "units", Units());
        IAPManager store = manager.AddComponent<IAPManager>();
        // There are two product lists: the energy store offers InfiniteCharge alone, and the main
        // store offers the slot unlock and the protein machine.
        store.EnergyStoreProducts = ScriptableObject.CreateInstance<StoreProductList>();
        store.EnergyStoreProducts.Products.Add(Product<StoreProduct>("InfiniteCharge"));
        store.StoreProducts = ScriptableObject.CreateInstance<StoreProductList>();
        SlotUnlock slot = Product<SlotUnlock>("LoadoutSlot");
        // One extra loadout slot. The machine adds 0.5 to the rate multiplier and 100 to the
        // capacity.
        slot.Amount = 1;
        ProteinMachineUpgrade machine = Product<ProteinMachineUpgrade>("ProteinMachine");
        machine.RateMultiplierBonus = 0.5f;
        machine.CapacityFlatBonus = 100;
        store.StoreProducts.Products.AddRange(new StoreProduct[] { slot, machine });
        // Called after every component is added to the manager. A component added later would keep
        // its empty audio fields.
        Sounds(manager);

        // The inventory receives the main store's list, holding the slot unlock and the protein
        // machine.
        BuildInventory(store.StoreProducts);

        BuildEncyclopedia();

        Transform canvas = new GameObject("SplashCanvas").transform;
        SplashScreen splash = canvas.gameObject.AddComponent<SplashScreen>();
        // The whole canvas is a button that advances the slides, so a "click SplashCanvas" action
        // in the input skips ahead.
        canvas.gameObject.AddComponent<Button>().onClick.AddListener(splash.NextSlide);
        // Each panel is a label whose text shows while the panel is active; both are shown for one
        // second.
        splash.SplashImages.Add(new SplashPanel { SplashElement = Label("StudioPanel", canvas, "A STUDIO PRESENTS").gameObject, ShowDuration = 1f });
        splash.SplashImages.Add(new SplashPanel { SplashElement = Label("TitlePanel", canvas, "THE IMMUNE DEFENCE").gameObject, ShowDuration = 1f });
        splash.FinalPanel = Panel("FinalPanel", canvas, false);
        // Its text starts empty, so the texts printout skips it until something writes to it.
        splash.ConnectingToMUI = Label("ConnectingToMUI", splash.FinalPanel.transform, "");
        splash.PPrefsNotice = Label("PPrefsNotice", canvas, "Your saved progress was made by an older version and has been reset.");
        // The notice is built with its text and then hidden at once.
        splash.PPrefsNotice.gameObject.SetActive(false);
        Sounds(canvas.gameObject);
    }

    /// <summary>
    /// The main menu over the level-select table, with the charges.
    /// </summary>
    private static void BuildLevelSelect()
    {
        Transform canvas = new GameObject("LevelSelectCanvas").transform;

        // The table and its dishes are root objects, not under the canvas.
        Rotator table = Add<Rotator>("Table", null);
        PetriDishLocker locker = Add<PetriDishLocker>("PetriDishes", table.transform);
        // Three dishes, PetriDish1 to PetriDish3, sit under the locker, each with its own Lock
        // child; array slot i holds Lock(i+1).
        locker.PetriDishLocks = new GameObject[3];
        for (int i = 0; i < locker.PetriDishLocks.Length; i++)
        {
            locker.PetriDishLocks[i] = Panel("Lock" + (i + 1), Panel("PetriDish" + (i + 1), locker.transform).transform);
        }

        UILevelSelect select = canvas.gameObject.AddComponent<UILevelSelect>();
        select.TableRotator = table;
        // The swipe area carries the listener that the input file's swipe action, dragging across
        // the screen centre, is aimed at.
        select.SwipeListener = Panel("SwipeArea", canvas).AddComponent<SwipeListener>();
        select.LevelNumberText = Label("LevelNumber", canvas);
        select.LevelNameText = Label("LevelName", canvas);
        select.LevelCost = Label("LevelCost", canvas);
        select.LevelNew = Label("LevelNew", canvas, "NEW").gameObject;
        select.LevelNewByPlayButton = Label("LevelNewByPlay", canvas, "NEW").gameObject;
        select.LevelLocked = Label("LevelLocked", canvas, "LOCKED").gameObject;
        select.PlayButtonParent = Panel("PlayButtonParent", canvas).transform;
        // PLAY is a child label, so Target can find this button by that text.
        select.PlayButton = Button("PlayButton", select.PlayButtonParent, select.Play, "PLAY");
        Button("NextButton", canvas, select.NextLevel, ">");
        Button("PreviousButton", canvas, select.PreviousLevel, "<");
        select.FadeToLevel = Add<AnotherCanvasGroupFader>("FadeToLevel", canvas);
        select.FadeToLevel.FadeOverlay = select.FadeToLevel.gameObject.AddComponent<CanvasGroup>();
        // The overlay starts fully transparent.
        select.FadeToLevel.FadeOverlay.alpha = 0f;
        select.PlayFadeInDuration = 0.5f;
        select.PlayAnimator = canvas.gameObject.AddComponent<Animator>();
        select.TextLoadingAnimation = Add<TextLoading>("Loading", canvas);
        // The loading animation has one text element, the dots label under it.
        select.TextLoadingAnimation.TextElements = new[] { Label("LoadingDots", select.TextLoadingAnimation.transform) };

        UIHome home = canvas.gameObject.AddComponent<UIHome>();
        home.PetriDistLocker = locker;
        // The home menu gets the play button's parent object, not the button.
        home.PlayButton = select.PlayButtonParent.gameObject;
        // A root object named Main Camera with an Animator; no Camera component is added here.
        home.EncyclopediaCameraAnimator = Add<Animator>("Main Camera", null);
        home.SoundButton = Button("SoundButton", canvas, home.ToggleSound);
        // The muted icons are labels under their buttons, so "click SOUND_OFF" resolves through
        // Target to the sound button.
        home.SoundsMutedIcon = Label("SoundsMutedIcon", home.SoundButton.transform, "SOUND OFF").gameObject;
        home.MusicButton = Button("MusicButton", canvas, home.ToggleMusic);
        home.MusicMutedIcon = Label("MusicMutedIcon", home.MusicButton.transform, "MUSIC OFF").gameObject;
        Button("EncyclopediaButton", canvas, home.OpenEncyclopedia);
        Button("AchievementsButton", canvas, home.OpenAchievements);
        Button("ExitButton", canvas, home.ToggleExitWindow);
        home.ExitWindow = Panel("ExitWindow", canvas, false);
        Label("ExitQuestion", home.ExitWindow.transform, "QUIT THE GAME?");
        Button("ExitYes", home.ExitWindow.transform, home.Exit, "YES");
        Button("ExitNo", home.ExitWindow.transform, home.ToggleExitWindow, "NO");
        // The Face button has two listeners: each click calls both FaceTap and UnlockEverything.
        Button("Face", canvas, home.FaceTap).GetComponent<Button>().onClick.AddListener(home.UnlockEverything);
        Button("ClearProgressToggle", canvas, home.ShowClearProgressButton);
        // Only the reset button is stored; the toggle above it just has its click wired.
        home.ResetPlayerPrefsButton = Button("ResetProgressButton", canvas, home.ResetPlayerPrefs, "RESET PROGRESS");

        // The charge timer writes into the same LevelCost label that the level select uses.
        BuildCharges(canvas, select.LevelCost);
        // Sounds runs once everything is built, so the charge menus under the canvas are covered
        // too.
        Sounds(canvas.gameObject);
    }

    /// <summary>
    /// The charge timer, the batteries and the power plant, with the charge menus.
    /// </summary>
    private static void BuildCharges(Transform canvas, Text levelCost)
    {
        // Made first: the power plant leaves the charge manager's event when the scene unloads.
        ChangeHamster plant = Add<ChangeHamster>("PowerPlant", null);
        // The basic plant starts shown and the upgraded one hidden.
        plant.BasicPowerplant = Panel("BasicPowerPlant", plant.transform);
        plant.UpgradedPowerPlant = Panel("UpgradedPowerPlant", plant.transform, false);
        plant.Poof = plant.gameObject.AddComponent<ParticleSystem>();
        // HamsterTap is added to the plant object, while the Hamster button that calls it lives on
        // the canvas.
        Button("Hamster", canvas, plant.gameObject.AddComponent<HamsterTap>().OnHamsterTap);
        BuildChargeMenus(canvas);

        LevelSelectChargeTImer timer = Add<LevelSelectChargeTImer>("ChargeTimer", canvas);
        timer.ChargeTimer = Label("ChargeTimerText", timer.transform);
        timer.LevelCost = levelCost;

        BatteryStateSwitcher batteries = Add<BatteryStateSwitcher>("Batteries", null);
        // Three named materials with no shader, one for each battery state.
        batteries.FullChargeMaterial = new Material((Shader)null) { name = "Full" };
        batteries.ChargingMaterial = new Material((Shader)null) { name = "Charging" };
        batteries.NoChargeMaterial = new Material((Shader)null) { name = "Empty" };
        // Five batteries, Battery1 to Battery5, each with a renderer to take a material and an
        // animator.
        for (int i = 0; i < 5; i++)
        {
            GameObject battery = Panel("Battery" + (i + 1), batteries.transform);
            batteries.Batteries.Add(new BatteryStateSwitcher.BatteryVisuals { Battery = battery.AddComponent<MeshRenderer>(), Animator = battery.AddComponent<Animator>() });
        }
    }

    /// <summary>
    /// The charge manager with its menus: out of charges, the hamster's offer, thank you and the alert.
    /// </summary>
    private static ChargeManagerUI BuildChargeMenus(Transform canvas)
    {
        ChargeManagerUI ui = Add<ChargeManagerUI>("ChargeMenus", canvas);
        // The charge manager sits on its own root object and reaches the menus through UIRef.
        Add<ChargeManager>("ChargeManager", null).UIRef = ui;
        // The out-of-charges menu starts inactive, while the hamster menu, the thank-you menu and
        // the blocker are built active.
        ui.BuyMenu = Panel("OutOfChargesMenu", ui.transform, false);
        Label("OutOfChargesText", ui.BuyMenu.transform, "OUT OF CHARGES");
        ui.BuyButton = Product("BuyButton", ui.BuyMenu.transform);
        // PurchaseButton is the same Button component as the buy product's button.
        ui.PurchaseButton = ui.BuyButton.ButtonElement;
        ui.PurchaseButtonText = Label("PurchaseButtonText", ui.BuyMenu.transform);
        Button("WaitButton", ui.BuyMenu.transform, ui.OnChargesMenuExit, "WAIT");
        ui.HamsterTapMenu = Panel("HamsterTapMenu", ui.transform);
        ui.BuyButtonOnHamsterTap = Product("HamsterBuyButton", ui.HamsterTapMenu.transform);
        Button("HamsterWaitButton", ui.HamsterTapMenu.transform, ui.OnChargesMenuExit, "WAIT");
        ui.BoughtMenu = Panel("ThankYouMenu", ui.transform);
        Label("ThankYouText", ui.BoughtMenu.transform, "THANK YOU! UNLIMITED CHARGE");
        Button("ThankYouOk", ui.BoughtMenu.transform, ui.OnExit, "OK");
        // The MenuBlocker panel is stored as HackButton and holds the confirmation title and text,
        // both hidden.
        ui.HackButton = Panel("MenuBlocker", ui.transform);
        ui.ConfirmationTitle = Label("ConfirmationTitle", ui.HackButton.transform, "PURCHASE FAILED");
        ui.ConfirmationTitle.gameObject.SetActive(false);
        ui.ConfirmationText = Label("ConfirmationText", ui.HackButton.transform);
        ui.ConfirmationText.gameObject.SetActive(false);
        ui.Alert = Add<UIAlert>("Alert", ui.transform);
        // The alert container starts inactive, with its title, message and OK button under it.
        ui.Alert.Container = Panel("AlertContainer", ui.Alert.transform, false);
        ui.Alert.TitleText = Label("AlertTitle", ui.Alert.Container.transform);
        ui.Alert.MessageText = Label("AlertMessage", ui.Alert.Container.transform);
        Button("AlertOk", ui.Alert.Container.transform, ui.Alert.Ok, "OK");
        return ui;
    }

    private static SingleLevelData Level(string id, string name, LevelTheme theme, int cost, bool locked)
    {
        // Each level's data is a ScriptableObject named by its id, with a theme delay of one
        // second.
        LevelData data = ScriptableObject.CreateInstance<LevelData>();
        data.name = id;
        data.LevelID = id;
        data.FriendlyName = name;
        data.Theme = theme;
        data.ThemeDelay = 1f;
        data.Cost = cost;
        return new SingleLevelData { Data = data, Locked = locked };
    }

    private static T Product<T>(string id) where T : StoreProduct
    {
        // Creates a product asset of the requested subtype with only its Id set.
        T product = ScriptableObject.CreateInstance<T>();
        product.Id = id;
        return product;
    }

    private static T Add<T>(string name, Transform parent) where T : Component
    {
        GameObject go = new GameObject(name);
        // False keeps the local values as they are instead of adjusting them for the parent; a
        // null parent leaves the object at the root.
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    private static GameObject Panel(string name, Transform parent, bool active = true)
    {
        // A panel is an object whose only added component is a RectTransform.
        GameObject go = Add<RectTransform>(name, parent).gameObject;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// A scrolling list: its items go under Viewport/Content.
    /// </summary>
    private static GameObject ListView(string name, Transform parent)
    {
        // The view starts hidden, with Viewport and then Content built under it.
        GameObject view = Panel(name, parent, false);
        Panel("Content", Panel("Viewport", view.transform).transform);
        return view;
    }

    private static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// A button that calls the action when clicked, with its label when given.
    /// </summary>
    private static GameObject Button(string name, Transform parent, UnityAction onClick, string label = null)
    {
        Image image = Add<Image>(name, parent);
        Button button = image.gameObject.AddComponent<Button>();
        button.targetGraphic = image;
        button.onClick.AddListener(onClick);
        if (label != null)
        {
            // The label is a child named after the button plus "Label", so Target matches its text
            // and returns this button, its parent.
            Label(name + "Label", button.transform, label);
        }
        return button.gameObject;
    }

    /// <summary>
    /// An event trigger's entry that calls the action on the event.
    /// </summary>
    private static EventTrigger.Entry Trigger(EventTriggerType type, UnityAction action)
    {
        EventTrigger.Entry entry = new EventTrigger.Entry { eventID = type };
        // The event data is ignored, since the action takes no arguments.
        entry.callback.AddListener(data => action());
        return entry;
    }

    private static IAP.UIProduct Product(string name, Transform parent)
    {
        IAP.UIProduct product = Add<IAP.UIProduct>(name, parent);
        // The product's button calls Buy and has no label of its own; the price label beside it
        // carries the text.
        product.ButtonElement = Button(name + "Button", product.transform, product.Buy).GetComponent<Button>();
        product.TextElement = Label(name + "Price", product.transform);
        return product;
    }

    /// <summary>
    /// Gives every sound of the object's components and their children a blank clip named after the field.
    /// </summary>
    private static void Sounds(GameObject root)
    {
        // Children are filled before the object's own components.
        foreach (Transform child in root.transform)
        {
            Sounds(child.gameObject);
        }
        foreach (MonoBehaviour behaviour in root.GetComponents<MonoBehaviour>())
        {
            // Takes only public fields and those marked SerializeField. Private fields declared in
            // a base class are not returned by GetFields, so those stay unfilled.
            foreach (FieldInfo field in behaviour.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))))
            {
                // Only fields of exactly the AudioEvent or AudioClip type are filled. An event
                // that already has clips, or a clip field already set, is left as it is.
                if (field.FieldType == typeof(AudioEvent) && ((AudioEvent)field.GetValue(behaviour)).Clips.Count == 0)
                {
                    ((AudioEvent)field.GetValue(behaviour)).Clips.Add(new AudioWithWeight(new AudioClip { name = field.Name, length = 1f }, 1f));
                }
                else if (field.FieldType == typeof(AudioClip) && field.GetValue(behaviour) == null)
                {
                    // An unset clip field gets a 10-second blank clip named after the field, while
                    // each empty event gets one 1-second clip at weight 1.
                    field.SetValue(behaviour, new AudioClip { name = field.Name, length = 10f });
                }
            }
        }
    }
}
