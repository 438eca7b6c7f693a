/*
 * Registers an Android device for push notifications and sends push messages through the messaging
 * REST service. RegisterForRemoteNotifications stores the sender id, then calls into a Java bridge
 * with the key of a queued callback. That callback reads the device token and optional transport
 * from its data and passes them to RegisterDeviceToken, which PUTs the token, sender id and device
 * id for the primary zid. RegisterDeviceToken depends on the static androidSenderIdPassed, so
 * RegisterForRemoteNotifications must run first in the same process or registration throws.
 * SendPushNotificationToZid POSTs a templated message to another zid and reports the list result
 * through its own delegate type.
 */
using System;
using UnityEngine;
using Wellezo.Core.Net;
using Wellezo.Dravalin;
using Wellezo.Dravalin.Services.Common;

#pragma warning disable 169, 414, 649, 108

namespace Wellezo.Dravalin
{
    public class WellezoPushNotification
    {
        /// <summary>
        /// Key under which the bridge callback's data carries the device token.
        /// </summary>
        private static readonly string       kDeviceToken = "deviceToken";
        /// <summary>
        /// Set by RegisterDeviceToken just before its request is sent, and reset by
        /// ClearCurrentDeviceToken.
        /// </summary>
        private static string                storedDeviceToken = null;

        /// <summary>
        /// These static initializers run in textual order on first use of the class:
        /// currentActivity needs unityPlayer, and context needs currentActivity. A missing Java
        /// class fails the type initializer and makes every member of this class unusable.
        /// </summary>
        private static AndroidJavaObject WellezoGCMManagerBridge = new AndroidJavaObject("com.wellezo.GCM.WellezoGCMManager");
        private static AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        private static AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        private static AndroidJavaObject context = currentActivity.Call<AndroidJavaObject> ("getApplicationContext");
        /// <summary>
        /// Written by RegisterForRemoteNotifications and read by RegisterDeviceToken as the
        /// product_id.
        /// </summary>
        private static string androidSenderIdPassed = null;
        private static void _RegisterForGCM(string senderId, string callbackKey)
        {
            // Attaches the calling thread to the JVM so the JNI call below can run off Unity's
            // main thread.
            AndroidJNI.AttachCurrentThread();

            WellezoGCMManagerBridge.CallStatic("_RegisterForGCM", currentActivity, senderId, callbackKey);
        }

        public static void RegisterForRemoteNotifications(string androidSenderId = "", BFCallback callback = null)
        {
	    // Stored before validation, so an empty id is still recorded even though the check below
	    // then throws.
	    androidSenderIdPassed = androidSenderId;
            UnityEngine.Debug.Log("Registering for push notifications with GCM/ADM");
            // Queued in WellezoCallbackHelper under a string key, because only that key crosses
            // the JNI boundary. Errors go straight to the caller's callback; on success, a missing
            // deviceToken makes GetOrThrow throw inside this lambda.
            BFCallback doNext = (data, errorMessage) =>
            {
                if (errorMessage != null)
                {
                    if (callback != null)
                    {
                        callback(data, errorMessage);
                    }
                }
                else
                {

                    string deviceToken = data.GetOrThrow<string>(kDeviceToken);
                    string transport = null;

                    // Falls back to "GCM" when the bridge reports no transport; the value becomes
                    // the request's platform field.
                    transport = "GCM";
                    if(data.ContainsKey("transport"))
                    {
                        transport = data.GetOrThrow<string>("transport");
                    }
                    RegisterDeviceToken(deviceToken, callback, transport);
                }
            };


	    // The default "" is rejected here. A null id passes this check, but RegisterDeviceToken
	    // later treats it as empty and throws.
	    if(androidSenderId != null && androidSenderId.Length < 1)
	    {
		throw new Exception("Registering for Pushnotfications for Android requires the android senderId");
	    }
            string doNextKey = WellezoCallbackHelper.AddCallbackObjectToCallbackDictionary(doNext);
            _RegisterForGCM(androidSenderId, doNextKey);
        }

        /// <summary>
        /// Differs from BFCallback in carrying a list, because the send endpoint returns its data
        /// as an array.
        /// </summary>
        public delegate void SendResultDelegate(System.Collections.Generic.List<object> oData, string sError);

        /// <summary>
        /// Request body for SendPushNotificationToZid; vars become the "params" field only when
        /// non-empty.
        /// </summary>
        public class PushNotification
        {
            public int template_id;
            public string locale;
            public System.Collections.Generic.Dictionary<string, string> vars;

            public PushNotification()
            {
                // default locale
                locale = "en_US";
                // Initialised here so the Count check in SendPushNotificationToZid does not hit
                // null unless a caller replaces it.
                vars = new System.Collections.Generic.Dictionary<string, string>();
            }
        };

        /// <summary>
        /// A null ServicesCommon reports an error through the callback, while a null token only
        /// logs and never invokes the callback.
        /// </summary>
        public static void RegisterDeviceToken(string deviceToken, BFCallback callback, string transport = null)
        {
            if (zpackages.ServicesCommon == null)
            {
                string err = "Failed: Registering for remote notifications, zpackages.ServicesCommon is null";
                UnityEngine.Debug.LogError(err);

                if (callback != null)
                {
                    callback(null, err);
                }
            }
            else
            {
                if (deviceToken != null)
                {
                    string token = deviceToken;
		    string deviceProductId = null;

                    Debug.Log("<RegisterDeviceToken> push notification deviceToken : " + token);
                    string zid = zdkinit.GetPrimaryZid();
                    string clientId = zdkinit.GetClientId().ToString();
                    UnityEngine.Debug.Log(string.Format("Registering device token {0} to zid {1} (bundle {2} client {3}) for push notifications", token, zid, zpackages.AppID, clientId));
                    // Null or empty collapses to String.Empty so that the single length check
                    // below covers both cases.
                    deviceProductId = ((androidSenderIdPassed == null || androidSenderIdPassed.Length <=0) ? String.Empty : androidSenderIdPassed);
		    if(deviceProductId.Length < 1)
		    {
			throw new Exception("Android senderId cannot be empty. Probably was dropped from the previous method. Please check.");
		    }
                    var dataDict = new System.Collections.Generic.Dictionary<string, object>();
                    dataDict.Add("platform", transport);
                    dataDict.Add("product_id", deviceProductId);
                    dataDict.Add("device_id", ZDeviceInfo.DeviceID);
                    dataDict.Add("token", token);


                    dataDict.Add("clientId", clientId);
                    // Recorded before the server answers, so it holds the token even if the PUT
                    // later fails.
                    storedDeviceToken = token;

                    var path = string.Format("/messaging/v1/app/{0}/channel/pn/id/{1}", zpackages.AppID, zid);
                    // The continuation maps each outcome to exactly one callback: fault gives the
                    // exception message, cancellation gives "Cancelled!", an unsuccessful response
                    // gives "Failed!", an error_data object gives its "details", and otherwise the
                    // "data" object or "No result!" if that is missing.
                    zpackages.ServicesCommon.Client.RequestJson(path, WebMethod.Put, dataDict)
                        .ContinueWith(
                            oTask =>
                            {
                                if (callback != null)
                                {
                                    if (oTask.IsFaulted)
                                    {
                                        callback(null, oTask.Exception.Message);
                                    }
                                    else if (oTask.IsCanceled)
                                    {
                                        callback(null, "Cancelled!");
                                    }
                                    else
                                    {
                                        var response = oTask.Result;
                                        if (response.IsSuccessful)
                                        {
                                            // error_data is checked before data, so a response
                                            // carrying both is reported as a failure.
                                            var error_data = response.ResponseValue["error_data"] as System.Collections.Generic.Dictionary<string, object>;
                                            if (error_data == null)
                                            {
                                                var data = response.ResponseValue["data"] as System.Collections.Generic.Dictionary<string, object>;
                                                if (data == null)
                                                {
                                                    callback(null, "No result!");
                                                }
                                                else
                                                {
                                                    callback(data, null);
                                                }
                                            }
                                            else
                                            {
                                                callback(null, error_data["details"] as string);
                                            }
                                        }
                                        else
                                        {
                                            callback(null, "Failed!");
                                        }
                                    }
                                }
                            }
                        );

                }
                else
                {
                    UnityEngine.Debug.LogError("Failed: Registering for remote notifications with APNS");
                }
            }
        }

        /// <summary>
        /// Throws if initialisation has not finished; when offline, it reports "Offline!" through
        /// the callback without sending anything.
        /// </summary>
        public static void SendPushNotificationToZid(string zid, PushNotification pushNotification, SendResultDelegate callback)
        {
            if (zdkinit.instance != null
            && zdkinit.instance.DRAVALINInitDone)
            {
                if (dravalinUtils.IsOnline)
                {
                    UnityEngine.Debug.Log(string.Format("Sending push notif template {0} to {1}", pushNotification.template_id, zid));

                    // dictionary of parameters to post
                    var data = new System.Collections.Generic.Dictionary<string, object>();
                    data.Add("template_id", pushNotification.template_id);
                    data.Add("locale", pushNotification.locale);
                    // Omitted when empty, so the server sees no params field rather than an empty
                    // object.
                    if (pushNotification.vars.Count > 0)
                    {
                        data.Add("params", pushNotification.vars);
                    }

                    var path = string.Format("/messaging/v1/app/{0}/channel/pn/id/{1}/send", zpackages.AppID, zid);
                    zpackages.ServicesCommon.Client.RequestJson(path, WebMethod.Post, data)
                        .ContinueWith(
                            oTask =>
                            {
                                if (callback != null)
                                {
                                    if (oTask.IsFaulted)
                                    {
                                        callback(null, oTask.Exception.Message);
                                    }
                                    else if (oTask.IsCanceled)
                                    {
                                        callback(null, "Cancelled!");
                                    }
                                    else
                                    {
                                        var response = oTask.Result;
                                        if (response.IsSuccessful)
                                        {
                                            var error_data = response.ResponseValue["error_data"] as System.Collections.Generic.Dictionary<string, object>;
                                            if (error_data == null)
                                            {
                                                // Unlike registration, the send result is read as a
                                                // list; a dictionary here gives "No result!".
                                                var data_list = response.ResponseValue["data"] as System.Collections.Generic.List<object>;
                                                if (data_list == null)
                                                {
                                                    callback(null, "No result!");
                                                }
                                                else
                                                {
                                                    callback(data_list, null);
                                                }
                                            }
                                            else
                                            {
                                                callback(null, error_data["details"] as string);
                                            }
                                        }
                                        else
                                        {
                                            callback(null, "Failed!");
                                        }
                                    }
                                }
                            }
                        );
                }
                else
                {
                    if (callback != null)
                    {
                        callback(null, "Offline!");
                    }
                }
            }
            else
            {
                throw new Exception("Failed: Sending push notifications, zdkinit not setup!");
            }
        }

        public static void RemoveDeviceContactForZid()
        {
        }

	/// <summary>
	/// Clears only the locally recorded token; no request is made to the server.
	/// </summary>
	public static void ClearCurrentDeviceToken()
	{
	    storedDeviceToken = null;
	}
    }
}
