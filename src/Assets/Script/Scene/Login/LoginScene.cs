using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

using Core;

using BrivoRix;
using BrivoRix.Unity3d;

public class LoginScene : UnifiedSceneBase {

    private static LoginScene _instance;
    private bool _firstLogin = true;

    public AudioClip bgMusic;
    public GameObject loginSuccessUI;
    public UILabel labelTeamName;
    public GameObject loginStatusNormal;
    public GameObject loginStatusFacebook;
    public UILabel labelVersion;
    public GameObject loginButtons;
    public ServerListWidget serverListWidget;
    public GameObject announcementWidget;
    public UILabel labelAnnouncement;

    public GameObject sdkLoginButton;
    public GameObject sdkNoLoginButton;

    private string _teamName = null;

    public GameObject devMenu;
    public GameObject devMenuToggle;
    public GameObject duplicateAccountUI;
    public GameObject devLoginUI;
    public UIInput inputDuplicateTeamName;
    public UIInput inputDevLoginTeamName;
    public GameObject loginSeverBtn;
    public GameObject showSelectSeverBtn;
    public UILabel curSelectSeverName;
    public GameObject changeAccountBtn;
    public GameObject showUserAgreeMentBtn;
    public GameObject introduceGo;

    private delegate void RequestBindUniAccountCallback();

    public override SceneType SceneType { get { return SceneType.Login; } }
    protected override void OnPreLoad() {
        Reset();

        // dissable float
        if(string.Equals(SdkU3d.getChannel(), "dangle")
            || string.Equals(SdkU3d.getChannel(), "oppo")){
            SdkU3d.ntSetFloatBtnVisible(false);
        }
    }
    protected override void OnPostLoad() {
        // do nothing
    }
    protected override void OnClose() {
        // do nothing
    }

    public static LoginScene Instance {
        get {
            if(_instance == null) {
                _instance = FindObjectOfType(typeof(LoginScene)) as LoginScene;
            }
            return _instance;
        }
    }

    void Start() {
        Destroy(devMenu);
        Destroy(devMenuToggle);
        Destroy(duplicateAccountUI);
        Destroy(devLoginUI);
        inputDuplicateTeamName = null;
        inputDevLoginTeamName = null;
    }

    private void Reset() {
        _teamName = null;
        AppHelper.initPersistentDataPath();
        GlobalPrefabPool.Instance.Init();
        API.Instance.DoNothing();
        SoundPlayer.Instance.PlayMusic(bgMusic, true);
        ChangeToInitialScreen();
        StageEventManager.Destroy();
        MatShopManager.Destroy();

        if(_firstLogin) {
            sdkLoginButton.SetActive(false);
            sdkNoLoginButton.SetActive(false);

            StartCoroutine(DelayedRequestUniAccountLogin());

            _firstLogin = false;
        } else {
            sdkLoginButton.SetActive(true);
            sdkNoLoginButton.SetActive(false);
        }
        changeAccountBtn.SetActive(false);
    }

    private IEnumerator DelayedRequestUniAccountLogin() {
        yield return new WaitForSeconds(0.1f);
        RequestUniAccountLogin();
    }


    private void ChangeToInitialScreen() {
        loginButtons.SetActive(false);
        serverListWidget.gameObject.SetActive(false);
        loginSuccessUI.SetActive(false);
        announcementWidget.SetActive(false);
    }

    private void ChangeToLoginScreen() {
        loginButtons.SetActive(true);
        serverListWidget.gameObject.SetActive(false);
        loginSuccessUI.SetActive(false);
        announcementWidget.SetActive(false);
    }

    private void ChangeToServerSelectScreen() {
        serverListWidget.gameObject.SetActive(true);
        serverListWidget.Init();
        loginButtons.SetActive(false);
        loginSuccessUI.SetActive(false);
        announcementWidget.SetActive(false);
    }

    private void ChangeToEntryScreen() {
        loginSuccessUI.SetActive(true);
        changeAccountBtn.SetActive(false);
        showUserAgreeMentBtn.SetActive(false);
        labelTeamName.text = _teamName;

        announcementWidget.SetActive(true);
        labelAnnouncement.text = string.Empty;

        serverListWidget.gameObject.SetActive(false);
        loginButtons.SetActive(false);
    }

    private void ShowOrJumpServerSelectScreen() {
        ChangeToServerSelectScreen();
    }

    // called within ServerListWidget
    public void GuiSelectServer(string serverName) {
        GameServerInfo targetInfo = ServerList.Instance.GetServerInfo(serverName);
        if(targetInfo == null)
            return;

        serverListWidget.gameObject.SetActive(false);
        loginSeverBtn.gameObject.SetActive(false);
        showSelectSeverBtn.gameObject.SetActive(false);
        Session.CurrentServerName = serverName;
        RequestGetServerStatus();
    }

    public void GuiEnterTeam() {
        if(!string.IsNullOrEmpty(_teamName)) {
            // 已创建角色的情况. note:之前的版本老是会上传第一个教学关玩家.
            LocalSaveData.EnteredFirstGame = true;
            LocalSaveData.CompleteFirstGame = true;
            RequestEnterTeam();
        } else {
            // 创建角色的情况
            if(LocalSaveData.EnteredFirstGame) {
                // 如果角色创建了，但是通关没有，则跳过教学.
                LocalSaveData.CompleteFirstGame = true;
                SceneLoader.Instance.Load(SceneType.Intro);
            } else {
                ChangeToFirstGame();
            }
        }
    }

    public void ChangeToFirstGame() {
        Session.Instance.teamInfo = new MonsterTeamScheme();
        MonsterGenerator mg = new MonsterGenerator(-1);
        List<FirstGameMercInfo> mercInfoList = GameEventManager.Instance.FirstGameMercList;
        for(int i = 0; i < mercInfoList.Count; i++) {
            FirstGameMercInfo info = mercInfoList[i];
            MonsterRaceInfo raceInfo = BalanceManager.getMonsterParameter().findRaceInfo(info.RaceType);
            if(raceInfo == null) {
                continue;
            }
            MonsterInfo monster = mg.generateMonster(raceInfo.type, info.RaceGrade, -1, 30, -1);
            monster._id = Uid.gen().ToString();
            monster.teamName = "无敌佣兵团";
            monster.setTacticsAggressionStep(raceInfo.aggressionStep);
            monster.setTacticsAttackPriorityStep(raceInfo.attackPriorityStep);
            monster.setTacticsPos(info.PosX, info.PosY);
            monster.applyAndCalcAll();
            Session.Instance.teamInfo.monsters.Add(monster);
            Session.Instance.teamInfo.tactics.change(monster, info.PosX, info.PosY,false);
        }
        Session.Instance.teamInfo._id = "无敌佣兵团";
        AdventureBattleSceneParam param = SceneParam.NewInstance<AdventureBattleSceneParam>();
        param.IsEventArea = false;
        param.AreaId = 99;
        param.StageId = 990;
        param.LevelIdx = 0;
        param.StageEventId = string.Empty;
        param.seed = UnityEngine.Random.Range(0,10000);
        SceneLoader.Instance.Load(SceneType.Battle);
        LocalSaveData.EnteredFirstGame = true;
    }

    public void GuiOfflineMode() {
        SceneParamManager.Instance.Clear();
        Session.Instance.OfflineMode = true;
        SceneLoader.Instance.Load(SceneType.Camp, () => {
            API.Instance.loadLocalBalanceData();
        });
    }

    public void GuiBattleTest() {
        Session.Instance.OfflineMode = true;
        SceneLoader.Instance.Load (SceneType.TestGroupBegin);
    }

    public void GuiClearAccountCache() {
        PlayerPrefs.DeleteAll();
        if(SocialManager.Default.IsLoggedIn) {
            SocialManager.Default.Logout(new SocialProvider.ResultCallback(_ => {
                SceneLoader.Instance.Load(SceneType.Login);
                return true;
            }));
        } else {
            SceneLoader.Instance.Load(SceneType.Login);
        }
    }

    public void GuiToggleDevMenu() {
        if(devMenu != null) {
            devMenu.SetActive(!devMenu.activeSelf);
        }
    }

    public void GuiPopUpAnnouncement() {
        AnnouncementWindow.Show(labelAnnouncement.text, delegate () {
        });
    }

    public void GuiDuplicateAccount() {
        GameClient.Instance.DuplicateAccount(inputDuplicateTeamName.text,
                                       (ResponseType responseType, JsonData data) => {
                                           if(responseType == ResponseType.OK) {
                                               // success
                                               string userId = data["userId"].ToString();
                                               string password = data["password"].ToString();
                                               LocalSaveData.UserID = userId;
                                               LocalSaveData.UserPassword = password;
                                               Session.Instance.Logout();
                                               return true;
                                           }
                                           return true;
                                       }
                                      );
    }

    public void GuiDevLogin() {
        GameClient.Instance.GetAccountIdPwByTeamName(inputDevLoginTeamName.text,
                                              (ResponseType responseType, JsonData data) => {
                                                  if(responseType == ResponseType.OK) {
                                                      // success
                                                      string userId = data["userId"].ToString();
                                                      string password = data["password"].ToString();
                                                      LocalSaveData.UserID = userId;
                                                      LocalSaveData.UserPassword = password;
                                                      Session.Instance.Logout();
                                                      return true;
                                                  }
                                                  return true; ;
                                              }
                                             );
    }

    void GuiSdkLogin() {
        RequestUniAccountLogin();
    }

    void OpenDuplicateAccountUI() {
        GameServerInfo targetInfo = ServerList.Instance.GetServerInfo(Session.CurrentServerName);
        if(targetInfo != null) {
            duplicateAccountUI.SetActive(true);
        }
    }

    void CloseDuplicateAccountUI() {
        duplicateAccountUI.SetActive(false);
    }

    void OpenDevLoginUI() {
        GameServerInfo targetInfo = ServerList.Instance.GetServerInfo(Session.CurrentServerName);
        if(targetInfo != null) {
            devLoginUI.SetActive(true);
        }
    }

    void CloseDevLoginUI() {
        devLoginUI.SetActive(false);
    }


    // Login rq steps:
    // - sdk login requested.
    // - callback: onLoginDone called, get uid and session.
    void RequestUniAccountLogin() {
        sdkNoLoginButton.SetActive(true);
        sdkLoginButton.SetActive(false);
        StartCoroutine("UnblockSdkLoginButton");
        SdkU3d.onLoginDone = delegate ( int code, string data, string uid, string session )
            {
                if(code == 0) {
                    StopCoroutine("UnblockSdkLoginButton");
                    sdkNoLoginButton.SetActive(false);
                    sdkLoginButton.SetActive(false);

                    RequestGetServerList();

                    if(BrivoRix.Unity3d.SdkU3d.getChannel () == "oppo"
                        || BrivoRix.Unity3d.SdkU3d.getChannel () == "uc_platform"
                        || BrivoRix.Unity3d.SdkU3d.getChannel () == "360_assistant"
                        || BrivoRix.Unity3d.SdkU3d.getChannel () == "baidu"
                        || BrivoRix.Unity3d.SdkU3d.getChannel () == "xiaomi_app") {
                        changeAccountBtn.SetActive(false);
                    } else {
                        changeAccountBtn.SetActive(true);
                    }
                }
            };
        SdkU3d.ntLogin();
    }

    IEnumerator UnblockSdkLoginButton() {
        yield return new WaitForSeconds(2f);
        sdkNoLoginButton.SetActive(false);
        sdkLoginButton.SetActive(true);
    }


    void RequestGetServerList() {
        if(ServerList.Instance.LoginServer != null) {
            GameRequestCallback serverListCallback = (ResponseType responseType, JsonData data) => {
                if(responseType == ResponseType.OK) {
                    JsonData serverList = data.OptArray("serverList", null);
                    string packageUrl = data.OptString("packageUrl", string.Empty);
                    ServerList.Instance.PackageUrl = packageUrl;
                    ServerList.Instance.List.Clear();
                    if(serverList != null) {
                        for(int i = 0; i < serverList.Count; i++) {
                            GameServerInfo server = GameServerInfo.Create(serverList[i]);
                            ServerList.Instance.AddGameServerInfo(server);
                        }
                        ShowCurSelectServer();
                    } else {
                        // 客户端需要更新，使用警告方式阻塞玩家进行更新
                        GameClient.Instance.ForceHandleSpecifiedError("InvalidVersion", string.Empty);
                    }
                    string noticeMessage = data.OptString("serverMessage", null);
                    if (noticeMessage != null && noticeMessage != string.Empty) {
                        ServerListNoticeWindow.Show(noticeMessage);
                    }
                    return true;
                } else {
                    NoticeWindow.Show(Localizer.LT("code.loginscene.cs.7"), Session.Instance.Logout, NoticeWindow.NoticeType.Error);
                    return true;
                }
            };
            GameRequestCallback loginCallback = (ResponseType responseType, JsonData data) => {
                if(responseType == ResponseType.OK) {
                    string sessionId = (string)data["sessionId"];
                    string serverPublicKey = (string)data["serverPublicKey"];
                    API.Instance.setServerPublicKey(serverPublicKey);
                    GameClient.Instance.GetServerList(sessionId, serverListCallback);
                    return true;
                }
                return false;
            };
            GameClient.Instance.LoginExchangeKey(loginCallback);
        } else {
            ShowOrJumpServerSelectScreen();
        }
    }

    void RequestGetServerStatus() {
        GameServerInfo targetInfo = ServerList.Instance.GetServerInfo(Session.CurrentServerName);
        if(targetInfo == null) {
            NoticeWindow.Show(Localizer.LT("code.loginscene.cs.8"), Session.Instance.Logout, NoticeWindow.NoticeType.Error);
            return;
        }
        else if (targetInfo.status != 1) {
            if (!string.IsNullOrEmpty(targetInfo.message))
            {
                // Game Server not working - with notice
                AnnouncementWindow.Show(targetInfo.message, delegate () {
                    ChangeToServerSelectScreen();
                });
            }
            else {
                // Game Server not working - no notice
                NoticeWindow.Show(Localizer.LT("code.loginscene.cs.9"), delegate () {
                    ChangeToServerSelectScreen();
                }, NoticeWindow.NoticeType.Error);
            }
            return;
        }
        // 设置SDK session
        SetupDeviceSession();
        GameClient.Instance.GetServerStatus(targetInfo, LocalSaveData.GetServerStatusTryCount, (ResponseType responseType, JsonData data) => {
            if(responseType == ResponseType.OK) {
                targetInfo.serverVersion = data.OptInt("serverVersion", -1);
                targetInfo.balanceDataVersion = (int)data["balanceDataVersion"];
                targetInfo.skipPacketEncodeDecode = (bool)data["skipPacketEncodeDecode"];
                RequestGetBalanceData();
                LocalSaveData.GetServerStatusTryCount = LocalSaveData.GetServerStatusTryCount + 1;
                return true;
            } else {
                NoticeWindow.Show(Localizer.LT("code.loginscene.cs.9"), delegate () {
                    Session.Instance.Logout();
                }, NoticeWindow.NoticeType.Error);
                return true;
            }
        });
    }

    void RequestGetBalanceData() {
        if(!Session.CheckServerVersion()) {
            // 如果服务器版本不正确，则进行更新提示，并禁止继续操作
            GameClient.Instance.ForceHandleSpecifiedError("InvalidVersion", string.Empty);
            return;
        }
        //在016的机器上测试发现load平衡性文件经常在10秒左右，我们统计一各http连接在较差的网络条件
        //下所发需的平均时间，看看玩家的能接受的极限时间是什么，从而确定是否对文件进行压缩处理
        System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch ();
        sw.Start ();

        GameRequestCallback callback = (ResponseType responseType, JsonData response) => {
            if(responseType == ResponseType.OK) {
                //加载玩家收到数据的时间 加载完成的时间统计
                sw.Stop ();
                Debug.Log ("BalanceData Download " + sw.ElapsedMilliseconds);

                StartCoroutine(API.Instance.loadServerBalanceData(delegate (bool result) {
                                    if(result) {
                                        RequestLogin(null, null);
                                    } else {
                                        string message = string.Format(Localizer.LT("code.loginscene.cs.2"));
                                        NoticeWindow.Show(message, () => { Session.Instance.Logout(); }, NoticeWindow.NoticeType.Error);
                                    }
                                })
                              );
                return true;
            } else {
                return false;
            }
        };
        int serverBalanceDataVersion = API.Instance.loadServerBalanceDataVersion();
        if(!Session.CheckBalanceDataVersion(serverBalanceDataVersion)) {
            // 如果客户端读到的平衡性数值版本与服务器数据版本不同，从服务器下平衡性数据
            GameClient.Instance.GetBalanceData(callback);
        } else {
            if(BalanceManager.isLoaded) {
                RequestLogin(null,null);
            } else {
                StartCoroutine(API.Instance.loadServerBalanceData(delegate (bool result) {
                                    RequestLogin(null, null);
                                })
                              );
            }
        }
    }

    void ApplyUniAccountInfo(JsonData data) {
        string uid = data["uniUserId"].ToString();
        string sessionId = data.OptString("accessToken", string.Empty);
        string fullUin = data.OptString("uniUsername", string.Empty);

        SdkU3d.setPropStr("UIN", uid);
        SdkU3d.setPropStr("FULL_UIN", fullUin);
        if (!string.IsNullOrEmpty(sessionId)) {
            SdkU3d.setPropStr("SESSION", sessionId);
        }
    }


    void RequestGetAccountInfoWithUniAccount() {
        GameRequestCallback callback = (ResponseType responseType, JsonData response) => {
            switch(responseType) {
            case ResponseType.OK:
                string userId = response.OptString("userId", null);
                string password = response.OptString("password", null);
                ApplyUniAccountInfo(response);

                if(!string.IsNullOrEmpty(userId) && !string.IsNullOrEmpty(password)) {
                    RequestLogin(userId, password);
                } else {
                    RequestCreateAccount();
                }
                return true;
            case ResponseType.NotAuthorized:
                // 设备已经被占用，请使用您的账户进行登录
                string messageNotAuthorized = Localizer.LT("code.loginscene.cs.11");
                NoticeWindow.Show(messageNotAuthorized, () => {
                    SdkU3d.ntLogout();
                    Session.Instance.Logout();
                }, NoticeWindow.NoticeType.Error);
                return true;
            default:
                string message = Localizer.LT("code.loginscene.cs.12");
                NoticeWindow.Show(message, () => {
                    SdkU3d.ntLogout();
                    Session.Instance.Logout();
                }, NoticeWindow.NoticeType.Error);
                return true;
            }
        };
        GameClient.Instance.GetAccountInfoWithUniAccount(callback);
    }

    void RequestCreateAccount() {
        GameRequestCallback callback = (ResponseType responseType, JsonData data) => {
            if(responseType == ResponseType.OK) {
                // success
                string userId = data["userId"].ToString();
                string password = data["password"].ToString();
                RequestLogin(userId, password);
                return true;
            }
            return false;
        };
        GameClient.Instance.CheckCreateAccountLimit((ResponseType responseType, JsonData data) => {
            if(responseType == ResponseType.OK) {
                CreateAccountLimitNoticeWindow.Show(delegate {
                    GameClient.Instance.CreateAccount(null, null, callback);
                });
                return true;
            }
            return false;
        });
    }

    void RequestLogin(string id, string password) {
        GameEventManager.Instance.Reload();
        labelVersion.text = "Game Ver." + CoreVersion.version;
        if(!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(password)) {
            GameRequestCallback callback = (ResponseType responseType, JsonData data) => {
                if(responseType == ResponseType.OK) {
                    // success
                    string serverPublicKey = (string)data["serverPublicKey"];
                    JsonData teamNames = data["teamNames"];
                    string externalId = data.OptString("externalId", string.Empty);
                    API.Instance.setServerPublicKey(serverPublicKey);
                    Session.Instance.UserId = id;
                    LocalSaveData.UserID = id;
                    LocalSaveData.UserPassword = password;
                    Session.Instance.OfflineMode = false;
                    if(teamNames.Count > 0) {
                        _teamName = teamNames[0].ToString();
                    }

                    if(string.IsNullOrEmpty(externalId)) {
                        RequestBindUniAccount(() => {
                            RequestNoticeMessageList();
                            ChangeToEntryScreen();
                        });
                    } else {
                        RequestNoticeMessageList();
                        ChangeToEntryScreen();
                    }
                    return true;
                }
                return false;
            };
            GameClient.Instance.LoginAccount(id, password, API.Instance.getClientPublicKey(), callback);
        } else {
            RequestGetAccountInfoWithUniAccount();
        }
    }

    void RequestBindUniAccount(RequestBindUniAccountCallback resultCallback) {
        GameRequestCallback callback = (ResponseType responseType, JsonData data) => {
            if(responseType == ResponseType.OK) {
                ApplyUniAccountInfo(data);
                resultCallback();
                return true;
            }
            return false;
        };

        GameClient.Instance.BindUniAccount(callback);
    }

    void RequestEnterTeam() {
        GameRequestCallback callback = (ResponseType responseType, JsonData data) => {
            if(responseType == ResponseType.OK) {
                UISoundPack.Instance.PlaySound(UISoundType.Login);
                SoundPlayer.Instance.FadeOutMusic();
                JsonData teamData = data["teamInfo"];
                long curTick = (long)data["curTick"];
                Session.Instance.teamInfo = MonsterTeamScheme.create(teamData.ToJson(false, true));
                GameServerInfo server = ServerList.Instance.GetServerInfo(Session.CurrentServerName);
                string serverID = server != null ? server.serverName : "0";
                if(SdkU3d.getChannel() == "oppo") {
                    // Oppo专供
                    SdkU3d.setUserInfo("USERINFO_HOSTID", server.serverID.ToString());
                    SdkU3d.setUserInfo("USERINFO_UID", Session.Instance.teamInfo._id);
                    SdkU3d.setUserInfo("USERINFO_GRADE", Session.Instance.teamInfo.level.ToString());
                    SdkU3d.ntUpLoadUserInfo();
                } else if(SdkU3d.getChannel() == "uc_platform") {
                    // UC
                    SdkU3d.setUserInfo("USERINFO_UID", Session.Instance.UserId);
                    SdkU3d.setUserInfo("USERINFO_NAME", Session.Instance.TeamName);
                    SdkU3d.setUserInfo("USERINFO_GRADE", Session.Instance.teamInfo.level.ToString());
                    SdkU3d.setUserInfo("USERINFO_HOSTID", server.serverID.ToString());
                    SdkU3d.setUserInfo("USERINFO_HOSTNAME", serverID);
                    SdkU3d.ntUpLoadUserInfo();
                } else if(SdkU3d.getChannel() == "xiaomi_app") {
                    // 小米
                    SdkU3d.setUserInfo("USERINFO_BALANCE", Session.Instance.teamInfo.crystal.ToString());
                    SdkU3d.setUserInfo("USERINFO_VIP", Session.Instance.teamInfo.vipLevel.ToString());
                    SdkU3d.setUserInfo("USERINFO_GRADE", Session.Instance.teamInfo.level.ToString());
                    SdkU3d.setUserInfo("USERINFO_ORG", Session.Instance.teamInfo.joinGuildName);
                    SdkU3d.setUserInfo("USERINFO_NAME", Session.Instance.TeamName);
                    SdkU3d.setUserInfo("USERINFO_HOSTNAME", serverID);
                    SdkU3d.ntUpLoadUserInfo();
                }

                TimeManager.Instance.SyncTick(curTick);
                SceneParamManager.Instance.Clear();
                ChatClient.Instance.StartConnect();
                SceneLoader.Instance.Load(SceneType.Camp);
                return true;
            }
            return false;
        };
        GameClient.Instance.EnterTeam(_teamName, callback);
    }


    void RequestNoticeMessageList() {
        GameRequestCallback callback = (ResponseType responseType, JsonData data) => {
            if(responseType == ResponseType.OK) {
                // ServiceEventScheduleSchema
                if(data.IsArray) {
                    List<ServiceEventScheduleSchema> _serviceEventScheduleSchemaArray;
                    _serviceEventScheduleSchemaArray = new List<ServiceEventScheduleSchema>();
                    for(int i = 0; i < data.Count; i++) {
                        ServiceEventScheduleSchema serviceEventScheduleSchema = Serialize.deserializeFromJson<ServiceEventScheduleSchema>(data[i]);
                        if(serviceEventScheduleSchema.eventType != 1) {
                            // 非消息类型，过滤掉
                            continue;
                        }
                        if(string.IsNullOrEmpty(serviceEventScheduleSchema.data.eventMessage)) {
                            continue;
                        }
                        _serviceEventScheduleSchemaArray.Add(serviceEventScheduleSchema);
                    }
                    _serviceEventScheduleSchemaArray.Sort(delegate (ServiceEventScheduleSchema a, ServiceEventScheduleSchema b) {
                        return a.data.eventOrder - b.data.eventOrder;
                    });
                    string eventMessage = string.Empty;
                    foreach(ServiceEventScheduleSchema s in _serviceEventScheduleSchemaArray) {
                        if(!string.IsNullOrEmpty(eventMessage)) {
                            eventMessage += "\n\n";
                        }
                        eventMessage += s.data.eventMessage;
                    }
                    labelAnnouncement.text = eventMessage;
                }
                return true;
            }
            return false;
        };
        GameClient.Instance.GetNoticeMessageList(callback);
    }


    void SetupDeviceSession() {
        if(!string.IsNullOrEmpty(Session.CurrentServerName)) {
            GameServerInfo server = ServerList.Instance.GetServerInfo(Session.CurrentServerName);

#if UNITY_ANDROID && !UNITY_EDITOR
            AndroidJavaClass cls = new AndroidJavaClass("net.galrario.gundo.plugins.DeviceSession");
            if(server != null && cls != null) {
                cls.CallStatic("jniSetServer", server.serverInfo[0].serverIP, server.serverInfo[0].serverPort, PlatformUtil.GetPlatform(), PlatformUtil.GetDeviceId(), BalanceManager.version);
            }
#endif
        }
    }


    private void ShowCurSelectServer() {
        GameServerInfo info = null;
        info = ServerList.Instance.GetServerInfo(LocalSaveData.LastServerName);
        if (info == null && ServerList.Instance.List.Count > 0) {
            // find recommendation server
            for (int i = 0; i < ServerList.Instance.List.Count; i++) {
                GameServerInfo curInfo = ServerList.Instance.List[i];
                if (curInfo.isRecommend == 1) {
                    info = curInfo;
                    break;
                }
            }
            if (info == null) {
                info = ServerList.Instance.List[0];
            }
        }
        if (info == null) {
            return;
        }
        curSelectSeverName.text = info.serverName;
        showSelectSeverBtn.gameObject.SetActive(true);
        loginSeverBtn.gameObject.SetActive(true);
    }

    private void OnClickShowServerListBtn() {
        showSelectSeverBtn.gameObject.SetActive(false);
        loginSeverBtn.gameObject.SetActive(false);
        ShowOrJumpServerSelectScreen();
    }

    // 切换账户
    private void ChangeAccout() {
        SdkU3d.ntOpenManager();
    }
    // 查看用户协议
    private void ShowUserAgreement() {
        Application.OpenURL("http://game.example/sy/client/userAgreement.html");
    }

    private void Login () {
        if (curSelectSeverName.text == null) {
            NoticeWindow.Show(Localizer.LT("code.serverlistwidget.cs.1"), NoticeWindow.NoticeType.Error);
            return;
        }    
        else {
            GuiSelectServer(curSelectSeverName.text);
        }
    }
}
