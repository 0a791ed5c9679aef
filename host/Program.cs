/*
 * Runs the game's scenes for a set time with no player. It reads timed actions from an input file,
 * registers the scene builders and loads the first scene, then steps the engine loop until the
 * seconds run out or a quit is requested. Before each step it performs every action that is due,
 * as queued pointer or key input, event-system clicks, presses or drags, or printed reports of the
 * game's state. A failing action is logged and the run goes on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start. Does Unity's part for the game's scripts: registers the scenes, loads the first one,
/// runs the frame loop for the seconds given while feeding the player's input from an input file,
/// and prints the log as it goes and the texts that are on screen at the end.
/// Usage: Host [seconds] [input file]
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // Seconds default to 10. The invariant culture makes "2.5" parse the same under any
        // machine's locale.
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 10f;
        // Actions arrive already sorted by time, so only the head of the queue ever needs
        // checking. Without an input file the queue stays empty and the run only steps frames.
        Queue<string[]> actions = new Queue<string[]>(args.Length > 1 ? ReadInput(args[1]) : new string[0][]);

        EngineLoop.Reset();
        // Subscribed before the first load so that the first scene is announced too.
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("-- Scene " + scene.name + " --");
        Scenes.RegisterAll();
        SceneManager.LoadScene(Scenes.First);
        // The 0.001 tolerance absorbs float rounding: with 10 seconds the loop ends once the clock
        // reaches 9.999.
        while (Time.realtimeSinceStartup < seconds - 0.001f && !EngineLoop.QuitRequested)
        {
            // Every action due by this frame runs before the frame is stepped. An action at 1.0
            // runs in the first frame whose clock reads 0.999 or more.
            while (actions.Count > 0 && Number(actions.Peek()[0]) <= Time.realtimeSinceStartup + 0.001f)
            {
                string[] action = actions.Dequeue();
                try
                {
                    Perform(action);
                }
                catch (Exception e)
                {
                    // As the engine logs an exception thrown by a handler, and goes on.
                    Console.WriteLine("[Error] " + e);
                }
            }
            EngineLoop.Step();
        }

        PrintTexts();
        // Quitting: the game's objects are destroyed, and what they hold is saved.
        EngineLoop.Reset();
        return 0;
    }

    /// <summary>
    /// One action a line: the time in seconds, the action and its arguments; '#' starts a comment.
    /// </summary>
    private static IEnumerable<string[]> ReadInput(string path)
    {
        // Text after '#' is dropped and the rest is split on whitespace. Lines with fewer than two
        // words (blank, comment-only or time-only) are skipped, and the stable OrderBy keeps lines
        // with equal times in file order.
        return File.ReadAllLines(path)
            .Select(line => line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
            .Where(words => words.Length > 1)
            .OrderBy(words => Number(words[0]));
    }

    private static void Perform(string[] action)
    {
        // Echoes the action without its time.
        Console.WriteLine("> " + string.Join(" ", action.Skip(1)));
        switch (action[1])
        {
            case "click":
                // Target resolves a name or a label text, so "click PLAY" reaches the button whose
                // child label reads PLAY.
                GameObject target = Target(action[2]);
                if (target == null || !EventSystem.Click(target))
                {
                    Console.WriteLine("Nothing to click named " + action[2]);
                }
                break;
            case "press":
            case "release":
                GameObject pressed = Target(action[2]);
                if (pressed == null || !(action[1] == "press" ? EventSystem.Press(pressed) : EventSystem.Release(pressed)))
                {
                    Console.WriteLine("Nothing to " + action[1] + " named " + action[2]);
                }
                break;
            case "move":
                GameObject item = Target(action[2]);
                // Only the dragged item is checked here. The drop target from the fourth word is
                // passed on as Target found it, possibly null.
                if (item == null || !EventSystem.Drag(item, Target(action[3])))
                {
                    Console.WriteLine("Nothing to drag named " + action[2]);
                }
                break;
            case "swipe":
                // Any word other than left, right or up means down.
                Vector2 direction = action[2] == "left" ? Vector2.left : action[2] == "right" ? Vector2.right : action[2] == "up" ? Vector2.up : Vector2.down;
                Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
                // The pointer crosses the screen centre over 90% of the width. On an 800 by 600
                // screen a right swipe goes down at (40, 300), moves to (400, 300) and comes up at
                // (760, 300).
                Input.QueuePointerDown(centre - direction * Screen.width * 0.45f);
                Input.QueuePointerMove(centre);
                Input.QueuePointerUp(centre + direction * Screen.width * 0.45f);
                break;
            case "tap":
                Vector2 point = BoardPoint(action, 2);
                Input.QueuePointerDown(point);
                // One move is queued per frame time of hold. Holding 0.05 with a frame time of
                // 0.02 queues moves at 0.05, 0.03 and 0.01, three in all; with no hold, none are
                // queued.
                for (float held = action.Length > 5 ? Number(action[5]) : 0f; held > 0f; held -= EngineLoop.FrameTime)
                {
                    Input.QueuePointerMove(point);
                }
                Input.QueuePointerUp(point);
                break;
            case "drag":
                Vector2 from = BoardPoint(action, 2), to = BoardPoint(action, 5);
                Input.QueuePointerDown(from);
                // Ten evenly spaced moves, the tenth landing on the end point, so the pointer
                // passes through the points between the two ends.
                for (int i = 1; i <= 10; i++)
                {
                    Input.QueuePointerMove(from + (to - from) * (i / 10f));
                }
                Input.QueuePointerUp(to);
                break;
            case "key":
                // The word is a KeyCode member's name, matched with case, such as Escape. An
                // unknown name throws, and Main logs it.
                Input.QueueKeyPress((KeyCode)Enum.Parse(typeof(KeyCode), action[2]));
                break;
            case "health":
                HealthSystem health = StemCell.CurrentStemCell.GetComponent<HealthSystem>();
                int shown = StemCell.CurrentStemCell.GetComponentsInChildren<Transform>().Count(t => t.name.StartsWith("HealthChunk") && t.localScale != Vector3.zero);
                Console.WriteLine("Stem cell health " + health.CurrentHitpoints + " of " + health.MaxHitpoints + ", " + shown + " health chunks shown");
                foreach (CellWall wall in FriendlyContainer.Instance.Friendlies.OfType<CellWall>())
                {
                    Console.WriteLine(wall.CurrentState.Identifier + " at " + wall.MyFlatHexPoint + ", health " + wall.Health.CurrentHitpoints + " of " + wall.Health.MaxHitpoints);
                }
                break;
            case "enemies":
                foreach (Enemy enemy in EnemyContainer.Instance.Enemies)
                {
                    // "(Clone)" is stripped so that instantiated enemies print under their
                    // prefab's name.
                    Console.WriteLine(enemy.name.Replace("(Clone)", "") + " at " + enemy.MyFlatHexPoint + (enemy.IsMarkedByAntibody ? ", marked" : "") + (enemy.Slowed ? ", slowed" : ""));
                }
                foreach (ItemDrop drop in UnityEngine.Object.FindObjectsOfType<ItemDrop>())
                {
                    Console.WriteLine(drop.TypeIdentifier + " drop at " + drop.transform.position.HexPointCoordinate());
                }
                foreach (Infection infection in EnemyContainer.Instance.Infections)
                {
                    Console.WriteLine("Infection at " + infection.transform.position.HexPointCoordinate() + (infection.TargetedByNKCell ? ", targeted by an NK cell" : ""));
                }
                break;
            case "texts":
                PrintTexts();
                break;
            default:
                Console.WriteLine("Unknown action " + action[1]);
                break;
        }
    }

    /// <summary>
    /// The active object of that name, else the one whose label shows that text ('_' for a space); name:n is the n-th.
    /// </summary>
    private static GameObject Target(string name)
    {
        // "PLAY:2" names the second match; without a colon the first match is taken.
        string[] parts = name.Split(':');
        string text = parts[0].Replace('_', ' ');
        // Objects matched by name come before those matched by label text, and the n-th is counted
        // across both lists. A label match yields the label's parent, which for the buttons Scenes
        // builds is the button itself.
        return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == parts[0]).Select(t => t.gameObject)
            .Concat(UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled && t.text == text).Select(t => t.transform.parent.gameObject))
            .Skip(parts.Length > 1 ? int.Parse(parts[1]) - 1 : 0).FirstOrDefault();
    }

    /// <summary>
    /// The screen point where the main camera sees the board point (x y z) given from the index on.
    /// </summary>
    private static Vector2 BoardPoint(string[] action, int index)
    {
        Vector3 world = new Vector3(Number(action[index]), Number(action[index + 1]), Number(action[index + 2]));
        // Converting to Vector2 drops the screen point's depth.
        return Camera.main.WorldToScreenPoint(world);
    }

    private static float Number(string text)
    {
        // Invariant culture keeps '.' as the decimal point in input times and coordinates.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    private static void PrintTexts()
    {
        Console.WriteLine("-- Texts on screen --");
        // Disabled, empty and canvas-hidden texts are left out, so labels built with no text never
        // print.
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled && t.text.Length > 0 && !Canvas.Hides(t.gameObject)))
        {
            Console.WriteLine(text.name + ": " + text.text);
        }
    }
}
