/*
 * Builds the first level's tutorial in code: MUI's face panel, a three-slide show and a set of
 * condition-command scripts under one TutorialScripts panel. Each script is a
 * ConditionCommandSystem. Its conditions are components added to its game object, and its commands
 * come from Command, which numbers them in the order they are added and makes each one blocking.
 * Scripts pass control to one another through EnableCCS and DisableCCS commands. Scripts created
 * disabled stay idle until another script enables them. The panel is activated at the end, once
 * every script is set up.
 */
using System.Linq;
using Encyclopedia;
using GameEndConditions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tutorial's scripting in the first level: condition-command systems, the slide show and MUI's face.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// MUI greets; T opens the tour of walls, then the first salmonella's page (both pause; Return's speed is off till
    /// closed); a wall unlocks the neutrophil; Return toggles double speed; MUI tells of the end. Scripts wake once set.
    /// </summary>
    private static void BuildTutorial(Transform canvas)
    {
        canvas.gameObject.AddComponent<Canvas>();
        MUIFaceController mui = Add<MUIFaceController>("MUI", canvas);
        CanvasGroup panel = Panel("MUIPanel", mui.transform, false).AddComponent<CanvasGroup>();
        mui.MUIFace = Add<Image>("MUIFace", panel.transform);
        Set(mui, "MUIPanel", panel);
        Set(mui, "MUITextElement", Label("MUIText", panel.transform));
        Button tap = Add<Image>("MUITapToContinue", panel.transform).gameObject.AddComponent<Button>();
        // The tap button hides itself when pressed.
        tap.onClick.AddListener(() => tap.gameObject.SetActive(false));
        Set(mui, "TapToContinue", tap);
        Set(mui, "TapToContinuePanel", Label("MUITapHint", tap.transform, "TAP TO CONTINUE").gameObject);
        // The button starts hidden.
        tap.gameObject.SetActive(false);

        // Each text becomes its own slide panel, in this order.
        SlideShow slides = BuildSlides(
            "Walls grow on the stem cell: a new piece every few seconds.",
            "Drag a piece onto the board, or hold on a free hex, to build a wall.",
            "Germs walk around walls. Tap a wall to turn it into an immune cell.");

        Transform scripts = Panel("TutorialScripts", canvas, false).transform;
        ShowEncyclopaediaTimed timed = scripts.gameObject.AddComponent<ShowEncyclopaediaTimed>();
        timed.PagesToShow = new[] { PageNames.StemCell };
        // The stem cell page is shown after a delay of 3.
        timed.Delay = 3f;

        ConditionCommandSystem back = Script("WelcomeBack", scripts);
        back.gameObject.AddComponent<GamePlayHasStarted>();
        // WelcomeBack needs the level to be completed already, and Greeting needs the inverse, so
        // at most one of the two matches.
        back.gameObject.AddComponent<CurrentLevelIsCompleted>();
        Say(back, "Welcome back! Press T for the tour again.", 4f);
        ConditionCommandSystem greeting = Script("Greeting", scripts);
        greeting.gameObject.AddComponent<GamePlayHasStarted>();
        greeting.gameObject.AddComponent<CurrentLevelIsCompleted>().invertCondition = true;
        // Greeting's first command turns WelcomeBack off, before any text is shown.
        Command<DisableCCS>(greeting).ccs = back;
        Say(greeting, "Hi, I'm MUI! Germs follow the path to our stem cell.", 2.5f);
        Command<Wait>(greeting).timeToWait = 0.5f;
        Say(greeting, "Press T for a tour of walls, Return for double speed.", 4f);

        // SpeedUp starts enabled and NormalSpeed disabled, so the first key press sets double
        // speed.
        ConditionCommandSystem fast = Script("SpeedUp", scripts), normal = Script("NormalSpeed", scripts, false);
        Speed(fast, 2f, normal, "Double speed! Return again for normal speed.");
        Speed(normal, 1f, fast, "Normal speed.");

        // The warning starts disabled and is enabled only by the tour's commands. Because of that,
        // salmonella is never announced before the tour is taken.
        ConditionCommandSystem warning = Script("EnemyWarning", scripts, false);
        warning.gameObject.AddComponent<EnemiesInScene>().EnemyTypeToDetect = EnemyUnitNames.Salmonella;
        Command<DisableCCS>(warning).ccs = fast;
        // Both speed scripts are switched off while the warning and its page run.
        Command<DisableCCS>(warning).ccs = normal;
        Say(warning, "Salmonella is here! Let's read about it.", 3f);
        ShowEncyclopediaPage page = Command<ShowEncyclopediaPage>(warning);
        page.newUnit = PageNames.Salmonella;
        // With OnlyShowOnce set, a page already shown is not shown again.
        page.OnlyShowOnce = true;
        // Only SpeedUp is re-enabled afterwards, whichever of the two was active before.
        Command<EnableCCS>(warning).ccs = fast;
        Say(warning, "Walls slow it down, immune cells eat it.", 3f);

        ConditionCommandSystem tour = Script("Tour", scripts);
        tour.gameObject.AddComponent<TimePassed>().WaitTime = 2f;
        KeyIsDown key = tour.gameObject.AddComponent<KeyIsDown>();
        key.key = KeyCode.T;
        // With altKey set to None, only T starts the tour.
        key.altKey = KeyCode.None;
        // The hint label is shown while the tour script is enabled.
        tour.objectsShownWhenEnabled = new[] { Label("TourHint", canvas, "PRESS T FOR A TOUR").gameObject };
        Command<DisableCCS>(tour).ccs = fast;
        Command<DisableCCS>(tour).ccs = normal;
        Command<SwitchToTutorialModeMenus>(tour);
        Command<InvokeUnityEvent>(tour).eventsToRun.AddListener(slides.Open);
        Command<Wait>(tour).timeToWait = 0.5f;
        // Invert undoes the switch to tutorial menus after the slides are opened and the
        // half-second wait has passed.
        Command<SwitchToTutorialModeMenus>(tour).Invert = true;
        Command<EnableCCS>(tour).ccs = fast;
        Say(tour, "Now build a wall by the path.", 3f);
        // Enabling the warning here ties the salmonella warning to the end of the tour.
        Command<EnableCCS>(tour).ccs = warning;
        Command<LogMessage>(tour).TheMessage = "Tutorial: tour taken";

        ConditionCommandSystem wall = Script("WallBuilt", scripts);
        wall.gameObject.AddComponent<TimePassed>().WaitTime = 3f;
        // The script needs both the time to pass and a leukocyte on the board.
        wall.gameObject.AddComponent<FriendliesInScene>().EnemyTypeToDetect = UnitNames.Leukocyte;
        Command<UnlockAntidoteUnit>(wall).UnitToUnlock = UnitNames.Neutrophil;
        Say(wall, "A wall! Make it a Myeloblast: I've unlocked the Neutrophil it grows into.", 4f);
        Command<UnlockEncyclopediaPage>(wall).newUnit = PageNames.Neutrophil;

        foreach (ConditionType end in new[] { ConditionType.Win, ConditionType.Lose })
        {
            // The enum value is appended to the name, giving GameWin and GameLose.
            ConditionCommandSystem ended = Script("Game" + end, scripts);
            ended.gameObject.AddComponent<GameIsEnded>().EndTypeToDetect = end;
            Say(ended, end == ConditionType.Win ? "We did it! The bloodstream is safe." : "Oh no, the stem cell is lost. Try again!", 5f);
        }
        scripts.gameObject.SetActive(true);
    }

    /// <summary>
    /// The slide show with its buttons: previous, next and done; it pauses the game while open.
    /// </summary>
    private static SlideShow BuildSlides(params string[] texts)
    {
        GameObject root = new GameObject("TutorialCanvas");
        // The root stays inactive while components are added. Unity defers Awake on an inactive
        // object, so SlideShow, TutorialBrowsing and TutorialPause first wake with all their
        // fields assigned.
        root.SetActive(false);
        root.AddComponent<Canvas>();
        SlideShow slides = root.AddComponent<SlideShow>();
        Transform container = (slides.SlideShowContainer = Panel("SlideShow", root.transform, false)).transform;
        // The index i numbers the panels from 1: Slide1, Slide2 and so on. Each SlideWrapper holds
        // one Slide, which shows and hides its own panel.
        slides.Slides = texts.Select((text, i) =>
        {
            GameObject panel = Panel("Slide" + (i + 1), container);
            Label("Slide" + (i + 1) + "Text", panel.transform, text);
            Slide slide = panel.AddComponent<Slide>();
            slide.OnShow.AddListener(() => panel.SetActive(true));
            slide.OnHide.AddListener(() => panel.SetActive(false));
            return new SlideWrapper { Slides = new[] { slide } };
        }).ToArray();
        TutorialBrowsing browsing = root.AddComponent<TutorialBrowsing>();
        browsing.TutorialSlideShow = slides;
        // Only the previous and next buttons are handed to TutorialBrowsing. The done button just
        // calls Close.
        browsing.PreviousSlideButton = Button("SlidePrevious", container, slides.Previous, "<").GetComponent<Button>();
        browsing.NextSlideButton = Button("SlideNext", container, slides.Next, ">").GetComponent<Button>();
        Button("SlideDone", container, slides.Close, "GOT IT");
        root.AddComponent<TutorialPause>().TutorialSlideShow = slides;
        root.SetActive(true);
        return slides;
    }

    private static ConditionCommandSystem Script(string name, Transform parent, bool enabled = true)
    {
        ConditionCommandSystem system = Add<ConditionCommandSystem>(name, parent);
        // Scripts are enabled unless false is passed.
        system.isEnabled = enabled;
        return system;
    }

    /// <summary>
    /// A blocking command of the system, run after those added before it.
    /// </summary>
    private static T Command<T>(ConditionCommandSystem system) where T : ICommand
    {
        T command = system.gameObject.AddComponent<T>();
        // The count includes the command just added. For example, the first command on a system
        // gets order 1 and the third gets order 3, so commands run in the order of these calls.
        command.order = system.GetComponents<ICommand>().Length;
        command.isBlocking = true;
        return command;
    }

    /// <summary>
    /// MUI says the message for the seconds, or until tapped.
    /// </summary>
    private static void Say(ConditionCommandSystem system, string message, float seconds)
    {
        ShowMUITutorialText say = Command<ShowMUITutorialText>(system);
        say.MUIMessage = message;
        say.MessageDuration = seconds;
        // MUI's text can be skipped before its duration runs out.
        say.Skippable = true;
    }

    /// <summary>
    /// Return sets the game speed and hands the key to the other system; MUI says so.
    /// </summary>
    private static void Speed(ConditionCommandSystem system, float scale, ConditionCommandSystem other, string message)
    {
        // runInfinitely is set so that the same system can fire again on later presses.
        system.runInfinitely = true;
        // KeyIsDown keeps its default key here, unlike the tour, which sets T.
        system.gameObject.AddComponent<KeyIsDown>();
        Command<SetGameSpeed>(system).TimeScale = scale;
        // The system disables itself before enabling the other one. A press while fast is enabled
        // sets scale 2, turns fast off and turns normal on. The next press sets scale 1 and turns
        // fast back on.
        Command<DisableCCS>(system).ccs = system;
        Command<EnableCCS>(system).ccs = other;
        Say(system, message, 1.5f);
    }
}
