using UnityEngine;
using Xunit;

public class BaseTypesTests : GameTest
{
    [Fact]
    public void TimersFollowGameOrRealTimeAndEndAtExactlyOne()
    {
        ObdeliaTimer game = ObdeliaTimer.StartGametimeTimer(1f);
        ObdeliaTimer real = ObdeliaTimer.StartRealtimeTimer(1f);
        ObdeliaTimer never = ObdeliaTimer.StartGametimeTimer(float.MaxValue);
        ObdeliaTimer zero = ObdeliaTimer.StartRealtimeTimer(0f);
        Assert.True(zero.TimerHasExpired);
        Assert.Equal(1f, zero.NormalizedProgress);

        EngineLoop.Run(0.5f);
        Assert.Equal(0.5f, game.NormalizedProgress, 3);
        Time.timeScale = 0f;
        EngineLoop.Run(1f);
        Assert.False(game.TimerHasExpired);
        Assert.True(real.TimerHasExpired);
        Assert.Equal(1f, real.NormalizedProgress);

        Time.timeScale = 1f;
        EngineLoop.Run(0.6f);
        Assert.True(game.TimerHasExpired);
        Assert.Equal(0f, game.TimeLeft);
        Assert.False(never.TimerHasExpired);
        Assert.InRange(never.NormalizedProgress, 0f, 0.001f);
    }

    [Fact]
    public void SingletonFindsTheLiveObjectAndForgetsADestroyedOne()
    {
        Assert.False(Singleton<SplatManager>.HasInstance);
        GameObject manager = new GameObject("Splats");
        SplatManager splats = manager.AddComponent<SplatManager>();
        Assert.Same(splats, SplatManager.Instance);

        Object.DestroyImmediate(manager);
        Assert.False(SplatManager.HasInstance);
        Assert.Null(SplatManager.Instance);
    }

    [Fact]
    public void PseudoRandomBoolKeepsItsRateWithShorterDroughts()
    {
        SimplePseudoRandomBool pseudo = new SimplePseudoRandomBool(0.1f, 10);
        int hits = 0, gap = 0, longestGap = 0;
        for (int i = 0; i < 10000; i++)
        {
            bool hit = pseudo.Roll();
            hits += hit ? 1 : 0;
            gap = hit ? 0 : gap + 1;
            longestGap = Mathf.Max(longestGap, gap);
        }

        Assert.InRange(hits, 950, 1050);
        Assert.InRange(longestGap, 10, 40);
    }
}
