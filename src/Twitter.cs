/*
 * Shares text on Android by sending a plain-text ACTION_SEND intent from Unity's current activity.
 */
using UnityEngine;
using System.Collections.Generic; //Dictionary

public static class Twitter {
	private static AndroidJavaObject unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
	/// <summary>
	/// Looked up once, when the class is first used, and kept for every later call.
	/// </summary>
	private static AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");

	private static void tweet(string text)
	{
		var javaClass = new AndroidJavaObject("android.content.Intent", "android.intent.action.SEND");
		// putExtra and setType return Java references that are released at once; the intent itself
		// is disposed after startActivity.
		javaClass.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", text).Dispose();
		javaClass.Call<AndroidJavaObject>("setType", "text/plain").Dispose();
		currentActivity.Call("startActivity", javaClass);
		javaClass.Dispose();
	}
	

	//
	// publicメソッド
	//
	public static void Tweet (string text) {
		tweet (text);
	}

}
