/*
 * Opens menu screens from the main menu and checks what they show against the profile. The belt
 * screen is checked for the current belt and for belts chosen from it. The achievements list is
 * checked for earned and open rows. The high-score table is checked after one game. The options
 * are saved, applied at once and read back after a restart.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The belts, achievements and high-score screens, and the options.</summary>
public class MenuTests : GameTest
{
    [Fact]
    public void TheBeltsScreenShowsTheChallengeOfTheCurrentOrChosenBelt()
    {
        string screen = Do("click btnBelts", "screen");
        Assert.Contains("txtBeltScreenChallengeName: WHITE BELT CHALLENGE", screen);
        // The white belt challenge counts defeated rabbits out of 5 and lists no pigs. Only the
        // current belt shows a progress value and slider, as the green belt's screen shows below.
        Assert.Contains("txtRabbitDefeated: 0/5", screen);
        Assert.DoesNotContain("txtPigDefeated", screen);
        Assert.Contains("txtBeltScreenChallengeProgress: 0%", screen);
        // The button of the belt on show is disabled. Once another belt is chosen, btnBeltWHITE
        // appears with nothing after its name, which the trailing newline in the check confirms.
        Assert.Contains("[btnBeltWHITE] (disabled)", screen);
        Assert.Contains("beltProgressSlider = 0", screen);

        screen = Do("click btnBeltGREEN", "screen");
        Assert.Contains("txtBeltScreenChallengeName: GREEN BELT CHALLENGE", screen);
        Assert.Contains("txtCowDefeated: 0/5", screen);
        Assert.DoesNotContain("beltProgressSlider", screen);
        Assert.DoesNotContain("txtBeltScreenChallengeProgress", screen);
        Assert.Contains("[btnBeltWHITE]\n", screen);

        screen = Do("click btnBeltBLACK", "screen");
        Assert.Contains("txtBeltScreenChallengeName: BLACK BELT CHAMPION", screen);
        Assert.Contains("blackBeltObject", screen);
        // The black belt shows its champion object and has no help button, so help is opened from
        // the white belt.
        Assert.DoesNotContain("btnBeltHelp", screen);
        Do("click btnBeltWHITE", "click btnBeltHelp");
        Assert.Contains("txtBeltHelp", Screen());

        // The locks on the ability buttons of the belts not reached yet.
        Do("click btnCloseBeltHelp", "click btnCloseBelts");
        StartClassic();
        Assert.True(Logic.gameUI.imgYellowLockObject.activeSelf);
        Assert.True(Logic.gameUI.imgGreenLockObject.activeSelf);
    }

    [Fact]
    public void TheAchievementsScreenListsAllTwentyTwoWithIconStateAndTheCountedOne()
    {
        // Index 8 is the achievement named Quick nap. Confirming it before the screen opens should
        // give its row the full icon and an active status button.
        Logic.achiMng.Achievements[8].Confirmed = true;
        Do("click btnAchievements");
        Transform content = Logic.gameUI.scrollRectContentTransform;
        Assert.Equal(22, content.childCount);
        AchievementWithButtonUI earned = content.GetChild(8).GetComponent<AchievementWithButtonUI>();
        Assert.Equal("Quick nap", earned.txtName.text);
        Assert.Same(Logic.achiMng.Achievements[8].icon, earned.imgIcon.sprite);
        Assert.True(earned.btnStatus.interactable);
        AchievementWithButtonUI open = content.GetChild(0).GetComponent<AchievementWithButtonUI>();
        Assert.Same(Logic.achiMng.Achievements[0].fadedIcon, open.imgIcon.sprite);
        Assert.False(open.btnStatus.interactable);
        // The progress line belongs to the counted achievement at index 10. Its target is 25,
        // which is why setting its Count to 3 below shows 3 / 25.
        Assert.Contains("txtProgress: 0 / 25", Screen());

        // Opened again, the same rows are refreshed.
        Logic.achiMng.Achievements[10].Count = 3;
        Do("click btnCloseAchievements", "click btnAchievements");
        // Still 22 rows after reopening, so the rows are updated in place and not added again.
        Assert.Equal(22, content.childCount);
        Assert.Contains("txtProgress: 3 / 25", Screen());
    }

    [Fact]
    public void TheHighScoresScreenShowsTenRanks()
    {
        StartClassic();
        LoseAllLives();
        string score = Logic.gameUI.txtScore.text;
        string screen = Do("click btnDeclineLife", "p", "click btnExitToMenu", "click btnHighscores", "screen");
        // After one game, rank 1 holds its score and ranks 2 to 10 show dashes. The second column
        // puts the rank number after the dashes.
        Assert.Contains("txtHighScoreOneToFive: 1. " + score + " / 2. ----- / 3. ----- / 4. ----- / 5. -----", screen);
        Assert.Contains("txtHighScoreSixToTen: ----- .6 / ----- .7 / ----- .8 / ----- .9 / ----- .10", screen);
    }

    [Fact]
    public void OptionsShowTheSavedSettingsAndApplySavesThemAndTakesEffect()
    {
        string screen = Do("click btnOptions", "screen");
        // A fresh profile starts with music volume 1 and the tutorial toggle off.
        Assert.Contains("musicVolume = 1", screen);
        Assert.Contains("tutorialToggle = off", screen);
        Do("set musicVolume 0.3", "set soundVolume 0.5", "set tutorialToggle on", "click btnApply");
        Assert.Equal(0.3f, Logic.profile.musicAS.volume, 3);
        // The sound source carries the applied sound volume once a clip has been played through
        // it.
        Logic.audioMng.Play(AudioMng.Clip.Jump);
        Assert.Equal(0.5f, Logic.audioMng.soundSource.volume, 3);

        // On the same data folder, both the option controls and the music source come back with
        // the saved values.
        RestartProgram();
        screen = Do("click btnOptions", "screen");
        Assert.Contains("musicVolume = 0.3", screen);
        Assert.Contains("soundVolume = 0.5", screen);
        Assert.Contains("tutorialToggle = on", screen);
        Assert.Equal(0.3f, Logic.profile.musicAS.volume, 3);
    }
}
