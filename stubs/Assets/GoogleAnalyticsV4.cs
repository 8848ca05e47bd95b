// Stand-in for the Google Analytics Plugin for Unity's GoogleAnalyticsV4 component, the part the project calls:
// LogEvent(EventHitBuilder). No analytics service is reached: each event is written to the log,
// "Analytics event: CATEGORY / ACTION[ / LABEL][ / VALUE]".
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void LogEvent(EventHitBuilder builder)
    {
        Debug.Log("Analytics event: " + builder.EventCategory + " / " + builder.EventAction
            + (builder.EventLabel != null ? " / " + builder.EventLabel : "")
            + (builder.EventValue.HasValue ? " / " + builder.EventValue.Value : ""));
    }
}
