using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One short test per job of the plan, through the example's scenes and the user's commands.</summary>
public class JobsTests : GameTest
{
    [Fact]
    public void PlayAndSolveTheFirstLevel()
    {
        PlayLevel();
        Assert.Contains("LEVEL 1", Run("show Canvas/PathProgress/LevelText"));
        Solve();
        Wait(20);
        Assert.Equal(2, SaveManager.GetLevel(0));
        Assert.Contains("LEVEL 2", Run("show Canvas/PathProgress/LevelText"));
        Assert.Contains(Host.Server.Requests, r => r.path.EndsWith("user/level/second"));
    }
}
