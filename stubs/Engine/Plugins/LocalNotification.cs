// Stand-in for the LocalNotification Android plugin: schedules and cancels local notifications by id (printed).
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
	static int lastId;
	static Dictionary<int, string> scheduled = new Dictionary<int, string>();

	/// Schedules the message delaySeconds from now and returns its id.
	public static int LocalShedule(int delaySeconds, string message, bool sound, int badge)
	{
		int id = ++lastId;
		scheduled[id] = message;
		Device.Print("notification", "#" + id + " in " + delaySeconds + " s: " + message + (sound ? " (sound)" : "") + (badge > 0 ? " badge " + badge : ""));
		return id;
	}

	public static void CancelNotification(int id)
	{
		if (scheduled.Remove(id)) Device.Print("notification", "#" + id + " cancelled");
	}

	internal static void Reset() { lastId = 0; scheduled.Clear(); }
}
