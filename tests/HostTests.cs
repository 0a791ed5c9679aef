using System;
using System.IO;
using Xunit;

/// <summary>
/// Runs Program.Main with a duration and an input file, capturing the console, and checks the scene
/// header and the screen texts printed for the file's actions.
/// </summary>
public class HostTests : GameTest
{
    [Fact]
    public void TheStartLoadsTheFirstSceneAndRunsForTheSecondsGivenWithTheInputFilesActions()
    {
        string input = PrefsPath + ".txt";
        // The comment line is skipped, and "0.5 texts" prints the on-screen texts half a second
        // in.
        File.WriteAllText(input, "# a comment\n0.5 texts\n");
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        // Program reads its prefs path from this variable, so it uses this test's file.
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", PrefsPath);
        Console.SetOut(output);
        try
        {
            Assert.Equal(0, Program.Main(new[] { "1.5", input }));
        }
        finally
        {
            Console.SetOut(console);
            Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", null);
            File.Delete(input);
        }

        Assert.Contains("-- Scene " + Scenes.First + " --\n> texts\n-- Texts on screen --\nStudioPanel: A STUDIO PRESENTS", output.ToString());
        Assert.Contains("-- Texts on screen --\nTitlePanel: THE IMMUNE DEFENCE\n", output.ToString());
    }
}
