/*
 * Checks single rules by calling the game's managers and logic directly in the middle of a game
 * instead of playing them out. Achievements are checked against their targets and their one-time
 * confirmation. Collectables are checked by calling Interact. Lives, skill requests, scroll timing
 * and monster spawn columns are checked through GameLogic. Belts and the ad reward are checked
 * through a forced GameOver and the screens that GameOverScreens clicks through. The high-score
 * table is checked from a preset profile table.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the game rests on: achievements, coins and charges, lives, skills, monster spawns,
/// belts and the high-score table.</summary>
public class RuleTests : GameTest
{
    static AchievementMng Achievements
    {
        get { return Logic.achiMng; }
    }

    static bool Confirmed(Achievement.Id id)
    {
        return Achievements.Achievements[(int)id].Confirmed;
    }

    /// <summary>Clicks through the game-over screens to the end panel; returns all they showed.</summary>
    static string GameOverScreens()
    {
        string seen = string.Empty;
        // These are the next-buttons of the game-over screens. Each pass clicks whichever one is
        // active, so screens left out of a particular game do not stall the loop.
        string[] next = { "btnNextAchievement", "btnNextHighscore", "btnNextBeltEarned", "btnNextBeltProgress", "btnNextReward" };
        // The screen text is collected before each click, so the caller can search every screen
        // shown in one string.
        while (!Logic.gameUI.pnlGameOver.activeSelf)
        {
            seen += Screen();
            Do("click " + next.First(n => Host.Find(n).activeInHierarchy));
        }
        return seen;
    }

    [Fact]
    public void AchievementsAreReachedAtTheirTargetAndConfirmedOnce()
    {
        // None of these meets its goal. 999 is below 1000, and LoseBeforeLvlX 3 and
        // DefeatAllGreenBeltLvlX 1 miss. A level count of 12 after 2 was already recorded fails
        // too, although 12 alone succeeds after the reset below.
        Achievements.UpdateAchievement(Achievement.Id.GetHighScoreX, 999);
        Achievements.UpdateAchievement(Achievement.Id.LvlXWithoutLJump, 2);
        Achievements.UpdateAchievement(Achievement.Id.LvlXWithoutLJump, 12);
        Achievements.UpdateAchievement(Achievement.Id.DefeatAllGreenBeltLvlX, 1);
        Achievements.UpdateAchievement(Achievement.Id.LoseBeforeLvlX, 3);
        Achievements.Confirm();
        Assert.Empty(Logic.NewAchievements);

        Achievements.ResetAllAchievements();
        Achievements.UpdateAchievement(Achievement.Id.GetHighScoreX, 1000);
        Achievements.UpdateAchievement(Achievement.Id.LvlXWithoutLJump, 12);
        Achievements.UpdateAchievement(Achievement.Id.DefeatAllGreenBeltLvlX, 0);
        Achievements.UpdateAchievement(Achievement.Id.LoseBeforeLvlX, 2);
        Achievements.Confirm();
        // Scorer, for the score that was updated first, comes last, so the list does not follow
        // the order of the updates.
        Assert.Equal(new[] { "Feet on the ground", "Green guard", "Quick nap", "Scorer" }, Logic.NewAchievements.Select(a => a.achievementName).ToArray());
        Assert.True(Confirmed(Achievement.Id.GetHighScoreX));

        Logic.NewAchievements.Clear();
        // A second Confirm adds nothing, because an achievement is reported only once.
        Achievements.Confirm();
        Assert.Empty(Logic.NewAchievements);
        Assert.False(Confirmed(Achievement.Id.EarnYellowBelt));

        // PlayGameXTimes counts the updates, not the value passed: 25 updates with 0 reach the
        // count of 25 that confirms it.
        for (int i = 0; i < 25; i++)
            Achievements.UpdateAchievement(Achievement.Id.PlayGameXTimes, 0);
        Assert.Equal(25, Achievements.Achievements[(int)Achievement.Id.PlayGameXTimes].Count);
        Achievements.Confirm();
        Assert.True(Confirmed(Achievement.Id.PlayGameXTimes));
    }

    [Fact]
    public void CoinsAddTheirValueAndAbilitiesChargeTheirButtonUntilAnAttackLands()
    {
        FlatLevel();
        Logic.startLevelTime = 3f;
        StartClassic();
        // Each coin prefab is spawned and collected in turn. The bubbles are reset first, so the
        // points text read belongs to that coin; the values come out in prefab order.
        string[] shown = Logic.coinPrefabs.Select(prefab =>
        {
            Logic.gameUI.ResetBubbles();
            Object.Instantiate(prefab).GetComponent<Collectables>().Interact();
            return Logic.gameUI.bubble.txtPoints.text;
        }).ToArray();
        Assert.Equal(new[] { "+100", "+50", "+20" }, shown);

        AbilityButton rabbit = Logic.gameUI.abiButtons[0];
        // SkillUnlocked is called as a collected scroll would call it, and the reading panel
        // follows at the next level.
        Logic.SkillUnlocked();
        WaitUntil(() => Host.Find("btnDoneReading").activeInHierarchy);
        // This is raised before the panel closes, so the level that follows lasts long enough for
        // the checks below.
        Logic.startLevelTime = 60f;
        Do("click btnDoneReading");
        WaitUntil(() => Logic.GetGameState == GameLogic.GameState.Countdown);
        WaitUntil(() => Logic.GetGameState == GameLogic.GameState.Play);
        // Parenting the ability to a platform of column 6 gives it that platform's txt3DScore for
        // its count: x1 after one pickup, x2 after the second.
        Platform platform = Logic.AColumns[6].Platforms[0];
        GameObject ability = Object.Instantiate(Logic.abilityPrefabs[0]);
        ability.transform.SetParent(platform.transform, false);
        ability.GetComponent<Collectables>().Interact();
        Assert.True(rabbit.imgFeedback.gameObject.activeSelf);
        Assert.Contains("x1", platform.txt3DScore.text);
        ability.GetComponent<Collectables>().Interact();
        Assert.Contains("x2", platform.txt3DScore.text);

        // No monster ahead: the attack misses and the charge stays.
        Do("click btnAbilityRabbit");
        // With no monster ahead the click keeps the charge and combat stays in Count. Contrast
        // MonsterTests, where a monster within 5 units makes the same click start ZoomIn.
        Assert.True(rabbit.imgFeedback.gameObject.activeSelf);
        Assert.Equal(GameUI.CombatState.Count, Logic.gameUI.GetCombatState());
    }

    [Fact]
    public void LivesAreCappedAtFourHeartsAndTheLastOneOpensTheBuyLifePanel()
    {
        FlatLevel();
        StartClassic();
        // Two gains from the 3 starting lives stop at 4, not 5, and every heart is lit.
        Logic.GainLife();
        Logic.GainLife();
        Assert.Equal(4, Logic.Lives);
        Assert.All(Logic.gameUI.LifePanelHearts, h => Assert.True(h.interactable));

        // Each loss turns off the highest heart and restarts the countdown. From 4, three losses
        // leave 1 life with the buy-life panel still hidden.
        Logic.LoseLife();
        Assert.Equal(3, Logic.Lives);
        Assert.False(Logic.gameUI.LifePanelHearts[3].interactable);
        Assert.Equal(GameLogic.GameState.Countdown, Logic.GetGameState);
        Logic.LoseLife();
        Logic.LoseLife();
        Assert.False(Logic.gameUI.pnlBuyLife.activeSelf);
        // Only the loss that reaches 0 lives opens the buy-life panel, and the game waits there
        // instead of counting down.
        Logic.LoseLife();
        Assert.Equal(0, Logic.Lives);
        Assert.True(Logic.gameUI.pnlBuyLife.activeSelf);
        Assert.Equal(GameLogic.GameState.Wait, Logic.GetGameState);
    }

    [Fact]
    public void AScrollRequestsASkillThatTheNextLevelGrantsUpToTheBeltsLimit()
    {
        FlatLevel();
        Logic.startLevelTime = 3f;
        StartClassic();
        // The scroll only requests the skill; SkillsUnlocked stays 0 until level 2 begins.
        Logic.SkillUnlocked();
        Assert.Equal(0, Logic.SkillsUnlocked);
        WaitUntil(() => Logic.CurrentLevel == 2);
        Assert.Equal(1, Logic.SkillsUnlocked);
        WaitUntil(() => Host.Find("btnDoneReading").activeInHierarchy);
        Do("click btnDoneReading");

        // The white belt allows one skill: a second scroll requests nothing.
        Assert.Equal(1, Logic.maxSkills);
        // This request is made during level 2, at the limit of 1, so level 3 still counts a single
        // skill.
        Logic.SkillUnlocked();
        WaitUntil(() => Logic.CurrentLevel == 3);
        Assert.Equal(1, Logic.SkillsUnlocked);
    }

    [Fact]
    public void TheFirstOfTwoScrollsInALevelSpawnsInItsFirstHalf()
    {
        FlatLevel();
        Logic.startLevelTime = 3f;
        StartClassic();
        // Level 2 gets a longer time. The wait below is limited to half of levelTime, so a scroll
        // that arrives later fails the test.
        Logic.startLevelTime = 40f;
        WaitUntil(() => Logic.CurrentLevel == 2 && Logic.GetGameState == GameLogic.GameState.Play);
        // No skill was requested in level 1, so level 2 holds two scrolls.
        Assert.Equal(0, Logic.SkillsUnlocked);
        System.Func<int> scrolls = () => Object.FindObjectsOfType<Collectables>().Count(c => c.abilityID == Collectables.Id.Scroll);
        // Scrolls already present are counted first, so only a newly spawned one ends the wait.
        int before = scrolls();
        WaitUntil(() => scrolls() > before, Logic.levelTime / 2);
    }

    [Fact]
    public void MonstersSpawnOnTheNextColumnOfTheirFrequencyAfterDistinctAbilityColumns()
    {
        // Each seed gives its own spawn plan. For example, with regularFreq {2, 0} as in
        // MonsterTests, the monster column must be 2 and the only ability column allowed is 1.
        for (int seed = 0; seed < 20; seed++)
        {
            Random.InitState(seed);
            Logic.FindMonsterSpawnPoint();
            Assert.InRange(Logic.NextMonsterSpawnColumn, Logic.regularFreq[0], Logic.regularFreq[0] + Logic.regularFreq[1]);
            Assert.Equal(Logic.AbilitySpawnColumns.Count, Logic.AbilitySpawnColumns.Distinct().Count());
            Assert.All(Logic.AbilitySpawnColumns, c => Assert.InRange(c, 1, Logic.NextMonsterSpawnColumn - 1));
        }
    }

    [Fact]
    public void DefeatsOfTheChallengeEarnTheNextBeltAndStartItsCountAfresh()
    {
        StartClassic();
        // 3 of the 5 rabbits give 3/5 = 60%, short of the next belt, so BeltIdx stays 0.
        Logic.MonstersDefeated[(int)Monster.Id.Rabbit] = 3;
        Logic.GameOver();
        Assert.Contains("txtBeltChallengeProgressValue: 60%", GameOverScreens());
        Assert.Equal(0, Logic.profile.BeltIdx);

        // r restarts from the game-over panel.
        Do("r");
        WaitUntil(() => Logic.GetGameState == GameLogic.GameState.Play);
        // With these defeats the yellow belt is earned: BeltIdx moves to 1 and the profile's four
        // defeat counts start again at zero.
        Logic.MonstersDefeated[(int)Monster.Id.Rabbit] = 4;
        Logic.MonstersDefeated[(int)Monster.Id.Pig] = 1;
        Logic.GameOver();
        Assert.Contains("txtBeltEarned: YOU HAVE EARNED THE / YELLOW BELT", GameOverScreens());
        Assert.Equal(1, Logic.profile.BeltIdx);
        Assert.Equal(new[] { 0, 0, 0, 0 }, Logic.profile.MonstersDefeated);

        RestartProgram();
        Assert.Equal(1, Logic.profile.BeltIdx);
        Assert.Contains("txtBeltScreenChallengeName: YELLOW BELT CHALLENGE", Do("click btnBelts", "screen"));
    }

    [Fact]
    public void AnAdThatFailsToShowGivesNoReward()
    {
        StartClassic();
        // After Advertisement.Reset the ad does not show, so no reward screen appears and no
        // omamori is added.
        UnityEngine.Advertisements.Advertisement.Reset();
        Logic.GameOver();
        Assert.DoesNotContain("txtOmamoriEarned", GameOverScreens());
        Assert.Equal(0, Logic.store.Omamori);
    }

    [Fact]
    public void TheHighScoreTableKeepsTheTenBestAndAScoreTakingTheTenthPlaceIsANewHighScore()
    {
        // The table is edited in place: ranks 1 to 9 hold 100000 down to 99992 and rank 10 is left
        // empty for the game's score.
        int[] table = Logic.profile.Highscores;
        for (int i = 0; i < 9; i++)
            table[i] = 100000 - i;
        StartClassic();
        Do("wait 3");
        int score = Logic.Score;
        Assert.True(score > 0);
        Logic.GameOver();
        Assert.Contains(GameUI.GameOverScreen.NewHighScore, Logic.gameUI.gameOverScreenList);
        Assert.Equal(score, Logic.profile.Highscores[9]);
        Assert.Equal(99992, Logic.profile.Highscores[8]);

        // The second game is ended as soon as play starts. Its score does not beat rank 10, so no
        // new-high-score screen is queued and the table keeps the first score.
        Do("r");
        WaitUntil(() => Logic.GetGameState == GameLogic.GameState.Play);
        Logic.GameOver();
        Assert.DoesNotContain(GameUI.GameOverScreen.NewHighScore, Logic.gameUI.gameOverScreenList);
        Assert.Equal(score, Logic.profile.Highscores[9]);
    }
}
