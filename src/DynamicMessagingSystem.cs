/*
 * Keeps a list of timed promotional messages read from game config and picks which one to show as
 * a popup. Each config entry whose key has the "DynamicMessage" prefix is decoded as JSON into a
 * DynamicMessage, and the asset bundle named by its prefab path is marked for fetching; this runs
 * on first config load and again on every config update. GetFirstRelevantMessage filters by
 * placement, bundle readiness, date window and per-user view records saved under
 * "DynamicMessageSaveData". A content-placement event starts a coroutine that shows matching
 * popups one after another, waiting for each to close.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using zCrazyKitchenCredits;

// This class manages messaging that can change dynamically from a json feed.
public class DynamicMessagingSystem : MonoBehaviour
{
	private const string DEFAULT_LANGUAGE = "English";	// the default language, in case the message doesn't exist in the current language

	private ZEventBank m_EventBank;

	private List<DynamicMessage> m_oCurrentMessages = new List<DynamicMessage>();

	/// <summary>
	/// Set in Awake, so it points at the most recently awakened instance; the coroutine reaches the
	/// system through it.
	/// </summary>
	public static DynamicMessagingSystem instance { get; private set; }

	public class PrefabStringReplacement
	{
		public string StringToChange;
		public string StringText;


		public PrefabStringReplacement(string sChangeText, string sStringText)
		{
			StringToChange = sChangeText;
			StringText = sStringText;
		}
	}

	public class DynamicMessage
	{
		public string UniqueID;
		public DateTime StartDate;
		public DateTime EndDate;
		public double DurationToShowHours;
		public DateTime HardEndDate;
		public bool UseLocalTime;
		public double ShowFrequencyHours;
		public int TotalTimesToShow;
		public bool CreateLocalNotification;
		public double LocalNotificationDelayHours;
		public double LocalNotificationFrequencyHours;
		public string LocalNotificationMessage;
		public List<Credit> GiftedItems = new List<Credit>();
		public string PrefabName;
		public bool RequireDynamicPrefab;
		public List<PrefabStringReplacement> PrefabStrings = new List<PrefabStringReplacement>();
		public ArrayList PlacementContexts = new ArrayList();

		public string AssetBundleName
		{
			get
			{
				if (!string.IsNullOrEmpty(PrefabName))
				{
					// The first path segment is the bundle name, e.g. "promoBundle/SalePopup"
					// gives "promoBundle".
					string[] split = PrefabName.Split('/');
					if (split != null && split.Length > 0)
						return split[0];
				}
				return null;
			}
		}

		public DynamicMessage(string sUniqueID, DateTime oStartDate, DateTime oEndDate, double fDurationToShowHours,
			DateTime oHardEndDate, bool bUseLocalTime, double fShowFrequencyHours, int iTotalTimesToShow, bool bCreateLocalNotification,
			double fLocalNotificationDelayHours, double fLocalNotificationFrequencyHours, string sLocalNotificationMessage, List<Credit> oGiftedItems, string sPrefabName,
			List<PrefabStringReplacement> oPrefabStrings, bool bRequireDynamicPrefab, ArrayList contexts = null)
		{
			UniqueID = sUniqueID;
			StartDate = oStartDate;
			EndDate = oEndDate;
			DurationToShowHours = fDurationToShowHours;
			HardEndDate = oHardEndDate;
			UseLocalTime = bUseLocalTime;
			ShowFrequencyHours = fShowFrequencyHours;
			TotalTimesToShow = iTotalTimesToShow;
			CreateLocalNotification = bCreateLocalNotification;
			LocalNotificationDelayHours = fLocalNotificationDelayHours;
			LocalNotificationFrequencyHours = fLocalNotificationFrequencyHours;
			LocalNotificationMessage = sLocalNotificationMessage;
			GiftedItems = oGiftedItems;
			PrefabName = sPrefabName;
			PrefabStrings = oPrefabStrings;
			RequireDynamicPrefab = bRequireDynamicPrefab;
			// May be null when the config omits "PlacementContexts"; GetFirstRelevantMessage
			// treats null and an empty list differently when a placement is given.
			PlacementContexts = contexts;
		}
	}

	void Awake()
	{
		instance = this;
		// Building the list waits for config, so GetFirstRelevantMessage returns null until the
		// config has loaded.
		GameConfig.ExecuteAfterLoad(this.OnGameConfigLoaded);
	}

	void OnEnable()
	{
		m_EventBank = new ZEventBank(
			ZEventBank.Listener<GameConfigUpdatedEvent>(this.OnGameConfigUpdateEvent),
			ZEventBank.Listener<ContentPlacementEvent>(this.OnContentPlacementEvent)
		);
	}

	void OnDisable()
	{
		// Drops both listeners so a disabled component stops rebuilding or showing popups.
		m_EventBank.RemoveAll();
	}

	private void OnGameConfigLoaded()
	{
		BuildMessages();
	}

	private void OnGameConfigUpdateEvent(GameConfigUpdatedEvent e)
	{
		BuildMessages();
	}

	private void BuildMessages()
	{
		// Bundles of the old list are un-flagged before rebuilding; TryAddMessage flags them again
		// for messages still present, so only bundles no longer referenced stay off.
		if (m_oCurrentMessages != null)
		{
			for(int i = 0; i < m_oCurrentMessages.Count; i++)
			{
				string assetBundleName = m_oCurrentMessages[i].AssetBundleName;
				if (!string.IsNullOrEmpty(assetBundleName))
					ZAssetBundleSystem.SetFetch(assetBundleName, false);
			}
		}

		m_oCurrentMessages.Clear();

		foreach (KeyValuePair<string, string> kvp in GameConfig.GetPrefixSet("DynamicMessage"))
		{
			Hashtable oHash = ZMiniJSON.Decode(kvp.Value, ZMiniJSON.EJSONNumberDecoding.eDecodeAsDouble) as Hashtable;
			if (oHash != null)
			{
				TryAddMessage(oHash);
			}
		}
	}

	private void TryAddMessage(Hashtable oMessageInfo)
	{
		string sMessageID = oMessageInfo.ExtractValue<Hashtable, string>("MessageID", string.Empty);

		DateTime oTimeCheckStart;
		string sTimeCheckStart = oMessageInfo.ExtractValue<Hashtable, string>("StartDate", string.Empty);
		if (!DateTime.TryParse(sTimeCheckStart, out oTimeCheckStart))
		{
		}
		// A failed parse leaves DateTime.MinValue, so a missing StartDate opens the window from
		// the earliest time.
		oTimeCheckStart = oTimeCheckStart.ToUniversalTime();

		DateTime oTimeCheckEnd;
		string sTimeCheckEnd = oMessageInfo.ExtractValue<Hashtable, string>("EndDate", string.Empty);
		if (!DateTime.TryParse(sTimeCheckEnd, out oTimeCheckEnd))
		{
		}
		oTimeCheckEnd = oTimeCheckEnd.ToUniversalTime();

		double fDurationToShowHours = oMessageInfo.ExtractValue<Hashtable, double>("DurationToShowHours", 0.0);

		DateTime oHardEndDate;
		string sHardEndDate = oMessageInfo.ExtractValue<Hashtable, string>("HardEndDate", string.Empty);
		if (!DateTime.TryParse(sHardEndDate, out oHardEndDate))
		{
		}
		oHardEndDate = oHardEndDate.ToUniversalTime();

		bool bUseLocalTime = oMessageInfo.ExtractValue<Hashtable, bool>("UseLocalTime", false);

		double fShowFrequencyHours = oMessageInfo.ExtractValue<Hashtable, double>("ShowFrequencyHours", 0.0);

		// Defaults to 0, and a stored view count of 0 is not below 0, so such a message is only
		// returned on its first, unrecorded check.
		int iTotalTimesToShow = oMessageInfo.ExtractValue<Hashtable, int>("TotalNumberTimesShownMax", 0);

		bool bCreateLocalNotification = oMessageInfo.ExtractValue<Hashtable, bool>("CreateLocalNotification", false);

		double fLocalNotificationDelayHours = oMessageInfo.ExtractValue<Hashtable, double>("LocalNotificationDelay", 0.0);

		double fLocalNotificationFrequencyHours = oMessageInfo.ExtractValue<Hashtable, double>("LocalNotificationFrequency", 0.0);

		string sLocalNotificationMessage = string.Empty;
		// Falls back to the English text; if neither exists the message stays null.
		if (!TryExtractText(oMessageInfo, "LocalNotificationMessage", out sLocalNotificationMessage))
		{
		}

		// Extract available Gift Items
		ArrayList oGiftedItems = null;
		List<Credit> oParsedItems = new List<Credit>();
		if (oMessageInfo.ContainsKey("GiftedItems"))
			oGiftedItems = oMessageInfo["GiftedItems"] as ArrayList;

		if (oGiftedItems != null)
		{
			foreach (Hashtable oGiftItemDict in oGiftedItems)
			{
				// A gift entry that fails validation is added as a null entry, not skipped.
				oParsedItems.Add(TryGetGiftItemData(oGiftItemDict));
			}
		}


		string sPrefabName = oMessageInfo.ExtractValue<Hashtable, string>("PrefabName", string.Empty);


		ArrayList oStringReplacements = null;
		List<PrefabStringReplacement> oParsedStringReplacements = new List<PrefabStringReplacement>();
		if (oMessageInfo.ContainsKey("PrefabStrings"))
			oStringReplacements = oMessageInfo["PrefabStrings"] as ArrayList;

		if (oStringReplacements != null)
		{
			foreach (Hashtable oStringReplacementInfo in oStringReplacements)
			{
				oParsedStringReplacements.Add(TryGetStringReplacementData(oStringReplacementInfo));
			}
		}

		// Defaults to true, so a message with a prefab is held back until its bundle is fetched
		// unless the config says otherwise.
		bool bRequireDynamicPrefab = oMessageInfo.ExtractValue<Hashtable, bool>("RequireDynamicPrefab", true);

		ArrayList oContextsAllowed = oMessageInfo.ExtractValue<Hashtable, ArrayList>("PlacementContexts", null);

		DynamicMessage oDynamicMessage = new DynamicMessage(sMessageID, oTimeCheckStart, oTimeCheckEnd, fDurationToShowHours,
			oHardEndDate, bUseLocalTime, fShowFrequencyHours, iTotalTimesToShow, bCreateLocalNotification,
			fLocalNotificationDelayHours, fLocalNotificationFrequencyHours, sLocalNotificationMessage, oParsedItems,
			sPrefabName, oParsedStringReplacements, bRequireDynamicPrefab, oContextsAllowed
		);
		m_oCurrentMessages.Add(oDynamicMessage);

		string sAssetBundleName = oDynamicMessage.AssetBundleName;
		if (!string.IsNullOrEmpty(sAssetBundleName))
			ZAssetBundleSystem.SetFetch(sAssetBundleName, true);
	}

	private static string GetLanguageKey()
	{
		string sLanguage = null;
		// Maps the app's language code (or "en" when none is set) to a language name that keys the
		// text tables; returns null if the code is not in the table.
		zApplication.instance.languages.TryGetValue(zApplication.instance.languageCode != null ? zApplication.instance.languageCode : "en", out sLanguage);
		return sLanguage;
	}

	private static bool TryExtractText(Hashtable oHashtable, string sTextKey, out string sText)
	{
		sText = null;
		Hashtable oTextDictionary = null;
		if (!oHashtable.TryExtractValue<Hashtable, Hashtable>(sTextKey, out oTextDictionary))
			return false;
		string sKey = GetLanguageKey();
		if (!oTextDictionary.TryExtractValue<Hashtable, string>(sKey, out sText))
		{
			// Skips a second lookup when the current language already is the fallback.
			if (sKey == DEFAULT_LANGUAGE)
				return false;
			else
				return oTextDictionary.TryExtractValue<Hashtable, string>(DEFAULT_LANGUAGE, out sText);
		}
		return true;
	}

	private Credit TryGetGiftItemData(Hashtable oDict)
	{
		Credit oCredit = TryCreateGiftItem(oDict);
		if (oCredit != null)
			return oCredit;
		return null;
	}

	private Credit TryCreateGiftItem(Hashtable oDict)
	{
		// extract gift
		string sItem = oDict.ExtractValue<Hashtable, string>("gift", string.Empty);

		// extract quantity
		int iQuantity = oDict.ExtractValue<Hashtable, int>("quantity", 0);

		// extract gift message
		string sMessageText = string.Empty;
		// A gift needs a non-empty item id, a quantity of at least 1 and a localized message;
		// missing any of these yields null.
		if (string.IsNullOrEmpty(sItem))
			return null;
		if (iQuantity < 1)
			return null;
		if (!TryExtractText(oDict, "GiftMessage", out sMessageText))
			return null;

		// create credit
		return new Credit(sItem, iQuantity, sMessageText, "Dynamic Message Gift");
	}

	private PrefabStringReplacement TryGetStringReplacementData(Hashtable oDict)
	{
		// Unlike gifts, a replacement is always created, with a null text when no localized string
		// is found.
		string sChangeID = oDict.ExtractValue<Hashtable, string>("StringID", string.Empty);

		string sNewString = string.Empty;
		if (!TryExtractText(oDict, "NewString", out sNewString))
		{
		}

		return new PrefabStringReplacement(sChangeID, sNewString);
	}

	 //Pulls out any new messages, and returns the first message that user has not already received
	public DynamicMessage GetFirstRelevantMessage(string sPlacement = null)
	{
		// Messages are checked in config order and the first eligible one wins, whether it is new
		// or due for a repeat.
		if (m_oCurrentMessages.Count < 1)
			return null;

		ArrayList oSaveData = new ArrayList();
		string sSaveData = zCurrentUser.instance.getString("DynamicMessageSaveData", string.Empty, UserDataStore.LocalAndServer);
		if (!string.IsNullOrEmpty(sSaveData))
		{
			oSaveData = ZMiniJSON.Decode(sSaveData, ZMiniJSON.EJSONNumberDecoding.eDecodeAsDouble) as ArrayList;
		}

		foreach (DynamicMessage oDynamicMessage in m_oCurrentMessages)
		{
			// Without a placement, only messages with no contexts are eligible; with placement
			// "shop", contexts ["shop"] or an empty list pass, while null contexts or ["home"] do
			// not.
			if (string.IsNullOrEmpty(sPlacement))
			{
				if (oDynamicMessage.PlacementContexts != null && oDynamicMessage.PlacementContexts.Count > 0)
					continue;
			}
			else
			{
				if (oDynamicMessage.PlacementContexts == null ||
					( oDynamicMessage.PlacementContexts != null && 
					  oDynamicMessage.PlacementContexts.Count > 0 && 
					  !oDynamicMessage.PlacementContexts.Contains(sPlacement)
					))
					continue;
			}

			if (!string.IsNullOrEmpty(oDynamicMessage.PrefabName) && oDynamicMessage.RequireDynamicPrefab && !ZAssetBundleSystem.IsFetched(oDynamicMessage.PrefabName))
				continue;

			// Recreated per message, so it only records whether this message already has a saved
			// entry.
			List<string> oCheckedMessages = new List<string>();

			DateTime currentTime = DateTime.UtcNow;
			if (oDynamicMessage.UseLocalTime && NetworkTime.localNow != null)
				currentTime = NetworkTime.localNow.Value;

			// Stored dates are UTC; with UseLocalTime they are moved to local time to match
			// NetworkTime.localNow.
			DateTime oStartDate = !oDynamicMessage.UseLocalTime ? oDynamicMessage.StartDate : TimeZone.CurrentTimeZone.ToLocalTime(oDynamicMessage.StartDate);
			DateTime oEndDate = !oDynamicMessage.UseLocalTime ? oDynamicMessage.EndDate : TimeZone.CurrentTimeZone.ToLocalTime(oDynamicMessage.EndDate);
			DateTime oHardEndDate = !oDynamicMessage.UseLocalTime ? oDynamicMessage.HardEndDate : TimeZone.CurrentTimeZone.ToLocalTime(oDynamicMessage.HardEndDate);

			// Eligible inside (StartDate, EndDate) or any time before HardEndDate; e.g. EndDate
			// 1st and HardEndDate 5th still allows the 3rd, limited below by DurationToShowHours
			// since first view.
			bool bInTimeRange = currentTime > oStartDate && currentTime < oEndDate;
			bool bBeforeHardEnd = currentTime < oHardEndDate;

			// either in soft end time or still before hard end time
			if (bInTimeRange || bBeforeHardEnd)
			{
				// hash is of format <MessageID, NumTimesSeen, FirstTimeSeen, LastTimeSeen>
				foreach (Hashtable oLastSeenInfo in oSaveData)
				{
					string sMessageID = oLastSeenInfo.ExtractValue<Hashtable, string>("MessageID", string.Empty);
					if (sMessageID == oDynamicMessage.UniqueID)
					{
						string sFirstTimeSeen = oLastSeenInfo.ExtractValue<Hashtable, string>("FirstTimeSeen", string.Empty);
						DateTime oFirstTimeSeen;
						if (!DateTime.TryParse(sFirstTimeSeen, out oFirstTimeSeen))
						{
						}
						// An unparsed or empty FirstTimeSeen leaves DateTime.MinValue, whose
						// duration has long run out.
						oFirstTimeSeen = !oDynamicMessage.UseLocalTime ? oFirstTimeSeen : TimeZone.CurrentTimeZone.ToLocalTime(oFirstTimeSeen);
						// if it's before the soft end time, or still within our delay length
						if (bInTimeRange || (currentTime < oFirstTimeSeen.AddHours(oDynamicMessage.DurationToShowHours)))
						{
							int iTotalTimesSeen = oLastSeenInfo.ExtractValue<Hashtable, int>("NumTimesSeen", 0);
							if (iTotalTimesSeen < oDynamicMessage.TotalTimesToShow)
							{
								string sLastTimeSeen = oLastSeenInfo.ExtractValue<Hashtable, string>("LastTimeSeen", string.Empty);
								DateTime oLastTimeSeen;
								if (!DateTime.TryParse(sLastTimeSeen, out oLastTimeSeen))
								{
								}
								oLastTimeSeen = !oDynamicMessage.UseLocalTime ? oLastTimeSeen : TimeZone.CurrentTimeZone.ToLocalTime(oLastTimeSeen);

								// With ShowFrequencyHours 24 and LastTimeSeen at 10:00 on day 1,
								// the message returns after 10:00 on day 2; an empty LastTimeSeen
								// parses as MinValue and passes at once.
								if (currentTime > oLastTimeSeen.AddHours(oDynamicMessage.ShowFrequencyHours))
									return oDynamicMessage;
							}
						}

						oCheckedMessages.Add(oDynamicMessage.UniqueID);
					}
				}

				// A message with no saved entry is recorded with zero views and returned
				// immediately, and the updated list is written back locally and to the server.
				if (!oCheckedMessages.Contains(oDynamicMessage.UniqueID))
				{
					Hashtable oToAdd = new Hashtable
					{
						{ "MessageID", oDynamicMessage.UniqueID},
						{ "NumTimesSeen", 0},
						{ "FirstTimeSeen", string.Empty},
						{ "LastTimeSeen", string.Empty},
						{ "HasReceivedGifts", false}
					};

					oSaveData.Add(oToAdd);

					// re-encode the save data
					sSaveData = ZMiniJSON.Encode(oSaveData, false);
					if (!string.IsNullOrEmpty(sSaveData))
						zCurrentUser.instance.setString("DynamicMessageSaveData", sSaveData, UserDataStore.LocalAndServer);

					return oDynamicMessage;
				}
			}
		}
		return null;
	}

	private void OnContentPlacementEvent(ContentPlacementEvent e)
	{
		switch(e.action)
		{
			case ContentPlacementEvent.eAction.InvokeSuccessful:
				StartCoroutine(crShowDynamicMessagesForContentPlacement(e));
				break;
			default:
				break;
		}
	}

	private IEnumerator crShowDynamicMessagesForContentPlacement(ContentPlacementEvent e)
	{
		// Each call may write save data, so a message first returned here has a saved entry on the
		// next call.
		DynamicMessage dm = DynamicMessagingSystem.instance.GetFirstRelevantMessage(e.placement);

		while(dm != null)
		{
			GameObject popupInstance = ShowDynamicMessagePopupInternal(dm);
			// Unity's overloaded equality makes a destroyed popup compare equal to null, so this
			// waits frame by frame until the popup is closed.
			while(popupInstance != null)
			{
				yield return null;
			}

			// Requery after each popup so the next eligible message for the same placement is
			// shown in turn.
			dm = DynamicMessagingSystem.instance.GetFirstRelevantMessage(e.placement);
		}
	}

	private GameObject ShowDynamicMessagePopupInternal(DynamicMessage dm)
	{
		GameObject popup = null;
		GameObject popupInstance = null;

		if (!string.IsNullOrEmpty(dm.PrefabName))
		{
			// A prefab from the asset bundle takes precedence; if it is missing or not loaded, the
			// default popup from Resources is used.
			popup = ZAssetBundleSystem.Get(dm.PrefabName, false) as GameObject;
		}

		if (popup == null)
			popup = Resources.Load(Map.Get.m_UI.m_DynamicMessagePopup) as GameObject;

		if (popup != null)
		{
			popupInstance = UIPrefabber.Build(popup, null);
			if (popupInstance != null)
			{
				UIDynamicMessagePopup oDynamicMessagePopup = popupInstance.GetComponentInChildren<UIDynamicMessagePopup>();
				// Assumes the built prefab carries a UIDynamicMessagePopup somewhere in its
				// hierarchy.
				oDynamicMessagePopup.SetupData(dm);
			}
		}
		
		return popupInstance; 
	}
}
