// Stand-in for the analytics service that the game took from outside: nothing is sent, each call
// only writes a line naming itself.
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
    public static GoogleAnalytics Instance;
    void Awake() { Instance = this; }
    public void LogScreen(string title) { Debug.Log("GoogleAnalytics.LogScreen: " + title); }
}
