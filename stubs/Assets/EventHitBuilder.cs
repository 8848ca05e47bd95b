// Stand-in for the Google Analytics Plugin for Unity's EventHitBuilder: the fluent builder of an event hit
// (category, action, label, value), the setters the project calls; what was set is read back through the
// properties (label null and value null when not set) by GoogleAnalyticsV4.LogEvent.
public class EventHitBuilder
{
    public string EventCategory { get; private set; }
    public string EventAction { get; private set; }
    public string EventLabel { get; private set; }
    public long? EventValue { get; private set; }

    public EventHitBuilder SetEventCategory(string eventCategory)
    {
        EventCategory = eventCategory;
        return this;
    }

    public EventHitBuilder SetEventAction(string eventAction)
    {
        EventAction = eventAction;
        return this;
    }

    public EventHitBuilder SetEventLabel(string eventLabel)
    {
        EventLabel = eventLabel;
        return this;
    }

    public EventHitBuilder SetEventValue(long eventValue)
    {
        EventValue = eventValue;
        return this;
    }
}
