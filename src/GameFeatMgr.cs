/*
 * Drives an Android ad SDK through Unity's Java bridge. InitializeAd stores the media ID and
 * activates the native plugin against the current Unity activity, and that activation runs again
 * whenever the app resumes. The show methods look up the activity each time and call the native
 * controller or plugin.
 */
using UnityEngine;

public class GameFeatMgr : ManagerBase<GameFeatMgr>
{
	private string mediaID;
	private AndroidJavaClass plugin;
	private AndroidJavaClass unityPlayer;
	private AndroidJavaClass gfAppController;
	private AndroidJavaObject activity;

	public void InitializeAd(string id)
	{
		mediaID = id;
		initAndroid();
	}

	void initAndroid()
	{		
		unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		plugin = new AndroidJavaClass("jp.basicinc.gamefeat.android.unity.GameFeatUnityPlugin");
		plugin.CallStatic("activateGF", activity, false, false, true);
	}

	void OnApplicationPause(bool pauseStatus)
	{
		// pauseStatus is false when the app returns to the foreground, so activation runs again on
		// every resume.
		if(!pauseStatus)
		{
			initAndroid();
		}
	}




	public void ShowOfferWall()
	{
		AndroidJavaObject gfAppController = new AndroidJavaObject("jp.basicinc.gamefeat.android.sdk.controller.GameFeatAppController");
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		gfAppController.Call("show", activity);
	}
	
	void didShowGameFeat(string msg)
	{
		
	}
	void didCloseGameFeat(string msg)
	{
		
	}




	public void ShowFullScreenAd()
	{
		AndroidJavaClass plugin = new AndroidJavaClass("jp.basicinc.gamefeat.android.unity.GameFeatUnityPlugin");
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

		plugin.CallStatic("setPopupProbability", 1);
		// This GameObject's name is passed to the native call. The popup methods below each take
		// one string and log it, which matches the shape of UnitySendMessage receivers.
		plugin.CallStatic("loadPopupAd", activity, gameObject.name);
	}
	
	void didShowGameFeatPopup(string msg)
	{
		Debug.Log(msg);
	}
	
	void didCloseGameFeatPopup(string msg)
	{
		Debug.Log(msg);
	}
	
	void failGameFeatPopupData(string msg)
	{
		Debug.Log(msg);
	}
}
