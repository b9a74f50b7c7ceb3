using UnityEngine;
using Xunit;

/// <summary>The level up and its end-level screens.</summary>
public class LevelTests : GameTest
{
    [Fact]
    public void LevelUpShowsTheEndLevelScreensSkippableAndABonusLifeEveryThirdLevel()
    {
        FlatLevel();
        // No scrolls before level 5, so no skill screen comes between these.
        Logic.scrollStartSpawnLevel = 5;
        Logic.startLevelTime = 3f;
        StartClassic();
        WaitUntil(() => Logic.CurrentLevel == 2);
        Assert.Contains("txtLevelCompleted: LEVEL / 01 / COMPLETED", Do("wait 0.1", "screen"));
        WaitUntil(() => Screen().Contains("txtNextLevelBubble: 02"));
        WaitUntil(() => Logic.GetGameState == GameLogic.GameState.Countdown);
        Assert.Contains("txtLevel: 02", Screen());
        Assert.Equal(5f, Logic.GameTimer);

        // Level 3 done: space skips the level-complete screen, enter lands the bonus life at once.
        WaitUntil(() => Logic.CurrentLevel == 4);
        Do("wait 0.1", "space", "wait 0.1");
        Assert.Contains("txtBonusLife: BONUS LIFE", Screen());
        Assert.Equal(3, Logic.Lives);
        Do("enter");
        Assert.Equal(4, Logic.Lives);
        Assert.True(Logic.gameUI.LifePanelHearts[3].interactable);
        Do("tap", "wait 0.1");
        Assert.Equal(GameLogic.GameState.Countdown, Logic.GetGameState);
        Assert.Contains("txtLevel: 04", Screen());
    }

    [Fact]
    public void TheLastLevelCountsUp()
    {
        FlatLevel();
        Logic.startLevelTime = 3f;
        Logic.maxLevel = 2;
        StartClassic();
        WaitUntil(() => Logic.GetGameState == GameLogic.GameState.MaxLevel);
        float timer = Logic.GameTimer;
        Do("wait 2");
        Assert.Equal(timer + 2f, Logic.GameTimer, 1);
    }
}
