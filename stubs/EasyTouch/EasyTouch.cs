// Stand-in for the EasyTouch plug-in: the touch events scripts subscribe to, raised by the host for a touch.
using System;
using UnityEngine;

public class Gesture
{
	public Vector2 position;
	public Vector2 startPosition;
}

public static class EasyTouch
{
	public delegate void GestureHandler(Gesture gesture);

	public static event GestureHandler On_TouchStart;
	public static event GestureHandler On_TouchDown;
	public static event GestureHandler On_TouchUp;
	public static event GestureHandler On_Swipe;

	// Host: raises one event ("On_TouchStart", "On_TouchDown", "On_TouchUp", "On_Swipe") for this frame.
	// Handlers of scripts gone with an earlier world are skipped.
	public static void Raise(string eventName, Gesture gesture)
	{
		GestureHandler h = eventName switch
		{
			"On_TouchStart" => On_TouchStart,
			"On_TouchDown" => On_TouchDown,
			"On_TouchUp" => On_TouchUp,
			"On_Swipe" => On_Swipe,
			_ => throw new ArgumentException("No EasyTouch event " + eventName),
		};
		if (h == null) return;
		foreach (GestureHandler d in h.GetInvocationList())
			if (!(d.Target is UnityEngine.Object o) || o) d(gesture);
	}
}
