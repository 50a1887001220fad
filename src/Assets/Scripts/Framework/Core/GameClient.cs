/*
 * Sends game operations to the login and game servers through one shared queue, and answers many
 * of them locally when the session is in offline mode. Each public operation builds a LitJson
 * request object, usually with the session's team name, and then either invokes its callback at
 * once with made-up data or enqueues a GameRequest through Request. The ProcessRequest coroutine,
 * started from Start, takes requests off that queue one at a time. For each one it builds the URL,
 * adds device and version fields, encrypts the payload for most types, posts it with WWW, retries
 * failures, decodes the reply and passes it to the callback. A callback that returns false, or a
 * missing callback, sends the response to DefaultErrorCallback, which either maps a "code:hint"
 * server error to one of the HandleSpecifiedError_ handlers or clears the queue and logs out. The
 * state shared between calls is the queue, the session packet count and a few timing fields used
 * by the periodic Should... checks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using BrivoRix.Unity3d;

using Core;

using Object = UnityEngine.Object;

using LocalUserData = LocalSaveData;

/// <summary>
/// The component lives on a GameObject that survives scene loads, so the queue and the coroutine
/// that drains it persist across scenes. Other code reaches it through Instance rather than through
/// a scene reference, and the lazy getter creates the object on first use if the scene does not
/// already contain one.
/// </summary>
public class GameClient : MonoBehaviour
{
    /// <summary>
    /// Cached singleton reference, filled lazily by Instance either from a GameClient already
    /// present in the loaded scenes or from a newly created one.
    /// </summary>
    private static GameClient _instance;
    /// <summary>
    /// FIFO of requests waiting to be sent. Request enqueues and ProcessRequest dequeues one at a
    /// time. PrepareLogout and Logout empty it, so anything queued before a forced logout is
    /// dropped instead of being sent for the old session.
    /// </summary>
    private readonly Queue<GameRequest> _pendingRequests = new Queue<GameRequest>();
    
    /// <summary>
    /// Time of the last true result from ShouldParticipateLoginGiftEvent. DateTime(0) is midnight
    /// of year 1, so the first comparison after startup or logout differs in year and returns true.
    /// </summary>
    private DateTime _lastParticipateLoginGiftEventDate = new DateTime(0);
    /// <summary>
    /// Shifted clock value recorded by the last true result of ShouldCheckEventImage. A Ticks value
    /// of zero marks that no check has run since startup or logout.
    /// </summary>
    private DateTime _lastCheckEventImageDate = new DateTime(0);
    /// <summary>
    /// Random offset in milliseconds, 0 to 3 599 999, added to the clock before
    /// ShouldCheckEventImage compares hours. The value -1 means no offset has been drawn yet. The
    /// offset moves the hour boundary at which the check fires to a random minute within the hour.
    /// </summary>
    private long     _lastCheckEventImageDateShift = -1;
    /// <summary>
    /// Counts calls to ShouldCheckEventImage since startup or the last logout. The method reports
    /// the new value through its out parameter.
    /// </summary>
    private int      _checkEventImageCount = 0;
    
    /// <summary>
    /// Shifted clock value recorded by the last true result of ShouldGetHelpHonorPointReward.
    /// Logout resets it to DateTime(0) together with its shift.
    /// </summary>
    private DateTime _lastGetHelpHonorPointRewardDate = new DateTime(0);
    /// <summary>
    /// Random millisecond offset for ShouldGetHelpHonorPointReward, drawn once per session on first
    /// use. The value -1 means it has not been drawn yet.
    /// </summary>
    private long     _lastGetHelpHonorPointRewardDateShift = -1;
    
    /// <summary>
    /// Resolves the singleton lazily: the cached reference first, then any GameClient already in
    /// the loaded scenes, and only then a new GameObject with the component added. Unity's
    /// overloaded null comparison treats a destroyed component as null, so a destroyed client is
    /// looked up or recreated rather than returned.
    /// </summary>
    public static GameClient Instance
    {
        get
        {
            if (_instance != null)
            {
                return _instance;
            }
            
            // FindObjectOfType searches the loaded scenes for an active instance. The result is
            // cast with as, so a miss leaves _instance null and the getter goes on to create a new
            // object.
            _instance = FindObjectOfType(typeof(GameClient)) as GameClient;
            if (_instance != null)
            {
                return _instance;
            }
            
            // AddComponent runs Awake at once, which marks the new object DontDestroyOnLoad.
            // Start, and with it the request coroutine, runs later, before the object's first
            // frame update.
            var component = new GameObject("GameClient");
            _instance = component.AddComponent<GameClient>();
            
            return _instance;
        }
    }

    /// <summary>
    /// Keeps the client alive across scene changes, so queued requests and the running
    /// ProcessRequest coroutine survive when a scene unloads.
    /// </summary>
    void Awake()
    {
        UnityEngine.Object.DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Starts the single coroutine that drains _pendingRequests. Requests enqueued before Start has
    /// run stay in the queue until the coroutine's first pass.
    /// </summary>
    void Start()
    {
        StartCoroutine(ProcessRequest());
    }
    
    /// <summary>
    /// Drops every queued request so that, after a fatal error notice, no stale request for the old
    /// session is sent while the notice is open or after the logout it triggers. The request
    /// ProcessRequest is currently handling has already been dequeued and is not affected.
    /// </summary>
    private void PrepareLogout()
    {
        _pendingRequests.Clear();
    }
    
    /// <summary>
    /// Blanks the saved user id and password in LocalSaveData, aliased here as LocalUserData, and
    /// then logs out. The SDK logout runs only when SdkU3d reports an active login. The session
    /// logout runs in both branches.
    /// </summary>
    public void LogoutWithClearAccountInfo()
    {
        LocalUserData.UserID = string.Empty;
        LocalUserData.UserPassword = string.Empty;
        if (SdkU3d.hasLogin())
        {
            SdkU3d.ntLogout();
            Session.Instance.Logout();
        }
        else
        {
            Session.Instance.Logout();
        }
    }

    /// <summary>
    /// Same sequence as LogoutWithClearAccountInfo, but it first deletes the locally stored JSON
    /// data through API.Instance.
    /// </summary>
    public void LogoutWithClearLocalDataAndAccountInfo()
    {
        API.Instance.deleteLocalJsonData();
        LocalUserData.UserID = string.Empty;
        LocalUserData.UserPassword = string.Empty;
        if (SdkU3d.hasLogin())
        {
            SdkU3d.ntLogout();
            Session.Instance.Logout();
        }
        else
        {
            Session.Instance.Logout();
        }
    }

    /// <summary>
    /// Deletes the local JSON data and logs out the session but keeps the saved user id and
    /// password. Unlike the two methods above, it makes no SDK call.
    /// </summary>
    public void LogoutWithClearLocalData()
    {
        API.Instance.deleteLocalJsonData();
        Session.Instance.Logout();
    }

    /// <summary>
    /// Resets per-session client state: the event timing fields through OnLogout_ServiceEvent, the
    /// colosseum hook, the help-honor timer with its random shift, and the request queue. After
    /// this, the next ShouldGetHelpHonorPointReward call draws a new shift.
    /// </summary>
    public void Logout()
    {
        OnLogout_ServiceEvent();
        OnLogout_Colosseum();
        _lastGetHelpHonorPointRewardDate = new DateTime(0);
        _lastGetHelpHonorPointRewardDateShift = -1;
        _pendingRequests.Clear();
    }
    
    /// <summary>
    /// Sends the client's public key to the login server. When ServerList has no login server, the
    /// callback runs synchronously with OK and an empty object, without touching the queue, so
    /// callers continue as if the exchange had succeeded.
    /// </summary>
    public void LoginExchangeKey(GameRequestCallback callback)
    {
        if (ServerList.Instance.LoginServer == null)
        {
            var data = new LitJson.JsonData();
            callback(ResponseType.OK, data);
            return;
        }

        LitJson.JsonData req = new LitJson.JsonData();
        // The key comes from API.Instance. Encrypt sends this request type as plain JSON, and a
        // successfully decoded reply resets the session packet count to 1.
        req["clientPublicKey"] = (LitJson.JsonData)API.Instance.getClientPublicKey();
        
        this.Request(RequestType.LoginExchangeKey, string.Empty, req, callback);
    }
    
    /// <summary>
    /// Asks the login server for the game server list. The sessionId becomes the request's userId,
    /// and BuildUrl appends it to the URL path because GetServerList is not among the types sent
    /// without an id.
    /// </summary>
    public void GetServerList(string sessionId, GameRequestCallback callback)
    {
        if (ServerList.Instance.LoginServer == null)
        {
            var data = new LitJson.JsonData();
            callback(ResponseType.OK, data);
            return;
        }

        // Get Server List
        LitJson.JsonData req = new LitJson.JsonData();
        // The SDK's SESSION property is forwarded as uni_session. Like LoginExchangeKey, the call
        // completes at once with OK and empty data when no login server is configured.
        req["uni_session"] = (LitJson.JsonData)SdkU3d.getPropStr("SESSION");
        this.Request(RequestType.GetServerList, sessionId, req, callback);
    }
    
    /// <summary>
    /// Builds the GameRequest directly instead of using the four-argument Request. This lets it
    /// target serverInfo.serverName rather than the session's current server, use a fixed 30-second
    /// timeout and show its own progress message. tryCount only travels in the body.
    /// ShouldRetryRequest excludes this type, so each call makes a single HTTP attempt.
    /// </summary>
    public void GetServerStatus(GameServerInfo serverInfo, int tryCount, GameRequestCallback callback)
    {
        var request = new GameRequest
        {
            type = RequestType.GetServerStatus,
            serverName = serverInfo.serverName,
            callback = callback,
            timeout = 30,
            progressMsg = string.Format(Localizer.LT("code.gameclient.cs.1")),
        };
        var data = new LitJson.JsonData();
        data["tryCount"] = (LitJson.JsonData)tryCount;
        request.data = data;
        this.Request(request);
    }

    /// <summary>
    /// Requests the balance tables. ProcessRequest handles this type differently from all others:
    /// the raw response bytes go to BalanceDataTool, and the callback receives an empty object
    /// after the update finishes, not a parsed body.
    /// </summary>
    public void GetBalanceData(GameRequestCallback callback)
    {
        this.Request(RequestType.GetBalanceData, string.Empty, new LitJson.JsonData(), callback);
    }
    
    /// <summary>
    /// Asks whether this device may create another account. BuildUrl leaves this type without a
    /// user id and Encrypt sends it as plain JSON.
    /// </summary>
    public void CheckCreateAccountLimit(GameRequestCallback callback)
    {
        LitJson.JsonData req = new LitJson.JsonData();
        req["deviceId"] = (LitJson.JsonData)PlatformUtil.GetDeviceId();
        this.Request(RequestType.CheckCreateAccountLimit, string.Empty, req, callback);
    }
    
    /// <summary>
    /// Variant used inside the game: the same device id payload, but sent with the session user id.
    /// BuildUrl therefore appends the id, and Encrypt applies the normal encryption rules because
    /// this type is not on its plain list.
    /// </summary>
    public void CheckCreateAccountLimitInGame(GameRequestCallback callback)
    {
        LitJson.JsonData req = new LitJson.JsonData();
        req["deviceId"] = (LitJson.JsonData)PlatformUtil.GetDeviceId();
        this.Request(RequestType.CheckCreateAccountLimitInGame, Session.Instance.UserId, req, callback);
    }
    
    /// <summary>
    /// Sends the id and password in the body. VerifyAccount is one of the types that BuildUrl
    /// leaves without a user id and that Encrypt sends as plain JSON.
    /// </summary>
    public void VerifyAccount(string id, string pw, GameRequestCallback callback)
    {
        LitJson.JsonData req = new LitJson.JsonData();
        req["id"] = (LitJson.JsonData)id;
        req["password"] = (LitJson.JsonData)pw;
        
        this.Request(RequestType.VerifyAccount, string.Empty, req, callback);
    }

    /// <summary>
    /// id and pw are optional: a null value leaves its key out of the body entirely. idPrefix comes
    /// from the platform utility and is always sent.
    /// </summary>
    public void CreateAccount(string id, string pw, GameRequestCallback callback)
    {
        LitJson.JsonData req = new LitJson.JsonData();
        if (id != null) req["id"] = (LitJson.JsonData)id;
        if (pw != null) req["password"] = (LitJson.JsonData)pw;
        req["idPrefix"] = (LitJson.JsonData)PlatformUtil.GetAccountIdPrefix();
        
        this.Request(RequestType.CreateAccount, string.Empty, req, callback);
    }
    
    /// <summary>
    /// The account id travels in the URL path, because BuildUrl appends the userId for this type,
    /// while only the password goes in the body.
    /// </summary>
    public void DeleteAccount(string id, string pw, GameRequestCallback callback)
    {
        LitJson.JsonData req = new LitJson.JsonData();
        req["password"] = (LitJson.JsonData)pw;
        
        this.Request(RequestType.DeleteAccount, id, req, callback);
    }
    
    /// <summary>
    /// Credentials, the client public key, package name and device id go in the body, and the id
    /// goes in the URL. A successful decoded reply resets Session.PacketCount to 1, so the packet
    /// sequence restarts for the new login.
    /// </summary>
    public void LoginAccount(string id, string pw, string clientPublicKey, GameRequestCallback callback)
    {
        LitJson.JsonData req = new LitJson.JsonData();
        req["password"] = (LitJson.JsonData)pw;
        req["clientPublicKey"] = (LitJson.JsonData)clientPublicKey;
        req["packageName"] = (LitJson.JsonData)PlatformUtil.GetPackageName();
        req["deviceId"] = (LitJson.JsonData)PlatformUtil.GetDeviceId();
        
        this.Request(RequestType.LoginAccount, id, req, callback);
    }
    
    /// <summary>
    /// Sent for the current session user. Both passwords go in the body, which is encrypted for
    /// this type unless the target server is marked to skip encoding.
    /// </summary>
    public void ChangeAccountPassword(string oldPw, string newPw, GameRequestCallback callback)
    {
        LitJson.JsonData req = new LitJson.JsonData();
        req["oldPassword"] = (LitJson.JsonData)oldPw;
        req["newPassword"] = (LitJson.JsonData)newPw;
        
        this.Request(RequestType.ChangeAccountPassword, Session.Instance.UserId, req, callback);
    }

    /// <summary>
    /// Creates a team for the logged-in user id. teamType is passed through as an integer, and
    /// there is no offline branch.
    /// </summary>
    public void CreateTeam(string teamName, int teamType, GameRequestCallback callback)
    {
        LitJson.JsonData req = new LitJson.JsonData();
        req["teamName"] = (LitJson.JsonData)teamName;
        req["teamType"] = (LitJson.JsonData)teamType;
        
        this.Request(RequestType.CreateTeam, Session.Instance.UserId, req, callback);
    }
    
    /// <summary>
    /// Joins the named team for the current user id. The request is queued whatever the session
    /// mode.
    /// </summary>
    public void EnterTeam(string teamName, GameRequestCallback callback)
    {
        LitJson.JsonData req = new LitJson.JsonData();
        req["teamName"] = (LitJson.JsonData)teamName;
        
        this.Request(RequestType.EnterTeam, Session.Instance.UserId, req, callback);
    }

    /// <summary>
    /// Uses the session's current team name as the team to leave, so the session must have a team
    /// set when this is called.
    /// </summary>
    public void LeaveTeam(GameRequestCallback callback)
    {
        LitJson.JsonData req = new LitJson.JsonData();
        req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
        
        this.Request(RequestType.LeaveTeam, Session.Instance.UserId, req, callback);
    }

    /// <summary>
    /// Looks up the account linked to the SDK session token. It is sent without a user id, as plain
    /// JSON, and with a single attempt because ShouldRetryRequest excludes this type.
    /// </summary>
    public void GetAccountInfoWithUniAccount(GameRequestCallback callback)
    {
        LitJson.JsonData req = new LitJson.JsonData();
        req["uni_session"] = (LitJson.JsonData)SdkU3d.getPropStr("SESSION");
        this.Request(RequestType.GetAccountInfoWithUniAccount, string.Empty, req, callback);
    }

    /// <summary>
    /// Links the SDK account to the current user. In offline mode the callback runs at once with OK
    /// and an empty object, and nothing is queued.
    /// </summary>
    public void BindUniAccount(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["uni_session"] = (LitJson.JsonData)SdkU3d.getPropStr("SESSION");
            this.Request(RequestType.BindUniAccount, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Fetches, for each social friend id, the team names the server returns, and copies them into
    /// each friend's TeamNames list before the caller sees the response. When there is no social
    /// login, the id list sent is empty.
    /// </summary>
    public void GetTeamNamesForFacebookIds(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            if (SocialManager.Default.IsLoggedIn)
            {
                // Collects the user id of every friend currently loaded in SocialManager into a
                // JSON list, in the order of the Friends collection.
                LitJson.JsonData facebookIds = new LitJson.JsonData();
                foreach (var friend in SocialManager.Default.Friends)
                {
                    facebookIds.Add(friend.UserId);
                }
                req["facebookIds"] = facebookIds;
            }
            else
            {
                // An untyped, empty JsonData takes the place of the id list when no social login
                // is active.
                req["facebookIds"] = new LitJson.JsonData();
            }
            
            // The caller's callback is wrapped so that the friend objects are updated first. The
            // wrapper returns the caller's own result, so ProcessRequest's error handling still
            // depends on what the caller returns.
            this.Request(RequestType.GetTeamNamesForFacebookIds, Session.Instance.UserId, req, (reponseType, data) =>
            {
                if (reponseType == ResponseType.OK)
                {
                    // Expects data to be an array of objects with facebookId and teamNames. Each
                    // friend's list is cleared first, so a friend absent from the reply ends with
                    // an empty list.
                    foreach (var friend in SocialManager.Default.Friends)
                    {
                        friend.TeamNames.Clear();
                        
                        // Linear search for each friend. With F friends and E reply entries this
                        // makes up to F×E comparisons. The first matching entry wins, and the
                        // break skips the rest.
                        for (int i = 0; i < data.Count; ++i)
                        {
                            LitJson.JsonData pair = data[i];
                            string facebookId = pair["facebookId"].ToString();
                            LitJson.JsonData teamNames = pair["teamNames"];
                            
                            if (facebookId == friend.UserId)
                            {
                                for (int j = 0; j < teamNames.Count; ++j)
                                {
                                    friend.TeamNames.Add(teamNames[j].ToString());
                                }
                                break;
                            }
                        }
                    }
                }
                
                // Reached for every response type, so a caller that returns false on an error
                // still ends in DefaultErrorCallback.
                return callback(reponseType, data);
            });
        }
    }

    /// <summary>
    /// Sends the target friend id only while the social login is active. Otherwise an empty string
    /// is sent in its place, with the current team name.
    /// </summary>
    public void InviteFacebookFriend(string friendFacebookId, GameRequestCallback callback)
    {
        LitJson.JsonData req = new LitJson.JsonData();
        req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
        if (SocialManager.Default.IsLoggedIn)
            req["friendFacebookId"] = (LitJson.JsonData)friendFacebookId;
        else
            req["friendFacebookId"] = (LitJson.JsonData)string.Empty;
        
        this.Request(RequestType.InviteFacebookFriend, Session.Instance.UserId, req, callback);
    }
    
    /// <summary>
    /// Looks up account credentials by team name. BuildUrl adds no user id and Encrypt sends the
    /// request as plain JSON.
    /// </summary>
    public void GetAccountIdPwByTeamName(string teamName, GameRequestCallback callback)
    {
        LitJson.JsonData req = new LitJson.JsonData();
        req["teamName"] = (LitJson.JsonData)teamName;
        
        this.Request(RequestType.GetAccountIdPwByTeamName, string.Empty, req, callback);
    }
    
    /// <summary>
    /// Copies the current account under a new team name. The source id travels in the body, not the
    /// URL, because DuplicateAccount is one of the types BuildUrl sends without a user id.
    /// </summary>
    public void DuplicateAccount(string newTeamName, GameRequestCallback callback)
    {
        LitJson.JsonData req = new LitJson.JsonData();
        req["sourceAccountId"] = (LitJson.JsonData)Session.Instance.UserId;
        req["newTeamName"] = (LitJson.JsonData)newTeamName;
        
        this.Request(RequestType.DuplicateAccount, string.Empty, req, callback);
    }
    
    /// <summary>
    /// Serializes the whole tactics object with Serialize.toJson. In offline mode the method
    /// returns without calling the callback.
    /// </summary>
    public void ChangeTeamTactics(Core.TeamTacticsInfo tactics, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            // Nothing to do
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["tactics"] = Serialize.toJson(tactics);
            this.Request(RequestType.ChangeTeamTactics, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Selects the main tactics by uid for the current team. In offline mode it returns without
    /// invoking the callback.
    /// </summary>
    public void SelectMainTactics(int uid, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            // Nothing to do
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["tacticsUid"] = (LitJson.JsonData)uid;
            this.Request(RequestType.SelectMainTactics, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Unlike SelectMainTactics, offline mode reports success at once with an empty object, so
    /// callers always get a callback.
    /// </summary>
    public void SelectColosseumTactics(int uid, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["tacticsUid"] = (LitJson.JsonData)uid;
            this.Request(RequestType.SelectColosseumTactics, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Offline mode answers OK immediately with an empty object. Online, the level is sent for the
    /// current team.
    /// </summary>
    public void SetTacticsOpenLevel(int level, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["level"] = (LitJson.JsonData)level;
            this.Request(RequestType.SetTacticsOpenLevel, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// The body carries no teamName, unlike most team operations here. The user id in the URL and
    /// the common device fields that ProcessRequest adds are the only identity sent.
    /// </summary>
    public void GetGotcha10Info(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            // Nothing to do
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            this.Request(RequestType.GetGotcha10Info, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Passes the previous roulette state string through unchanged, together with the team name.
    /// </summary>
    public void Gotcha10(string lastRouletteInfo, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            // Nothing to do
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["lastRouletteInfo"] = (LitJson.JsonData)lastRouletteInfo;
            this.Request(RequestType.Gotcha10, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// gotchaType is forwarded as an integer. In offline mode the method does nothing and never
    /// calls back.
    /// </summary>
    public void GotchaMonster(int gotchaType, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            // Nothing to do
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["gotchaType"] = (LitJson.JsonData)gotchaType;
            this.Request(RequestType.GotchaMonster, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Sells one monster identified by uid for the current team. Offline mode does nothing.
    /// </summary>
    public void SellMonster(string monsterUid, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            // Nothing to do
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["monsterUid"] = (LitJson.JsonData)monsterUid;
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.SellMonster, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Serializes the cost list with Serialize.toJson instead of building a JsonType.Array by hand
    /// as the offering-based methods below do.
    /// </summary>
    public void EvolutionMonster(string orgMonsterUid, List<string> costMonsterUids, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            // Nothing to do
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["orgMonsterUid"] = (LitJson.JsonData)orgMonsterUid;
            req["costMonsterUids"] = Serialize.toJson(costMonsterUids);
            
            this.Request(RequestType.EvolutionMonster, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Sends the two monster uids to combine, in the order given.
    /// </summary>
    public void MixMonster(string firstMonsterUid, string secondMonsterUid, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            // Nothing to do
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["firstMonsterUid"] = (LitJson.JsonData)firstMonsterUid;
            req["secondMonsterUid"] = (LitJson.JsonData)secondMonsterUid;
            
            this.Request(RequestType.MixMonster, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Applies an item to a monster; both uids are sent with the team name.
    /// </summary>
    public void StrengthenMonster(string monsterUid, string itemUid, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            // Nothing to do
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["monsterUid"] = (LitJson.JsonData)monsterUid;
            req["itemUid"] = (LitJson.JsonData)itemUid;
            
            this.Request(RequestType.StrengthenMonster, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Builds the offering list as an explicit JsonType.Array, so the field is a JSON array even
    /// when offeringIds is empty. A null list throws at the Count access before anything is queued.
    /// </summary>
    public void StrengthenMonsterWithMonster(string monsterUid, List<string> offeringIds, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            // Nothing to do
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["monsterUid"] = (LitJson.JsonData)monsterUid;
            
            LitJson.JsonData offeringMonsterUids = new LitJson.JsonData(LitJson.JsonType.Array);
            for (int i = 0; i < offeringIds.Count; ++i)
            {
                offeringMonsterUids.Add(offeringIds[i]);
            }
            req["offeringMonsterUids"] = offeringMonsterUids;
            this.Request(RequestType.StrengthenMonsterWithMonster, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Transcends the given monster. The monster uid and the team name are the only fields sent.
    /// </summary>
    public void TranscendMonster(string monsterUid, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            // Nothing to do
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["monsterUid"] = (LitJson.JsonData)monsterUid;
            
            this.Request(RequestType.TranscendMonster, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Requests a reshape; usePoint goes out as a JSON boolean. ConfirmReshapeMonster and
    /// CancelReshapeMonster take the same monster uid.
    /// </summary>
    public void ReshapeMonster(string monsterUid, bool usePoint, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            // Nothing to do
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["monsterUid"] = (LitJson.JsonData)monsterUid;
            req["usePoint"] = (LitJson.JsonData)usePoint;
            
            this.Request(RequestType.ReshapeMonster, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Returns the seed to the server together with the monster uid for the confirm step.
    /// </summary>
    public void ConfirmReshapeMonster(string monsterUid, int randSeed, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            // Nothing to do
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["monsterUid"] = (LitJson.JsonData)monsterUid;
            req["randSeed"] = (LitJson.JsonData)randSeed;
            
            this.Request(RequestType.ConfirmReshapeMonster, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Sends only the team name and the monster uid.
    /// </summary>
    public void CancelReshapeMonster(string monsterUid, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            // Nothing to do
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["monsterUid"] = (LitJson.JsonData)monsterUid;
            
            this.Request(RequestType.CancelReshapeMonster, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Builds the array the same way as StrengthenMonsterWithMonster and adds the target promotion
    /// grade as an integer.
    /// </summary>
    public void PromoteMonster(string monsterUid, int targetPromotionGrade, List<string> offeringMonsterUids, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            // Nothing to do
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["monsterUid"] = (LitJson.JsonData)monsterUid;
            req["targetPromotionGrade"] = (LitJson.JsonData)targetPromotionGrade;
            
            LitJson.JsonData offeringMonsterUidsVal = new LitJson.JsonData(LitJson.JsonType.Array);
            for (int i = 0; i < offeringMonsterUids.Count; ++i)
            {
                offeringMonsterUidsVal.Add(offeringMonsterUids[i]);
            }
            req["offeringMonsterUids"] = offeringMonsterUidsVal;
            
            this.Request(RequestType.PromoteMonster, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Sends only the team name. In offline mode nothing happens.
    /// </summary>
    public void UpdateReshapePoint(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            // Nothing to do
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            
            this.Request(RequestType.UpdateReshapePoint, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// skillType is an integer identifier sent together with the monster uid.
    /// </summary>
    public void LearnSkill(string monsterUid, int skillType, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            // Nothing to do
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["skillType"] = (LitJson.JsonData)skillType;
            req["monsterUid"] = (LitJson.JsonData)monsterUid;
            this.Request(RequestType.LearnSkill, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Sends the same body shape as LearnSkill under the DeleteSkill request type.
    /// </summary>
    public void DeleteSkill(string monsterUid, int skillType, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            // Nothing to do
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["skillType"] = (LitJson.JsonData)skillType;
            req["monsterUid"] = (LitJson.JsonData)monsterUid;
            this.Request(RequestType.DeleteSkill, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Marks an achievement complete by id. In offline mode nothing is queued and the callback is
    /// not called.
    /// </summary>
    public void CompleteAchievement(int achievementId, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            // Nothing to do
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["achievementId"] = (LitJson.JsonData)achievementId;
            
            this.Request(RequestType.CompleteAchievement, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Marks a daily quest complete by id. Offline mode returns without a callback.
    /// </summary>
    public void CompleteDailyQuest(int dailyQuestId, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            // Nothing to do
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["dailyQuestId"] = (LitJson.JsonData)dailyQuestId;
            
            this.Request(RequestType.CompleteDailyQuest, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// In offline mode the reply carries an expiration computed from the current server tick, so
    /// callers get a deadline without a server.
    /// </summary>
    public void RefreshDailyQuest(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            
            resp["expiration"] = (LitJson.JsonData)(TimeUtil.GetCurrentServerTick() + 600000L); // +10min
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.RefreshDailyQuest, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Checks locally before any request. An unknown monster uid or race returns silently with no
    /// callback. A race marked isOffering shows an error notice and also returns without a
    /// callback. Only monsters that pass both checks reach the offline or online branch.
    /// </summary>
    public void SetAvatar(string monsterUid, GameRequestCallback callback)
    {
        var monsterInfo = Session.Instance.teamInfo.findMonster(monsterUid);
        if (monsterInfo == null)
            return;
        
        var monsterTable = BalanceManager.getMonsterParameter();
        var monsterRaceInfo = monsterTable.findRaceInfo(monsterInfo.raceType);
        if (monsterRaceInfo == null)
            return;
        
        if (monsterRaceInfo.isOffering)
        {
            NoticeWindow.Show(Localizer.LT("code.gameclient.cs.2"), NoticeWindow.NoticeType.Error);
            return;
        }
        
        // In offline mode the avatar is built from the monster's own uid, grade and race and
        // returned under "avatar".
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            
            AvatarSchema avatarSchema = new AvatarSchema()
            {
                monsterUid = monsterUid,
                grade = monsterInfo.grade,
                raceType = monsterInfo.raceType,
            };            
            resp["avatar"] = Serialize.toJson(avatarSchema);
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["monsterUid"] = (LitJson.JsonData)monsterUid;
            this.Request(RequestType.SetAvatar, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// In offline mode the reply holds an empty friendInfoList array, so the key exists even
    /// without a server.
    /// </summary>
    public void GetFriendInfoList(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            resp["friendInfoList"] = new LitJson.JsonData(LitJson.JsonType.Array);
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.GetFriendInfoList, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// The dummy friend name short-circuits both modes: its info comes from FriendSchema.dummy and
    /// nothing is queued.
    /// </summary>
    public void FindFriendInfo(string friendTeamName, GameRequestCallback callback)
    {
        if (friendTeamName == FriendSchema.dummyName)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            resp["friendInfo"] = Serialize.toJson(FriendSchema.dummy);
            callback(ResponseType.OK, resp);
            return;
        }
        
        // In offline mode the friend is made up with level 1 to 29 and battle power 1000 to 5999,
        // because Random.Range with ints excludes the upper bound. Its avatar comes from a test
        // gotcha monster.
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            var monster = Core.Sandbox.testGotchaMonster(1);
            resp["friendInfo"] = Serialize.toJson(new FriendSchema()
            {
                name = friendTeamName,
                level = UnityEngine.Random.Range(1, 30),
                teamBattlePower = UnityEngine.Random.Range(1000, 6000),
                avatar = new AvatarSchema()
                {
                    monsterUid = monster._id,
                    raceType = monster.raceType,
                    roleType = monster.roleType,
                    grade = monster.grade,
                },
            });
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            // Assigned through LitJson's implicit string conversion rather than the explicit cast
            // used on the line above. Both produce a JSON string.
            req["friendTeamName"] = friendTeamName;
            this.Request(RequestType.FindFriendInfo, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// In offline mode the reply root is the array itself, with one made-up entry per requested
    /// name. Online, the names are sent as the friendTeamNames array.
    /// </summary>
    public void FindFriendsInfo(List<string> friendTeamNames, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData friendInfoList = new LitJson.JsonData(LitJson.JsonType.Array);
            for (int i = 0; i < friendTeamNames.Count; ++i)
            {
                var monster = Core.Sandbox.testGotchaMonster(1);
                FriendSchema friendInfo = new FriendSchema()
                {
                    name = friendTeamNames[i],
                    level = UnityEngine.Random.Range(1, 30),
                    teamBattlePower = UnityEngine.Random.Range(1000, 6000),
                    avatar = new AvatarSchema()
                    {
                        monsterUid = monster._id,
                        raceType = monster.raceType,
                        roleType = monster.roleType,
                        grade = monster.grade,
                    },
                };
                friendInfoList.Add(Serialize.toJson(friendInfo));
            }
            callback(ResponseType.OK, friendInfoList);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            
            LitJson.JsonData friendTeamData = new LitJson.JsonData(LitJson.JsonType.Array);
            for (int i = 0; i < friendTeamNames.Count; ++i)
            {
                friendTeamData.Add(friendTeamNames[i]);
            }
            req["friendTeamNames"] = friendTeamData;
            
            this.Request(RequestType.FindFriendsInfo, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// In offline mode local state also changes: the made-up friend is added to teamInfo directly,
    /// and the callback receives an empty object.
    /// </summary>
    public void RequestFriend(string friendTeamName, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            
            FriendSchema friendInfo = new FriendSchema();
            friendInfo.name = friendTeamName;
            friendInfo.level = UnityEngine.Random.Range(1, 30);
            friendInfo.teamBattlePower = UnityEngine.Random.Range(1000, 6000);
            var monster = Core.Sandbox.testGotchaMonster(1);
            friendInfo.avatar = new AvatarSchema();
            friendInfo.avatar.monsterUid = monster._id;
            friendInfo.avatar.raceType = monster.raceType;
            friendInfo.avatar.roleType = monster.roleType;
            friendInfo.avatar.grade = monster.grade;
            Session.Instance.teamInfo.addFriend(friendInfo);
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["friendTeamName"] = (LitJson.JsonData)friendTeamName;
            this.Request(RequestType.RequestFriend, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// In offline mode the method reports success without changing the local friend list.
    /// </summary>
    public void RemoveFriend(string friendTeamName, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["friendTeamName"] = (LitJson.JsonData)friendTeamName;
            this.Request(RequestType.RemoveFriend, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// In offline mode the list has exactly three mentors named "0", "1" and "2", each with level
    /// 50, 0 to 49 graduates and battle power 5000 to 9999.
    /// </summary>
    public void GetRecommendMentorList(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            
            LitJson.JsonData mentorInfoList = new LitJson.JsonData(LitJson.JsonType.Array);
            for (int i = 0; i < 3; ++i)
            {
                var monster = Core.Sandbox.testGotchaMonster(1);
                FriendSchema mentorInfo = new FriendSchema()
                {
                    name = i.ToString(),
                    introduceMsg = "하하하하",
                    level = 50,
                    totalGraduates = UnityEngine.Random.Range(0, 50),
                    teamBattlePower = UnityEngine.Random.Range(5000, 10000),
                    avatar = new AvatarSchema()
                    {
                        monsterUid = monster._id,
                        raceType = monster.raceType,
                        roleType = monster.roleType,
                        grade = monster.grade,
                    },
                };
                mentorInfoList.Add(Serialize.toJson(mentorInfo));
            }
            resp["mentorInfoList"] = mentorInfoList;
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.GetRecommendMentorList, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// In offline mode "mentor" is set to an empty string.
    /// </summary>
    public void GetMentorSystemInfo(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();

            resp["mentor"] = string.Empty;
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.GetMentorSystemInfo, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Sends the mentor's team name. In offline mode an empty OK reply is returned at once.
    /// </summary>
    public void RequestMentoring(string mentorTeamName, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["mentorTeamName"] = (LitJson.JsonData)mentorTeamName;
            this.Request(RequestType.RequestMentoring, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Removes a mentee by team name. In offline mode an empty OK reply is returned.
    /// </summary>
    public void DismissMentee(string menteeTeamName, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["menteeTeamName"] = (LitJson.JsonData)menteeTeamName;
            this.Request(RequestType.DismissMentee, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Sends the introduction message text as given.
    /// </summary>
    public void SetIntroduceMsg(string msg, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["msg"] = (LitJson.JsonData)msg;
            this.Request(RequestType.SetIntroduceMsg, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// The accept flag is sent as a JSON boolean under "accept".
    /// </summary>
    public void SetAcceptMentee(bool accept, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["accept"] = (LitJson.JsonData)accept;
            this.Request(RequestType.SetAcceptMentee, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// The flag is sent under the generic key "value".
    /// </summary>
    public void SetRegisterRecommendMentorList(bool value, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["value"] = (LitJson.JsonData)value;
            this.Request(RequestType.SetRegisterRecommendMentorList, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Uses an item by uid. In offline mode an empty OK reply is returned.
    /// </summary>
    public void UseItem(string itemUid, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["itemUid"] = (LitJson.JsonData)itemUid;
            this.Request(RequestType.UseItem, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// In offline mode itemNum is not used: the local stack drops by one and the new gold is the
    /// unit sell price times the count left. With 5 items and a sell price of 20, numItems becomes
    /// 4 and newGold is gold + 80. The decremented item object is also returned as removedItem.
    /// </summary>
    public void SellItem(string itemUid, int itemNum, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var item = Session.Instance.teamInfo.findItem(itemUid);
            item.numItems -= 1;
            
            // createItemInfo with uid -1 and a count of 1 is used only to read the unit sell price
            // for this item type.
            ItemInfo itemInfo = BalanceManager.getItemTable().createItemInfo(-1, item.itemType, 1);
            int newGold = itemInfo.sellPrice * item.numItems;
        
            LitJson.JsonData resp = new LitJson.JsonData();
            resp["newGold"] = Session.Instance.teamInfo.gold + newGold;
            resp["removedItem"] = Serialize.toJson(item);
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["itemUid"] = (LitJson.JsonData)itemUid;
            req["itemNum"] = (LitJson.JsonData)itemNum;
            this.Request(RequestType.SellItem, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// In offline mode the item is created locally with a random uid string from "1000" to "9998"
    /// and randSeed -1. Both prices are zero, so newGold and newCrystal equal the current balances.
    /// </summary>
    public void BuyItem(int itemType, int itemLevel, int itemNum, bool isAuto, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            int priceGold = 0;
            int priceCrystal = 0;
        
            ItemSchema addedItem = new ItemSchema();
            addedItem.itemUid = UnityEngine.Random.Range(1000, 9999).ToString();
            addedItem.itemType = itemType;
            addedItem.itemLevel = itemLevel;
            addedItem.randSeed = -1;
            addedItem.numItems = itemNum;
            
            LitJson.JsonData resp = new LitJson.JsonData();
            resp["newGold"] = Session.Instance.teamInfo.gold - priceGold;
            resp["newCrystal"] = Session.Instance.teamInfo.crystal - priceCrystal;
            resp["addedItem"] = Serialize.toJson(addedItem);
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["itemType"] = (LitJson.JsonData)itemType;
            req["itemLevel"] = (LitJson.JsonData)itemLevel;
            req["itemNum"] = (LitJson.JsonData)itemNum;
            req["isAuto"] = (LitJson.JsonData)isAuto;
            this.Request(RequestType.BuyItem, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Sends the soul stone item uid and the target race type as an integer.
    /// </summary>
    public void UseSoulStone(string itemUid, int raceType, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            // Nothing to do
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["itemUid"] = (LitJson.JsonData)itemUid;
            req["raceType"] = (LitJson.JsonData)raceType;
            
            this.Request(RequestType.UseSoulStone, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Requests the material shop state for the team. In offline mode nothing happens and no
    /// callback runs.
    /// </summary>
    public void GetMaterialShopInfos(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            
            this.Request(RequestType.GetMaterialShopInfos, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Refreshes the material shop. In offline mode the method returns without a callback.
    /// </summary>
    public void RefreshMaterialShop(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            
            this.Request(RequestType.RefreshMaterialShop, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Opens a material shop slot; only the team name is sent.
    /// </summary>
    public void OpenMaterialShopSlot(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            
            this.Request(RequestType.OpenMaterialShopSlot, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// In offline mode the mail is read from the local list. mailType 1 credits its gold, crystal
    /// and honor points and sends an empty addedItem; mailType 3 and any other type reply with an
    /// empty object. accept is only sent online.
    /// </summary>
    public void ConfirmMail(string mailUid, bool accept, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var mail = Session.Instance.teamInfo.findMail(mailUid);
            
            LitJson.JsonData resp = new LitJson.JsonData();
            if (mail.mailType == 1)
            {
                resp["newGold"] = Session.Instance.teamInfo.gold + mail.gold;
                resp["newCrystal"] = Session.Instance.teamInfo.crystal + mail.crystal;
                resp["newHonorPoint"] = Session.Instance.teamInfo.honorPoint + mail.honorPoint;
                resp["addedItem"] = new LitJson.JsonData();
            }
            else if (mail.mailType == 3)
            {
            }
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["mailUid"] = (LitJson.JsonData)mailUid;
            req["accept"] = (LitJson.JsonData)accept;
            
            this.Request(RequestType.ConfirmMail, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// In offline mode the count is the size of the local mail list.
    /// </summary>
    public void GetMailCount(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            resp["mailCount"] = (LitJson.JsonData)Session.Instance.teamInfo.mailList.Count;
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.GetMailCount, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// In offline mode every local mail is serialized into mailList, and curTick is set to the
    /// current server tick.
    /// </summary>
    public void GetMailList(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            
            LitJson.JsonData mailList = new LitJson.JsonData();
            foreach (var mailInfo in Session.Instance.teamInfo.mailList)
            {
                mailList.Add(Serialize.toJson(mailInfo));
            }
            
            resp["curTick"] = (LitJson.JsonData)TimeUtil.GetCurrentServerTick();
            resp["mailList"] = mailList;
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.GetMailList, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Values are assigned through implicit conversions, so null strings go into the body as they
    /// are.
    /// </summary>
    public void SendMessage(string tarTeamName, string msg, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = Session.Instance.TeamName;
            req["tarTeamName"] = tarTeamName;
            req["msg"] = msg;
            this.Request(RequestType.SendMessage, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Requests an energy recharge for the team. Offline mode does nothing.
    /// </summary>
    public void RechargeEnergy(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.RechargeEnergy, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Requests a gold recharge for the team; only the team name is sent.
    /// </summary>
    public void RechargeGold(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.RechargeGold, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Sends the team name and monster uid under the RemodelMonster request type.
    /// </summary>
    public void RemodelMonster(string monsterUid, int remodelLevel, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["monsterUid"] = (LitJson.JsonData)monsterUid;
            this.Request(RequestType.RemodelMonster, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Sends the team name and monster uid under the RebornMonster request type.
    /// </summary>
    public void RebornMonster(string monsterUid, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["monsterUid"] = (LitJson.JsonData)monsterUid;
            this.Request(RequestType.RebornMonster, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// In offline mode ten made-up helpers named "Guest 0" to "Guest 9" are returned, each with
    /// random team and avatar stats and an avatar race, role and grade taken from a test gotcha
    /// monster.
    /// </summary>
    public void GetHelperList(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            var helperList = new LitJson.JsonData(LitJson.JsonType.Array);
            for (int i = 0; i < 10; ++i)
            {
                var helperInfo = new HelperInfo();
                helperInfo.teamName = string.Format("Guest {0}", i);
                helperInfo.teamLevel = UnityEngine.Random.Range(1, 30);
                helperInfo.teamBattlePower = UnityEngine.Random.Range(100, 1000);
                var monster = Core.Sandbox.testGotchaMonster(1);
                helperInfo.avatar.raceType = monster.raceType;
                helperInfo.avatar.roleType = monster.roleType;
                helperInfo.avatar.grade = monster.grade;
                helperInfo.avatarLevel = UnityEngine.Random.Range(1, 30);
                helperInfo.avatarBattlePower = UnityEngine.Random.Range(100, 1000);
                // Random.Range(1, 100) yields 1 to 99, so values 51 to 99, 49 of the 99, mark a
                // helper as an adventurer.
                helperInfo.isAdventurer = (UnityEngine.Random.Range(1, 100) > 50) ? true : false;
                // About half the helpers get a last-help time between 1 minute and just under 1
                // hour ago, that is 60 000 to 3 599 999 ms. The rest keep HelperInfo's default.
                if(UnityEngine.Random.Range(0, 100) < 50)
                {
                    helperInfo.lastHelpTime = TimeUtil.GetCurrentServerTick() - UnityEngine.Random.Range(60000, 3600000);
                }
                
                helperList.Add(Serialize.toJson(helperInfo));
            }
            resp["helperInfoList"] = helperList;
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.GetHelperList, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Limits the help honor reward to once per clock hour, with the hour boundary moved by a
    /// random per-session offset. The clock plus the offset is compared by its Hour field with the
    /// stored shifted time. A different hour stores the new time and returns true.
    /// </summary>
    public bool ShouldGetHelpHonorPointReward()
    {
        DateTime now = DateTime.Now;
        
        if (_lastGetHelpHonorPointRewardDateShift == -1)
        {
            // Drawn once per session as 0 to 3 599 999 ms. With a 30-minute shift, a check at
            // 10:20 counts as 10:50 and one at 10:35 counts as 11:05, so the boundary falls at
            // 10:30 real time.
            _lastGetHelpHonorPointRewardDateShift = UnityEngine.Random.Range(0, 3600000);
        }
        
        // Converts the millisecond shift to ticks; TimeSpan.TicksPerMillisecond is 10 000.
        now = now.AddTicks(_lastGetHelpHonorPointRewardDateShift * TimeSpan.TicksPerMillisecond);
        if(_lastGetHelpHonorPointRewardDate.Hour != now.Hour)
        {

            _lastGetHelpHonorPointRewardDate = now;
            
            return true;
        }
        
        return false;
    }
    
    /// <summary>
    /// Claims the help honor reward. Callers can gate it with ShouldGetHelpHonorPointReward, which
    /// does not call this method itself.
    /// </summary>
    public void GetHelpHonorPointReward(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.GetHelpHonorPointReward, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Upgrades a team skill identified by integer type. Offline mode does nothing.
    /// </summary>
    public void UpgradeTeamSkill(int skillType, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["skillType"] = (LitJson.JsonData)skillType;
            this.Request(RequestType.UpgradeTeamSkill, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Sends the target item type and level, the monster to equip and the isAuto flag.
    /// </summary>
    public void CraftAndEquipItem(string monsterUid, int resultItemType, int resultItemLevel, bool isAuto, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["resultItemType"] = (LitJson.JsonData)resultItemType;
            req["resultItemLevel"] = (LitJson.JsonData)resultItemLevel;
            req["monsterUid"] = (LitJson.JsonData)monsterUid;
            req["isAuto"] = (LitJson.JsonData)isAuto;
            this.Request(RequestType.CraftAndEquipItem, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Salvages an item from a monster. Both uids and isAuto are sent.
    /// </summary>
    public void SalvageCraftedItem(string monsterUid, string itemUid, bool isAuto, GameRequestCallback callback)    
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["monsterUid"] = (LitJson.JsonData)monsterUid;
            req["itemUid"] = (LitJson.JsonData)itemUid;
            req["isAuto"] = (LitJson.JsonData)isAuto;
            this.Request(RequestType.SalvageCraftedItem, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Equips a rune by item uid onto a monster.
    /// </summary>
    public void EquipRune(string itemUid, string monsterUid, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["itemUid"] = (LitJson.JsonData)itemUid;
            req["monsterUid"] = (LitJson.JsonData)monsterUid;
            this.Request(RequestType.EquipRune, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Identifies the rune slot by item type rather than by item uid.
    /// </summary>
    public void UnequipRune(int itemType, string monsterUid, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["itemType"] = (LitJson.JsonData)itemType;
            req["monsterUid"] = (LitJson.JsonData)monsterUid;
            this.Request(RequestType.UnequipRune, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// The source uids are serialized as a list with Serialize.toJson, and the target uid is sent
    /// separately.
    /// </summary>
    public void CraftRune(List<string> itemUids, string targetItemUid, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["itemUids"] = Serialize.toJson(itemUids);
            req["targetItemUid"] = (LitJson.JsonData)targetItemUid;
            this.Request(RequestType.CraftRune, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Starts a task with a tactics uid. In offline mode the reply is an empty OK.
    /// </summary>
    public void StartTask(int taskId, int tacticsUid, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["taskId"] = (LitJson.JsonData)taskId;
            req["tacticsUid"] = (LitJson.JsonData)tacticsUid;
            this.Request(RequestType.StartTask, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Cancels a task by id. In offline mode an empty OK reply is returned.
    /// </summary>
    public void CancelTask(int taskId, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["taskId"] = (LitJson.JsonData)taskId;
            this.Request(RequestType.CancelTask, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// In offline mode the reply keeps the current gold and crystal and returns empty addedItems
    /// and monsterRewards arrays.
    /// </summary>
    public void CompleteTask(int taskId, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            resp["newGold"] = (LitJson.JsonData)Session.Instance.teamInfo.gold;
            resp["newCrystal"] = (LitJson.JsonData)Session.Instance.teamInfo.crystal;
            resp["addedItems"] = new LitJson.JsonData(LitJson.JsonType.Array);
            resp["monsterRewards"] = new LitJson.JsonData(LitJson.JsonType.Array);
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["taskId"] = (LitJson.JsonData)taskId;
            this.Request(RequestType.CompleteTask, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// tacticsType is sent as its integer value, and ignoreAdventurerPenalty is passed through as a
    /// boolean.
    /// </summary>
    public void GetTeamInfoForBattle(string tarTeamName, TeamInfoTacticsType tacticsType, bool ignoreAdventurerPenalty, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["tarTeamName"] = (LitJson.JsonData)tarTeamName;
            req["tacticsType"] = (LitJson.JsonData)((int)tacticsType);
            req["ignoreAdventurerPenalty"] = (LitJson.JsonData)ignoreAdventurerPenalty;
            this.Request(RequestType.GetTeamInfoForBattle, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// In offline mode a test gotcha monster is reassigned to the target team and set to level 30
    /// and grade 4.
    /// </summary>
    public void GetMonsterInfoForBattle(string tarTeamName, string tarMonsterUid, bool ignoreAdventurerPenalty, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            var info = Core.Sandbox.testGotchaMonster(1);
            info.teamName = tarTeamName;
            info.level = 30;
            info.grade = 4;
            resp["monsterInfo"] = Serialize.toJson(info);
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["tarTeamName"] = (LitJson.JsonData)tarTeamName;
            req["tarMonsterUid"] = (LitJson.JsonData)tarMonsterUid;
            req["ignoreAdventurerPenalty"] = (LitJson.JsonData)ignoreAdventurerPenalty;
            this.Request(RequestType.GetMonsterInfoForBattle, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// In offline mode the reply always names the team "FoundTeam", whatever code is passed.
    /// </summary>
    public void GetTeamInfoByRecommendCode(string recommendCode, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            resp["teamName"] = (LitJson.JsonData)"FoundTeam";
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = Session.Instance.TeamName;
            req["recommendCode"] = recommendCode;
            this.Request(RequestType.GetTeamInfoByRecommendCode, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// In offline mode the full recommender list is returned, plus a detail page built from the
    /// local recommender list.
    /// </summary>
    public void GetRecommendInfo(int page, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            resp["recommendee"] = new LitJson.JsonData(LitJson.JsonType.Array);
            resp["recommenderList"] = new LitJson.JsonData(LitJson.JsonType.Array);
            resp["recommenderInfoList"] = new LitJson.JsonData(LitJson.JsonType.Array);
            
            var recommenderList = Session.Instance.teamInfo.recommenderList;
            for (int i = 0; i < recommenderList.Count; ++i)
            {
                LitJson.JsonData recommender = new LitJson.JsonData();
                recommender["name"] = (LitJson.JsonData)recommenderList[i].name;
                recommender["level"] = (LitJson.JsonData)recommenderList[i].level;
                resp["recommenderList"].Add(recommender);
            }
            
            // Four recommenders per page, counted from zero. Page 1 with 6 recommenders gives
            // beginIdx 4 and endIdx min(8, 6) = 6, so entries 4 and 5. A page past the end gives
            // an empty detail list.
            int beginIdx = (page * 4);
            int endIdx = Mathf.Min((page + 1) * 4, recommenderList.Count);
            for (int i = beginIdx; i < endIdx; ++i)
            {
                LitJson.JsonData avatar = new LitJson.JsonData();
                avatar["raceType"] = (LitJson.JsonData)1;
                avatar["roleType"] = (LitJson.JsonData)1;
                avatar["grade"] = (LitJson.JsonData)1;

                LitJson.JsonData recommenderInfo = new LitJson.JsonData();
                recommenderInfo["name"] = (LitJson.JsonData)recommenderList[i].name;
                recommenderInfo["level"] = (LitJson.JsonData)recommenderList[i].level;
                // Battle power is made up as ten times the level; for example, level 12 gives 120.
                recommenderInfo["teamBattlePower"] = (LitJson.JsonData)(recommenderList[i].level * 10);
                recommenderInfo["avatar"] = avatar;
                
                resp["recommenderInfoList"].Add(recommenderInfo);
            }
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = Session.Instance.TeamName;
            req["page"] = page;
            this.Request(RequestType.GetRecommendInfo, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Recommends a friend by team name. In offline mode an empty OK reply is returned.
    /// </summary>
    public void RecommendFriend(string friendTeamName, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = Session.Instance.TeamName;
            req["friendTeamName"] = friendTeamName;
            this.Request(RequestType.RecommendFriend, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// The lock flag is sent as a JSON boolean together with the monster uid.
    /// </summary>
    public void LockMonster(string monsterUid, bool isLock, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["monsterUid"] = (LitJson.JsonData)monsterUid;
            req["isLock"] = (LitJson.JsonData)isLock;
            this.Request(RequestType.LockMonster, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Reports the scene name to the server. Offline mode does nothing.
    /// </summary>
    public void ChangeScene(string scene, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            // Nothing to do
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["scene"] = scene;
            this.Request(RequestType.ChangeScene, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Reports battle powers keyed by integer ids. The colosseum avatar is optional and is left out
    /// when null.
    /// </summary>
    public void UpdateBattlePower(Dictionary<int, int> battlePowers, MonsterInfo colosseumAvatar, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            // Nothing to do
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            
            LitJson.JsonData data = new LitJson.JsonData();
            foreach (var pair in battlePowers)
            {
                // JSON object keys must be strings, so an entry 3 → 1200 becomes "3": 1200.
                data[pair.Key.ToString()] = (LitJson.JsonData)pair.Value;
            }
            req["battlePowers"] = data;
            
            if (colosseumAvatar != null)
            {
                LitJson.JsonData colosseumAvatarData = new LitJson.JsonData();
                
                colosseumAvatarData["monsterUid"] = (LitJson.JsonData)colosseumAvatar._id;
                colosseumAvatarData["raceType"] = (LitJson.JsonData)colosseumAvatar.raceType;
                colosseumAvatarData["roleType"] = (LitJson.JsonData)colosseumAvatar.roleType;
                colosseumAvatarData["grade"] = (LitJson.JsonData)colosseumAvatar.grade;
                colosseumAvatarData["equipWeapon"] = Serialize.toJson(colosseumAvatar.equipWeapon);
                
                req["colosseumAvatar"] = colosseumAvatarData;
            }
            
            this.Request(RequestType.UpdateBattlePower, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// The parameter is sent under the key stageIdx, not stageId.
    /// </summary>
    public void CompleteStageReward(int stageId, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            // Nothing to do
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["stageIdx"] = (LitJson.JsonData)stageId;
            this.Request(RequestType.CompleteStageReward, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Requests the stage reward state for the team. Offline mode does nothing.
    /// </summary>
    public void GetStageRewardInfo(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            // Nothing to do
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.GetStageRewardInfo, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// targetId is sent under "mixedMonster" and the offering list under "monsterUids", built as an
    /// explicit array.
    /// </summary>
    public void MixedMonster(int targetId, List<string> offeringMonsterUids, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            // Nothing to do
        }
        else
        {
            var req = new LitJson.JsonData();
            req["mixedMonster"] = (LitJson.JsonData)targetId;
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            
            LitJson.JsonData offeringMonsterUidsVal = new LitJson.JsonData(LitJson.JsonType.Array);
            for (int i = 0; i < offeringMonsterUids.Count; ++i)
            {
                offeringMonsterUidsVal.Add(offeringMonsterUids[i]);
            }
            req["monsterUids"] = offeringMonsterUidsVal;
            
            this.Request(RequestType.MixedMonster, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Queues RequestType.GetVipGift, whose enum name becomes the URL path.
    /// </summary>
    public void GetVipDaliyGift(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.GetVipGift, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// vipLevel is assigned through the implicit int conversion.
    /// </summary>
    public void ReceiveVipLevelReward(int vipLevel, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["vipLevel"] = vipLevel;
            this.Request(RequestType.ReceiveVipLevelReward, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Sends the ranking kind string and a timestamp as a long.
    /// </summary>
    public void GetRankingList(string reqType, long timestamp, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["reqType"] = (LitJson.JsonData)reqType;
            req["timestamp"] = (LitJson.JsonData)timestamp;
            this.Request(RequestType.GetRankingList, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Fetches all activity entries for the team. Offline mode does nothing.
    /// </summary>
    public void GetAllActivityEntry(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {

        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.GetAllActivityEntry, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Sends the activity type string with the team name.
    /// </summary>
    public void GetActivityDetailInfo(string type, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            
        }
        else
        {
            var req = new LitJson.JsonData();
            req["type"] = (LitJson.JsonData)type;
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.GetActivityDetailInfo, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Sends the day number to claim.
    /// </summary>
    public void ReceiveLoginReward(int receiveDay, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            var req = new LitJson.JsonData();
            req["receiveDay"] = (LitJson.JsonData)receiveDay;
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.ReceiveLoginReward, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Claims the sign-in reward; only the team name is sent.
    /// </summary>
    public void ReceiveSignInReward(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.ReceiveSignInReward, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Sends the activity id to claim.
    /// </summary>
    public void ReceiveLimitTimeActivity(int activityId, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            var req = new LitJson.JsonData();
            req["activityId"] = (LitJson.JsonData)activityId;
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.ReceiveLimitTimeActivity, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Claims the month card reward for the team.
    /// </summary>
    public void GetMonthCardReward(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.GetMonthCardReward, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Queues RequestType.getCustomServiceToken, and that exact enum name, with its lower-case
    /// first letter, becomes the URL path.
    /// </summary>
    public void GetCustomServiceToken(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.getCustomServiceToken, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Fetches the colosseum battle record for the team.
    /// </summary>
    public void GetColosseumBattleRecord(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.GetColosseumBattleRecord, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Fetches tips info for the team.
    /// </summary>
    public void GetTipsInfo(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.GetTipsInfo, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Asks the server to update collection achievements.
    /// </summary>
    public void UpdateMonsterCollectionsAchievements(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.UpdateMonsterCollectionsAchievements, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Fetches a battle seed and, on success, starts loading the battle scene. The caller's param
    /// object carries the seed.
    /// </summary>
    public void GetBattleRandSeedAndGoToBattleScene(BattleSceneParam param, SceneLoader.ScenePreloadCallback preloadCallback = null)
    {
        GameRequestCallback battleRandSeedCallback = (ResponseType repsonseType, LitJson.JsonData data) =>
        {
            if (repsonseType == ResponseType.OK)
            {
                // Writes the server seed into the param instance passed in before the scene load
                // starts.
                param.seed = (int)data["randSeed"];
                SceneLoader.Instance.Load(SceneType.Battle, preloadCallback);
                return true;
            }
            // Returning false hands non-OK responses to DefaultErrorCallback, and no scene is
            // loaded.
            return false;
        };
        
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.GetBattleRandSeed, Session.Instance.UserId, req, battleRandSeedCallback);
        }
    }

    public void StartAdventureBattle(bool isEventArea, int areaId, int stageId, int levelIdx, int tacticsUid, string helperTeamName, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            // Stage id 990 is answered locally even when online. The reply reuses the seed already
            // stored in the AdventureBattleSceneParam instance, reports zero energy, allows fast
            // play, sets the current server tick, and queues nothing.
            if (stageId == 990)
            {
                var levelInfo = BalanceManager.getStageTable().findLevel(stageId, levelIdx);
                LitJson.JsonData resp = new LitJson.JsonData();
                resp["randSeed"] = (LitJson.JsonData)SceneParam.Instance<AdventureBattleSceneParam>().seed;
                resp["curEnergy"] = (LitJson.JsonData)0;
                resp["lastUseEnergyTime"] = (LitJson.JsonData)TimeUtil.GetCurrentServerTick();
                resp["canUseFastPlay"] = (LitJson.JsonData)true;
                resp["curTick"] = (LitJson.JsonData)TimeUtil.GetCurrentServerTick();
                callback(ResponseType.OK, resp);
            }
            else
            {
                var req = new LitJson.JsonData();
                req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
                req["isEventArea"] = (LitJson.JsonData)isEventArea;
                req["areaId"] = (LitJson.JsonData)areaId;
                req["stageId"] = (LitJson.JsonData)stageId;
                req["levelIdx"] = (LitJson.JsonData)levelIdx;

                // The helper key is left out entirely when no helper team was chosen.
                if (!string.IsNullOrEmpty(helperTeamName))
                {
                    req["helperTeamName"] = (LitJson.JsonData)helperTeamName;
                }

                req["tacticsUid"] = (LitJson.JsonData)tacticsUid;
                
                this.Request(RequestType.StartAdventureBattle, Session.Instance.UserId, req, callback);
            }
        }
    }
    
    /// <summary>
    /// Reports the battle result with the seed and time used.
    /// </summary>
    public void EndAdventureBattle(int stageId, int levelIdx, int randSeed, float battleTime, int winTeamFlag, string scoreInfo, string stageEventId, string helperTeamName, string report, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["stageId"] = (LitJson.JsonData)stageId;
            req["levelIdx"] = (LitJson.JsonData)levelIdx;
            req["scoreInfo"] = (LitJson.JsonData)scoreInfo;
            req["randSeed"] = (LitJson.JsonData)randSeed;
            req["winTeamFlag"] = (LitJson.JsonData)winTeamFlag;
            req["stageEventId"] = (LitJson.JsonData)stageEventId;
            // LitJson's JsonData has no float conversion, so battleTime is widened to double
            // first.
            req["battleTime"] = (LitJson.JsonData)(double)battleTime;
            
            if (!string.IsNullOrEmpty(helperTeamName))
            {
                req["helperTeamName"] = (LitJson.JsonData)helperTeamName;
            }

            // The report is attached only when it is non-empty.
            if (!string.IsNullOrEmpty(report))
            {
                req["report"] = (LitJson.JsonData)report;
            }
            
            this.Request(RequestType.EndAdventureBattle, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Leaves the current adventure battle; only the team name is sent.
    /// </summary>
    public void LeaveAdventureBattle(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.LeaveAdventureBattle, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Sends the stage, level and seed for a battle continuation.
    /// </summary>
    public void ContinueBattle(int stageId, int levelIdx, int randSeed, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["stageId"] = (LitJson.JsonData)stageId;
            req["levelIdx"] = (LitJson.JsonData)levelIdx;
            req["randSeed"] = (LitJson.JsonData)randSeed;
            this.Request(RequestType.ContinueBattle, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Sends the event flag, stage id, event id and isAuto.
    /// </summary>
    public void UseClearCard(bool isEventArea, int areaId, int stageId, string stageEventId, bool isAuto, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["isEventArea"] = (LitJson.JsonData)isEventArea;
            req["stageId"] = (LitJson.JsonData)stageId;
            req["stageEventId"] = (LitJson.JsonData)stageEventId;
            req["isAuto"] = (LitJson.JsonData)isAuto;
            this.Request(RequestType.UseClearCard, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Resets a stage's battle count; useMoney selects paying for it.
    /// </summary>
    public void RefreshBattleCount(int stageId, bool useMoney, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["stageId"] = (LitJson.JsonData)stageId;
            req["useMoney"] = (LitJson.JsonData)useMoney;
            this.Request(RequestType.RefreshBattleCount, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// In offline mode the reply root is an array of built-in store products from
    /// LocalProductGenerator. Online, only the team name is sent.
    /// </summary>
    public void GetCashStoreItemList(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData(LitJson.JsonType.Array);
            
            resp.Add(LocalProductGenerator.createMonthCard("monthcard_001", 10, 10f));
            resp.Add(LocalProductGenerator.createCrystal("crystal_001", 10, 10f, 1000));
            resp.Add(LocalProductGenerator.createCrystal("crystal_002", 55, 50f, 20));
            resp.Add(LocalProductGenerator.createCrystal("crystal_003", 115, 100f, 0));
            resp.Add(LocalProductGenerator.createCrystal("crystal_004", 360, 300f, 3000000));
            resp.Add(LocalProductGenerator.createCrystal("crystal_005", 625, 500f, 0));
            resp.Add(LocalProductGenerator.createCrystal("crystal_006", 1000, 1000f, 0));
            resp.Add(LocalProductGenerator.createCrystal("crystal_007", 2000, 2000f, 4000000));
            resp.Add(LocalProductGenerator.createGold("gold_001", 1000, 10, 0));
            resp.Add(LocalProductGenerator.createGold("gold_002", 5250, 50, 1000));
            resp.Add(LocalProductGenerator.createGold("gold_003", 11000, 100, 10000));
            resp.Add(LocalProductGenerator.createGold("gold_004", 34500, 300, 2000000));
            resp.Add(LocalProductGenerator.createGold("gold_005", 60000, 500, 0));
            resp.Add(LocalProductGenerator.createGold("gold_006", 100000, 1000, 5000));
            resp.Add(LocalProductGenerator.createGold("gold_007", 200000, 2000, 0));
            resp.Add(LocalProductGenerator.createGold("gold_008", 400000, 4000, 0));
            resp.Add(LocalProductGenerator.createEnergy("energy_001", 10, 10));
            resp.Add(LocalProductGenerator.createEnergy("energy_002", 20, 20));
            resp.Add(LocalProductGenerator.createEnergy("energy_003", 30, 30));
            resp.Add(LocalProductGenerator.createEnergy("energy_004", 40, 40));
            resp.Add(LocalProductGenerator.createFastPlay("fastplay_001", 1, 10));
            resp.Add(LocalProductGenerator.createFastPlay("fastplay_002", 3, 30));
            resp.Add(LocalProductGenerator.createFastPlay("fastplay_003", 7, 70));
            resp.Add(LocalProductGenerator.createFastPlay("fastplay_004", 30, 300));
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.GetCashStoreItemList, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Builds offline cash store entries. Each entry has productId and a productType string, plus
    /// an amount and either priceCash or priceCrystal depending on the type.
    /// </summary>
    class LocalProductGenerator
    {
        /// <summary>
        /// Crystal products carry a bonus and a cash price. The float price is widened to double by
        /// the LitJson cast.
        /// </summary>
        public static LitJson.JsonData createCrystal(string productId, int amount, float priceCash, int bonus)
        {
            LitJson.JsonData productData = new LitJson.JsonData();
            productData["productId"] = productId;
            productData["productType"] = "crystal";
            productData["amount"] = (LitJson.JsonData)amount;
            productData["bonus"] = (LitJson.JsonData)bonus;
            productData["priceCash"] = (LitJson.JsonData)priceCash;
            return productData;
        }

        /// <summary>
        /// Month card entries have no bonus field.
        /// </summary>
        public static LitJson.JsonData createMonthCard(string productId, int amount, float priceCash)
        {
            LitJson.JsonData productData = new LitJson.JsonData();
            productData["productId"] = productId;
            productData["productType"] = "monthcard";
            productData["amount"] = (LitJson.JsonData)amount;
            productData["priceCash"] = (LitJson.JsonData)priceCash;
            return productData;
        }

        /// <summary>
        /// Gold entries are priced in crystal and carry a bonus.
        /// </summary>
        public static LitJson.JsonData createGold(string productId, int amount, int priceCrystal, int bonus)
        {
            LitJson.JsonData productData = new LitJson.JsonData();
            productData["productId"] = productId;
            productData["productType"] = "gold";
            productData["amount"] = (LitJson.JsonData)amount;
            productData["bonus"] = (LitJson.JsonData)bonus;
            productData["priceCrystal"] = (LitJson.JsonData)priceCrystal;
            return productData;
        }

        /// <summary>
        /// Energy entries are priced in crystal.
        /// </summary>
        public static LitJson.JsonData createEnergy(string productId, int amount, int priceCrystal)
        {
            LitJson.JsonData productData = new LitJson.JsonData();
            productData["productId"] = productId;
            productData["productType"] = "energy";
            productData["amount"] = (LitJson.JsonData)amount;
            productData["priceCrystal"] = (LitJson.JsonData)priceCrystal;
            return productData;
        }

        /// <summary>
        /// Fast-play entries are priced in crystal.
        /// </summary>
        public static LitJson.JsonData createFastPlay(string productId, int amount, int priceCrystal)
        {
            LitJson.JsonData productData = new LitJson.JsonData();
            productData["productId"] = productId;
            productData["productType"] = "fastplay";
            productData["amount"] = (LitJson.JsonData)amount;
            productData["priceCrystal"] = (LitJson.JsonData)priceCrystal;
            return productData;
        }
    }
    
    /// <summary>
    /// Requests an order number for a product. The platform pay channel is sent with it.
    /// </summary>
    public void GenerateOrderNumber(string productId, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["payChannel"] = (LitJson.JsonData)(PlatformUtil.GetPayChannel());
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["productId"] = productId;
            
            this.Request(RequestType.GenerateOrderNumber, Session.Instance.UserId, req, callback);
        }
    }

    public void BuyCrystalWithCash(string productId, string data, GameRequestCallback callback)
    {
    }
    
    public void BuyMonthCardWithCash(string productId, string data, GameRequestCallback callback)
    {
    }
    
    /// <summary>
    /// In offline mode the reply adds 10 crystal. Online, the pay channel, order number and
    /// recovery flag are sent.
    /// </summary>
    public void BuyCrystalWithUniCash(string productId, string orderNumber, string currency, string receiptData, bool isRecover, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            resp["newCrystal"] = Session.Instance.teamInfo.crystal + 10;
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["payChannel"] = (LitJson.JsonData)(PlatformUtil.GetPayChannel());
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["productId"] = productId;
            req["orderNumber"] = orderNumber;
            req["isRecover"] = isRecover;
            // currency and receiptData are optional and are left out of the body when null or
            // empty. isRecover is always sent.
            if (!string.IsNullOrEmpty(currency))
                req["currency"] = currency;
            if (!string.IsNullOrEmpty(receiptData))
                req["receiptData"] = receiptData;
            this.Request(RequestType.BuyCrystalWithUniCash, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Same request shape as BuyCrystalWithUniCash under the month card type. The offline reply
    /// also adds 10 crystal.
    /// </summary>
    public void BuyMonthCardWithUniCash(string productId, string orderNumber, string currency, string receiptData, bool isRecover, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            resp["newCrystal"] = Session.Instance.teamInfo.crystal + 10;
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["payChannel"] = (LitJson.JsonData)(PlatformUtil.GetPayChannel());
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["productId"] = productId;
            req["orderNumber"] = orderNumber;
            req["isRecover"] = isRecover;
            if (!string.IsNullOrEmpty(currency))
                req["currency"] = currency;
            if (!string.IsNullOrEmpty(receiptData))
                req["receiptData"] = receiptData;
            this.Request(RequestType.BuyMonthCardWithUniCash, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// In offline mode the reply adds 1000 gold and subtracts 10 crystal.
    /// </summary>
    public void BuyGoldWithCrystal(string productId, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            resp["newGold"] = Session.Instance.teamInfo.gold + 1000;
            resp["newCrystal"] = Session.Instance.teamInfo.crystal - 10;
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["productId"] = productId;
            this.Request(RequestType.BuyGoldWithCrystal, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// In offline mode the reply subtracts 1000 gold.
    /// </summary>
    public void BuyBlueprintWithGold(string productId, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            resp["newGold"] = Session.Instance.teamInfo.gold - 1000;
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["productId"] = productId;
            this.Request(RequestType.BuyBlueprintWithGold, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// In offline mode the reply subtracts 10 crystal and 10 honor points and sets a new fast-play
    /// expiry.
    /// </summary>
    public void BuyFastPlayWithCrystal(string productId, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            // 86 400 000 ms is 24 hours after the current server tick.
            resp["newFastPlayExpireTime"] = (LitJson.JsonData)(TimeUtil.GetCurrentServerTick() + 86400000L);
            resp["newCrystal"] = Session.Instance.teamInfo.crystal - 10;
            resp["newHonorPoint"] = Session.Instance.teamInfo.honorPoint - 10;
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["productId"] = productId;
            this.Request(RequestType.BuyFastPlayWithCrystal, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// In offline mode the reply sets a fast-gold rate of 150 and type FastItemTypeFlag.Dungeon.
    /// </summary>
    public void BuyFastGoldWithCrystal(string productId, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            // 43 200 000 ms is 12 hours after the current server tick.
            resp["newFastGoldExpireTime"] = (LitJson.JsonData)(TimeUtil.GetCurrentServerTick() + 43200000);
            resp["newFastGoldRate"] = (LitJson.JsonData)150;
            resp["newFastGoldType"] = FastItemTypeFlag.Dungeon;
            resp["newCrystal"] = Session.Instance.teamInfo.crystal - 10;
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["productId"] = productId;
            this.Request(RequestType.BuyFastGoldWithCrystal, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// In offline mode the reply sets a 12-hour boost with rate 200 and subtracts 10 crystal.
    /// </summary>
    public void BuyFastMExpWithCrystal(string productId, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            resp["newFastMExpExpireTime"] = (LitJson.JsonData)(TimeUtil.GetCurrentServerTick() + 43200000);
            resp["newFastMExpRate"] = (LitJson.JsonData)200;
            resp["newFastMExpType"] = FastItemTypeFlag.Dungeon;
            resp["newCrystal"] = Session.Instance.teamInfo.crystal - 10;
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["productId"] = productId;
            this.Request(RequestType.BuyFastMExpWithCrystal, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Same offline reply shape as BuyFastMExpWithCrystal, under the drop fields.
    /// </summary>
    public void BuyFastMDropWithCrystal(string productId, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            resp["newFastMDropExpireTime"] = (LitJson.JsonData)(TimeUtil.GetCurrentServerTick() + 43200000);
            resp["newFastMDropRate"] = (LitJson.JsonData)200;
            resp["newFastMDropType"] = FastItemTypeFlag.Dungeon;
            resp["newCrystal"] = Session.Instance.teamInfo.crystal - 10;
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["productId"] = productId;
            this.Request(RequestType.BuyFastMDropWithCrystal, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// In offline mode the reply adds 10 energy and subtracts 10 crystal and 10 honor points.
    /// </summary>
    public void BuyEnergyWithCrystal(string productId, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            resp["newEnergy"] = Session.Instance.teamInfo.curEnergy + 10;
            resp["newCrystal"] = Session.Instance.teamInfo.crystal - 10;
            resp["newHonorPoint"] = Session.Instance.teamInfo.honorPoint - 10;
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["productId"] = productId;
            this.Request(RequestType.BuyEnergyWithCrystal, Session.Instance.UserId, req, callback);
        }        
    }

    /// <summary>
    /// Asks whether a month card is already owned. The offline reply is empty.
    /// </summary>
    public void HasAlreadyPurchasedMonthCard(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.HasAlreadyPurchasedMonthCard, Session.Instance.UserId, req, callback);
        }        
    }

    public void OnLogout_Colosseum()
    {
    }

    /// <summary>
    /// Fetches colosseum info for the team. Offline mode does nothing.
    /// </summary>
    public void GetColosseumInfo(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.GetColosseumInfo, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Searches for opponents in the given colosseum.
    /// </summary>
    public void FindColosseumOpponents(string colosseumUid, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["colosseumUid"] = (LitJson.JsonData)colosseumUid;
            this.Request(RequestType.FindColosseumOpponents, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Starts a colosseum battle against the named team.
    /// </summary>
    public void StartColosseumBattle(string colosseumUid, string opponentTeamName, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["colosseumUid"] = (LitJson.JsonData)colosseumUid;
            req["opponentTeamName"] = (LitJson.JsonData)opponentTeamName;
            this.Request(RequestType.StartColosseumBattle, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Sends both sides' score changes with the seed, time and report.
    /// </summary>
    public void EndColosseumBattle(string colosseumUid, int addScore, bool isWin, int randSeed, float battleTime, string report, string opponentTeamName, int opponentAddScore, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["colosseumUid"] = (LitJson.JsonData)colosseumUid;
            req["isWin"] = (LitJson.JsonData)isWin;
            req["addScore"] = (LitJson.JsonData)addScore;
            req["randSeed"] = (LitJson.JsonData)randSeed;
            req["battleTime"] = (LitJson.JsonData)(double)battleTime;
            req["report"] = (LitJson.JsonData)report;
            req["opponentTeamName"] = (LitJson.JsonData)opponentTeamName;
            // Assigned through the implicit int conversion.
            req["opponentAddScore"] = opponentAddScore;
            this.Request(RequestType.EndColosseumBattle, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// colosseumUid, pageNo and limitCount go through implicit conversions.
    /// </summary>
    public void GetTopColosseumRankList(string colosseumUid, int pageNo, int limitCount, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["colosseumUid"] = colosseumUid;
            req["pageNo"] = pageNo;
            req["limitCount"] = limitCount;
            this.Request(RequestType.GetTopColosseumRankList, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// The listed types make a single attempt. On a timeout they reach their callback with
    /// ResponseType.Timeout instead of the forced logout that retryable types get.
    /// </summary>
    private static bool ShouldRetryRequest(RequestType type)
    {
        // 로그인과 관련된 리퀘스트들은 서버상태에 따른 실패시 retry가 의미가없고 사용자에게 보여지는 인터페이스의 반응을 느리게 함
        // 강제로 실패처리되는 것으로(게임접속과는 상관이 없지만 무언가 경고를 가능하게 하기 위해) 바꿈. 
        if (type == RequestType.LoginExchangeKey || type == RequestType.GetServerStatus || type == RequestType.GetBalanceData || 
            type == RequestType.GetAccountInfoWithUniAccount)
        {
            return false;
        }
        return true;
    }
    
    /// <summary>
    /// Runs forever as a coroutine on Unity's main loop. Each pass drains the queue one request at
    /// a time, waiting frame by frame for each reply before taking the next, then hides the
    /// progress window and yields a frame. Requests are therefore strictly serialized. A request
    /// enqueued from a callback is handled in the same drain after the current one.
    /// </summary>
    private IEnumerator ProcessRequest()
    {
        while (true)
        {
            while (_pendingRequests.Count > 0)
            {
                // The request is removed before anything can fail, so a request that ends in an
                // error notice is not put back into the queue.
                GameRequest req = _pendingRequests.Dequeue();
                
                // build url
                string url = string.Empty;
                // BuildUrl dereferences the login server or the looked-up game server, and a
                // missing one surfaces as NullReferenceException. The handler clears the queue and
                // shows a notice whose close runs LogoutWithClearAccountInfo. The continue then
                // finds the queue empty.
                try
                {
                    url = BuildUrl(req.type, req.userId, req.serverName);
                }
                catch (NullReferenceException)
                {
                    ProgressWindow.Hide();
                    
                    PrepareLogout();
                    NoticeWindow.Show(StringResourceManager.localize("Error_CantFindLastConnectedServer"), new NoticeWindowCloseCallback(LogoutWithClearAccountInfo), NoticeWindow.NoticeType.Error);
                    
                    continue;
                }
                
                // The common fields are added to req.data below before Encrypt runs, so they sit
                // both inside the encrypted "data" string and in the plain outer body. userId and
                // retried are set after encryption, so they appear only in the outer body.
                Logger.Log(url);

                // set version
                req.data["version"] = (LitJson.JsonData)CoreVersion.version;
                
                // set device-related data
                req.data["deviceId"] = (LitJson.JsonData)PlatformUtil.GetDeviceId();
                req.data["platform"] = (LitJson.JsonData)PlatformUtil.GetPlatform();
                req.data["appchannel"] = (LitJson.JsonData)PlatformUtil.GetAppChannel();
                req.data["sys_deviceModel"] = (LitJson.JsonData)PlatformUtil.GetDeviceModel();
                req.data["sys_deviceOS"] = (LitJson.JsonData)PlatformUtil.GetDeviceOS();
                req.data["sys_osVersion"] = (LitJson.JsonData)PlatformUtil.GetOSVersion();
                req.data["sys_macAddr"] = (LitJson.JsonData)PlatformUtil.GetMacAddr();
                req.data["sys_udid"] = (LitJson.JsonData)PlatformUtil.GetUDID();
                req.data["sys_carrier"] = (LitJson.JsonData)PlatformUtil.GetCarrier();
                req.data["sys_network"] = (LitJson.JsonData)PlatformUtil.GetNetwork();
                req.data["sdk_version"] = (LitJson.JsonData)PlatformUtil.GetSDKVersion();
                req.data["sys_scrHeight"] = (LitJson.JsonData)Screen.height;
                req.data["sys_scrWidth"] = (LitJson.JsonData)Screen.width;
                
                // The SDK channel and user fields are added only while SdkU3d reports a login.
                if (BrivoRix.Unity3d.SdkU3d.hasLogin())
                {
                    req.data["uni_channel"] = (LitJson.JsonData)(BrivoRix.Unity3d.SdkU3d.getChannel());
                    req.data["uni_uid"] = (LitJson.JsonData)(BrivoRix.Unity3d.SdkU3d.getPropStr("UIN"));
                    req.data["uni_username"] = (LitJson.JsonData)(BrivoRix.Unity3d.SdkU3d.getPropStr("FULL_UIN"));
                }
                
                // set balance version
                if (BalanceManager.isLoaded)
                    req.data["balanceVersion"] = (LitJson.JsonData)BalanceManager.version;
                else
                    req.data["balanceVersion"] = (LitJson.JsonData)(-1);
                
                // set packet count
                req.data["packetCount"] = (LitJson.JsonData)(Session.Instance.PacketCount);
                
                // encrypt the data and attach it
                req.data["data"] = (LitJson.JsonData)(Encrypt(req));

                // attach userId
                req.data["userId"] = (LitJson.JsonData)(req.userId);
            
                // show progress
                if (string.IsNullOrEmpty(req.progressMsg))
                {
                    // Shows either the request type or the request's own message, such as the one
                    // GetServerStatus sets.
                    ProgressWindow.Show(req.type);
                }
                else
                {
                    ProgressWindow.Show(req.progressMsg);
                }
                
                // post request
                WWW www = null;
                
                // Login-related types get a single attempt; all other types retry on failure.
                bool shouldRetry = ShouldRetryRequest(req.type);
                bool progressChanged = false;

                // retryCount starts at maxRetryCount, so a request makes at most 21 attempts: the
                // first plus 20 retries. retryMinInterval spaces attempts at least 10 seconds
                // apart, measured from the start of the previous attempt.
                int maxRetryCount = 20;
                int retryCount = maxRetryCount;
                float retryMinInterval = 10;

                // Input stays blocked for the whole send-and-retry sequence and is released right
                // after the loop, before any error notice or callback.
                UIBlocker.Block();

                while (true)                // retry loop
                {
                    // false on the first attempt and true on every retry, because retryCount drops
                    // below maxRetryCount only after a failure.
                    req.data["retried"] = (LitJson.JsonData)(retryCount < maxRetryCount);
                    // The body is serialized again on every attempt so the updated retried flag is
                    // included. The encrypted "data" string inside it stays the one built before
                    // the loop.
                    byte[] encodedBody = System.Text.Encoding.UTF8.GetBytes(req.data.ToJson(false, true));
                    
                    www = new WWW(url, encodedBody, GameClientConfig.Headers);
            
                    // wait for response in the current thread
                    bool isTimedOut = false;
                    
                    // beginTime marks the start of this attempt for the minimum retry interval.
                    // elapsedTime adds up frame times for the timeout check.
                    float beginTime = Time.time;
                    float elapsedTime = 0f;
                    while (!www.isDone)
                    {
                        elapsedTime += Time.deltaTime;
                        
                        // A timed-out attempt leaves www unfinished. The code below treats that as
                        // a failure to retry or, once retries run out, as a Timeout.
                        if (elapsedTime >= req.timeout)
                        {
                            isTimedOut = true;
                            break;
                        }
                        else if (!progressChanged && elapsedTime >= 30)
                        {
                            // After 30 seconds of waiting, the progress text switches once to
                            // another localized message. progressChanged stops it from being set
                            // again on later attempts of the same request.
                            progressChanged = true;
                            
                            ProgressWindow.Show(Localizer.LT("code.gameclient_core.cs.3"));
                        }
                        
                        yield return null;
                    }
                    
                    // The HTTP status line is read from the response headers under a key named
                    // either "status" or "null", compared without case.
                    if (!isTimedOut && www.responseHeaders != null)
                    {
                        var stop = false;
                        foreach(var k in www.responseHeaders.Keys)
                        {
                            if (k.Equals("status", StringComparison.OrdinalIgnoreCase) ||
                                k.Equals("null", StringComparison.OrdinalIgnoreCase))
                            {
                                string responseStatus = www.responseHeaders[k];
                                
                                // parse as 400 and 500
                                string[] reponseStatusComps = responseStatus.Split(' ');
                                // The status line is split on spaces and its second part parsed,
                                // so "HTTP/1.1 503 Service Unavailable" gives 503.
                                if (reponseStatusComps.Length >= 2)
                                {
                                    int responseStatusCode = 0;
                                    if (System.Int32.TryParse(reponseStatusComps[1], out responseStatusCode))
                                    {
                                        // Any 4xx or 5xx status ends the retry loop at once, even
                                        // for retryable types. The finished www then goes through
                                        // the error branch below, where ConverTo maps its error
                                        // text.
                                        if ((responseStatusCode >= 400 && responseStatusCode < 500) ||
                                            (responseStatusCode >= 500 && responseStatusCode < 600))
                                        {
                                            // Client Error 4xx
                                            // Server Error 5xx
                                            stop = true;
                                            
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        
                        if (stop)
                        {
                            break;
                        }
                    }
                    
                    // check retry flag
                    if (shouldRetry && retryCount > 0)
                    {
                        // check fail condition
                        if (!www.isDone || !string.IsNullOrEmpty(www.error))
                        {
                            // A failed attempt is either unfinished, meaning it timed out, or
                            // finished with an error. Only the second kind has error text to log.
                            if (www.isDone && !string.IsNullOrEmpty(www.error))
                            {
                                Logger.Log(www.error);
                            }
                            
                            // retry
                            --retryCount;
                            // Passes the number of retries used, 3 after the third failure, and
                            // the maximum of 20 to the localized format.
                            ProgressWindow.Show(string.Format(Localizer.LT("code.gameclient_core.cs.1"), (maxRetryCount - retryCount), maxRetryCount));
                            
                            // Waits out the rest of the minimum interval. An attempt that failed
                            // after 3 s waits 7 s more; one that took 12 s waits a single frame.
                            float elapsed = Time.time - beginTime;
                            if (elapsed < retryMinInterval)
                            {
                                yield return new WaitForSeconds(retryMinInterval - elapsed);
                            }
                            else
                            {
                                yield return null;
                            }
                            
                            continue;
                        }                        
                    }
                    
                    // stop retry
                    break;
                }
                
                UIBlocker.Unblock();
                
                ResponseType responseType = ResponseType.OK;
                
                // A request whose last attempt never finished counts as a Timeout. For retryable
                // types this clears the queue, shows a notice whose close logs out the session,
                // and skips the callback. Non-retryable types fall through and their callback
                // receives Timeout with an empty object.
                if (!www.isDone)
                {
                    responseType = ResponseType.Timeout;
                    
                    if (shouldRetry)
                    {
                        PrepareLogout();
                        NoticeWindow.Show(StringResourceManager.localize("Error_NoServerResponse"), new NoticeWindowCloseCallback(Session.Instance.Logout), NoticeWindow.NoticeType.Error);
                        
                        continue;
                    }
                }

                // responseData starts as an empty object, which is what the callback receives for
                // timeouts, transport errors and GetBalanceData.
                LitJson.JsonData responseData = new LitJson.JsonData();
                string errorMsg = string.Empty;
                
                if (responseType != ResponseType.Timeout)
                {
                    // parse response
                    if (string.IsNullOrEmpty(www.error))
                    {
                        // Balance data is neither parsed as JSON nor decrypted. The raw bytes go
                        // to BalanceDataTool, and the coroutine waits, updating the percentage
                        // each frame, until the tool finishes; a progress of 0.42 shows as 42. The
                        // packet count does not advance for this type.
                        if (req.type == RequestType.GetBalanceData)
                        {
                            BalanceDataTool.updateBalanceData(www.bytes);
                            
                            while (BalanceDataTool.Instance.isUpdating)
                            {
                                int progress = (int)(BalanceDataTool.Instance.updateProgress * 100);
                                ProgressWindow.Show(string.Format(Localizer.LT("code.gameclient_core.cs.2"), progress));

                                yield return null;
                            }
                        }
                        else
                        {
                            // First tries the body as plain JSON to detect a server error object.
                            // An encrypted body fails to parse, the exception is ignored, and
                            // responseType stays OK.
                            try
                            {
                                responseData = LitJson.JsonMapper.ToObject(www.text);
                                
                                // The server's errMsg text is matched against ResponseType names,
                                // and anything unmatched becomes SpecifiedError so
                                // DefaultErrorCallback can split it into code and hint. The parsed
                                // error object stays in responseData for the callback.
                                if (responseData.Contains("errMsg"))
                                {
                                    errorMsg = (string)responseData["errMsg"];
                                    
                                    responseType = ConverTo(errorMsg);
                                    
                                    if (responseType == ResponseType.Unknown)
                                    {
                                        responseType = ResponseType.SpecifiedError;
                                    }
                                }
                            }
                            catch (System.Exception)
                            {
                                // 암호화된 패킷이었다면 json으로 변환되지않음
                            }
                            
                            try
                            {
                                if (responseType == ResponseType.OK)
                                {
                                    // decrypt the response
                                    if (www.bytes.Length > 0)
                                    {
                                        // For the unencrypted login types Decrypt returns the body
                                        // as UTF-8 text, so JSON already parsed above is parsed
                                        // again here and replaces responseData.
                                        string decrypted = Decrypt(req, www.bytes, www.text);
                                        Logger.Log(decrypted);
                                        responseData = LitJson.JsonMapper.ToObject(decrypted);
                                    }

                                    // Key exchange and account login restart the packet sequence
                                    // at 1. Every other successful reply adds one, and the next
                                    // request sends the new value. An error reply leaves the count
                                    // unchanged.
                                    if (req.type == RequestType.LoginExchangeKey || req.type == RequestType.LoginAccount)
                                    {
                                        Session.Instance.PacketCount = 1;
                                    }
                                    else
                                    {
                                        ++(Session.Instance.PacketCount);
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                // A reply that cannot be decrypted or parsed is treated as fatal:
                                // the queue is cleared and, when the notice closes, both the
                                // social login and the game session log out. The continue skips
                                // the callback.
                                Logger.Log(www.text);
                                
                                UnityEngine.Debug.LogError(e.ToString(), this);
                                ProgressWindow.Hide();
                                
                                PrepareLogout();
                                NoticeWindow.Show(StringResourceManager.localize("Error_CantDecryptPacket"), new NoticeWindowCloseCallback(() =>
                                {
                                    SocialManager.Default.Logout();
                                    Session.Instance.Logout();
                                }), NoticeWindow.NoticeType.Error);
                                
                                continue;
                            }
                        }
                    }
                    else
                    {
                        responseType = ConverTo(www.error);
                        errorMsg = www.error;
                    }
                }
                
                // callbacks
                if (req.callback != null)
                {
                    // A callback returns true when it has handled the response and false to pass
                    // it to DefaultErrorCallback. An exception thrown by a callback is logged and
                    // treated as fatal: the queue is cleared and the session logs out when the
                    // notice closes.
                    try
                    {
                        // give it a chance to handle err
                        if (!req.callback(responseType, responseData))
                        {
                            DefaultErrorCallback(responseType, errorMsg);
                        }
                    }
                    catch (Exception e)
                    {
                        PrepareLogout();
                        NoticeWindow.Show(StringResourceManager.localize("Error_CantProcessPacket"), new NoticeWindowCloseCallback(Session.Instance.Logout), NoticeWindow.NoticeType.Error);
                        
                        UnityEngine.Debug.LogError(e.ToString(), this);
                    }
                }
                else
                {
                    // With no callback, every response, OK included, goes through
                    // DefaultErrorCallback.
                    DefaultErrorCallback(responseType, errorMsg);
                }
            }
            
            // Reached only once the queue is empty, so the window is hidden once per drain rather
            // than after each request.
            ProgressWindow.Hide();
            
            yield return null;
        }
    }
    
    /// <summary>
    /// Wraps the arguments in a GameRequest bound to the session's current server name and the
    /// server list's default timeout. data is the caller's own object, to which ProcessRequest
    /// later adds the common fields.
    /// </summary>
    private void Request(RequestType type, string id, LitJson.JsonData data, GameRequestCallback callback)
    {
        var req = new GameRequest()
        {
            type = type,
            userId = id,
            data = data,
            callback = callback,
            serverName = Session.CurrentServerName,
            timeout = ServerList.Instance.Timeout,
        };
        
        Request(req);
    }
    
    /// <summary>
    /// Only enqueues; nothing is sent until ProcessRequest reaches the request. There is no
    /// deduplication, so two calls queue two requests.
    /// </summary>
    private void Request(GameRequest req)
    {
        _pendingRequests.Enqueue(req);
    }
    
    /// <summary>
    /// Builds the endpoint from a host, a port, the request type name as the first path segment
    /// and, for most types, the user id as a second segment.
    /// </summary>
    private static string BuildUrl(RequestType type, string userId, string serverName)
    {
        var sb = new StringBuilder();
        
        // Key exchange and the server list go to the login server; every other type goes to the
        // first address entry of the named game server. The path segment is the enum name, so
        // RequestType.CreateTeam gives "/CreateTeam".
        if (type == RequestType.LoginExchangeKey || type == RequestType.GetServerList)
        {
            var loginServer = ServerList.Instance.LoginServer;
            sb.AppendFormat("http://{0}:{1}/{2}", loginServer.IP, loginServer.Port, type);
        }
        else
        {
            // A null GameServerInfo from the lookup makes the dereference on the next line throw
            // NullReferenceException, which ProcessRequest catches.
            GameServerInfo gameServer = ServerList.Instance.GetServerInfo(serverName);
            sb.AppendFormat("http://{0}:{1}/{2}", gameServer.serverInfo[0].serverIP, gameServer.serverInfo[0].serverPort, type);
        }
        
        // For the nine types listed, no "/userId" segment is added. All other types get one,
        // GetServerList included, and an empty or null id still adds a lone "/".
        if (type != RequestType.LoginExchangeKey &&
            type != RequestType.GetServerStatus &&
            type != RequestType.GetBalanceData &&
            type != RequestType.CheckCreateAccountLimit &&
            type != RequestType.VerifyAccount &&
            type != RequestType.CreateAccount &&
            type != RequestType.GetAccountInfoWithUniAccount &&
            type != RequestType.GetAccountIdPwByTeamName &&
            type != RequestType.DuplicateAccount
            )
        {
            sb.AppendFormat("/{0}", userId);
        }
        
        return sb.ToString();
    }
    
    /// <summary>
    /// Fallback for responses a callback did not handle. SpecifiedError goes to the code-based
    /// handlers; anything else ends the session.
    /// </summary>
    protected void DefaultErrorCallback(ResponseType responseType, string error)
    {
        // Any type other than SpecifiedError, including OK, Timeout and transport errors, is fatal
        // here: the queue is cleared, a generic notice is shown, and the session logs out when it
        // closes.
        if (responseType != ResponseType.SpecifiedError)
        {
            PrepareLogout();
            NoticeWindow.Show(StringResourceManager.localize("Error_NonSpecifiedErrorResponse"), new NoticeWindowCloseCallback(Session.Instance.Logout), NoticeWindow.NoticeType.Error);
        }
        else
        {
            // Splits at the first colon only. "NotEnoughTeamUpgradeSkill:3" gives code
            // "NotEnoughTeamUpgradeSkill" and hint "3", and a JSON hint keeps its own colons
            // intact.
            string[] errorComps = error.Split(new char[] { ':' }, 2);
            string code = errorComps.Length > 0 ? errorComps[0] : string.Empty;
            string hint = errorComps.Length > 1 ? errorComps[1] : string.Empty;
            // The localized text is looked up under "Error_" plus the code.
            string localizedMsg = (responseType == ResponseType.SpecifiedError) ? StringResourceManager.localize("Error_" + code) : StringResourceManager.localize("ResponseType." + responseType.ToString());
            
            // A code with no dedicated handler falls back to a plain error notice.
            if (!HandleSpecifiedError(code, hint, localizedMsg))
            {
                NoticeWindow.Show(responseType == ResponseType.Unknown ? error : localizedMsg, NoticeWindow.NoticeType.Error);
            }
        }
    }
    
    /// <summary>
    /// Returns the first ResponseType whose name appears anywhere in the error text, checking
    /// values in the order Enum.GetValues returns them, which is sorted by value. With no match the
    /// result is Unknown.
    /// </summary>
    private static ResponseType ConverTo(string error)
    {
        Logger.Log(error);
        
        foreach (ResponseType type in System.Enum.GetValues(typeof(ResponseType)))
        {
            if (error.IndexOf(Convert.ToString(type)) != -1)
            {
                return type;
            }
        }
        
        return ResponseType.Unknown;
    }

    /// <summary>
    /// For SpecifiedError, returns the errMsg field of the data, which ProcessRequest leaves in the
    /// callback's data, or "NoErrorMessage" when it is absent. For any other type, returns an empty
    /// string.
    /// </summary>
    public static string GetSpecifiedErrorMsg(ResponseType responseType, LitJson.JsonData data)
    {
        if (responseType != ResponseType.SpecifiedError)
        {
            return string.Empty;
        }
        
        return data.OptString("errMsg", "NoErrorMessage");
    }
    
    /// <summary>
    /// Offers an update. OK opens the package URL from the server list and then quits. Any other
    /// choice shows a notice that quits the app when it closes. The queue is not cleared here.
    /// </summary>
    protected bool HandleSpecifiedError_InvalidVersion(string localizedMsg, string hint)
    {
        string updateMsg = Localizer.LT("code.gameclient_errorhandler.cs.1");
        
        MessageWindow.Show(updateMsg, delegate(MessageWindowResultType result)
        {
            if (result == MessageWindowResultType.OK)
            {
                // go store page
                Application.OpenURL(ServerList.Instance.PackageUrl);
                
                // just quit app
                AppHelper.Quit();
            }
            else
            {
                NoticeWindow.Show(Localizer.LT("code.gameclient_errorhandler.cs.2"), new NoticeWindowCloseCallback(AppHelper.Quit), NoticeWindow.NoticeType.Error);
            }
        });
        
        return true;
    }
    
    /// <summary>
    /// Treats a stale balance version as fatal: the queue is cleared, a notice is shown, and the
    /// session logs out when it closes.
    /// </summary>
    protected bool HandleSpecifiedError_InvalidBalanceVersion(string localizedMsg, string hint)
    {
        PrepareLogout();
        NoticeWindow.Show(StringResourceManager.localize("Error_InvalidBalanceVersion"), new NoticeWindowCloseCallback(Session.Instance.Logout), NoticeWindow.NoticeType.Error);
        
        return true;
    }

    /// <summary>
    /// Shared by WrongId and WrongPw. Logging out through LogoutWithClearAccountInfo also blanks
    /// the saved id and password.
    /// </summary>
    protected bool HandleSpecifiedError_WrongIdPw(string localizedMsg, string hint)
    {
        PrepareLogout();
        
        NoticeWindow.Show(localizedMsg, new NoticeWindowCloseCallback(Instance.LogoutWithClearAccountInfo), NoticeWindow.NoticeType.Error);
        return true;
    }

    /// <summary>
    /// Plays a voice cue and offers the team upgrade menu with the Managing team skill preselected.
    /// Declining just closes the dialog.
    /// </summary>
    protected bool HandleSpecifiedError_OverMaxNumMonsters(string localizedMsg, string hint)
    {
        RoanSoundPack.Instance.PlayVoice(RoanSoundPack.VoiceType.TeamUpgrade);
        
        var dialogWidget = DialogWidget.Show();
        dialogWidget.Begin(localizedMsg, delegate(DialogResult result) {
            if (result == DialogResult.Yes)
            {
                var param = SceneParam.NewInstance<TeamInfoSceneParam>();
                param.DefaultMenuType = TeamInfoScene.MenuType.Upgrade;
                param.InitialTeamSkillSelection = Core.TeamSkillType.Managing;
                
                SceneLoader.Instance.Load(SceneType.TeamInfo);
            }
        });
        
        return true;
    }
    
    /// <summary>
    /// hint carries a TeamSkillType as a decimal integer, and int.Parse throws on anything else.
    /// The Storage skill is redirected to the inventory-full notice; any other skill opens the
    /// upgrade menu with that skill preselected.
    /// </summary>
    protected bool HandleSpecifiedError_NotEnoughTeamUpgradeSkill(string localizedMsg, string hint)
    {
        var skillType = (Core.TeamSkillType)int.Parse(hint);
        if (skillType == Core.TeamSkillType.Storage)
        {
            return HandleSpecifiedError_InventoryIsFull(localizedMsg, hint);
        }

        RoanSoundPack.Instance.PlayVoice(RoanSoundPack.VoiceType.TeamUpgrade);
        
        var dialogWidget = DialogWidget.Show();
        dialogWidget.Begin(localizedMsg, delegate(DialogResult result) {
            if (result == DialogResult.Yes)
            {
                var param = SceneParam.NewInstance<TeamInfoSceneParam>();
                param.DefaultMenuType = TeamInfoScene.MenuType.Upgrade;
                param.InitialTeamSkillSelection = skillType;
                
                SceneLoader.Instance.Load(SceneType.TeamInfo);
            }
        });
        
        return true;
    }
    
    /// <summary>
    /// Shows a fixed localized text instead of localizedMsg.
    /// </summary>
    protected bool HandleSpecifiedError_InventoryIsFull(string localizedMsg, string hint)
    {
        NoticeWindow.Show(Localizer.LT("code.gameclient_errorhandler.cs.3"), NoticeWindow.NoticeType.Error);
        return true;
    }
    
    /// <summary>
    /// Yes opens the gold purchase flow through InfoBar.
    /// </summary>
    protected bool HandleSpecifiedError_NotEnoughGold(string localizedMsg, string hint)
    {
        RoanSoundPack.Instance.PlayVoice(RoanSoundPack.VoiceType.NotEnoughGold);

        var dialogWidget = DialogWidget.Show();
        dialogWidget.Begin(localizedMsg, delegate(DialogResult result) {
            if (result == DialogResult.Yes)
            {
                InfoBar.StoreBuyGold();
            }
        });
        
        return true;
    }
    
    /// <summary>
    /// Yes opens the cash store on its crystal view.
    /// </summary>
    protected bool HandleSpecifiedError_NotEnoughCrystal(string localizedMsg, string hint)
    {
        RoanSoundPack.Instance.PlayVoice(RoanSoundPack.VoiceType.NotEnoughCrystal);

        var dialogWidget = DialogWidget.Show();
        dialogWidget.Begin(localizedMsg, delegate(DialogResult result) {
            if (result == DialogResult.Yes)
            {
                CashStoreWindow.Show(null, CashStoreWindow.ViewType.Crystal);
            }
        });
        
        return true;
    }

    /// <summary>
    /// Whatever the dialog result, the camp scene is loaded when the dialog closes.
    /// </summary>
    protected bool HandleSpecifiedError_BattleTimeCheat(string localizedMsg, string hint)
    {
        var dialogWidget = DialogWidget.Show();
        dialogWidget.Begin(localizedMsg, delegate(DialogResult result) {
            SceneLoader.Instance.Load(SceneType.Camp);
        });
        
        return true;
    }
    
    /// <summary>
    /// Same flow as BattleTimeCheat: the camp scene loads on any dialog result.
    /// </summary>
    protected bool HandleSpecifiedError_BattleSeedCheat(string localizedMsg, string hint)
    {
        var dialogWidget = DialogWidget.Show();
        dialogWidget.Begin(localizedMsg, delegate(DialogResult result) {
            SceneLoader.Instance.Load(SceneType.Camp);
        });
        
        return true;
    }
    
    /// <summary>
    /// Clears the queue and shows an announcement that includes this device's id. Closing it blanks
    /// the saved credentials and logs out.
    /// </summary>
    protected bool HandleSpecifiedError_MultiDeviceBlock(string localizedMsg, string hint)
    {
        PrepareLogout();
        AnnouncementWindow.Show(string.Format(StringResourceManager.localize ("Error_MultiDeviceBlock"), PlatformUtil.GetDeviceId()), new AnnouncementWindowCallback(LogoutWithClearAccountInfo));
        
        return true;
    }
    
    /// <summary>
    /// hint is a JSON object with an optional "reason" text and an "until" time that defaults to 0.
    /// The time is converted by TimeUtil and printed as yyyy/MM/dd HH:mm between localized lines. A
    /// hint that is not JSON makes JsonMapper throw.
    /// </summary>
    private string BuildBlockMessage(string hint)
    {
        var jsonObj = LitJson.JsonMapper.ToObject(hint);
        string reason = jsonObj.OptString("reason", string.Empty);
        long until = jsonObj.OptLong("until", 0);
        
        DateTime untilDate = TimeUtil.ConvertToDateTime(until);
        
        StringBuilder sb = new StringBuilder();
        
        sb.AppendLine(Localizer.LT("code.gameclient_errorhandler.cs.4"));
        sb.AppendLine();
        sb.AppendLine(Localizer.LT("code.gameclient_errorhandler.cs.5"));
        sb.AppendFormat(Localizer.LT("code.gameclient_errorhandler.cs.6"), untilDate.ToString("yyyy/MM/dd HH:mm"));
        sb.AppendLine();
        sb.AppendLine();
        sb.AppendLine(Localizer.LT("code.gameclient_errorhandler.cs.7"));
        sb.AppendLine(reason);
        sb.AppendLine();
        sb.AppendLine(Localizer.LT("code.gameclient_errorhandler.cs.8"));
        
        return sb.ToString();
    }
    
    /// <summary>
    /// Shows an announcement formatted with the device id, and closing it logs out the session. The
    /// queue is left as it is.
    /// </summary>
    protected bool HandleSpecifiedError_CreateAccountLimit(string localizedMsg, string hint)
    {
        AnnouncementWindow.Show(string.Format(StringResourceManager.localize ("Error_CreateAccountLimit"), PlatformUtil.GetDeviceId()), Session.Instance.Logout);
        
        return true;
    }
    
    /// <summary>
    /// Account and device blocks share BuildBlockMessage, and both log out the session on close.
    /// </summary>
    protected bool HandleSpecifiedError_AccountBlocked(string localizedMsg, string hint)
    {
        AnnouncementWindow.Show(BuildBlockMessage(hint), Session.Instance.Logout);
        
        return true;
    }
    
    protected bool HandleSpecifiedError_DeviceBlocked(string localizedMsg, string hint)
    {
        AnnouncementWindow.Show(BuildBlockMessage(hint), Session.Instance.Logout);
        
        return true;
    }
    
    /// <summary>
    /// Shows the server-supplied text; closing it logs out the session without clearing the queue
    /// first.
    /// </summary>
    protected bool HandleSpecifiedError_KickedOut(string localizedMsg, string hint)
    {
        NoticeWindow.Show(localizedMsg, new NoticeWindowCloseCallback(Session.Instance.Logout), NoticeWindow.NoticeType.Error);
        
        return true;
    }
    
    /// <summary>
    /// Same flow as KickedOut under a different code.
    /// </summary>
    protected bool HandleSpecifiedError_TimedOut(string localizedMsg, string hint)
    {
        NoticeWindow.Show(localizedMsg, new NoticeWindowCloseCallback(Session.Instance.Logout), NoticeWindow.NoticeType.Error);
        
        return true;
    }
    
    /// <summary>
    /// On close, refreshes the stage events and then leaves the battle without a prompt or reloads
    /// the world map, depending on the current scene. In any other scene only the refresh happens.
    /// </summary>
    protected bool HandleSpecifiedError_Adventure_EventIsOver(string localizedMsg, string hint)
    {
        NoticeWindow.Show(localizedMsg, new NoticeWindowCloseCallback(() =>
        {
            StageEventManager.Instance.Refresh(true, () =>
            {
                if (SceneLoader.Instance.CurrentSceneType == SceneType.Battle)
                {
                    BattlePlayer.Instance.ExitWithoutPrompt();
                }
                else if (SceneLoader.Instance.CurrentSceneType == SceneType.WorldMap)
                {
                    SceneLoader.Instance.Load(SceneType.WorldMap);
                }
            });
        }), NoticeWindow.NoticeType.Error);
        
        return true;
    }
    
    /// <summary>
    /// Lets other code trigger the same handling as a server SpecifiedError without a response, for
    /// example ForceHandleSpecifiedError("InventoryIsFull").
    /// </summary>
    public void ForceHandleSpecifiedError(string code, string hint = null)
    {
        string localizedMsg = StringResourceManager.localize("Error_" + code);
        
        if (!HandleSpecifiedError(code, hint, localizedMsg))
        {
            NoticeWindow.Show(localizedMsg, NoticeWindow.NoticeType.Error);
        }
    }

    /// <summary>
    /// Sends an error code to its handler; every handler listed here returns true. Unlisted codes
    /// return false so the caller shows its own notice. localizedMsg defaults to null when a caller
    /// omits it.
    /// </summary>
    protected bool HandleSpecifiedError(string code, string hint, string localizedMsg = null)
    {
        switch (code)
        {
            case "InvalidVersion":
                {
                    return HandleSpecifiedError_InvalidVersion(localizedMsg, hint);
                }
            case "InvalidBalanceVersion":
                {
                    return HandleSpecifiedError_InvalidBalanceVersion(localizedMsg, hint);
                }
            // WrongId and WrongPw share one handler.
            case "WrongId":
            case "WrongPw":
                {
                    return HandleSpecifiedError_WrongIdPw(localizedMsg, hint);
                }
            case "OverMaxNumMonsters":
                {
                    return HandleSpecifiedError_OverMaxNumMonsters(localizedMsg, hint);
                }
            case "NotEnoughTeamUpgradeSkill":
                {
                    return HandleSpecifiedError_NotEnoughTeamUpgradeSkill(localizedMsg, hint);
                }
            case "InventoryIsFull":
                {
                    return HandleSpecifiedError_InventoryIsFull(localizedMsg, hint);
                }
            case "NotEnoughGold":
                {
                    return HandleSpecifiedError_NotEnoughGold(localizedMsg, hint);
                }
            case "NotEnoughCrystal":
                {
                    return HandleSpecifiedError_NotEnoughCrystal(localizedMsg, hint);
                }
            case "BattleTimeCheat":
                {
                    return HandleSpecifiedError_BattleTimeCheat(localizedMsg, hint);
                }
            case "BattleSeedCheat":
                {
                    return HandleSpecifiedError_BattleSeedCheat(localizedMsg, hint);
                }
            case "MultiDeviceBlock":
                {
                    return HandleSpecifiedError_MultiDeviceBlock(localizedMsg, hint);
                }
            case "CreateAccountLimit":
                {
                    return HandleSpecifiedError_CreateAccountLimit(localizedMsg, hint);
                }
            case "AccountBlocked":
                {
                    return HandleSpecifiedError_AccountBlocked(localizedMsg, hint);
                }
            case "DeviceBlocked":
                {
                    return HandleSpecifiedError_DeviceBlocked(localizedMsg, hint);
                }
            case "KickedOut":
                {
                    return HandleSpecifiedError_KickedOut(localizedMsg, hint);
                }
            case "TimedOut":
                {
                    return HandleSpecifiedError_TimedOut(localizedMsg, hint);
                }
            case "Adventure_EventIsOver":
                {
                    return HandleSpecifiedError_Adventure_EventIsOver(localizedMsg, hint);
                }
            default:
                {
                    return false;
                }
        }
    }
    
    /* 탐사 */
    public void StartExplorerBattle(int nodeId, int tacticsUid, GameRequestCallback callback)
    {
        // Starts an explorer battle at a node with the chosen tactics. Offline mode does nothing.
        if(Session.Instance.OfflineMode) 
        {
            // Nothing to do
        }
        else   
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["nodeId"] = (LitJson.JsonData)nodeId;
            req["tacticsUid"] = (LitJson.JsonData)tacticsUid;
            
            this.Request(RequestType.StartExplorerBattle, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Reports an explorer battle result with the seed, time widened to double, win flag and score
    /// info.
    /// </summary>
    public void EndExplorerBattle(int nodeId, int randSeed, float battleTime, int winTeamFlag, string scoreInfo, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["nodeId"] = (LitJson.JsonData)nodeId;
            req["scoreInfo"] = (LitJson.JsonData)scoreInfo;
            req["randSeed"] = (LitJson.JsonData)randSeed;
            req["winTeamFlag"] = (LitJson.JsonData)winTeamFlag;
            req["battleTime"] = (LitJson.JsonData)(double)battleTime;
            
            this.Request(RequestType.EndExplorerBattle, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Advances the explorer turn for the team.
    /// </summary>
    public void NextExplorerTurn(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
           
            this.Request(RequestType.NextExplorerTurn, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Resets explorer mode for the team.
    /// </summary>
    public void ResetExplorerMode(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            
            this.Request(RequestType.ResetExplorerMode, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Only ids of 10 and above reach the server. Offline, id 9 adds 10 crystal and any other id
    /// keeps the balance.
    /// </summary>
    public void CompleteGameEvent(int gameEventId, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            if (gameEventId == 9)
            {
                resp["newCrystal"] = Session.Instance.teamInfo.crystal + 10;
            }
            else
            {
                resp["newCrystal"] = Session.Instance.teamInfo.crystal;
            }
            
            callback(ResponseType.OK, resp);
        }
        else if (gameEventId < 10)
        {
            // Online ids below 10 are answered locally with the current crystal balance, and
            // nothing is queued.
            var resp = new LitJson.JsonData();
            resp["newCrystal"] = Session.Instance.teamInfo.crystal;
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["gameEventId"] = (LitJson.JsonData)gameEventId;
            this.Request(RequestType.CompleteGameEvent, Session.Instance.UserId, req, callback);
        }
        
    }
    
    /// <summary>
    /// Fetches gold gotcha info for the team.
    /// </summary>
    public void GetGoldGotchaInfo(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.GetGoldGotchaInfo, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// useFree selects the free draw and is sent as a boolean.
    /// </summary>
    public void GoldGotcha(bool useFree, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["useFree"] = (LitJson.JsonData)useFree;
            this.Request(RequestType.GoldGotcha, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Requests a ten-draw gold gotcha; only the team name is sent.
    /// </summary>
    public void GoldGotcha10(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.GoldGotcha10, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Online this queues RequestType.GuildGetJoinGuildName. Offline it returns the locally stored
    /// guild name.
    /// </summary>
    public void GetJoinGuildName(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            resp["joinGuildName"] = (LitJson.JsonData)Session.Instance.teamInfo.joinGuildName;
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.GuildGetJoinGuildName, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// In offline mode the reply reports the current gold unchanged.
    /// </summary>
    public void CreateGuild(string guildName, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            resp["newGold"] = Session.Instance.teamInfo.gold;
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["guildName"] = guildName;
            this.Request(RequestType.GuildCreate, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Destroys the player's guild. In offline mode an empty OK reply is returned.
    /// </summary>
    public void DestroyGuild(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.GuildDestroy, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// In offline mode the reply keeps the current crystal balance.
    /// </summary>
    public void UnlockMark(int markType, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            resp["newCrystal"] = Session.Instance.teamInfo.crystal;
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["markType"] = (LitJson.JsonData)markType;
            this.Request(RequestType.GuildUnlockMark, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Changes the guild mark type.
    /// </summary>
    public void ChangeMark(int markType, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["markType"] = (LitJson.JsonData)markType;
            this.Request(RequestType.GuildChangeMark, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Changes the guild notice text.
    /// </summary>
    public void ChangeNotice(string notice, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["notice"] = (LitJson.JsonData)notice;
            this.Request(RequestType.GuildChangeNotice, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Sends the join type and minimum level as integers.
    /// </summary>
    public void ChangeJoinOption(int joinType, int joinReqLevel, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["joinType"] = (LitJson.JsonData)joinType;
            req["joinReqLevel"] = (LitJson.JsonData)joinReqLevel;
            this.Request(RequestType.GuildChangeJoinOption, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// tarRoleType is assigned through the implicit int conversion.
    /// </summary>
    public void ChangeMemberRoleType(string tarTeamName, int tarRoleType, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["tarTeamName"] = (LitJson.JsonData)tarTeamName;
            req["tarRoleType"] = tarRoleType;
            this.Request(RequestType.GuildChangeMemberRoleType, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Requests to join the named guild.
    /// </summary>
    public void GuildRequestJoin(string guildName, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["guildName"] = (LitJson.JsonData)guildName;
            this.Request(RequestType.GuildRequestJoin, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Withdraws a pending join request.
    /// </summary>
    public void GuildCancelRequestJoin(string guildName, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["guildName"] = (LitJson.JsonData)guildName;
            this.Request(RequestType.GuildCancelRequestJoin, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// tarTeamName is assigned through the implicit string conversion.
    /// </summary>
    public void GuildAcceptJoin(string tarTeamName, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["tarTeamName"] = tarTeamName;
            this.Request(RequestType.GuildAcceptJoin, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Refuses the named team's join request.
    /// </summary>
    public void GuildRefuseJoin(string tarTeamName, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["tarTeamName"] = (LitJson.JsonData)tarTeamName;
            this.Request(RequestType.GuildRefuseJoin, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Removes the named team from the guild.
    /// </summary>
    public void GuildDropOut(string tarTeamName, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["tarTeamName"] = (LitJson.JsonData)tarTeamName;
            this.Request(RequestType.GuildDropOut, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Leaves the current guild.
    /// </summary>
    public void GuildLeave(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.GuildLeave, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// In offline mode the deposit is subtracted from local gold in the reply; 5000 gold with a
    /// deposit of 1200 gives newGold 3800.
    /// </summary>
    public void GuildDepositGold(int gold, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            resp["newGold"] = (LitJson.JsonData)(Session.Instance.teamInfo.gold - gold);
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["gold"] = (LitJson.JsonData)gold;
            this.Request(RequestType.GuildDepositGold, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// In offline mode the reply reads GuildScene.Instance.GuildInfo, so the guild scene's info
    /// must be loaded.
    /// </summary>
    public void GuildUpgradeSkill(int skillType, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            resp["newGold"] = (LitJson.JsonData)(GuildScene.Instance.GuildInfo.goldBox.gold);
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["skillType"] = (LitJson.JsonData)skillType;
            this.Request(RequestType.GuildUpgradeSkill, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Invites the named team to the guild.
    /// </summary>
    public void GuildInviteToGuild(string tarTeamName, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["tarTeamName"] = (LitJson.JsonData)tarTeamName;
            this.Request(RequestType.GuildInviteToGuild, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// In offline mode a list of 100 guilds is made up, with weekly scores from 1000 down to 901.
    /// </summary>
    public void GuildGetList(int pageNo, string searchGuildName, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            List<GuildSchema> localGuildList = new List<GuildSchema>();
            for (int i = 0; i < 100; ++i)
            {
                var localGuild = new GuildSchema();
                localGuild._id = string.Format("길드 {0}", i+1);
                localGuild.markType = UnityEngine.Random.Range(1, 20);
                localGuild.weeklyScore = 1000 - i;
                localGuild.totalScore = localGuild.weeklyScore;
                localGuild.numMembers = UnityEngine.Random.Range(1, 10);
                localGuildList.Add(localGuild);
            }
            
            // pageNo counts from 1, with five guilds per page. Page 1 covers entries 0 to 4, page
            // 20 covers 95 to 99, and page 21 starts at 100, which the clamp turns into an empty
            // list.
            int startIdx = 5 * (pageNo - 1);
            int endIdx = startIdx + 5;
            if (endIdx >= localGuildList.Count)
                endIdx = localGuildList.Count;
            
            var resp = new LitJson.JsonData();
            resp["guildList"] = new LitJson.JsonData(LitJson.JsonType.Array);
            for (int i = startIdx; i < endIdx; ++i)
                resp["guildList"].Add(Serialize.toJson(localGuildList[i]));
            resp["remainedWeeklyScoreResetTime"] = (LitJson.JsonData)1000000;
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["pageNo"] = (LitJson.JsonData)pageNo;
            req["searchGuildName"] = (LitJson.JsonData)searchGuildName;
            this.Request(RequestType.GuildGetList, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// In offline mode the reply lists one leader entry followed by ten members.
    /// </summary>
    public void GuildGetMemberInfos(string guildName, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            
            var memberInfos = new LitJson.JsonData(LitJson.JsonType.Array);
            // When guildName is the player's own guild, the leader entry is the player's team with
            // its main tactics battle power. Otherwise it is a fixed "GuildMaster" entry.
            if (Session.Instance.teamInfo.joinGuildName == guildName)
            {
                var memberInfo = new GuildMemberInfo();
                memberInfo.teamName = Session.Instance.TeamName;
                memberInfo.teamBattlePower = Session.Instance.teamInfo.getBattlePower(Session.Instance.teamInfo.getMainTactics());
                memberInfo.level = Session.Instance.teamInfo.level;
                memberInfo.roleType = 1;
                var monster = Core.Sandbox.testGotchaMonster(1);
                memberInfo.avatar = new AvatarSchema()
                {
                    monsterUid = monster._id,
                    raceType = monster.raceType,
                    roleType = monster.roleType,
                    grade = monster.grade,
                };
                memberInfos.Add(Serialize.toJson(memberInfo));
            }
            else
            {
                var memberInfo = new GuildMemberInfo();
                memberInfo.teamName = "GuildMaster";
                memberInfo.teamBattlePower = 9999;
                memberInfo.level = 50;
                memberInfo.roleType = 1;
                var monster = Core.Sandbox.testGotchaMonster(1);
                memberInfo.avatar = new AvatarSchema()
                {
                    monsterUid = monster._id,
                    raceType = monster.raceType,
                    roleType = monster.roleType,
                    grade = monster.grade,
                };
                memberInfos.Add(Serialize.toJson(memberInfo));
            }
            
            // Ten more members named "1" to "10", all with roleType 20.
            for (int i = 0; i < 10; ++i)
            {
                var memberInfo = new GuildMemberInfo();
                memberInfo.teamName = (i + 1).ToString();
                memberInfo.teamBattlePower = UnityEngine.Random.Range(1000, 2000);
                memberInfo.level = UnityEngine.Random.Range(10, 30);
                memberInfo.roleType = 20;
                var monster = Core.Sandbox.testGotchaMonster(1);
                memberInfo.avatar = new AvatarSchema()
                {
                    monsterUid = monster._id,
                    raceType = monster.raceType,
                    roleType = monster.roleType,
                    grade = monster.grade,
                };
                memberInfos.Add(Serialize.toJson(memberInfo));
            }
            
            resp["memberInfos"] = memberInfos;
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["guildName"] = (LitJson.JsonData)guildName;
            this.Request(RequestType.GuildGetMemberInfos, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// In offline mode ten requesters named "1" to "10" are made up.
    /// </summary>
    public void GuildGetMemberRequesterInfos(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            
            var memberRequesterInfos = new LitJson.JsonData(LitJson.JsonType.Array);
            for (int i = 0; i < 10; ++i)
            {
                var memberInfo = new GuildMemberInfo();
                memberInfo.teamName = (i + 1).ToString();
                memberInfo.teamBattlePower = UnityEngine.Random.Range(1000, 2000);
                memberInfo.level = UnityEngine.Random.Range(10, 30);
                var monster = Core.Sandbox.testGotchaMonster(1);
                memberInfo.avatar = new AvatarSchema()
                {
                    monsterUid = monster._id,
                    raceType = monster.raceType,
                    roleType = monster.roleType,
                    grade = monster.grade,
                };
                memberRequesterInfos.Add(Serialize.toJson(memberInfo));
            }
            
            resp["memberRequesterInfos"] = memberRequesterInfos;
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.GuildGetMemberRequesterInfos, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// In offline mode the gold box holds 1000 gold and a made-up deposit history.
    /// </summary>
    public void GetGuildGoldBoxInfo(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            
            var goldBox = new GuildGoldBoxSchema();
            goldBox.gold = 1000;
            // 112 records dated up to 216 000 000 ms, which is 60 hours, before now, with changes
            // of 1000 to 99 999.
            for (int i = 0; i < 112; ++i)
            {
                var record = new GuildGoldBoxRecordSchema();
                record.teamName = (i + 1).ToString();
                record.recDate = TimeUtil.GetCurrentServerTick() - UnityEngine.Random.Range(0, 216000000);
                record.change = UnityEngine.Random.Range(1000, 100000);
                goldBox.recordList.Add(record);
            }
            
            resp["goldBox"] = Serialize.toJson(goldBox);
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.GuildGetGoldBoxInfo, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// In offline mode a fixed guild description is built around the requested name, and
    /// joinGuildName is empty.
    /// </summary>
    public void GuildGetBasicInfo(string guildName, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            
            var guild = new GuildSchema();
            guild._id = guildName;
            guild.markType = 1;
            guild.numMembers = 1;
            guild.numMemberRequesters = 10;
            guild.joinReqLevel = 1;
            guild.joinType = 1;
            guild.notice = "테스트 공지";
            guild.unlockGuildMarkTypes.Add(1);
            guild.totalScore = 1000;
            guild.totalRank = 100;
            guild.weeklyScore = 500;
            guild.weeklyRank = 50;
            guild.totalGuildNum = 1000;
            resp["guildInfo"] = Serialize.toJson(guild);
            
            resp["joinGuildName"] = (LitJson.JsonData)string.Empty;
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["guildName"] = (LitJson.JsonData)guildName;
            this.Request(RequestType.GuildGetBasicInfo, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Online, the score type goes out as its integer value.
    /// </summary>
    public void GetMyGuildRankList(GuildScoreType type, int limitCount, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            
            var rankList = new LitJson.JsonData(LitJson.JsonType.Array);
            
            // In offline mode ten rows are built around the player's guild: "100" to "104" with
            // scores 900 to 896, the player's guild at 895, then "106" to "109" with 894 to 891,
            // reported as rank 100 of 1000.
            for (int i = 100; i < 105; ++i)
            {
                var item = new LitJson.JsonData();
                item["guildName"] = (LitJson.JsonData)i.ToString();
                item["score"] = (LitJson.JsonData)(1000 - i);
                rankList.Add(item);
            }
            
            int totalScore = 0;
            totalScore = 895;
            var mine = new LitJson.JsonData();
            mine["guildName"] = (LitJson.JsonData)Session.Instance.teamInfo.joinGuildName;
            mine["score"] = (LitJson.JsonData)totalScore;
            rankList.Add(mine);
            
            for (int i = 106; i < 110; ++i)
            {
                var item = new LitJson.JsonData();
                item["guildName"] = (LitJson.JsonData)i.ToString();
                item["score"] = (LitJson.JsonData)(1000 - i);
                rankList.Add(item);
            }
            
            resp["rankList"] = rankList;
            resp["myScore"] = (LitJson.JsonData)totalScore;
            resp["myRankNo"] = (LitJson.JsonData)100;
            resp["totalCount"] = (LitJson.JsonData)1000;
            resp["remainedWeeklyScoreResetTime"] = (LitJson.JsonData)10620000L;
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["limitCount"] = (LitJson.JsonData)limitCount;
            req["scoreType"] = (LitJson.JsonData)(int)type;
            this.Request(RequestType.GetMyGuildRankList, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// In offline mode pageNo is not used, and limitCount rows named "0" upward are returned with
    /// scores counting down from 1000.
    /// </summary>
    public void GetTopGuildRankList(GuildScoreType type, int pageNo, int limitCount, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            
            var rankList = new LitJson.JsonData(LitJson.JsonType.Array);
            
            for (int i = 0; i < limitCount; ++i)
            {
                var item = new LitJson.JsonData();
                item["guildName"] = (LitJson.JsonData)i.ToString();
                item["score"] = (LitJson.JsonData)(1000 - i);
                rankList.Add(item);
            }
            
            resp["rankList"] = rankList;
            resp["totalCount"] = (LitJson.JsonData)1000;
            resp["remainedWeeklyScoreResetTime"] = (LitJson.JsonData)10620000L;
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["pageNo"] = (LitJson.JsonData)pageNo;
            req["limitCount"] = (LitJson.JsonData)limitCount;
            req["scoreType"] = (LitJson.JsonData)(int)type;
            this.Request(RequestType.GetTopGuildRankList, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// In offline mode the reply root is an array of seven guild coin products. Online, the request
    /// body is empty, with no teamName.
    /// </summary>
    public void GetGuildStoreItemList(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData(LitJson.JsonType.Array);
            
            resp.Add(LocalGuildProductGenerator.createMonGotcha("gs_mongotcha_001", 1, 4, 300));
            resp.Add(LocalGuildProductGenerator.createGold("gs_gold_001", 16000, 0, 100));
            resp.Add(LocalGuildProductGenerator.createGold("gs_gold_002", 32000, 3000, 200));
            resp.Add(LocalGuildProductGenerator.createEnergy("gs_energy_001", 10, 0, 100));
            resp.Add(LocalGuildProductGenerator.createEnergy("gs_energy_002", 20, 2, 200));
            resp.Add(LocalGuildProductGenerator.createFastGold("gs_fastgold_001", 2, 150, 1, 500));
            resp.Add(LocalGuildProductGenerator.createFastMExp("gs_fastmexp_001", 2, 150, 2, 500));
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            this.Request(RequestType.GetGuildStoreItemList, Session.Instance.UserId, new LitJson.JsonData(), callback);
        }
    }
    
    /// <summary>
    /// Builds offline guild store entries. Each has productId, productType and priceGuildCoin plus
    /// type-specific fields.
    /// </summary>
    class LocalGuildProductGenerator
    {
        /// <summary>
        /// Gotcha entries carry the monster grade range instead of an amount.
        /// </summary>
        public static LitJson.JsonData createMonGotcha(string productId, int minGrade, int maxGrade, int priceGuildCoin)
        {
            LitJson.JsonData productData = new LitJson.JsonData();
            productData["productId"] = productId;
            productData["productType"] = "mongotcha";
            productData["monsterGradeMin"] = (LitJson.JsonData)minGrade;
            productData["monsterGradeMax"] = (LitJson.JsonData)maxGrade;
            productData["priceGuildCoin"] = (LitJson.JsonData)priceGuildCoin;
            return productData;
        }
        
        /// <summary>
        /// Gold entries carry an amount and a bonus.
        /// </summary>
        public static LitJson.JsonData createGold(string productId, int amount, int bonus, int priceGuildCoin)
        {
            LitJson.JsonData productData = new LitJson.JsonData();
            productData["productId"] = productId;
            productData["productType"] = "gold";
            productData["amount"] = (LitJson.JsonData)amount;
            productData["bonus"] = (LitJson.JsonData)bonus;
            productData["priceGuildCoin"] = (LitJson.JsonData)priceGuildCoin;
            return productData;
        }

        /// <summary>
        /// Energy entries carry an amount and a bonus.
        /// </summary>
        public static LitJson.JsonData createEnergy(string productId, int amount, int bonus, int priceGuildCoin)
        {
            LitJson.JsonData productData = new LitJson.JsonData();
            productData["productId"] = productId;
            productData["productType"] = "energy";
            productData["amount"] = (LitJson.JsonData)amount;
            productData["bonus"] = (LitJson.JsonData)bonus;
            productData["priceGuildCoin"] = (LitJson.JsonData)priceGuildCoin;
            return productData;
        }
        
        /// <summary>
        /// rate and type are passed through as integers.
        /// </summary>
        public static LitJson.JsonData createFastGold(string productId, int amount, int rate, int type, int priceGuildCoin)
        {
            LitJson.JsonData productData = new LitJson.JsonData();
            productData["productId"] = productId;
            productData["productType"] = "fastgold";
            productData["amount"] = (LitJson.JsonData)amount;
            productData["rate"] = (LitJson.JsonData)rate;
            productData["type"] = (LitJson.JsonData)type;
            productData["priceGuildCoin"] = (LitJson.JsonData)priceGuildCoin;
            return productData;
        }
        
        /// <summary>
        /// Same fields as the fast gold entries, under productType "fastmexp".
        /// </summary>
        public static LitJson.JsonData createFastMExp(string productId, int amount, int rate, int type, int priceGuildCoin)
        {
            LitJson.JsonData productData = new LitJson.JsonData();
            productData["productId"] = productId;
            productData["productType"] = "fastmexp";
            productData["amount"] = (LitJson.JsonData)amount;
            productData["rate"] = (LitJson.JsonData)rate;
            productData["type"] = (LitJson.JsonData)type;
            productData["priceGuildCoin"] = (LitJson.JsonData)priceGuildCoin;
            return productData;
        }
    }
    
    /// <summary>
    /// In offline mode the reply sets the guild coin balance to 0.
    /// </summary>
    public void BuyProductWithGuildCoin(string productId, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            resp["newGuildCoin"] = (LitJson.JsonData)(0);
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["productId"] = (LitJson.JsonData)productId;
            this.Request(RequestType.BuyProductWithGuildCoin, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Fetches raid info for the team. Offline mode does nothing.
    /// </summary>
    public void GetRaidInfo(GameRequestCallback callback)
    {
        if(Session.Instance.OfflineMode)
        {
            // Nothing to do
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.GetRaidInfo, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// In offline mode the reply spends one energy and returns a random seed from 0 to 9999.
    /// </summary>
    public void StartRaidBattle(string raidUid, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            resp["randSeed"] = (LitJson.JsonData)(UnityEngine.Random.Range(0, 10000));
            resp["curEnergy"] = (LitJson.JsonData)(Session.Instance.teamInfo.curEnergy - 1);
            resp["lastUseEnergyTime"] = (LitJson.JsonData)(TimeUtil.GetCurrentServerTick());
            resp["canUseFastPlay"] = (LitJson.JsonData)(true);
            resp["curTick"] = (LitJson.JsonData)(TimeUtil.GetCurrentServerTick());
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["raidUid"] = (LitJson.JsonData)raidUid;
            
            this.Request(RequestType.StartRaidBattle, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// The five shield reductions travel as separate fields, decShield1 to decShield5. The offline
    /// reply is a fixed set of totals and ranks.
    /// </summary>
    public void EndRaidBattle(string raidUid, int addPoint, int addDamage, int decShield1, int decShield2, int decShield3, int decShield4, int decShield5, int randSeed, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            resp["totalDamage"] = (LitJson.JsonData)555555;
            resp["memberRank"] = (LitJson.JsonData)50;
            resp["memberRankPercentile"] = (LitJson.JsonData)0.1f;
            resp["memberPoint"] = (LitJson.JsonData)555;
            resp["guildRank"] = (LitJson.JsonData)30;
            resp["guildRankPercentile"] = (LitJson.JsonData)0.9f;
            resp["guildTotalPoint"] = (LitJson.JsonData)6553;
            resp["shield1"] = (LitJson.JsonData)5000;
            resp["shield2"] = (LitJson.JsonData)10000;
            resp["shield3"] = (LitJson.JsonData)20000;
            resp["shield4"] = (LitJson.JsonData)0;
            resp["shield5"] = (LitJson.JsonData)0;
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["raidUid"] = (LitJson.JsonData)raidUid;
            req["addPoint"] = (LitJson.JsonData)addPoint;
            req["addDamage"] = (LitJson.JsonData)addDamage;
            req["decShield1"] = (LitJson.JsonData)decShield1;
            req["decShield2"] = (LitJson.JsonData)decShield2;
            req["decShield3"] = (LitJson.JsonData)decShield3;
            req["decShield4"] = (LitJson.JsonData)decShield4;
            req["decShield5"] = (LitJson.JsonData)decShield5;
            req["randSeed"] = (LitJson.JsonData)randSeed;
            this.Request(RequestType.EndRaidBattle, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Makes up the same helper list as GetHelperList in offline mode. Online it uses the raid
    /// helper request type.
    /// </summary>
    public void GetRaidHelperList(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            var helperList = new LitJson.JsonData(LitJson.JsonType.Array);
            for (int i = 0; i < 10; ++i)
            {
                var helperInfo = new HelperInfo();
                helperInfo.teamName = string.Format("Guest {0}", i);
                helperInfo.teamLevel = UnityEngine.Random.Range(1, 30);
                helperInfo.teamBattlePower = UnityEngine.Random.Range(100, 1000);
                var monster = Core.Sandbox.testGotchaMonster(1);
                helperInfo.avatar.raceType = monster.raceType;
                helperInfo.avatar.roleType = monster.roleType;
                helperInfo.avatar.grade = monster.grade;
                helperInfo.avatarLevel = UnityEngine.Random.Range(1, 30);
                helperInfo.avatarBattlePower = UnityEngine.Random.Range(100, 1000);
                helperInfo.isAdventurer = (UnityEngine.Random.Range(1, 100) > 50) ? true : false;
                if(UnityEngine.Random.Range(0, 100) < 50)
                {
                    helperInfo.lastHelpTime = TimeUtil.GetCurrentServerTick() - UnityEngine.Random.Range(60000, 3600000);
                }
                
                helperList.Add(Serialize.toJson(helperInfo));
            }
            resp["helperInfoList"] = helperList;
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.GetRaidHelperList, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Offline rows match GetMyGuildRankList but use totalPoint plus a random totalDamage.
    /// </summary>
    public void GetMyRaidGuildRankList(string raidUid, int limitCount, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            
            var rankList = new LitJson.JsonData(LitJson.JsonType.Array);
            
            for (int i = 100; i < 105; ++i)
            {
                var item = new LitJson.JsonData();
                item["guildName"] = (LitJson.JsonData)i.ToString();
                item["totalPoint"] = (LitJson.JsonData)(1000 - i);
                item["totalDamage"] = (LitJson.JsonData)(UnityEngine.Random.Range(100000, 99999999));
                rankList.Add(item);
            }
            
            int totalScore = 0;
            totalScore = 895;
            var mine = new LitJson.JsonData();
            mine["guildName"] = (LitJson.JsonData)Session.Instance.teamInfo.joinGuildName;
            mine["totalPoint"] = (LitJson.JsonData)totalScore;
            mine["totalDamage"] = (LitJson.JsonData)(UnityEngine.Random.Range(100000, 99999999));
            rankList.Add(mine);
            
            for (int i = 106; i < 110; ++i)
            {
                var item = new LitJson.JsonData();
                item["guildName"] = (LitJson.JsonData)i.ToString();
                item["totalPoint"] = (LitJson.JsonData)(1000 - i);
                item["totalDamage"] = (LitJson.JsonData)(UnityEngine.Random.Range(100000, 99999999));
                rankList.Add(item);
            }
            
            resp["rankList"] = rankList;
            resp["myScore"] = (LitJson.JsonData)totalScore;
            resp["myRankNo"] = (LitJson.JsonData)100;
            resp["totalCount"] = (LitJson.JsonData)1000;
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["raidUid"] = raidUid;
            req["limitCount"] = (LitJson.JsonData)limitCount;
            this.Request(RequestType.GetMyRaidGuildRankList, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// In offline mode pageNo is not used, and limitCount rows are returned.
    /// </summary>
    public void GetTopRaidGuildRankList(string raidUid, int pageNo, int limitCount, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            
            var rankList = new LitJson.JsonData(LitJson.JsonType.Array);
            
            for (int i = 0; i < limitCount; ++i)
            {
                var item = new LitJson.JsonData();
                item["guildName"] = (LitJson.JsonData)i.ToString();
                item["totalPoint"] = (LitJson.JsonData)(1000 - i);
                item["totalDamage"] = (LitJson.JsonData)(UnityEngine.Random.Range(100000, 99999999));
                rankList.Add(item);
            }
            
            resp["rankList"] = rankList;
            resp["totalCount"] = (LitJson.JsonData)1000;
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["raidUid"] = (LitJson.JsonData)raidUid;
            req["pageNo"] = (LitJson.JsonData)pageNo;
            req["limitCount"] = (LitJson.JsonData)limitCount;
            this.Request(RequestType.GetTopRaidGuildRankList, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// In offline mode the rows have team names and random battle counts, with the player's team at
    /// 895 points in the middle.
    /// </summary>
    public void GetRaidParticipantsRankList(string raidUid, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            
            var rankList = new LitJson.JsonData(LitJson.JsonType.Array);
            
            for (int i = 100; i < 105; ++i)
            {
                var item = new LitJson.JsonData();
                item["teamName"] = (LitJson.JsonData)i.ToString();
                item["point"] = (LitJson.JsonData)(1000 - i);
                item["battleCount"] = (LitJson.JsonData)UnityEngine.Random.Range(1, 10);
                rankList.Add(item);
            }
            
            int totalScore = 0;
            totalScore = 895;
            var mine = new LitJson.JsonData();
            mine["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            mine["point"] = (LitJson.JsonData)totalScore;
            mine["battleCount"] = (LitJson.JsonData)UnityEngine.Random.Range(1, 10);
            rankList.Add(mine);
            
            
            for (int i = 106; i < 110; ++i)
            {
                var item = new LitJson.JsonData();
                item["teamName"] = (LitJson.JsonData)i.ToString();
                item["point"] = (LitJson.JsonData)(1000 - i);
                item["battleCount"] = (LitJson.JsonData)UnityEngine.Random.Range(1, 10);
                rankList.Add(item);
            }
            
            resp["rankList"] = rankList;
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["raidUid"] = raidUid;
            this.Request(RequestType.GetRaidParticipantsRankList, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// In offline mode the reply adds 20 crystal and returns empty reward arrays with seed 0.
    /// </summary>
    public void GetRaidMemberReward(string raidUid, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            
            resp["newGold"] = (LitJson.JsonData)(Session.Instance.teamInfo.gold);
            resp["newCrystal"] = (LitJson.JsonData)(Session.Instance.teamInfo.crystal + 20);
            resp["addedItems"] = new LitJson.JsonData(LitJson.JsonType.Array);
            resp["monsterRewards"] = new LitJson.JsonData(LitJson.JsonType.Array);
            resp["seed"] = (LitJson.JsonData)(0);
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["raidUid"] = (LitJson.JsonData)raidUid;
            this.Request(RequestType.GetRaidMemberReward, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// In offline mode the reply grants 100 guild coin.
    /// </summary>
    public void GetRaidGuildReward(string raidUid, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            
            resp["newGuildCoin"] = (LitJson.JsonData)100;
            resp["incGuildCoin"] = (LitJson.JsonData)100;
            callback(ResponseType.OK, resp);
        }
        else
        {
            var req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["raidUid"] = (LitJson.JsonData)raidUid;
            
            this.Request(RequestType.GetRaidGuildReward, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Chooses the wire form of the payload. Ten login and setup types are sent as plain JSON. Any
    /// other type is plain only when its target game server is marked skipPacketEncodeDecode, and
    /// otherwise goes through API.Instance.encrypt.
    /// </summary>
    private static string Encrypt(GameRequest req)
    {
        if (req.type == RequestType.LoginExchangeKey || req.type == RequestType.GetServerStatus ||
            req.type == RequestType.CheckCreateAccountLimit || 
            req.type == RequestType.VerifyAccount || req.type == RequestType.CreateAccount || req.type == RequestType.LoginAccount || 
            req.type == RequestType.GetBalanceData || req.type == RequestType.GetAccountIdPwByTeamName || req.type == RequestType.DuplicateAccount ||
            req.type == RequestType.GetAccountInfoWithUniAccount
            )
        {            
            return req.data.ToJson(false, true);
        }
        
        // GetServerList skips the game server lookup because it targets the login server, so it is
        // always encrypted.
        if (req.type != RequestType.GetServerList)
        {
            GameServerInfo gameServer = ServerList.Instance.GetServerInfo(req.serverName);
            if (gameServer.skipPacketEncodeDecode)
            {
                return req.data.ToJson(false, true);
            }
        }
        
        // The JSON at this point holds the common fields added by ProcessRequest, but not userId
        // or retried, which are set afterwards.
        return API.Instance.encrypt(new StringBuilder(req.data.ToJson(false, true)));
    }

    /// <summary>
    /// Counterpart of Encrypt for replies. GetBalanceData is missing from the plain list because
    /// ProcessRequest handles that reply before calling Decrypt. Plain replies are decoded from the
    /// bytes as UTF-8; encrypted ones are passed as text to API.Instance.decrypt.
    /// </summary>
    private static string Decrypt(GameRequest req, byte[] data, string text)
    {
        if (req.type == RequestType.LoginExchangeKey || req.type == RequestType.GetServerStatus ||
            req.type == RequestType.CheckCreateAccountLimit || 
            req.type == RequestType.VerifyAccount || req.type == RequestType.CreateAccount || req.type == RequestType.LoginAccount || 
            req.type == RequestType.GetAccountIdPwByTeamName || req.type == RequestType.DuplicateAccount ||
            req.type == RequestType.GetAccountInfoWithUniAccount
            )
        {
            return Encoding.UTF8.GetString(data);
        }


        if (req.type != RequestType.GetServerList)
        {
            GameServerInfo gameServer = ServerList.Instance.GetServerInfo(req.serverName);
            if (gameServer.skipPacketEncodeDecode)
            {
                return Encoding.UTF8.GetString(data);
            }
        }
        string ret = API.Instance.decrypt(text);
        return ret;
    }
    //////////////////////////////////////////////////////////////////////////
    //// Event
    protected void OnLogout_ServiceEvent()
    {
        // Resets the event timers so the next session behaves as if no check had run. The first
        // ShouldParticipateLoginGiftEvent and ShouldCheckEventImage calls return true, a new
        // image-check shift is drawn, and the call count starts again.
        _lastParticipateLoginGiftEventDate = new DateTime(0);
        _lastCheckEventImageDate = new DateTime(0);
        _lastCheckEventImageDateShift = -1;
        _checkEventImageCount = 0;
    }
    
    ////////////////////////////////////////////////////////////////////////////
    // SessionServerOperation
    public void GetDailyReward(GameRequestCallback callback)
    {
        // In offline mode one random reward is applied in the reply, and the date and counter
        // fields are zero.
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            // rewardRnd from 0 to 3 picks exactly one reward: 0 adds 10 energy, 1 adds 1000 gold,
            // 2 adds 10 crystal and 3 adds 10 honor points. The other balances are reported
            // unchanged.
            int rewardRnd = UnityEngine.Random.Range(0, 4);        

            resp["newLastDailyRewardDate"] = (LitJson.JsonData)0;
            resp["newDailyRewardCounter"] = (LitJson.JsonData)0;
            resp["newEnergy"] = (LitJson.JsonData)(Session.Instance.teamInfo.curEnergy + ((rewardRnd == 0) ? 10 : 0));
            resp["newLastUseEnergyTime"] = (LitJson.JsonData)0;
            resp["newGold"] = (LitJson.JsonData)(Session.Instance.teamInfo.gold + ((rewardRnd == 1) ? 1000 : 0));
            resp["newCrystal"] = (LitJson.JsonData)(Session.Instance.teamInfo.crystal + ((rewardRnd == 2) ? 10 : 0));
            resp["newHonorPoint"] = (LitJson.JsonData)(Session.Instance.teamInfo.honorPoint + ((rewardRnd == 3) ? 10 : 0));
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.GetDailyReward, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Sends an empty body. In offline mode an empty OK reply is returned.
    /// </summary>
    public void GetNoticeMessageList(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            this.Request(RequestType.GetNoticeMessageList, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Sends an empty body apart from the common fields.
    /// </summary>
    public void GetEventImageUrlList(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();

            this.Request(RequestType.GetEventImageUrlList, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// In offline mode curTick comes from TimeUtil.GetCurrentTick, while the other offline event
    /// lists use the server tick.
    /// </summary>
    public void GetStageEventList(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            
            resp["curTick"] = (LitJson.JsonData)TimeUtil.GetCurrentTick();
            
            resp["events"] = new LitJson.JsonData(LitJson.JsonType.Array);
            resp["dungeonSchedules"] = new LitJson.JsonData(LitJson.JsonType.Array);

            
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            
            this.Request(RequestType.GetStageEventList, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// In offline mode the reply is an empty events array with the server tick.
    /// </summary>
    public void GetIapEventList(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            
            resp["curTick"] = (LitJson.JsonData)TimeUtil.GetCurrentServerTick();
            
            resp["events"] = new LitJson.JsonData(LitJson.JsonType.Array);
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            
            this.Request(RequestType.GetIapEventList, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Same offline reply as GetIapEventList. Online, no teamName is sent.
    /// </summary>
    public void GetSpecialSalesList(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            
            resp["curTick"] = (LitJson.JsonData)TimeUtil.GetCurrentServerTick();
            
            resp["events"] = new LitJson.JsonData(LitJson.JsonType.Array);
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            
            this.Request(RequestType.GetSpecialSalesList, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Limits login gift participation by the wall clock and stores the time of each true result.
    /// </summary>
    public bool ShouldParticipateLoginGiftEvent()
    {
        DateTime now = DateTime.Now;
        
        // True when the stored time differs in date or hour, or when 10 whole minutes have passed.
        // Last 14:03 and now 14:12 is 9 minutes in the same hour, so false; 14:13 gives 10, so
        // true; 15:00 is a new hour, so true.
        var delta = now.Ticks - _lastParticipateLoginGiftEventDate.Ticks;
        long minuteDelta = delta / TimeSpan.TicksPerMinute;
        
        if (_lastParticipateLoginGiftEventDate.Year != now.Year ||
            _lastParticipateLoginGiftEventDate.Month != now.Month ||
            _lastParticipateLoginGiftEventDate.Day != now.Day ||
            _lastParticipateLoginGiftEventDate.Hour != now.Hour ||
            minuteDelta >= 10)
        {
            _lastParticipateLoginGiftEventDate = now;
            
            return true;
        }
        
        return false;
    }
    
    /// <summary>
    /// In offline mode the reply sets noEvent to true.
    /// </summary>
    public void ParticipateLoginGiftEvent(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            resp["noEvent"] = (LitJson.JsonData)true;
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.ParticipateLoginGiftEvent, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Has no offline branch and always queues a request.
    /// </summary>
    public void CheckIapEventLimit(string productId, string eventId, GameRequestCallback callback)
    {
        LitJson.JsonData req = new LitJson.JsonData();
        req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
        req["productId"] = (LitJson.JsonData)productId;
        req["eventId"] = (LitJson.JsonData)eventId;
        this.Request(RequestType.CheckIapEventLimit, Session.Instance.UserId, req, callback);
    }
    
    /// <summary>
    /// Sends the coupon code as given.
    /// </summary>
    public void UseCoupon(string code, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["code"] = code;
            this.Request(RequestType.UseCoupon, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Sends the push registration id from PushService and the flag. Unlike most calls here, it
    /// sends no teamName.
    /// </summary>
    public void SetPushActive(bool isActive, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["regId"] = (LitJson.JsonData)PushService.GetRegId();
            req["isActive"] = (LitJson.JsonData)isActive;
            
            this.Request(RequestType.SetPushActive, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Sends the phone number as given.
    /// </summary>
    public void SetPhoneNumber(string phoneNumber, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["phoneNumber"] = phoneNumber;
            this.Request(RequestType.SetPhoneNumber, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Counts every call, even those returning false, and allows the check at most once per shifted
    /// clock hour.
    /// </summary>
    public bool ShouldCheckEventImage(out int checkEventImageCount)
    {
        _checkEventImageCount++;
        checkEventImageCount = _checkEventImageCount;
        DateTime now = DateTime.Now;
        
        if (_lastCheckEventImageDateShift == -1)
        {
            _lastCheckEventImageDateShift = UnityEngine.Random.Range(0, 3600000);
        }
        
        now = now.AddTicks(_lastCheckEventImageDateShift * TimeSpan.TicksPerMillisecond);
        
        // The Ticks == 0 test makes the first call after startup or logout return true even when
        // the shifted time falls in hour 0, the same hour DateTime(0) has.
        if (_lastCheckEventImageDate.Ticks == 0 || _lastCheckEventImageDate.Hour != now.Hour)
        {
            _lastCheckEventImageDate = now;
            
            return true;
        }
        
        return false;
    }
    
    /// <summary>
    /// Draws an event monster for the given event id.
    /// </summary>
    public void GotchaEventMonster(string eventId, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["eventId"] = eventId;
            this.Request(RequestType.GotchaEventMonster, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Draws an event item for the given event id.
    /// </summary>
    public void GotchaEventItem(string eventId, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["eventId"] = eventId;
            this.Request(RequestType.GotchaEventItem, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Builds one roulette entry with its type as an integer, its x and y position and its chance.
    /// </summary>
    public static LitJson.JsonData CreateDailyRouletteItem(Core.DailyRouletteItemType itemType, int x, int y, int chance)
    {
        LitJson.JsonData item = new LitJson.JsonData();
        item["type"] = (LitJson.JsonData)((int)itemType);
        item["x"] = (LitJson.JsonData)x;
        item["y"] = (LitJson.JsonData)y;
        item["chance"] = (LitJson.JsonData)chance;

        return item;
    }
    
    /// <summary>
    /// In offline mode the items come from the balance roulette table, with a 10-minute expiration
    /// and one remaining chance.
    /// </summary>
    public void GetDailyRouletteInfo(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();

            Core.DailyRoulette dr = BalanceManager.getDailyRoulette().dailyRoulette;
            LitJson.JsonData items = new LitJson.JsonData(LitJson.JsonType.Array);
            foreach(Core.DailyRouletteUnitInfo dailyRouletteUnit in dr.units)
            {
                items.Add(CreateDailyRouletteItem((Core.DailyRouletteItemType)dailyRouletteUnit.type, dailyRouletteUnit.x, dailyRouletteUnit.y, dailyRouletteUnit.chance));
            }
            
            resp["items"] = items;
            resp["expiration"] = (LitJson.JsonData)(TimeUtil.GetCurrentServerTick() + 600000L); // +10min
            resp["remainChances"] = (LitJson.JsonData)(1);
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;

            this.Request(RequestType.GetDailyRouletteInfo, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// In offline mode the pick uses the item schemas of DailyRouletteWindow.ActiveWindow, so that
    /// window must be open.
    /// </summary>
    public void PickDailyRouletteItem(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            
            // The seed is the current millisecond, 0 to 999, and remainChances is reported as the
            // local count plus one.
            var millisec = DateTime.Now.Millisecond;
            resp["selected"] = (LitJson.JsonData)Core.Reward.PickDailyRouletteItem(DailyRouletteWindow.ActiveWindow.itemSchemas, (int)millisec);
            resp["remainChances"] = (LitJson.JsonData)(Session.Instance.teamInfo.dailyRouletteChances + 1);
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            
            this.Request(RequestType.PickDailyRouletteItem, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// storeType selects which store to read.
    /// </summary>
    public void GetStoreInfos(int storeType, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["storeType"] = (LitJson.JsonData)storeType;
            this.Request(RequestType.GetStoreInfos, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// Identifies the product by store type, store revision and slot index.
    /// </summary>
    public void BuyStoreProduct(int storeType, int revisionId, int slotIdx, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["storeType"] = (LitJson.JsonData)storeType;
            req["storeRevisionId"] = (LitJson.JsonData)revisionId;
            req["slotIdx"] = (LitJson.JsonData)slotIdx;
            this.Request(RequestType.BuyStoreProduct, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Refreshes the given store.
    /// </summary>
    public void RefreshStore(int storeType, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["storeType"] = (LitJson.JsonData)storeType;
            this.Request(RequestType.RefreshStore, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Fetches survival info for the team. Offline mode does nothing.
    /// </summary>
    public void GetSurvivalInfo(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {

        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            this.Request(RequestType.GetSurvivalInfo, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// The helper key is left out when no helper team is given.
    /// </summary>
    public void StartSurvivalBattle(string survivalUid, string helperTeamName, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {

        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["survivalUid"] = (LitJson.JsonData)survivalUid;
            if (!string.IsNullOrEmpty(helperTeamName))
            {
                req["helperTeamName"] = (LitJson.JsonData)helperTeamName;
                
            }
            this.Request(RequestType.StartSurvivalBattle, Session.Instance.UserId, req, callback);
        }
    }


    /// <summary>
    /// The score is sent under addScore. The helper name and report are always sent, even when
    /// empty.
    /// </summary>
    public void EndSurvivalBattle(string survivalUid, int randSeed, float battleTime, int score, string helperTeamName, string report, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {

        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["survivalUid"] = (LitJson.JsonData)survivalUid;
            req["randSeed"] = (LitJson.JsonData)randSeed;
            req["battleTime"] = (LitJson.JsonData)(double)battleTime;
            req["addScore"] = (LitJson.JsonData)score;
            req["helperTeamName"] = (LitJson.JsonData)helperTeamName;
            req["report"] = (LitJson.JsonData)report;
            this.Request(RequestType.EndSurvivalBattle, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Claims the survival reward for the given survival uid.
    /// </summary>
    public void GetSurvivalReward(string survivalUid, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {

        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["survivalUid"] = (LitJson.JsonData)survivalUid;
            this.Request(RequestType.GetSurvivalReward, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// survivalUid is assigned through the implicit string conversion.
    /// </summary>
    public void GetMySurvivalRankList(string survivalUid, int limitCount, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {

        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["survivalUid"] = survivalUid;
            req["limitCount"] = (LitJson.JsonData)limitCount;
            this.Request(RequestType.GetMySurvivalRankList, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// Sends the page number and page size for the top list.
    /// </summary>
    public void GetTopSurvivalRankList(string survivalUid, int pageNo, int limitCount, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {

        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["survivalUid"] = (LitJson.JsonData)survivalUid;
            req["pageNo"] = (LitJson.JsonData)pageNo;
            req["limitCount"] = (LitJson.JsonData)limitCount;
            this.Request(RequestType.GetTopSurvivalRankList, Session.Instance.UserId, req, callback);
        }
    }

    /////////////////////////////////////////////////////////////////
    // World Boss 
    public enum GuildScoreType : int
    {
        /// <summary>
        /// The guild ranking requests send this as its integer value under scoreType.
        /// </summary>
        Total = 0,
        Weekly = 1,
    }

    /// <summary>
    /// In offline mode a made-up active boss state is returned and the method exits early. Online
    /// it sends only the team name.
    /// </summary>
    public void GetWorldBossInfo(GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            WorldBossStateInfo worldBossStateInfo = new WorldBossStateInfo();
            worldBossStateInfo.state = (int)WorldBossStateInfo.BossState.ACTIVE;
            worldBossStateInfo.lastStateUpdateTime = TimeUtil.GetCurrentServerTick();
            worldBossStateInfo.battleLimitCount = 5;
            worldBossStateInfo.battleRemainCount = 5;
            worldBossStateInfo.score = 13123;
            // Picks a random entry of the world boss map; the int Random.Range excludes the upper
            // bound.
            int index = UnityEngine.Random.Range(0, BalanceManager.getStageTable().worldBossMap.Count);
            worldBossStateInfo.bossType = BalanceManager.getStageTable().worldBossMap[index].bossType;
            LitJson.JsonData data = Serialize.toJson(worldBossStateInfo);
            
            callback(ResponseType.OK, data);
            return;
        }
        
        LitJson.JsonData req = new LitJson.JsonData();
        req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
        this.Request(RequestType.GetWorldBossInfo, Session.Instance.UserId, req, callback);
    }

    /// <summary>
    /// In offline mode limitCount rows are placed above and below the player's row.
    /// </summary>
    public void GetMyWorldBossRankList(string bossUid, int limitCount, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var dummy_myRankNo = 55123;
            var dummy_myScore = 19513;
            LitJson.JsonData rankList = new LitJson.JsonData(LitJson.JsonType.Array);
            // Names come from rankList.Count + 1, so they keep counting after the player's row.
            // With limitCount 2 the rows are "1" at 21057, "2" at 22601, the player at 19513
            // ranked 55123, then "4" at 19359 and "5" at 19205.
            for (int i = 1; i <= limitCount; ++i)
            {
                var guild = new WorldBossRankInfo();
                guild.teamName = (rankList.Count + 1).ToString();
                guild.score = dummy_myScore + i * 1544;
                rankList.Add(Serialize.toJson(guild)); 
            }
            var my = new WorldBossRankInfo();
            my.teamName = Session.Instance.TeamName;
            my.rank = dummy_myRankNo;
            my.score = dummy_myScore;
            rankList.Add(Serialize.toJson(my)); 
            for (int i = 1; i <= limitCount; ++i)
            {
                var guild = new WorldBossRankInfo();
                guild.teamName = (rankList.Count + 1).ToString();
                guild.score = dummy_myScore - i * 154;
                rankList.Add(Serialize.toJson(guild)); 
            }

            LitJson.JsonData findRankResp = new LitJson.JsonData();
            findRankResp["rankList"] = rankList;
            findRankResp["myRankNo"] = (LitJson.JsonData)dummy_myRankNo;
            findRankResp["totalCount"] = (LitJson.JsonData)12312312;
            findRankResp["myScore"] = (LitJson.JsonData)dummy_myScore;

            callback(ResponseType.OK, findRankResp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["limitCount"] = (LitJson.JsonData)limitCount;
            req["bossUid"] = (LitJson.JsonData)bossUid;
         
            this.Request(RequestType.GetMyWorldBossRankList, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// In offline mode ten rows ranked 1 to 10 have scores 555 + i × 1544.
    /// </summary>
    public void GetTopWorldBossRankList(string bossUid, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData rankList = new LitJson.JsonData(LitJson.JsonType.Array);
            for (int i = 0; i < 10; ++i)
            {
                var guild = new WorldBossRankInfo();
                guild.teamName = (i + 1).ToString();
                guild.rank = i + 1;
                guild.score = 555 + i * 1544;
                rankList.Add(Serialize.toJson(guild)); 
            }
        
            LitJson.JsonData resp = new LitJson.JsonData();
            resp["rankList"] = rankList;

            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["bossUid"] = (LitJson.JsonData)bossUid;
         
            this.Request(RequestType.GetTopWorldBossRankList, Session.Instance.UserId, req, callback);
        }
    }

    /// <summary>
    /// In offline mode the reply adds 10000 gold with a random seed and empty reward arrays.
    /// </summary>
    public void GetWorldBossReward(string bossUid, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            resp["seed"] = (LitJson.JsonData)(UnityEngine.Random.Range(0, 999999));
            resp["newGold"] = Session.Instance.teamInfo.gold + 10000;
            resp["addedItems"] = new LitJson.JsonData(LitJson.JsonType.Array) ;
            resp["monsterRewards"] = new LitJson.JsonData(LitJson.JsonType.Array) ;
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["bossUid"] = (LitJson.JsonData)bossUid;
            this.Request(RequestType.GetWorldBossReward, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// In offline mode the reply keeps the current energy and returns a random seed from 0 to 9999.
    /// </summary>
    public void StartWorldBossBattle(string bossUid, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            LitJson.JsonData resp = new LitJson.JsonData();
            resp["curEnergy"] = (LitJson.JsonData)(Session.Instance.teamInfo.curEnergy);
            resp["lastUseEnergyTime"] = (LitJson.JsonData)(TimeUtil.GetCurrentServerTick());
            resp["randSeed"] = (LitJson.JsonData)(UnityEngine.Random.Range(0, 10000));
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["bossUid"] = bossUid;
            this.Request(RequestType.StartWorldBossBattle, Session.Instance.UserId, req, callback);
        }
    }
    
    /// <summary>
    /// In offline mode the reply grants 10 honor points.
    /// </summary>
    public void EndWorldBossBattle(string bossUid, int addScore, int randSeed, GameRequestCallback callback)
    {
        if (Session.Instance.OfflineMode)
        {
            var resp = new LitJson.JsonData();
            resp["incHonorPoint"] = (LitJson.JsonData)(10);
            
            callback(ResponseType.OK, resp);
        }
        else
        {
            LitJson.JsonData req = new LitJson.JsonData();
            req["teamName"] = (LitJson.JsonData)Session.Instance.TeamName;
            req["bossUid"] = (LitJson.JsonData)bossUid;
            req["addScore"] = (LitJson.JsonData)addScore;
            req["randSeed"] = (LitJson.JsonData)randSeed;
            this.Request(RequestType.EndWorldBossBattle, Session.Instance.UserId, req, callback);
        }
    }

}
