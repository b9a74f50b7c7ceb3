/*
 * Checks what the first game and the profile keep across a restart of the program. The tutorial's
 * pages are turned by buttons and by drags and recorded as finished. Coins, omamori, the skin, the
 * start speed and the sound volume, set through the store, play menu and options, are read back
 * after the restart.
 */
using Xunit;

/// <summary>The tutorial and the profile across a restart of the program.</summary>
public class ProfileTests : GameTest
{
    [Fact]
    public void TheTutorialOpensOnTheFirstGamePagesByButtonAndDragAndIsSavedAsFinished()
    {
        Do("click btnPlay", "click btnClassic");
        string screen = Screen();
        Assert.Contains("txtPage: Page 1/5", screen);
        Assert.Contains("txtPage1: Jump with space", screen);
        Assert.DoesNotContain("btnLeft", screen);
        Do("click btnRight", "wait 0.5");
        Assert.Contains("txtPage2: Move left and right", Screen());
        // Dragging right turns back a page, and dragging left turns forward.
        Do("drag pnlTutorial right", "wait 0.5");
        Assert.Contains("txtPage: Page 1/5", Screen());
        // Two left drags with no wait between them move only one page, so a drag during a page
        // turn is ignored.
        Do("drag pnlTutorial left", "drag pnlTutorial left");
        Assert.Contains("txtPage: Page 2/5", Screen());
        // With a wait before each drag, the pages stop at 5 of 5, the last one.
        for (int i = 0; i < 5; i++)
            Do("wait 0.3", "drag pnlTutorial left");
        Assert.Contains("txtPage: Page 5/5", Screen());
        Do("click btnLeft", "wait 0.3", "click btnRight", "wait 0.3");
        Assert.Contains("[btnRight] (disabled)", Screen());
        Do("click btnRight");
        Assert.DoesNotContain("txtPage", Screen());

        RestartProgram();
        Do("click btnPlay", "click btnClassic");
        // Once the tutorial has been finished, a new game after the restart opens without it.
        Assert.DoesNotContain("txtPage", Screen());
    }

    [Fact]
    public void WhatTheProfileHoldsSurvivesARestart()
    {
        Do("click btnStore", "click coinPack100", "click btnConfirm", "click btnSkins", "click skinSnow", "click btnConfirm");
        Do("click btnAdvertisement", "click btnWatchAd", "click btnWatchAd", "click btnCloseStore");
        Do("click btnPlay", "set speedSlider 9", "click btnCloseSpeed", "click btnOptions", "set soundVolume 0.25", "click btnApply");

        // Every check after this reads the profile as loaded from the data folder by the restarted
        // program, not the in-memory state set above.
        RestartProgram();
        Assert.Equal(7, Logic.store.Coins);
        Assert.Equal(2, Logic.store.Omamori);
        Assert.True(Find<SkinPackUI>("skinSnow").IsUnlocked);
        Assert.False(Find<SkinPackUI>("skinNight").IsUnlocked);
        Assert.Same(Find<SkinPackUI>("skinSnow").skinMat, Logic.store.skinsUI.sheepSkin.material);
        Assert.Equal(0.25f, Logic.profile.SoundVolume);
        Assert.Contains("txtSpeed: Start speed: / 9", Do("click btnPlay", "screen"));
    }
}
