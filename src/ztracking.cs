using System;
using UnityEngine;
using Wellezo.Core.Util;
using System.Collections.Generic;

using Wellezo.Metrics.UserAcquisition;

public class ztracking : MonoBehaviour
{
	[Serializable]
	public struct SAdjustAppSetup
	{
		public string	Platform;
			
		public string	AppToken;
		public string 	AppOpenToken;
		public string 	GameUpdatedToken;
		public string 	RegistrationToken;
		public string 	LeveledUpToken;
		public string 	PurchaseToken;
		public string 	TutorialCompleteToken;
		public string 	FTUEToken;
		public string 	ChapterCompleteToken;
		public string	NewDeviceIDToken;
		public string	InviteFB;
	}
	
	private enum EAdjustPlatforms
	{
		Android,
		iOS,
		Amazon
	}
	
	public List<SAdjustAppSetup> 	AdjustSettings;
	public bool						AllowDuplicates;

	public static bool				IsSandbox { get; private set; }

	public bool						TrackerInitiliazed { get; private set; }
	public static bool				Initialized { get; private set; }

	public static bool				Initializing { get; private set; }

	// ZENII event system
	private ZEventBank m_EventBank;

	public static bool Enabled()
	{
		return true;
	}
	
	public static string Env()
	{
		return IsSandbox ? TrackerEnvironment.Sandbox.ToString() : TrackerEnvironment.Production.ToString();
	}

	public void Start()
	{
		m_EventBank = new ZEventBank(
			ZEventBank.Listener<DRAVALINUserZidAvailableEvent>(OnDRAVALINUserZidAvailableEvent)
		);
	}
	
	public void OnDestroy()
	{
		if (m_EventBank != null)
			m_EventBank.RemoveAll();
		m_EventBank = null;
		Tracker.TearDown();
	}

	private void Update()
	{

	}

	private void OnDRAVALINUserZidAvailableEvent( DRAVALINUserZidAvailableEvent e )
	{
		if ( Initializing || TrackerInitiliazed ) return;
		
		Initializing = true;

		IsSandbox = zpackages.AppEnv != zpackages.EAppEnvironment.Prod;
		EAdjustPlatforms ePlatform = EAdjustPlatforms.Android;

		#if UNITY_IPHONE || UNITY_TVOS
		IsSandbox = false;
		ePlatform = EAdjustPlatforms.iOS;
		#endif

		string sZid = e.UserZid;
		string sAppID = zpackages.AppID;
		
		InitializationOptions oInitOptions = new InitializationOptions(sZid, sAppID, IsSandbox ? TrackerEnvironment.Sandbox : TrackerEnvironment.Production );
		oInitOptions.GameBundleVersion = ZindagiPlugin.GetBundleVersion();

		SAdjustAppSetup AdjustSettings = this.AdjustSettings[(int)ePlatform];

		AdjustOptions oAdjustOptions = new AdjustOptions(AdjustSettings.AppToken);
		oAdjustOptions.AppOpenToken = AdjustSettings.AppOpenToken;
		oAdjustOptions.GameUpdatedToken = AdjustSettings.GameUpdatedToken;
		oAdjustOptions.RegistrationToken = AdjustSettings.RegistrationToken;
		oAdjustOptions.LeveledUpToken = AdjustSettings.LeveledUpToken;
		oAdjustOptions.PurchaseToken = AdjustSettings.PurchaseToken;
		oAdjustOptions.TutorialCompleteToken = AdjustSettings.TutorialCompleteToken;
		oAdjustOptions.FTUECompleteToken = AdjustSettings.FTUEToken;

		oAdjustOptions.AddCustomEvent("ChapterComplete", AdjustSettings.ChapterCompleteToken);
		oAdjustOptions.AddCustomEvent("NewDeviceID", AdjustSettings.NewDeviceIDToken);
		oAdjustOptions.AddCustomEvent("invite_fb", AdjustSettings.InviteFB);

		// raise Log level when duplicates are allowed or in the sandbox
		if(AllowDuplicates || IsSandbox)
		{
			oInitOptions.LogLevel = TrackerLogLevel.Verbose;
		}
		
		TrackerBase[] Trackers = {
			new AdjustTracker(oAdjustOptions)
		};

		TrackerInitiliazed = Tracker.Initialize( oInitOptions, Trackers );

		Initialized = true;
		Initializing = false;
	}

	public static bool PostNewDeviceID( Dictionary<string, string> oDict )
	{
		return Tracker.TrackCustomEvent( "NewDeviceID", oDict );
	}
	
	public static bool PostChapterComplete()
	{
		Dictionary<string, string> oDict = new Dictionary<string, string>();
		
		return Tracker.TrackCustomEvent( "ChapterComplete", oDict );
	}

	public static bool PostCompletedTutorial( string sTutorialId )
	{
		return Tracker.OnTutorialCompleted( sTutorialId );
	}

	public static bool PostInviteFB( Dictionary<string, string> oDict )
	{
		return Tracker.TrackCustomEvent( "invite_fb", oDict );
	}
	
	public static bool PostPurchase( double fValue, string sCurrencyCode, string sTransID, string sReceiptData, string sReceiptSignature )
	{
		TransactionInfo oTransInfo = new TransactionInfo( sTransID, sReceiptData, sReceiptSignature );

		bool Success = Tracker.TrackPurchase( sCurrencyCode, fValue, oTransInfo );

		return Success;
	}

	public static bool PostFTUECompleted()
	{
		return Tracker.OnFTUECompleted();
	}

	public static bool PostRegistration()
	{
		return Tracker.OnRegistration( Wellezo.Core.Util.Snid.Facebook );
	}

	private void OnApplicationPause( bool bPause )
	{
		if ( bPause )
		{
			Tracker.OnApplicationPaused();
		}
		else
		{
			Tracker.OnApplicationResumed();
		}
	}

}
