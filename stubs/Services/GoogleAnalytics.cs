// Stand-in for the Google Analytics plugin: records and prints each hit the game sends. Instance is
// null when the plugin is absent; the host creates one (GoogleAnalytics.Instance = new ...).
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalytics
{
    public static GoogleAnalytics Instance;

    /// <summary>
    /// The hits sent, in order.
    /// </summary>
    public readonly List<string> Sent = new List<string>();

    public void LogScreen(string title)
    {
        Send("screen " + title);
    }

    public void LogEvent(string category, string action, string label, long value)
    {
        Send("event " + category + " / " + action + " / " + label + " / " + value);
    }

    void Send(string hit)
    {
        Sent.Add(hit);
        Debug.Log("GoogleAnalytics: " + hit);
    }
}
