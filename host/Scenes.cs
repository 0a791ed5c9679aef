using Persistence;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// What the game's scenes hold, built in code: for each scene the game loads by name, a builder
/// that creates its objects with their components and the values a scene would set.
/// </summary>
public static class Scenes
{
    public const string First = "SplashScene";

    public static void RegisterAll()
    {
        SceneManager.RegisterScene(First, BuildSplashScene);
    }

    /// <summary>
    /// The object that lives across scenes, with the game's saving.
    /// </summary>
    private static void BuildSplashScene()
    {
        GameObject manager = new GameObject("GameManager");
        manager.AddComponent<AutoSave>();
    }
}
