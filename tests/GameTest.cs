using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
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
        EngineLoop.Reset(PrefsPath);
        Scenes.RegisterAll();
    }

    protected void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        EngineLoop.Step();
    }

    public void Dispose()
    {
        File.Delete(PrefsPath);
    }
}
