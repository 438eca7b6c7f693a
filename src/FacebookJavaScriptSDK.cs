/*
 * Singleton MonoBehaviour, registered in Awake, that holds one response callback per UI call. It
 * passes the response string to that callback when a message reaches OnFBUICallback. A new UI call
 * replaces any callback still pending.
 */
using System.Collections.Generic;
using UnityEngine;
public class FacebookJavaScriptSDK : MonoBehaviour
{
	public delegate void UICallback(string sResponse);
	private FacebookJavaScriptSDK.UICallback m_UICallback;
	public void Awake()
	{
		FacebookJavaScriptSDK.instance = this;
	}

	public static FacebookJavaScriptSDK instance
	{
		get;
		private set;
	}

	public void UI(Dictionary<string, string> oParams, FacebookJavaScriptSDK.UICallback oCallback)
	{
		this.m_UICallback = oCallback;
		// Builds an object literal from the pairs, for example {a:'1',b:'2'}, with keys left
		// unquoted and values in single quotes.
		string sParams = "{";
		bool bFirst = true;
		foreach (KeyValuePair<string, string> oParam in oParams)
		{
			if (!bFirst)
			{
				sParams += ",";
			}
			bFirst = false;
			sParams = string.Concat(new string[]
			{
				sParams,
				oParam.Key,
				":'",
				oParam.Value,
				"'"
			});
		}
		sParams += "}";
		string sCallback = "function(response){\tUnityObject2.instances[0].getUnity().SendMessage('" + base.name + "', 'OnFBUICallback', JSON.stringify(response));}";
	}
	/// <summary>
	/// Does nothing when no callback is stored.
	/// </summary>
	private void OnFBUICallback(string sResponse)
	{
		if (this.m_UICallback != null)
		{
			this.m_UICallback(sResponse);
		}
	}
}
