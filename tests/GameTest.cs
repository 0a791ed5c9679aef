using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine state, with its own PlayerPrefs file and the host's scenes.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string PrefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");

    protected GameTest()
    {
        Restart();
    }

    /// <summary>
    /// As a new run of the game: the engine starts afresh, the game's static events forget the objects of the last
    /// run, its plain classes' instances are made anew and the saved data is read again.
    /// </summary>
    protected void Restart()
    {
        EngineLoop.Reset(PrefsPath);
        foreach (Type type in typeof(GameManager).Assembly.GetTypes())
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.IsInitOnly && !type.ContainsGenericParameters && field.GetValue(null) is Delegate handlers)
                {
                    field.SetValue(null, handlers.GetInvocationList().Where(h => !(h.Target is UnityEngine.Object)).Aggregate((Delegate)null, Delegate.Combine));
                }
                else if (field.FieldType == type && type.IsClass && !field.IsInitOnly && !typeof(UnityEngine.Object).IsAssignableFrom(type))
                {
                    // A plain class's lazy instance (the sugar bank, the time modifiers, ...) starts afresh.
                    field.SetValue(null, null);
                }
            }
        }
        Persistence.AntidoteData.Reload();
        Scenes.RegisterAll();
    }

    protected void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        EngineLoop.Step();
    }

    protected void ToLevelSelect()
    {
        Load(Scenes.First);
        EngineLoop.Run(3.1f);
    }

    protected float loadedAt;

    /// <summary>
    /// Loads the level from the level select (as the won menu's next level does) and waits for its scene.
    /// </summary>
    protected void Play(string level)
    {
        ToLevelSelect();
        GameManager.Instance.LoadLevel(level);
        WaitForLevel(level);
    }

    protected void WaitForLevel(string level)
    {
        while (SceneManager.GetActiveScene().name != level)
        {
            EngineLoop.Step();
        }
        loadedAt = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Runs until the seconds since the level loaded.
    /// </summary>
    protected void RunTo(float seconds)
    {
        EngineLoop.Run(loadedAt + seconds - Time.realtimeSinceStartup);
    }

    protected static bool Shown(string name)
    {
        return GameObject.Find(name) != null;
    }

    protected static string TextOf(string name)
    {
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    protected static void Click(string name)
    {
        Assert.True(EventSystem.Click(GameObject.Find(name)), name);
    }

    public void Dispose()
    {
        File.Delete(PrefsPath);
    }
}
