/*
 * Singleton registry of alerts keyed by their type, forwarding count queries, refreshes and
 * listener removal to the registered alert. A type with no entry yields 0 from GetCountAlert and
 * null from GetAllert, and the other calls do nothing for it.
 */
using System.Collections.Generic;
using Utils;

public class ManagerInGameAlert : AbstractSingleton<ManagerInGameAlert>
{
    /// <summary>
    /// Holds at most one alert per type, and lookups go by exact type.
    /// </summary>
    private Dictionary<System.Type, InGameAllert> _alerts = new Dictionary<System.Type, InGameAllert>();

    public int GetCountAlert(System.Type alias)
    {
        if (_alerts.ContainsKey(alias))
        {
            // The alert is refreshed before reading, so the returned count and its listeners see
            // the same value.
            _alerts[alias].UpdateCount();
            return _alerts[alias].Count;
        }
        return 0;
    }

    public InGameAllert GetAllert(System.Type alias)
    {
        if (_alerts.ContainsKey(alias))
        {
            return _alerts[alias];
        }

        return null;
    }

    public void UpdateCountAlert(System.Type alias, int count = -1)
    {
        if (_alerts.ContainsKey(alias))
        {
            _alerts[alias].UpdateCount(count);
        }
    }
    public void DisposeCallbacksAlert(System.Type alias)
    {
        if (_alerts.ContainsKey(alias))
        {
            // Drops every listener of that alert at once.
            _alerts[alias].OnUpdateCount = null;
        }
    }
    public void DisposeCallbackAlert(System.Type alias, System.Action<int> callback)
    {
        if (_alerts.ContainsKey(alias))
        {
            // Removes only the given delegate and leaves other listeners attached.
            _alerts[alias].OnUpdateCount -= callback;
        }
    }

    public void RequestAllAlert()
    {
        foreach (InGameAllert alert in new InGameAllert[] { new NewPictureSetAlert(), new DailyGiftAlert(), new WeeklyChestAlert(), new GiftsAlert(), new MsgsAlert() })
        {
            _alerts[alert.GetType()] = alert;
        }
    }
}
