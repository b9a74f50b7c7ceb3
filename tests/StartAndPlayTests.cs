/*
 * Plays the program from its start: the profile file and screen edges set up at launch, and the
 * main menu. A classic game is then checked through its countdown, scrolling columns, coins,
 * jumps, moves and a fall through a hole. The tests also cover the level timer with its blink, and
 * the pause menu, restart, exit to menu and quit.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The start, a classic game, pause, restart, exit and quit.</summary>
public class StartAndPlayTests : GameTest
{
    [Fact]
    public void StartCreatesTheProfileReadsTheScreenEdgesAndShowsTheMainMenu()
    {
        Assert.True(File.Exists(Path.Combine(dataPath, "Profile.txt")));
        // ScreenXMin lies near 0 and PlayerMaxXPosition near 32 after start.
        Assert.InRange(Logic.ScreenXMin, -1f, 1f);
        Assert.InRange(Logic.PlayerMaxXPosition, 31f, 33f);
        string screen = Screen();
        Assert.Contains("[btnPlay]", screen);
        Assert.Contains("[btnStore]", screen);
        Assert.DoesNotContain("txtTimer", screen);
    }

    [Fact]
    public void ClassicGameCountsDownScrollsScoresJumpsMovesAndLosesALifeInAHole()
    {
        FlatLevel();
        // The five btnRight clicks page through and close the tutorial, which opens on the first
        // game of a fresh profile.
        Do("click btnPlay", "set speedSlider 3", "click btnClassic", "click btnRight", "click btnRight", "click btnRight", "click btnRight", "click btnRight");
        // Slider 3 gives speedFactorLevelStep to the power 2, one step per notch above 1.
        Assert.Equal(Mathf.Pow(Logic.speedFactorLevelStep, 2), Logic.columnSpeedFactor, 3);
        Do("wait 0.4");
        Assert.Contains("GET / READY / 3", Screen());
        WaitUntil(() => Logic.GetGameState == GameLogic.GameState.Play, 3f);

        // Columns scroll left and each new one scores a point.
        Column first = Logic.AColumns[4];
        float x = first.transform.position.x;
        Do("wait 3");
        Assert.True(first.transform.position.x < x);
        Assert.True(Logic.ColumnsSpawned > 0);
        // With no collectables yet, the score equals the columns spawned, one point each.
        Assert.Equal(Logic.ColumnsSpawned, Logic.Score);

        // Coins on every platform now: the sheep runs through them and their value is added.
        Logic.collectableSpawnChance = 1f;
        int score = Logic.Score;
        Do("wait 20");
        // With a coin on every platform, twenty seconds must add at least one circle coin's value
        // plus two points on top of the earlier score.
        Assert.True(Logic.Score >= score + Logic.circleValue + 2);

        Do("space");
        Assert.Equal(Player.State.Jumping, Logic.player.PlayerState);
        // Each jump must end back in Walking within 5 seconds before the next key is sent.
        WaitUntil(() => Logic.player.PlayerState == Player.State.Walking, 5f);
        Do("q");
        Assert.Equal(Player.State.LongJump, Logic.player.PlayerState);
        WaitUntil(() => Logic.player.PlayerState == Player.State.Walking, 5f);
        float before = Logic.player.transform.position.x;
        Do("right 1");
        Assert.True(Logic.player.transform.position.x > before + 1f);

        // Holes everywhere from now on: the sheep drops through one, loses a life and counts down again.
        Logic.platformSpawnChance = 0f;
        Logic.bottomHoleSpawnChance = 1f;
        Logic.maxPlatformsInRow = 4;
        // From 3 lives the fall leaves 2, and the third heart (index 2) turns off.
        WaitUntil(() => Logic.Lives == 2, 30f);
        Assert.Equal(GameLogic.GameState.Countdown, Logic.GetGameState);
        Assert.False(Logic.gameUI.LifePanelHearts[2].interactable);
        string screen = Do("wait 0.1", "screen");
        Assert.Contains("GET / READY", screen);
        // The countdown after a fall shows the long-jump hint.
        Assert.Contains("Long jump (q) over wide holes!", screen);
    }

    [Fact]
    public void TheLevelTimerCountsDownAndBlinksAtTen()
    {
        StartClassic();
        // A classic level starts at 35 seconds. After 10.5 seconds, 24.5 remain and are shown as
        // 00:25.
        Assert.Contains("txtTimer: 00:35", Screen());
        Do("wait 10.5");
        Assert.Contains("txtTimer: 00:25", Screen());
        Assert.False(Logic.TimerAnimator.GetBool("Blink"));
        WaitUntil(() => Logic.GameTimer < 10f);
        Assert.True(Logic.TimerAnimator.GetBool("Blink"));
    }

    [Fact]
    public void PauseResumeRestartExitToMenuAndQuit()
    {
        StartClassic();
        Do("wait 1", "p");
        Assert.Contains("[btnResume]", Screen());
        float timer = Logic.GameTimer;
        Do("wait 2");
        // While paused the timer holds and the sheep's animator is off; after resuming, the timer
        // counts down again.
        Assert.Equal(timer, Logic.GameTimer);
        Assert.False(Logic.player.playerAnimator.enabled);
        Do("click btnResume", "wait 1");
        Assert.True(Logic.GameTimer < timer);
        Assert.DoesNotContain("[btnResume]", Screen());

        // After two escapes and three seconds more, r restarts the game in a countdown with the
        // timer back at 00:35.
        Do("escape", "escape", "wait 3", "r", "wait 0.1");
        Assert.Equal(GameLogic.GameState.Countdown, Logic.GetGameState);
        Assert.Contains("txtTimer: 00:35", Screen());

        Do("p", "click btnExitToMenu");
        Assert.Contains("[btnPlay]", Screen());
        // Exiting to the menu deactivates the game logic's object.
        Assert.False(Logic.gameObject.activeInHierarchy);

        Do("click btnQuit");
        // The quit button ends the program, which Host.Quit reports.
        Assert.True(Host.Quit);
    }
}
