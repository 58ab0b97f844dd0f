// Stand-in for the sign-in and leaderboard service, Google Play Games behind Unity's social API:
// it signs the player in and prints each score and achievement that it is sent.
using System;

namespace UnityEngine;

public class LocalUser
{
    public void Authenticate(Action<bool> callback)
    {
        Console.WriteLine("Social: player signed in");
        callback(true);
    }
}

public static class Social
{
    public static LocalUser localUser = new LocalUser();

    public static void ReportScore(long score, string board, Action<bool> callback)
    {
        Console.WriteLine("Social: score " + score + " sent to " + board);
        callback(true);
    }

    public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
    {
        Console.WriteLine("Social: achievement " + achievementID + " at " + progress + "%");
        callback(true);
    }
}
