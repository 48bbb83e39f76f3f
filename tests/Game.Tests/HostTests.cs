using UnityEngine;
using Xunit;

public class HostTests : GameTest
{
    [Fact]
    public void TheStartRunsFramesOnTheHostsCommands()
    {
        GameSystem.Boot();
        int startFrame = Time.frameCount;
        string output = Run("wait 2\nscreen\nquit\n");
        Assert.Equal(startFrame + 120, Time.frameCount);
        Assert.Contains("popups: ", output);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
