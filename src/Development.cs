/*
 * Real seconds since startup, unaffected by time scale, formatted as "1.234 s".
 */
using UnityEngine;

public static class Development
{
	public static string ReportTime()
	{
		return Time.realtimeSinceStartup.ToString("0.000") + " s";
	}
}
