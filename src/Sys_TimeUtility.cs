using System.Collections;
using UnityEngine;

public static class Sys_TimeUtility
{
    /// <summary>
    /// The game speed (Time.timeScale). The battle sets it here by default and on Time directly
    /// only when it asks for an unfixed scale; there is no fixed physics step here to scale along.
    /// </summary>
    public static float TimeScale
    {
        get { return Time.timeScale; }
        set { Time.timeScale = value; }
    }

    /// <summary>
    /// Waits inSeconds of real time, whatever the time scale (a paused game included).
    /// </summary>
    public static IEnumerator WaitForRealSeconds(float inSeconds)
    {
        float end = Time.realtimeSinceStartup + inSeconds;
        while (Time.realtimeSinceStartup < end)
        {
            yield return null;
        }
    }
}
