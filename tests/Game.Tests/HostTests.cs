/*
 * Tests the host command loop itself. wait steps frames, a second Boot loads what the first one
 * saved, and click reaches only methods that a button in the scene sends.
 */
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
        // wait 2 runs 120 frames, so frames step at 60 per second.
        Assert.Equal(startFrame + 120, Time.frameCount);
        Assert.Contains("UI/m_stageIndicatorUI/m_stageText: Stage 1\n", output);
        Assert.Contains("popups: \n", output);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ASecondStartReadsTheSaveThatTheFirstWrote()
    {
        GameSystem.Boot();
        // A monster of 10 health falls to five taps of 2; its gold is 2, and quit saves.
        Run("wait 1.5\n" + string.Concat(System.Linq.Enumerable.Repeat("tap 360 640\nwait 0.05\n", 5)) + "wait 3.5\nquit\n");

        GameSystem.Boot();
        string output = Run("screen\n");
        Assert.Contains("UI/m_currencyUI/m_goldText: 2\n", output);
        // The stage counter has moved on after the kill.
        Assert.Contains("UI/m_stageIndicatorUI/m_progressText: 2/10\n", output);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AClickReachesOnlyWhatAPlayersPressReaches()
    {
        GameSystem.Boot();
        string output = Run("wait 1\nclick Managers/CreatureManager ActivateLumiCrownLantern\nclick UI/m_shopButtonUI OnClickRestore\n"
            + "click UI/m_shopButtonUI OnClick\nscreen\n");
        // A click on a method that no button sends is refused with an error, and the method does
        // not run.
        Assert.Contains("error: no button sends ActivateLumiCrownLantern to Managers/CreatureManager\n", output);
        // A button that sends OnClick refuses OnClickRestore, but the OnClick that follows still
        // opens the shop.
        Assert.Contains("error: the UI item sends OnClick, not OnClickRestore\n", output);
        Assert.False(CreatureManager.Instance.PurchasedLumiCrownLantern);
        Assert.Contains("popups: m_shopUI\n", output);
    }
}
