using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Records what the game reports for each achievement during a game; Confirm at game over confirms the
/// achievements reached.
/// </summary>
public class AchievementMng : MonoBehaviour
{
    public List<Achievement> Achievements = new List<Achievement>();

    int[] values = new int[22];
    bool[] reported = new bool[22];
    bool[] reached = new bool[22];

    public void UpdateAchievement(Achievement.Id id, int value)
    {
        int i = (int)id;
        Achievement achievement = Achievements[i];
        switch (id)
        {
            case Achievement.Id.LvlXWithoutLJump:
            case Achievement.Id.LvlXWithoutLifeLost:
                // The first report of a game is the level of the first long jump or lost life; game over
                // reports the level reached when neither happened.
                if (!reported[i])
                {
                    values[i] = value;
                    reached[i] = value >= achievement.TargetValue;
                }
                break;
            case Achievement.Id.DefeatAllGreenBeltLvlX:
            case Achievement.Id.DefeatAllBlackBeltLvlX:
                // The value is the number of monsters that got past.
                reached[i] = value == 0;
                break;
            case Achievement.Id.LoseBeforeLvlX:
                reached[i] = value < achievement.TargetValue;
                break;
            case Achievement.Id.PlayGameXTimes:
                achievement.Count++;
                reached[i] = achievement.Count >= achievement.TargetValue;
                break;
            default:
                if (value > values[i])
                {
                    values[i] = value;
                }
                reached[i] = values[i] >= achievement.TargetValue;
                break;
        }
        reported[i] = true;
    }

    public void Confirm()
    {
        for (int i = 0; i < Achievements.Count; i++)
        {
            if (reached[i] && !Achievements[i].Confirmed)
            {
                Achievements[i].Confirmed = true;
                GameLogic.Instance.NewAchievements.Add(Achievements[i]);
            }
        }
    }

    public void ResetAllAchievements()
    {
        for (int i = 0; i < values.Length; i++)
        {
            values[i] = 0;
            reported[i] = false;
            reached[i] = false;
        }
    }
}
