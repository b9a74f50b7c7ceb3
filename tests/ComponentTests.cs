/*
 * Exercises the game's small components through the GameTest helpers. Each fact drives the game
 * with Do commands (waits, key presses, clicks and named events), then checks the screen text,
 * object counts, scores, sounds and transforms. Most facts first build a flat level with
 * FlatLevel, start a classic run with StartClassic and then use WaitUntil to reach a player state
 * before acting. The static helpers read back the scene state that the assertions compare against.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The small components.</summary>
public class ComponentTests : GameTest
{
    /// <summary>
    /// Matches the exact full name, so clones must be asked for as "landEffect(Clone)".
    /// </summary>
    static int Count(string name)
    {
        return Engine.AllObjects().Count(g => g.name == name);
    }

    /// <summary>
    /// The local y a platform rests at when it is not bumped: 3 for platformTop, 0 for platformMid
    /// and -3 for any other name. The bump check compares against this value plus 0.001, and the
    /// return check compares for exact equality.
    /// </summary>
    static float LaneHeight(Platform p)
    {
        return p.name == "platformTop" ? 3f : p.name == "platformMid" ? 0f : -3f;
    }

    /// <summary>The sheep is early in a column whose middle platform is there.</summary>
    static bool UnderMidPlatform()
    {
        // The sheep counts as under a column when its x lies strictly between the column's x and
        // that x plus 2. For example, a column at 10 matches a sheep at 10.5, but only while that
        // column's Platforms still holds AllPlatforms[1].
        float x = Logic.player.transform.position.x;
        return Logic.AColumns.Any(c => c.transform.position.x < x && x < c.transform.position.x + 2f && c.Platforms.Contains(c.AllPlatforms[1]));
    }

    static string LastSound()
    {
        // Only the clip that was assigned last is visible, so each assertion must come right after
        // the event it checks.
        return Logic.audioMng.soundSource.clip.name;
    }

    [Fact]
    public void TheSplashLoadsTheGameAfterItsDelayAndEscapeQuits()
    {
        Host.Start("Splash");
        Assert.Null(Object.FindObjectOfType<GameUI>());
        Do("wait 3.1");
        Assert.Contains("[btnPlay]", Screen());
        // Not on a phone: the buttons that ExistsOnIOS/Android/WP8 would hide stay.
        Assert.Contains("[btnQuit]", Screen());
        Assert.Contains("[btnGameCenter]", Screen());

        // A fresh start returns to the splash, so escape is tested there before the game loads.
        Host.Start("Splash");
        Do("escape");
        Assert.True(Host.Quit);
    }

    [Fact]
    public void EffectsAreDestroyedAfterTheirTimeAndTheBackgroundScrollsUnlessPaused()
    {
        FlatLevel();
        StartClassic();
        WaitUntil(() => Logic.player.PlayerState == Player.State.Walking);
        Assert.Equal(1, Count("landEffect(Clone)"));
        // After 5.1 seconds the landing effect spawned on touchdown must be gone.
        Do("wait 5.1");
        Assert.Equal(0, Count("landEffect(Clone)"));

        Material background = Find<UnityEngine.UI.Image>("backgroundAnimation").material;
        Vector2 offset = background.GetTextureOffset("_MainTex");
        Do("wait 1");
        Assert.True(background.GetTextureOffset("_MainTex").x > offset.x);
        // "p" pauses the game, and the texture offset then has to stay the same through a whole
        // second of waiting.
        Do("p");
        offset = background.GetTextureOffset("_MainTex");
        Do("wait 1");
        Assert.Equal(offset, background.GetTextureOffset("_MainTex"));
    }

    [Fact]
    public void FootstepsFollowTheRunClipOnlyOnTheGround()
    {
        FlatLevel();
        StartClassic();
        WaitUntil(() => Logic.player.PlayerState == Player.State.Walking);
        Do("wait 0.4");
        Assert.StartsWith("FootStep", LastSound());
        Do("event sheepModel MakeFootStep 2");
        Assert.Equal("FootStepRight", LastSound());
        Do("event player PlayerFootDown 0");
        Assert.Equal("FootStepLeft", LastSound());
        // After a jump, the same footstep event leaves "Jump" as the last sound, so no footstep
        // plays while the sheep is in the air.
        Do("space", "event sheepModel MakeFootStep 2");
        Assert.Equal("Jump", LastSound());
    }

    [Fact]
    public void PopupsGrowInAndTheShadeOfAnAvailablePackShrinksAway()
    {
        Do("click btnStore");
        Assert.True(Find<CoinPackUI>("coinPack100").shade.activeSelf);
        Assert.False(Find<CoinPackUI>("coinPackOmamori").shade.activeSelf);
        Do("click coinPack100");
        Transform purchase = Logic.store.purchaseUI.transform;
        // Right after the click the popup's scale is between 0.001 and 0.5, so it starts small,
        // and after 5 seconds it has grown to between 0.95 and 1.
        Assert.InRange(purchase.localScale.x, 0.001f, 0.5f);
        Do("wait 5");
        Assert.InRange(purchase.localScale.x, 0.95f, 1f);
    }

    [Fact]
    public void ScoreBubblesAddTheirPointsAndPlatformScoreTextsHide()
    {
        FlatLevel();
        StartClassic();
        int score = Logic.Score;
        // The +50 text shows at once, but Logic.Score rises only within the next 2 seconds, and by
        // then the txtPoints text is gone.
        Logic.gameUI.AddScore(50);
        Assert.Contains("txtPoints: +50", Screen());
        Assert.Equal(score, Logic.Score);
        WaitUntil(() => Logic.Score == score + 50, 2f);
        Assert.DoesNotContain("txtPoints", Screen());

        Platform platform = Logic.AColumns[6].Platforms[0];
        platform.Show3DScoreText("+50");
        Assert.True(platform.txt3DScore.gameObject.activeSelf);
        Do("wait 1.1");
        Assert.False(platform.txt3DScore.gameObject.activeSelf);
    }

    [Fact]
    public void AJumpUnderAPlatformBumpsItsHeadAndShakesThePlatformAndCamera()
    {
        // Holes in the upper lanes take the sheep down to the bottom lane.
        FlatLevel();
        Logic.platformSpawnChance = 0f;
        StartClassic();
        // A y below -2 means the sheep is in the bottom lane, whose LaneHeight is -3.
        WaitUntil(() => Logic.player.transform.position.y < -2f && Logic.player.PlayerState == Player.State.Walking && UnderMidPlatform());
        Do("space");
        WaitUntil(() => Logic.cameraObject.transform.position != Logic.startCameraPosition, 1f);
        // The bump lifts at least one platform more than 0.001 above its lane and sends the sheep
        // into Falling. A second later every platform is back at its lane and the camera is back
        // at startCameraPosition.
        Assert.Contains(Object.FindObjectsOfType<Platform>(), p => p.transform.localPosition.y > LaneHeight(p) + 0.001f);
        Assert.Equal(Player.State.Falling, Logic.player.PlayerState);
        Do("wait 1");
        Assert.DoesNotContain(Object.FindObjectsOfType<Platform>(), p => p.transform.localPosition.y != LaneHeight(p));
        Assert.Equal(Logic.startCameraPosition, Logic.cameraObject.transform.position);
    }

    [Fact]
    public void FastActionCallsEachCallbackOnceInOrder()
    {
        List<string> calls = new List<string>();
        TMPro.FastAction<string> action = new TMPro.FastAction<string>();
        System.Action<string> first = s => calls.Add("first " + s);
        System.Action<string> second = s => calls.Add("second " + s);
        action.Add(first);
        action.Add(second);
        action.Add(first);
        action.Call("a");
        action.Remove(first);
        action.Remove(first);
        action.Call("b");
        // The single "first a" shows that adding the same callback twice calls it once. The
        // missing "first b" shows that one Remove drops it, and the second Remove leaves the list
        // as it was.
        Assert.Equal(new[] { "first a", "second a", "second b" }, calls);
    }
}
