/*
 * Makes the device vibrate through Android's vibrator system service, using Unity's Java bridge.
 */
using UnityEngine;

public static class Vibration
{
	public static bool IsAvailable()
	{
		return true;
	}

	public static void Vibrate()
	{
		vibrator.Call("vibrate");
	}

	public static void Vibrate(long milliseconds)
	{
		vibrator.Call("vibrate", new object[]{milliseconds});
	}

	public static void Vibrate(long[] pattern, int repeat)
	{
		vibrator.Call("vibrate", new object[]{pattern, repeat});
	}

	public static void Cancel()
	{
		vibrator.Call("cancel");
	}

	/// <summary>
	/// The fields are built in order, each from the one before: the UnityPlayer class, then its
	/// current activity, then that activity's vibrator service.
	/// </summary>
	public static AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
	public static AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
	public static AndroidJavaObject vibrator = currentActivity.Call<AndroidJavaObject>("getSystemService", "vibrator");
}
