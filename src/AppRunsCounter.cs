/// <summary>
/// Reads and writes the stored run count through SettingsManager, which defaults to 0.
/// </summary>
public static class AppRunsCounter
{
	private const string CounterKey = "counter_run_apps";

	public static int CounterRunApps
	{
		get { return SettingsManager.GetInt(CounterKey, 0); }
		set { SettingsManager.SetInt(CounterKey, value); }
	}
}
