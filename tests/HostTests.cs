using System;
using System.IO;
using UnityEngine;
using Xunit;

public class HostTests : GameTest
{
    [Fact]
    public void TheStartLoadsTheFirstSceneAndRunsTheFramesForTheSecondsGiven()
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", PrefsPath);
        Console.SetOut(output);
        try
        {
            Assert.Equal(0, Program.Main(new[] { "2" }));
        }
        finally
        {
            Console.SetOut(console);
            Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", null);
        }

        Assert.Contains("-- Scene " + Scenes.First + " --", output.ToString());
        Assert.Equal(100, EngineLoop.FrameCount);
    }
}
