/*
 * Keeps a level clock in whole seconds on Time.time. Run restarts it, and Pause and Continue move
 * the start forward by the paused span. GetTime(true) freezes the reading, so later calls and
 * GetTimeString return it until the next Run.
 */
using UnityEngine;

public class GameTimer {

	static float StartTime;
	static float PauseTime;
	static bool Paused;
	static bool Stopped;
	static int LastTime;

	// часы уровня на игровом времени (стоят при Time.timeScale = 0)
	public static void Run() {
		StartTime = Time.time;
		Paused = Stopped = false;
		LastTime = 0;
	}

	public static void Pause() {
		if (Paused || Stopped)
			return;
		PauseTime = Time.time;
		Paused = true;
	}

	public static void Continue() {
		if (!Paused)
			return;
		StartTime += Time.time - PauseTime;
		Paused = false;
	}

	public static int GetTime(bool _stop) {
		if (!Stopped) {
			LastTime = Mathf.Max(0, Mathf.FloorToInt((Paused ? PauseTime : Time.time) - StartTime));
			Stopped = _stop;
		}
		return LastTime;
	}

	public static string GetTimeString() {
		return TimeToString(LastTime);
	}

	public static string TimeToString(int _seconds) {
		_seconds = Mathf.Max(0, _seconds);
		// For example, 65 seconds gives "1:05".
		return (_seconds / 60) + ":" + (_seconds % 60).ToString("00");
	}
}
