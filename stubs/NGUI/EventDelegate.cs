// Stand-in for NGUI's EventDelegate: a callback kept in the event lists of buttons, toggles, inputs and tweens.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	public bool oneShot = false;
	Callback mCallback;

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public bool Execute()
	{
		if (mCallback == null)
			return false;
		mCallback();
		return true;
	}

	/// <summary>
	/// Equal only to an EventDelegate with the same callback; NGUI also accepts a bare Callback.
	/// </summary>
	public override bool Equals(object obj)
	{
		return obj is EventDelegate del && del.mCallback == mCallback;
	}

	public override int GetHashCode()
	{
		return mCallback != null ? mCallback.GetHashCode() : 0;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				try
				{
					del.Execute();
				}
				catch (System.Exception ex)
				{
					UnityEngine.Debug.LogException(ex);
				}
				if (i >= list.Count)
					break;
				if (list[i] != del)
					continue;
				if (del.oneShot)
				{
					list.RemoveAt(i);
					continue;
				}
			}
			++i;
		}
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null)
			return;
		list.Clear();
		list.Add(del);
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot = false)
	{
		// A null list is skipped, where NGUI warns.
		if (list == null)
			return;
		foreach (EventDelegate del in list)
			if (del != null && del.Equals(ev))
				return;
		EventDelegate copy = new EventDelegate(ev.mCallback);
		copy.oneShot = oneShot;
		list.Add(copy);
	}
}
