/*
 * Runs classic games until every life is gone, then works through the buy-life panel and the
 * game-over screens that follow it. The first test tries to buy a life without enough coins and
 * then with enough. The second declines, clicks through the achievement, high-score, belt-progress
 * and reward screens in that order, checks the profile they update, and confirms the high score
 * survives a restart.
 */
using System.IO;
using Xunit;

/// <summary>Out of lives, then game over and its screens.</summary>
public class GameOverTests : GameTest
{
    [Fact]
    public void WithoutCoinsTheStoreSaysSoAndABoughtLifeContinuesTheGame()
    {
        StartClassic();
        LoseAllLives();
        // A fresh profile holds 7 coins at this point, and the store refuses a life for that
        // amount.
        Assert.Contains("txtCoinStatus: Get extra coins. (You have 7 )", Screen());
        Do("click btnBuyLife");
        Assert.Contains("txtInfo: Not enough coins.", Screen());
        Assert.Equal(0, Logic.Lives);
        Logic.store.AddCoins(1);
        // The status line is read after a short wait, once the added coin has shown up in it.
        Assert.Contains("txtCoinStatus: Get extra coins. (You have 8 )", Do("wait 0.1", "screen"));
        Do("click btnOk", "click btnDeclineLife");
        Assert.Equal(GameLogic.GameState.GameOver, Logic.GetGameState);

        // 100 coins from the store, then out of lives again.
        Do("p", "click btnExitToMenu", "click btnStore", "click coinPack100", "click btnConfirm", "click btnCloseStore");
        // 7 + 1 + 100 = 108 coins carry over into the second game.
        Assert.Equal(108, Logic.store.Coins);
        StartClassic();
        LoseAllLives();
        Do("click btnBuyLife");
        // The life costs 10 coins (108 - 10 = 98); buying it restores one life and resumes through
        // a countdown instead of ending the game.
        Assert.Equal(98, Logic.store.Coins);
        Assert.Equal(1, Logic.Lives);
        Assert.Equal(GameLogic.GameState.Countdown, Logic.GetGameState);
        Assert.DoesNotContain("btnBuyLife", Screen());
        WaitUntil(() => Logic.GetGameState == GameLogic.GameState.Play);
    }

    [Fact]
    public void GameOverShowsAchievementsHighScoreBeltProgressRewardAndTheEndPanel()
    {
        StartClassic();
        LoseAllLives();
        int score = Logic.Score;
        Do("click btnDeclineLife");

        // The first game lost this early earns the achievement named Quick nap, and its screen
        // comes first.
        Assert.Contains("txtAchievementEarned: Congratulations! / You completed \"Quick nap\"", Screen());
        Do("click btnNextAchievement");
        string screen = Screen();
        Assert.Contains("txtNewHighscore: NEW HIGH SCORE!", screen);
        Assert.Contains("1. " + score, screen);
        Do("click btnNextHighscore");
        Assert.Contains("txtBeltChallengeName: WHITE BELT CHALLENGE", Screen());
        Do("click btnNextBeltProgress");
        Assert.Contains("txtOmamoriEarned", Screen());
        // The reward panel plays its own clip (PlaySoundOnActivate).
        Assert.Equal("CollectCoin", Logic.audioMng.soundSource.clip.name);
        // The reward screen adds one omamori to the store.
        Assert.Equal(1, Logic.store.Omamori);
        Assert.Equal(8, Logic.store.Coins);
        Do("click btnNextReward");
        Assert.Contains("txtGameOver: GAME OVER", Screen());

        Assert.Equal(score, Logic.profile.Highscores[0]);
        Assert.True(Logic.achiMng.Achievements[(int)Achievement.Id.LoseBeforeLvlX].Confirmed);
        // LoseBeforeLvlX is confirmed by the game, and one finished game counts once toward
        // PlayGameXTimes.
        Assert.Equal(1, Logic.achiMng.Achievements[(int)Achievement.Id.PlayGameXTimes].Count);
        RestartProgram();
        Assert.Equal(score, Logic.profile.Highscores[0]);
    }
}
