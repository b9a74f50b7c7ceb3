/*
 * Reports scores through Unity's Social.ReportScore from one instance, created on the first read
 * of Instance.
 */
using UnityEngine;

/// <summary>
/// Reports scores to the platform's leaderboards.
/// </summary>
public class GameCenterSingleton
{
    static GameCenterSingleton instance;

    public static GameCenterSingleton Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameCenterSingleton();
            }
            return instance;
        }
    }

    public void ReportScore(long score, string leaderboardId)
    {
        // The callback runs when the platform answers and only logs the score, leaderboard and
        // success flag.
        Social.ReportScore(score, leaderboardId, success =>
        {
            Debug.Log("Score " + score + " reported to leaderboard " + leaderboardId + ": " + success);
        });
    }
}
