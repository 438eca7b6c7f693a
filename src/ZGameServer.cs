/*
 * Queues user store and fetch operations, sends them together as one signed batch POST and passes
 * each response entry to the registered callbacks. Awake picks the server URL by app environment
 * and registers Process with ZProcessor. When Process runs with no request in flight, it moves
 * pending operations to the active list and sends them. When the request finishes, it marks them
 * done, parses the JSON, stores the next request id, reports to Splunk, and then either resends
 * the same active operations after a "Wrong r value" error or clears them. All state is static, so
 * every instance shares one queue and only one request is in flight at a time.
 */
using UnityEngine;
using System;
using System.Text;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using Wellezo.Core.Util;

public class ZGameServer : MonoBehaviour
{
	/// <summary>
	/// Receives the entry's type and fields for each response entry, or (null, null, message) once
	/// when the whole batch fails.
	/// </summary>
	public delegate void Delegate( string sType, Hashtable oResult, string sError );
	
	public string m_DevServer;
	public string m_ProdServer;
	public string m_SKU;
	
	private const string SALT = "YOUR_SALT_HERE";
	private const string SPLUNK_NAME = "GameServer";
	
	private static Queue< ZOperation > ms_oPendingOperations = new Queue< ZOperation >();
	private static List< ZOperation > ms_oActiveOperations = new List< ZOperation >();
	
	private static string ms_sServer = null;
	private static string ms_sRequestId = "1";
	private static string ms_sSKU = null;
	
	private static WWW ms_oWWW = null;
	private static string	 ms_sPID = null;
	private static Stopwatch ms_oStopwatch = new Stopwatch();
	private static Delegate ms_oCallbacks = null;
	
	private void Awake()
	{
		// If the SKU or the chosen server is null, Process is never registered, so queued
		// operations are never sent.
		if ( m_SKU != null )
		{
			ms_sSKU = m_SKU;
            
			if ( zpackages.AppEnv == zpackages.EAppEnvironment.Prod )
			{
				ms_sServer = m_ProdServer;
			}
			else
			{
				ms_sServer = m_DevServer;
			}

			if ( ms_sServer != null )
			{
				ZProcessor.Register( Process );
			}
		}
	}
	
	/// <summary>
	/// When true, a successful batch also sends a Splunk success event with the operation names and
	/// the response length.
	/// </summary>
	public static bool SplunkEventReporting { get; set; }
	
	public static void AddCallback( Delegate callback )
	{
		ms_oCallbacks += callback;
	}
	
	public static void RemoveCallback( Delegate callback )
	{
		ms_oCallbacks -= callback;
	}
	
	/// <summary>
	/// The returned operation's IsDone turns true once the response to its batch arrives; it is
	/// sent on the next Process call that finds no request in flight.
	/// </summary>
	public static ZOperation StoreUser( Hashtable oData )
	{
		ZStoreUser oStore = new ZStoreUser();
		oStore.UserData = oData;
		ms_oPendingOperations.Enqueue( oStore );
		return oStore;
	}
	
	public static ZOperation FetchUser()
	{
		ZFetchUser oFetch = new ZFetchUser();
		ms_oPendingOperations.Enqueue( oFetch );
		return oFetch;
	}
	
	/// <summary>
	/// Name is sent as the batch entry's "type", and Setup adds the operation's own fields to that
	/// entry.
	/// </summary>
	public abstract class ZOperation
	{
		public bool IsDone { get; set; }
		
		public virtual string	Name			{ get { return null; } }
		
		public virtual void		Setup( Hashtable oParams ) {}
	}
	
	private class ZStoreUser : ZOperation
	{
		public Hashtable UserData { get; set; }
		
		public override string	Name			{ get { return "set_user"; } }
		
		public override void	Setup( Hashtable oParams ) 
		{
			oParams.Add( "user_data", UserData );
		}
	}
	
	private class ZFetchUser : ZOperation
	{
		public override string	Name			{ get { return "get_user"; } }
	}
	
	private static void Process()
	{
		if ( ms_oWWW == null )
		{
			BatchPendingOperations();
		}
		else if ( ms_oWWW.isDone == true )
		{
			ms_oStopwatch.Stop();
			
			Hashtable oSplunkParams = new Hashtable();
			oSplunkParams.Add( "pid", ms_sPID );
			oSplunkParams.Add( "time", (int)ms_oStopwatch.ElapsedMilliseconds );
			
			// IsDone is set before parsing, so operations whose batch failed also count as done
			// unless they are resent below.
			foreach ( ZOperation op in ms_oActiveOperations )
			{
				op.IsDone = true;
			}
			
			bool bRetry = false;
			string sError = null;
			if ( ms_oWWW.error == null )
			{
				// Numbers decode as doubles, which is why next_requestId is read as a double.
				Hashtable oResult = ZMiniJSON.Decode( ms_oWWW.text, ZMiniJSON.EJSONNumberDecoding.eDecodeAsDouble ) as Hashtable;
				
				Hashtable oServerError = oResult.ExtractValue< Hashtable, Hashtable >( "error" );
				// A missing or zero id keeps the previous one; 42.0 becomes "42" and is sent as
				// "r" on the next request, including a retry.
				double nNextRequestId = oResult.ExtractValue< Hashtable, double >( "next_requestId", 0 );
				if ( nNextRequestId != 0 )
				{
					ms_sRequestId = nNextRequestId.ToString();
				}
				
				if ( oServerError == null )
				{
					ArrayList oResponse = oResult.ExtractValue< Hashtable, ArrayList >( "response" );
				
					if ( oResponse == null )
					{
						sError = "no response!";
					}
					else
					{
						// Callbacks run once per response entry, in the server's order.
						foreach ( Hashtable oParams in oResponse )
						{
							string sType = oParams.ExtractValue< Hashtable, string >( "type" );
							
							DoCallbacks( sType, oParams, null );
						}
						
						if ( SplunkEventReporting )
						{
							StringBuilder oValue = new StringBuilder();
							bool first = true;
							
							// Two active operations give a batch value such as
							// "set_user,get_user".
							foreach ( ZOperation op in ms_oActiveOperations )
							{
								if ( first )
								{
									first = false;
								}
								else
								{
									oValue.Append( "," );
								}
										
								oValue.Append( op.Name );
							}
								
							oSplunkParams.Add( "batch", oValue.ToString() );
							oSplunkParams.Add( "size", ms_oWWW.text.Length );
							
							ZSplunk.Event( SPLUNK_NAME, "success", oSplunkParams );
						}
					}
				}
				else
				{
					sError = oServerError["message"] as string;
				}
			}		
			else
			{
				sError = ms_oWWW.error;
			}
			
			if ( !string.IsNullOrEmpty( sError ) )
			{
				// The "Wrong r value" error resends the same operations with the updated request
				// id, and it sends no Splunk error and no error callback.
				if ( sError == "Wrong r value" )
				{
					bRetry = true;
				}
				else
				{
					oSplunkParams.Add( "class", SPLUNK_NAME );
					ZSplunk.Error( sError, oSplunkParams );

					DoCallbacks( null, null, sError );
				}
			}
			
			// Clearing the WWW before the retry lets SendRequest assign a fresh one, and once
			// nothing is resent it lets the next Process call batch the pending queue.
			ms_oWWW.Dispose();
			ms_oWWW = null;
			
			if ( bRetry )
			{
				foreach ( ZOperation op in ms_oActiveOperations )
				{
					op.IsDone = false;
				}
				
				// The stopwatch restarts without a reset, so the reported time includes every
				// retry.
				ms_oStopwatch.Start();
				
				SendRequest( ms_oActiveOperations );
			}
			else
			{
				ms_oActiveOperations.Clear();
			}
		}
	}
	
	private static void BatchPendingOperations()
	{
		// Operations stay queued while offline or while there is no usable pid.
		if ( ms_oPendingOperations.Count > 0 && dravalinUtils.IsOnline )
		{
			string pid = GetPid();
			if ( pid != null )
			{
				ms_sPID = pid;
				
				ms_oStopwatch.Reset();
				ms_oStopwatch.Start();
				
				// The request is built from the queue before it is drained, so the order of active
				// operations matches each entry's sort_order.
				SendRequest( ms_oPendingOperations );
				
				while ( ms_oPendingOperations.Count > 0 )
				{
					ZOperation oOperation = ms_oPendingOperations.Dequeue();
					ms_oActiveOperations.Add( oOperation );
				}
				
				ms_oPendingOperations.Clear();
			}
		}
	}
	
	/// <summary>
	/// Posts every field and an "h" value made from the string's encode extension applied to all
	/// field values joined with SALT.
	/// </summary>
	private static void SendRequest( IEnumerable< ZOperation > oOperations )
	{
		string url = ms_sServer + "/server/sapi/batch.php";

		int nSnid = GetSnid();
		
		WWWForm oPost = new WWWForm();
		
		// The keys are sorted, so the hash input always has the values of batch, client_build,
		// client_id, primary_zid, r, sku_key and sn_id in that order, joined by SALT.
		SortedDictionary< string, string > forHash = new SortedDictionary< string, string >();

		forHash[ "primary_zid" ] = ms_sPID;
		forHash[ "sku_key" ]     = ms_sSKU;
        forHash[ "sn_id" ]       = nSnid.ToString();
        forHash[ "client_id" ]   = zdkinit.GetClientId().ToString();
        forHash[ "client_build" ] = TrackedBundleVersion.version;
		
		ArrayList oBatch = new ArrayList();
		
		int index = 0;
		
		foreach( ZOperation op in oOperations )
		{
			Hashtable oParams = new Hashtable();
			op.Setup( oParams );
			
			// This is the zero-based position of the operation in the batch.
			oParams.Add( "sort_order", index );

			string type = op.Name;
			// An operation with the base null Name gets no "type" field.
			if ( type != null )
			{
				oParams.Add( "type", type );
			}

			oBatch.Add( oParams );
			
			++index;
		}
		
		string sBatch = ZMiniJSON.Encode( oBatch, false );

		forHash["batch"] = sBatch;
		// This stays "1" until a response carries a nonzero next_requestId.
		forHash["r"] = ms_sRequestId;

		StringBuilder oOnlyForHash = new StringBuilder();
		
		bool first = true;
		
		foreach( KeyValuePair< string,string > kvp in forHash )
		{
			if ( first == true )
			{
				first = false;
			}
			else
			{
				oOnlyForHash.Append( SALT );
			}
			
			oOnlyForHash.Append( kvp.Value );
			
			oPost.AddField( kvp.Key, kvp.Value );
		}
		
		string sHash = oOnlyForHash.ToString().encode();
		
		oPost.AddField( "h", sHash );

		ms_oWWW = new WWW( url, oPost );
	}
	
	private static void DoCallbacks( string sType, Hashtable oResult, string sError )
	{
		if ( ms_oCallbacks != null )
		{
			ms_oCallbacks( sType, oResult, sError );
		}
	}
	
	private static int GetSnid()
	{
        // 24 is used when there is no zdkinit instance or session.
        int nSnid = 24;

        if ( ( zdkinit.instance != null ) && ( zdkinit.instance.Session != null ) )
        {
            nSnid = (int)zdkinit.instance.Session.SnId;
        }

		return nSnid;	
	}
	
	private static string GetPid()
	{
		// An empty pid or "not set" gives null, which keeps operations waiting in the queue.
		string pid = zdkinit.GetPid();
		
		if ( !string.IsNullOrEmpty( pid ) && pid != "not set" )
		{
			return pid;
		}
		
		return null;
	}
}
