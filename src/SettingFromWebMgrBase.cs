/*
 * Fetches one integer setting from settingFileURL and hands it to callers. The first Awake starts
 * the request, GetInt queues callbacks while loading and answers at once afterwards, and success
 * or failure fires the queued callbacks. state and resultStr are static, so every instance of the
 * same T shares them.
 */
using UnityEngine;

public enum WebSettingLoadState
{
	NotRequest,
	Loading,
	Complete,
	Error,
};

public abstract class SettingFromWebMgrBase<T> : ManagerBase<T> where T : MonoBehaviour
{
	public delegate void LoadCompCallBack(int num);

	public static WebSettingLoadState state {private set; get;}

	private WWWClient wwwClient;
	private static string resultStr;
	private LoadCompCallBack	compCallBack;

	private string defaultStr = "1";

	protected abstract string settingFileURL{get;}

	protected override void Awake ()
	{
		base.Awake ();
		
		Debug.Log ("SettingFromWebMgr request start : " + settingFileURL);

		// Only the first instance sends the request, and later Awakes find Loading or a finished
		// state and skip it.
		if(state == WebSettingLoadState.NotRequest)
		{
			wwwClient = new WWWClient(settingFileURL,this);
			wwwClient.Request(onLoadSuccess, onLoadFailed, onLoadTimeout);
			state = WebSettingLoadState.Loading;
		}
	}

	protected virtual void onLoadSuccess( WWW www )
	{
		state = WebSettingLoadState.Complete;
		resultStr = www.text;
		
		Debug.Log ("Setting From Web Sccess: " + resultStr);

		if(compCallBack != null)
		{
			compCallBack(resolveResult());
		}
	}

	protected virtual void onLoadFailed( string error )
	{
		state = WebSettingLoadState.Error;
		
		Debug.Log ("Setting From Web Failed: " + error);

		if(compCallBack != null)
		{
			compCallBack(resolveResult());
		}
	}

	protected virtual void onLoadTimeout( )
	{
		// A timeout counts as a failure, so callers get the default value.
		onLoadFailed("time out " + settingFileURL);
	}

	public virtual void GetInt(LoadCompCallBack callback)
	{
		switch(state)
		{
		case WebSettingLoadState.NotRequest :
		case WebSettingLoadState.Loading :
			compCallBack += callback;
			break;

		case WebSettingLoadState.Complete :
		case WebSettingLoadState.Error :
			callback(resolveResult());
			break;
		}
	}

	public virtual int resolveResult()
	{
		// A failed load yields defaultStr parsed, which is 1. Response text that is not an integer
		// makes int.Parse throw.
		if(state == WebSettingLoadState.Error)
		{
			return int.Parse(defaultStr);
		}
		else if(state == WebSettingLoadState.Complete)
		{
			return int.Parse(resultStr);
		}

		Debug.LogError("Cannot Resolve result - state : " + state);
		return int.Parse(defaultStr);
	}
}
