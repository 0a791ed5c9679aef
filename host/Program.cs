using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start. Does Unity's part for the game's scripts: registers the scenes, loads the first one,
/// runs the frame loop for the seconds given, and prints the log as it goes and the texts that are
/// on screen at the end.
/// Usage: Host [seconds]
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 10f;

        EngineLoop.Reset();
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("-- Scene " + scene.name + " --");
        Scenes.RegisterAll();
        SceneManager.LoadScene(Scenes.First);
        EngineLoop.Run(seconds);

        Console.WriteLine("-- Texts on screen --");
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled && t.text.Length > 0))
        {
            Console.WriteLine(text.name + ": " + text.text);
        }

        return 0;
    }
}
