/*
 * Builds an HTTP request from form fields, files and headers, runs it as a coroutine on the given
 * MonoBehaviour, and reports success, error or timeout through optional callbacks. Fields and
 * headers must be added before Request, which starts RequestCoroutine; that sends a POST when the
 * form has data and a GET otherwise, then waits on checkTimeOut, which polls once per frame. A
 * timeout disposes the WWW and nulls the shared field, so RequestCoroutine then calls neither the
 * success nor the failure callback.
 */
using System;
using System.Collections;
using System.Collections.Generic; //Dictionary

using UnityEngine; //MonoBehaviour,WWWForm, WWW, Time

public class WWWClient {
	//callback
	public delegate void OnSuccess (WWW www);
	public delegate void OnFailed (String error);
	public delegate void OnTimeOut ();

	WWW www;
	String url;
	MonoBehaviour monoBehaviour;
	WWWForm form = new WWWForm ();
	Dictionary<string, string> headers = new Dictionary<string, string> ();
	/// <summary>
	/// Seconds of game time, measured with Time.time; zero or below means no limit. For example, 5
	/// aborts a request that is still running 5 seconds after it started.
	/// </summary>
	public int TimeOut = -1; //なし
	
	public WWWClient (String url, MonoBehaviour mono)
	{
		this.url = url;
		this.monoBehaviour = mono;
	}
	public void AddField (string fieldName, string value)
	{
		form.AddField (fieldName, value);
	}
	public void AddBinaryData (string fieldName, byte[] contents)
	{
		form.AddBinaryData (fieldName, contents);
	}
	public void AddBinaryData (string fieldName, byte[] contents, string fileName)
	{
		form.AddBinaryData (fieldName, contents, fileName);
	}
	public void AddBinaryData (string fieldName, byte[] contents, string fileName, string mimeType)
	{
		form.AddBinaryData (fieldName, contents, fileName, mimeType);
	}
	public void AddHeader (string headerName, string value)
	{
		// Throws if the same header name is added twice.
		headers.Add (headerName, value);
	}

	public void Dispose ()
	{
		if ( www != null ) {
			www.Dispose ();
			www = null;
		}
	}
	public void Request (OnSuccess completeFunc = null, OnFailed failedFunc = null, OnTimeOut timeOut = null)
	{
		monoBehaviour.StartCoroutine( RequestCoroutine(completeFunc, failedFunc, timeOut) );
	}

	//
	//	Private Methods
	//
	IEnumerator RequestCoroutine (OnSuccess completeFunc, OnFailed failedFunc, OnTimeOut timeOutFunc)
	{
		//WWW生成
		if (form.data.Length > 0) {
			//POSTで送る
			AddFormHeaderToHeader ();
			www = new WWW (url, form.data, headers);
		}
		else {
			//GETで送る
			www = new WWW(url, null, headers);
		}

		//タイムアウトを別プロセスで行う
		yield return monoBehaviour.StartCoroutine (checkTimeOut (timeOutFunc));

		if (www == null) {
			//WWW破棄により通信終了
		}
		else if (string.IsNullOrEmpty (www.error)) {
			//成功
			if (completeFunc != null) {
				// The WWW is disposed right after this returns, so read its data inside the
				// callback.
				completeFunc (www);
			}
		}
		else {
			//失敗
			if (failedFunc != null) {
				failedFunc (www.error);
			}
		}

		if (www != null) {
			Dispose ();
		}
	}

	IEnumerator checkTimeOut (OnTimeOut timeOutFunc)
	{
		float startTime = Time.time;
		while ( www != null && ! www.isDone ) {
			if ( TimeOut > 0 && (Time.time - startTime) >= TimeOut ) {
				//タイムアウト
				Dispose ();
				
				if (timeOutFunc != null) {
					timeOutFunc ();
				}
			}
			else {
				yield return null;
			}
		}

		yield return null;
	}

	//wwwにあるヘッダー情報をHeadersにも付け加える
	void AddFormHeaderToHeader ()
	{
		foreach (System.Collections.DictionaryEntry e in form.headers) {
			// Indexer assignment lets the form's own headers, such as its content type, replace
			// any header of the same name.
			headers [Convert.ToString (e.Key)] = Convert.ToString (e.Value);
		}
	}
}
