/*
 * Invokes a delegate, with no argument or with one, only when it is not null.
 */
using System;

public static class ActionExtensions
{
	public static void CallActionIfNotNull(this Action action)
	{
		if (action != null)
		{
			action();
		}
	}

	public static void CallActionIfNotNull<T>(this Action<T> action, T value)
	{
		if (action != null)
		{
			action(value);
		}
	}
}
