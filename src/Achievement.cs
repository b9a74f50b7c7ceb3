/*
 * Carries one achievement's text, icons and target, plus the Confirmed flag and Count that
 * AchievementMng updates and that ResetAllAchievements leaves as they are.
 */
using UnityEngine;

/// <summary>
/// Set through the inspector. The id equals the achievement's index in AchievementMng.Achievements.
/// </summary>
[System.Serializable]
public class Achievement
{
    /// <summary>
    /// Its 22 members match the 22 slots of each AchievementMng array.
    /// </summary>
    public enum Id
    {
        LvlXWithoutLJump,
        LvlXWithoutLifeLost,
        DefeatOnlyRabbits,
        DefeatOnlyPigs,
        DefeatOnlyDogs,
        DefeatOnlyCows,
        DefeatAllGreenBeltLvlX,
        DefeatAllBlackBeltLvlX,
        LoseBeforeLvlX,
        ReachMaxLvl,
        PlayGameXTimes,
        GetHighScoreX,
        GetHighScoreY,
        GetHighScoreZ,
        EarnGreenBelt,
        EarnBlackBelt,
        BigMultiplier,
        EarnYellowBelt,
        EarnOrangeBelt,
        EarnBlueBelt,
        EarnBrownBelt,
        DefeatAllBrownBeltLvlX
    }

    public Id achievementID;
    public string achievementName;
    public string achievementDescription;
    public Sprite icon;
    public Sprite fadedIcon;
    public int TargetValue;

    /// <summary>
    /// Confirm skips an achievement once this is set, so it enters NewAchievements at most once.
    /// </summary>
    public bool Confirmed;
    public int Count;
}
