// Stand-in for Google Analytics for Unity (GoogleAnalyticsV4 and its hit builders): each hit
// prints one [ga] line with its fields.
using UnityEngine;

public class EventHitBuilder
{
    private string category = string.Empty;
    private string action = string.Empty;
    private string label = string.Empty;
    private long value;

    public EventHitBuilder SetEventCategory(string eventCategory) { category = eventCategory; return this; }
    public EventHitBuilder SetEventAction(string eventAction) { action = eventAction; return this; }
    public EventHitBuilder SetEventLabel(string eventLabel) { label = eventLabel; return this; }
    public EventHitBuilder SetEventValue(long eventValue) { value = eventValue; return this; }

    internal string Describe()
    {
        return "event category=" + category + " action=" + action + " label=" + label + " value=" + value;
    }
}

public class AppViewHitBuilder
{
    private string screenName = string.Empty;

    public AppViewHitBuilder SetScreenName(string name) { screenName = name; return this; }

    internal string Describe()
    {
        return "screen " + screenName;
    }
}

/// <summary>
/// LogEvent and LogScreen only print the hit here; unlike the real plugin, they send nothing to
/// Google Analytics.
/// </summary>
public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void LogEvent(EventHitBuilder builder)
    {
        Player.Print("ga", builder.Describe());
    }

    public void LogScreen(AppViewHitBuilder builder)
    {
        Player.Print("ga", builder.Describe());
    }
}
