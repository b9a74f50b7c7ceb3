/*
 * Drives an endless game on a flat level and checks what sets it apart from a classic game: a
 * fourth life, no level label, skills unlocked by elapsed time and a rising column speed.
 */
using Xunit;

/// <summary>Endless mode.</summary>
public class EndlessTests : GameTest
{
    [Fact]
    public void EndlessModeHasAnExtraLifeCountsUpSpeedsUpAndUnlocksSkillsByTime()
    {
        FlatLevel();
        StartClassic(endless: true);
        Assert.True(Logic.IsEndless);
        Assert.Equal(4, Logic.Lives);
        Assert.DoesNotContain("txtLevel", Screen());
        float speedFactor = Logic.columnSpeedFactor;
        Assert.Contains("[btnAbilityRabbit] (disabled)", Screen());

        WaitUntil(() => Logic.GameTimer > Logic.endlessEvents[0] + 0.1f);
        Assert.DoesNotContain("[btnAbilityRabbit] (disabled)", Screen());
        Assert.Equal(1, Logic.SkillsUnlocked);

        // After forty more seconds the timer reads one minute and counting while CurrentLevel is
        // still 1, so no level change happened in between.
        Do("wait 40");
        Assert.True(Logic.columnSpeedFactor > speedFactor);
        Assert.Contains("txtTimer: 01:0", Screen());
        Assert.Equal(1, Logic.CurrentLevel);
        Assert.Equal(GameLogic.GameState.Play, Logic.GetGameState);
    }
}
