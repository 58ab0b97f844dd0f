using UnityEngine;

public static class Achievements
{
    /// <summary>
    /// Reports the achievement as unlocked to the player's game service.
    /// </summary>
    public static void Unlock(string id)
    {
        Social.ReportProgress(id, 100, success => { });
    }
}
