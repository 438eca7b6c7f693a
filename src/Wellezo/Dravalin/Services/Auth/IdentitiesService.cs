/*
 * Links, unlinks, lists and logs in social-network identities by posting JSON requests to an
 * identities web service. Each public method builds a parameter dictionary, sends it through the
 * injected service client, and turns the JSON reply or error information into a typed result
 * through ExtractResponse inside CallbackAndForwardErrors. Associate and Login both describe
 * sessions with GetTokenForSession, which stamps each token with the app id from the shared
 * settings. Login reads its reply under that same app id.
 */
using System;
using System.Collections.Generic;
using Wellezo.Dravalin.Services.Common;

using Wellezo.Core.Net;
using Wellezo.Core.Util;

using Wellezo.Core.Tasks;

namespace Wellezo.Dravalin.Services.Auth
{
    public class IdentitiesService : IdentitiesServiceBase
    {
        private readonly ServicesSettings settings;
        private readonly IServiceClient serviceClient;

        public IdentitiesService(IServiceClient serviceClient, ServicesSettings settings)
        {
            this.serviceClient = serviceClient;
            this.settings = settings;
        }

        /// <summary>
        /// Each key joins an error code and its message with a pipe. Associate passes this map to
        /// ExtractResponse along with separate fallback values for unknown service and client
        /// errors.
        /// </summary>
        private static readonly Dictionary<string, object> associateErrors = new Dictionary<string, object>
        {
            {"invalid.token|Token is not valid", AssociateError.InvalidToken},
            {"invalid.token|Token was not issued for the user", AssociateError.TokenNotIssuedForUser},
            {"invalid.token|Token was not issued for this app", AssociateError.TokenNotIssuedForApp},
            {"invalid.token|Failed To Validate Session; Error: Invalid session format", AssociateError.InvalidSessionFormat}
        };

        public override System.Threading.Tasks.Task<Result<AssociateError>> Associate(ServiceSession session)
        {
            // For a network that GetTokenForSession does not handle, token is null, and the
            // "token" parameter is sent as null.
            var token = GetTokenForSession(session);
            var parameters = new Dictionary<string, object>
            {
                {"token", token}
            };
            var task = serviceClient.RequestJson("identities/associate", WebMethod.Post, parameters);
            return task.CallbackAndForwardErrors(
                task2 => task2.Result.ExtractResponse(
                    associateErrors,
                    AssociateError.UnknownServiceError,
                    AssociateError.UnknownClientError,
                    json => {
                        // The reply body is not read, so any successful response counts as
                        // success.
                        return Result<AssociateError>.Success();
                    },
                    errorInfo => {
                        return Result<AssociateError>.Error(errorInfo);
                    }
            ));
        }

        public override System.Threading.Tasks.Task<Result> Disassociate(Zid zid)
        {
            var parameters = new Dictionary<string, object> {
                {"zid", zid.ToString()}
            };
            var task = serviceClient.RequestJson("identities/disassociate", WebMethod.Post, parameters);
            return task.CallbackAndForwardErrors(
                task2 => task2.Result.ExtractResponse(
                    json => {
                        return Result.Success();
                    },
                    errorInfo => {
                        return Result.Error(errorInfo);
                    }
                ));
        }

        public override System.Threading.Tasks.Task<IdentitiesGet> Get()
        {
            // This request carries an empty parameter dictionary.
            var parameters = new Dictionary<string, object>(0);
            var task = serviceClient.RequestJson("identities/get", WebMethod.Post, parameters);
            return task.CallbackAndForwardErrors(
                    task2 => task2.Result.ExtractResponse(
                        json => {
                            var result = new Dictionary<Zid, List<ZidInfo>>();
                            // Each key under "mappings" is a source zid string, and its value maps
                            // target zid strings to numeric network ids. For example,
                            // {"mappings":{"A":{"B":3}}} gives result[Zid("A")] =
                            // [ZidInfo((Snid)3, Zid("B"))].
                            json.GetDictionaryOrThrow("mappings").SafeForEach<Dictionary<string, object>>((fromZidStr, toZids) => {
                                var zlist = new List<ZidInfo>(toZids.Count);
                                foreach (var zentry in toZids) {
									var zid = new Zid(zentry.Key);
									// The value is read as a long and narrowed to int before the
									// enum cast. A value that GetLong cannot read falls back to 0.
									var snId = (Snid)(int)toZids.GetLong(zentry.Key, 0);
									var zInfo = new ZidInfo(snId,zid);
                                    zlist.Add(zInfo);
								}
                                // Assigning by index means a repeated source zid replaces the
                                // earlier list rather than throwing.
                                result[new Zid(fromZidStr)] = zlist;
							});
							return new IdentitiesGet(result); }, 
                        errorInfo => {
                            return new IdentitiesGet(errorInfo);
                        })
            );
        }

        public override System.Threading.Tasks.Task<IdentitiesLoginResult> Login(ServiceSession[] secondarySessions, LoginStyle loginStyle)
        {
            var n = secondarySessions.Length;
            // There is one token dictionary per secondary session, kept in the same order, and the
            // array is sent as "secondaryTokens". Entries for unhandled networks are null.
            var array = new Dictionary<string, object>[n];
            
            for (var i = 0; i < n; i++)
            {
                array[i] = GetTokenForSession(secondarySessions[i]);
            }
            var parameters = new Dictionary<string, object> {
                {"style", loginStyle.GetStringValue()},
                {"secondaryTokens", array}
            };
            var task = serviceClient.RequestJson("identities/login", WebMethod.Post, parameters);
           
            return task.CallbackAndForwardErrors(
                    task2 => task2.Result.ExtractResponse(
                        json => {
                    // The "playerId" and "playerIds" fields are required, and so is the app's own
                    // entry read below. If any of them is missing, GetStringOrThrow or
                    // GetDictionaryOrThrow throws.
                    var playerId = new Pid(json.GetStringOrThrow("playerId"));

                            var playerIdsDictionary = json.GetDictionaryOrThrow("playerIds");
							 
							// Only the mapping for this app's id is read; entries under other app
							// ids are ignored.
							var appDic = playerIdsDictionary.GetDictionaryOrThrow(settings.WellezoAppId);
							var playerIds = new Dictionary<Zid, PidInfo>();
							// Each inner entry must carry "snId" and "playerId", or the OrThrow
							// readers throw.
							foreach (string zidEntry in appDic.Keys) {
								var innerDic = appDic.GetDictionary(zidEntry,null);
								// A non-dictionary entry is skipped.
								if (innerDic == null) continue;
								var zid = new Zid(zidEntry);
								var snid = (Snid)innerDic.GetIntOrThrow("snId");
								var pid = new Pid(innerDic.GetStringOrThrow("playerId"));
								playerIds.Add(zid,new PidInfo(snid,pid));
							}
				
				return new IdentitiesLoginResult(playerId, playerIds);
				
                },
                        errorInfo => {
                            return new IdentitiesLoginResult(errorInfo);
                        })
            );
        }

        /// <summary>
        /// Builds the token description for one session: the app id, the network id as a decimal
        /// string of its enum value, the user's zid, and a network-specific "session" entry.
        /// </summary>
        private Dictionary<string, object> GetTokenForSession(ServiceSession session)
        {
            var result = new Dictionary<string, object>
            {
                {"appId", settings.WellezoAppId},
                {"snId", ((int) session.Snid).ToString()},
                {"userId", session.Zid.ToString()}
            };
            switch (session.Snid)
            {
                case Snid.GooglePlay:
                case Snid.Anonymous:
                    result["session"] = session.Token;
                    break;
                case Snid.AppleGameCenter:
                    // For Game Center, the token is sent as Base64 of its UTF-8 bytes. For
                    // example, the token "ab" becomes "YWI=".
                    var bytes = System.Text.Encoding.UTF8.GetBytes(session.Token);
                    result["session"] = Convert.ToBase64String(bytes);
                    break;
                case Snid.Facebook:
                    // For Facebook, the session entry is a nested object that pairs the network
                    // user id with the access token.
                    result["session"] = new Dictionary<string, object> {
                        {"user_id", session.Snuid.ToString()},
                        {"access_token", session.Token}
                    };
                    break;
                default:
                    // Other networks get no token dictionary at all, not a partial one without
                    // "session".
                    return null;
            }
            return result;
        }
    }
}
