/*
 * Looks up region data for the device's IP once at startup and exposes it through static
 * properties. Run waits frame by frame until ServicesCommon exists. If the device is online, it
 * requests "location/ip", polls the task each frame and logs the timing and outcome to Splunk.
 * IsLookupDone becomes true in every case, even offline, while IPLookupEvent fires only when
 * RegionInfo was set.
 */
using System.Collections.Generic;
using UnityEngine;
using Wellezo.Core.Util;
using System;
using System.Collections;
using System.Diagnostics;
using Wellezo.Dravalin.Services.Common;
using Wellezo.Core.Net;

public class ZRegionLookup : MonoBehaviour
{
	void Awake()
	{
		StartCoroutine( Run() );
	}
	
	IEnumerator Run()
	{ 
		while ( zpackages.ServicesCommon == null )
		{
			yield return null;
		}
		
		if ( dravalinUtils.IsOnline )
		{
			Stopwatch oStopwatch = new Stopwatch();
			oStopwatch.Start();
			
			var oTask = zpackages.ServicesCommon.Client.RequestJson("location/ip", WebMethod.Get, null);
	
			while ( !oTask.IsCompleted )
			{
				yield return null;
			}
			
			oStopwatch.Stop();
			int time = (int)oStopwatch.ElapsedMilliseconds;
			
			Hashtable oParams = new Hashtable();
			oParams.Add( "class", "RegionLookup" );
			oParams.Add( "time", time );
			
			if ( oTask.IsFaulted )
			{
				oParams.Add( "source", "faulted" );
				ZSplunk.Error( oTask.Exception.Message, oParams );
			}
			else if ( oTask.IsCanceled )
			{
				ZSplunk.Error( "canceled", oParams );
			}
			else
			{
				ServiceClientResult<Dictionary<string,object>> oResult = oTask.Result;
				
				if ( oResult.IsSuccessful )
				{
					try
					{
						// RegionInfo is set before its pairs are copied, so if Hashtable.Add
						// throws on a duplicate key such as "time", the event still fires and only
						// a decode error is logged.
						RegionInfo = oResult.ResponseValue;
						foreach ( KeyValuePair<string,object> pair in RegionInfo )
						{
							oParams.Add( pair.Key, pair.Value );
						}
						// "class" is removed so the success event's parameters hold only the
						// timing and the response pairs.
						oParams.Remove( "class" );
						ZSplunk.Event( "RegionLookup", "success", oParams );
					}
					catch ( Exception e )
					{
						oParams.Add( "source", "decode" );
						ZSplunk.Error( e.Message, oParams );
					}
				}
				else
				{
					string sError = "Failed!";

					// The default message "Failed!" is replaced by the response's error-message
					// header when there is one.
					if ( oResult.Response != null )
					{
						string sMsg = oResult.Response.GetHeader( "error-message" );
						if ( sMsg != null )
						{
							sError = sMsg;
						}
					}

					ZSplunk.Error( sError, oParams );
				}
			}
		}
		
		IsLookupDone = true;
		
		if ( RegionInfo != null )
		{
			ZEventSystem.Raise( new IPLookupEvent() );
		}
	}
	
	public static bool IsLookupDone { get; private set; }
	public static Dictionary< string, object > RegionInfo { get; private set; }
}
