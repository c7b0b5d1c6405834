// Stand-in for the Google Analytics facade: the analytics service is not rebuilt; the screen name goes to the log.
using UnityEngine;

public static class GoogleAnalytics
{
    public static void LogScreen(string title)
    {
        Debug.Log("GoogleAnalytics.LogScreen: " + title);
    }
}
