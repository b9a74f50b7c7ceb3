using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the scene that start/ builds, in a fresh data folder, with a seeded Random, driven by the typed
/// commands the program takes.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "runner-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Console.SetOut(TextWriter.Null);
        Environment.SetEnvironmentVariable("RUNNER_DATA_PATH", dataPath);
        UnityEngine.Random.InitState(7);
        Host.Start();
    }

    public void Dispose()
    {
        Directory.Delete(dataPath, true);
    }

    protected static GameLogic Logic
    {
        get { return GameLogic.Instance; }
    }

    /// <summary>Carries out the commands; returns what the last one printed.</summary>
    protected static string Do(params string[] commands)
    {
        string output = string.Empty;
        foreach (string command in commands)
            output = Host.Execute(command);
        Assert.DoesNotContain("Nothing named", output);
        Assert.DoesNotContain("not interactable", output);
        return output;
    }

    protected static string Screen()
    {
        return Host.Screen();
    }

    protected static T Find<T>(string name) where T : Component
    {
        return Host.Find(name).GetComponent<T>();
    }

    /// <summary>Runs frames until the condition holds; fails after the given seconds of game time.</summary>
    protected static void WaitUntil(Func<bool> condition, float seconds = 120f)
    {
        for (float t = 0; !condition(); t += Host.FrameTime)
        {
            Assert.True(t < seconds, "timed out");
            Host.Frame();
        }
    }

    /// <summary>A classic game from the main menu, tutorial closed, played until the countdown is over.</summary>
    protected static void StartClassic(bool endless = false)
    {
        Do("click btnPlay", endless ? "click btnEndless" : "click btnClassic");
        if (Host.Find("pnlTutorial").activeInHierarchy)
            Do("click btnRight", "click btnRight", "click btnRight", "click btnRight", "click btnRight");
        WaitUntil(() => Logic.GetGameState == GameLogic.GameState.Play);
    }

    /// <summary>Level design as the inspector may set it: no holes and nothing on the platforms.</summary>
    protected static void FlatLevel()
    {
        Logic.platformSpawnChance = 1f;
        Logic.maxPlatformsInRow = 1000;
        Logic.bottomHoleSpawnChance = 0f;
        Logic.collectableSpawnChance = 0f;
        Logic.fireTrapSpawnChance = 0f;
        Logic.keepStreamLane = true;
    }

    /// <summary>Holes in every lane from now on, until the sheep is out of lives.</summary>
    protected static void LoseAllLives()
    {
        Logic.platformSpawnChance = 0f;
        Logic.bottomHoleSpawnChance = 1f;
        Logic.maxPlatformsInRow = 4;
        WaitUntil(() => Logic.gameUI.pnlBuyLife.activeInHierarchy, 300f);
    }

    /// <summary>Waits for the coin stream lane (where scrolls, abilities and monsters go) to reach the
    /// sheep's top lane, then keeps it there, as keepStreamLane does for a delayed spawn.</summary>
    protected static void StreamLaneOnTop()
    {
        WaitUntil(() => Logic.CoinStreamLane == 0);
        new GameObject("laneKeeper").AddComponent<LaneKeeper>();
    }

    class LaneKeeper : MonoBehaviour
    {
        void Update()
        {
            GameLogic.Instance.keepStreamLane = true;
        }
    }

    /// <summary>Quits and starts the program again on the same data folder.</summary>
    protected static void RestartProgram()
    {
        Do("quit");
        Host.Start();
    }
}
