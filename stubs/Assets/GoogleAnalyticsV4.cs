// Stand-in for the Google Analytics Plugin for Unity's GoogleAnalyticsV4 component, the part the project calls:
// LogEvent(EventHitBuilder). No analytics service is reached: each event is kept, as a copy of its builder
// (EventCategory, EventAction, EventLabel, EventValue), in the public list LoggedEvents for the host or a test to
// read.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public readonly List<EventHitBuilder> LoggedEvents = new List<EventHitBuilder>();

    public void LogEvent(EventHitBuilder builder)
    {
        LoggedEvents.Add(builder.Copy());
    }
}
