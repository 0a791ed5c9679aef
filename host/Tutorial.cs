using UnityEngine;

/// <summary>
/// The tutorial's scripting in the first level: condition-command systems, the slide show and MUI's face.
/// </summary>
public static partial class Scenes
{
    private static void BuildTutorial(Transform canvas)
    {
    }
}
