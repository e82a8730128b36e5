using System;
using System.Collections;
using UnityEngine;
using Game;

/// <summary>
/// The HTTP requests Lua makes through LuaGame, run in the background by WWW and answered on the
/// frame loop. A GET calls the Lua function named by param with two strings: the reply text and
/// the error ("" when none). A POST sends the bytes Lua gave and queues the reply bytes on
/// EventFetch for the Lua handlers of command cmd; a failed POST is logged and delivers nothing.
/// </summary>
public class HttpClient : MonoBehaviour
{
	static HttpClient instance;

	public static void SetInstance(HttpClient client)
	{
		instance = client;
	}

	public static HttpClient GetInstance()
	{
		return instance;
	}

	public void SendHttpByGet(string url, string param, IntPtr L)
	{
		StartCoroutine(Get(new WWW(url), param, L));
	}

	public void SendHttpByPost(uint cmd, string url, byte[] data, IntPtr L)
	{
		StartCoroutine(Post(new WWW(url, data), cmd));
	}

	IEnumerator Get(WWW www, string func, IntPtr L)
	{
		yield return www;
		LuaState.PushArg(www.error == null ? www.text : string.Empty, L);
		LuaState.PushArg(www.error ?? string.Empty, L);
		LuaState.CallFunc(func, L, 2);
	}

	IEnumerator Post(WWW www, uint cmd)
	{
		yield return www;
		if (www.error != null)
		{
			CLogger.LogError("Http post " + www.url + " failed: " + www.error);
			yield break;
		}
		EventFetch.GetInstance().SendNetEvent(cmd, www.bytes, true);
	}
}
