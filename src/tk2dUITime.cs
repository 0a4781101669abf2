/*
 * Holds a UI frame delta that ignores Time.timeScale; Init seeds it, and Update must run every
 * frame because it relies on lastRealTime from the previous call.
 */
using UnityEngine;

public static class tk2dUITime
{
	static double lastRealTime;

	static float _deltaTime = 1.0f / 60.0f; // a stab
	public static float deltaTime { get { return _deltaTime; } }

	public static void Init()
	{
		lastRealTime = Time.realtimeSinceStartup;
		_deltaTime = Time.maximumDeltaTime;
	}

	public static void Update()
	{
    double realTime = Time.realtimeSinceStartup;

		if (Time.timeScale < 0.001f) {
			// Near-zero scale: use real time since the last Update, capped at 1/15 s, so a 0.5 s
			// gap gives about 0.067.
			_deltaTime = Mathf.Min(1.0f / 15.0f, (float)(realTime - lastRealTime));
		}
		else {
			// Undo scaling: 0.008 s at scale 0.5 gives 0.016 s.
			_deltaTime = Time.deltaTime / Time.timeScale;
		}

		lastRealTime = realTime;
	}
}
