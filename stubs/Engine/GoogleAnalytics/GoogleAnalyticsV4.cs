// Stand-in for the Google Analytics v4 Unity plugin (GoogleAnalyticsV4 and its hit builders): records and sends nothing.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void DispatchHits() { }
    public void StartSession() { }
    public void StopSession() { }
    public void LogScreen(string title) { }
    public void LogEvent(EventHitBuilder builder) { }
    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) { }
    public void LogTiming(TimingHitBuilder builder) { }
    public void LogTiming(string timingCategory, long timingInterval, string timingName, string timingLabel) { }
    public void LogTransaction(TransactionHitBuilder builder) { }
    public void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping, string currencyCode) { }
    public void LogItem(ItemHitBuilder builder) { }
    public void LogItem(string transID, string name, string sku, string category, double price, long quantity) { }
    public void Dispose() { }
}

public class EventHitBuilder
{
    /// <summary>
    /// Returns the builder without storing the category or action, whereas the plugin's builder
    /// keeps them for the hit it builds.
    /// </summary>
    public EventHitBuilder SetEventCategory(string eventCategory) { return this; }
    public EventHitBuilder SetEventAction(string eventAction) { return this; }
}

public class TimingHitBuilder { }
public class TransactionHitBuilder { }
public class ItemHitBuilder { }
