using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The popup of a dynamic message: its labels take the message's strings, the view is counted in the player's
/// message save data, and any of its buttons closes it.
/// </summary>
public class UIDynamicMessagePopup : MonoBehaviour
{
	void OnEnable()
	{
		ZEventSystem.AddListener<UIMessageEvent>(OnUIMessageEvent);
	}

	void OnDisable()
	{
		ZEventSystem.RemoveListener<UIMessageEvent>(OnUIMessageEvent);
	}

	/// <summary>
	/// Each prefab string goes to the label whose object it names.
	/// </summary>
	public void SetupData(DynamicMessagingSystem.DynamicMessage message)
	{
		foreach (UILabel label in GetComponentsInChildren<UILabel>(true))
			foreach (DynamicMessagingSystem.PrefabStringReplacement replacement in message.PrefabStrings)
				if (label.name == replacement.StringToChange)
					label.text = replacement.StringText;
		RecordView(message.UniqueID);
	}

	/// <summary>
	/// One more time seen in the message's record, and now as its last (and if none yet, first) time seen, in UTC.
	/// </summary>
	static void RecordView(string sMessageID)
	{
		string sSaveData = zCurrentUser.instance.getString("DynamicMessageSaveData", string.Empty, UserDataStore.LocalAndServer);
		ArrayList oSaveData = ZMiniJSON.Decode(sSaveData, ZMiniJSON.EJSONNumberDecoding.eDecodeAsDouble) as ArrayList;
		if (oSaveData == null)
			return;
		string sNow = DateTime.UtcNow.ToString("s", CultureInfo.InvariantCulture);
		foreach (Hashtable oInfo in oSaveData)
		{
			if (oInfo.ExtractValue<Hashtable, string>("MessageID", string.Empty) != sMessageID)
				continue;
			oInfo["NumTimesSeen"] = oInfo.ExtractValue<Hashtable, int>("NumTimesSeen", 0) + 1;
			if (string.IsNullOrEmpty(oInfo.ExtractValue<Hashtable, string>("FirstTimeSeen", string.Empty)))
				oInfo["FirstTimeSeen"] = sNow;
			oInfo["LastTimeSeen"] = sNow;
		}
		zCurrentUser.instance.setString("DynamicMessageSaveData", ZMiniJSON.Encode(oSaveData, false), UserDataStore.LocalAndServer);
	}

	void OnUIMessageEvent(UIMessageEvent e)
	{
		if (GetComponentsInChildren<UIButtonZ>(true).Contains(e.buttonZ))
			Destroy(gameObject);
	}
}
