/*
 * Gives the current local time and parses date strings with the invariant culture, so parsing is
 * the same on every device locale.
 */
using System;
using System.Globalization;

namespace DLC.Marshalling
{
	public static class DateHelper
	{
		public static DateTime GetCurrentDateAsDateTime()
		{
			return DateTime.Now;
		}

		// Content dates, such as "2024/03/31".
		public static DateTime ParseStringToDate(string date)
		{
			return DateTime.Parse(date, CultureInfo.InvariantCulture);
		}
	}
}
