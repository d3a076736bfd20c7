/*
 * Exposes Unity's Application.version string through a nested AppSettings class.
 */
using UnityEngine;

public static class AppVersionSaver
{
	public static class AppSettings
	{
		public static string Version
		{
			get { return Application.version; }
		}
	}
}
