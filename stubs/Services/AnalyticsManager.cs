// Stand-in for the analytics service: events are kept for reading and logged.
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsManager : Singleton<AnalyticsManager>
{
    public List<string> Events = new List<string>();

    public void PasscodeEntered(string passcode)
    {
        Record("passcode_entered:" + passcode);
    }

    public void CheatingPlayer()
    {
        Record("cheating_player");
    }

    void Record(string analyticsEvent)
    {
        Events.Add(analyticsEvent);
        Debug.Log("Analytics: " + analyticsEvent);
    }
}
