using System;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class Bow3WebClient : Singleton<Bow3WebClient>
{
	public void GetResource(string url, Action<WWW> callback)
	{
		this.StartCoroutine(this.Get(url, callback));
	}

	private IEnumerator Get(string url, Action<WWW> callback)
	{
		WWW www = new WWW(url);
		yield return www;
		callback(www);
	}

	/// <summary>
	/// True when the text is a JSON object holding a "response" key.
	/// </summary>
	public static bool IsResponseValid(string text)
	{
		if (string.IsNullOrEmpty(text)) {
			return false;
		}

		try {
			return JObject.Parse(text).ContainsKey("response");
		} catch (JsonException) {
			return false;
		}
	}
}
