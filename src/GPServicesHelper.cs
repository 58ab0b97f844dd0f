/*
 * Signs the player in to the social service on Awake and forwards scores to a leaderboard,
 * ignoring whether either call succeeds.
 */
using UnityEngine;

public class GPServicesHelper : MonoBehaviour
{
    private static GPServicesHelper instance;
    public static GPServicesHelper Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
        Social.localUser.Authenticate(success => { });
    }

    public void ReportScore(string leaderboardId, int score)
    {
        Social.ReportScore(score, leaderboardId, success => { });
    }
}
