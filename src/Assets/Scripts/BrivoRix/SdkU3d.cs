using LitJson;
using BrivoRix.Unity3d;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Sdk u3d callack message.
/// </summary>
namespace BrivoRix.Unity3d{
    /// <summary>
    /// SDK回调信息处理
    /// </summary>
    public class SdkU3dCallbackMessage : MonoBehaviour
    {
        /// <summary>
        /// Awake this instance.
        /// </summary>
        private void Awake()
        {
            // 保证回调函数对应名字的gameobject不被销毁
            DontDestroyOnLoad(this.gameObject);
        }

        /// <summary>
        /// Start this instance.
        /// </summary>
        private void Start()
        {
        }

        /**
            所有消息通过此回调发出:
            json 数据格式:
            {
                "callbackType": "OnFinishInit", //回调消息类型
                "code": 0,                      //回调消息代码
                "data": "..."                   //回调消息:string or json
            }
         */
        public void OnSdkMsgCallback(string jsonstr)
        {
            log("CallbackMessage - OnGameSdkCallback message: jsonstr=" + jsonstr);
            JsonData json = JsonMapper.ToObject(jsonstr);
            string callbackType = (string)json["callbackType"];
            int code = (int)json["code"];
            JsonData data = json["data"];

            switch (callbackType)
            {
                case "OnFinishInit":
                    OnFinishInit(code, (string)data);
                    break;
                case "OnLoginDone":
                    {
                        OnLoginDone(code, (string)data);
                    }
                    break;
                case "onLogoutDone":
                    {
                        OnLogoutDone(code, (string)data);
                    }
                    break;
                case "OnLeaveSdk":
                    OnLeaveSdk(code, (string)data);
                    break;
                case "OnOrderCheck":
                    OnOrderCheck(code, data);
                    break;
                case "OnContinue":
                    OnContinue(code, (string)data);
                    break;
                case "OnExitView":
                    OnExitView(code, (string)data);
                    break;
                case "OnQueryFriendList":
                    break;
                case "OnQueryAvailablesInvitees":
                    break;
                case "OnQueryMyAccount":
                    break;
                case "OnApplyFriend":
                    break;
                case "OnIsDarenUpdated":
                    OnIsDarenUpdated(code, (bool)data);
                    break;
                case "OnQueryRank":
                    break;
            }
        }

        /// <summary>
        /// 初始化完成
        /// </summary>
        /// <param name="code"></param>
        /// <param name="msg"></param>
        private void OnFinishInit(int code, string msg)
        {
            log(string.Format("CallbackMessage - OnFinishInit: code={0}, msg={1}", code, msg));

            // 回调到UI类继续后续流程
            if (SdkU3d.onFinishInit != null)
            {
                SdkU3d.onFinishInit(code, msg);
                SdkU3d.onFinishInit = null;
            }
        }

        /// <summary>
        /// 登录回调
        /// </summary>
        /// <param name="code"></param>
        /// <param name="msg"></param>
        private void OnLoginDone(int code, string msg)
        {
            log(string.Format("CallbackMessage - OnLoginDone: code={0}, msg={1}", code, msg));
            log(string.Format("uid={0}, session={1}", SdkU3d.getPropStr("UIN") == null ? "0" : SdkU3d.getPropStr("UIN"), "***"));

            // 判断是否显示悬浮球（uc显示，oppo、当乐隐藏）
            if (SdkU3d.getChannel() == "uc_platform")
            {
                SdkU3d.ntSetFloatBtnVisible(true);
            }

            if (SdkU3d.getChannel() == "oppo"
                    || SdkU3d.getChannel() == "dangle")
            {
                SdkU3d.ntSetFloatBtnVisible(false);
            }

            if (SdkU3d.onLoginDone != null)
            {
                SdkU3d.onLoginDone(code, msg, SdkU3d.getPropStr("UIN"), SdkU3d.getPropStr("SESSION"));
                SdkU3d.onLoginDone = null;

            } else if (code == 0)
            {
                // code==0 代表重登录
                GameClient.Instance.LogoutWithClearAccountInfo();
                
            } else
            {
                NoticeWindow.Show(Localizer.LT("code.optionwindow.cs.17"), NoticeWindow.NoticeType.Error);
            }
			
		   #if (UNITY_IOS && !UNITY_EDITOR) || (UNITY_ANDROID && !UNITY_EDITOR)
			if(code == 0)
			{			
				StartCoroutine(validateAccessTokenUsingOauthCodeGAS());
			}			
			#endif
        }

        private IEnumerator validateAccessTokenUsingOauthCodeGAS()
        {
            log ("validateAccessTokenUsingOauthCodeGAS");
            WWWForm form = new WWWForm();

            string channel_name = SdkU3d.getChannel();
            string uid = SdkU3d.getPropStr("UIN") != null ? SdkU3d.getPropStr("UIN") : "0";
            if ( uid == string.Empty )
            {
                uid = "0";
            }
            string platform =  SdkU3d.getPlatform() != null ? SdkU3d.getPlatform() : string.Empty;
            string deviceId =  SdkU3d.getPropStr("DEVICE_ID") != null ? SdkU3d.getPropStr("DEVICE_ID") : "0";

            string username = uid + "@" + platform + "." + channel_name + ".win.example";
            form.AddField("gameid","g0");
            form.AddField("hostid","600");
            form.AddField("channel", channel_name);
            form.AddField("platform",platform);
            form.AddField("ip","127.0.0.1");
            form.AddField("username",username);
            form.AddField("sessionid", SdkU3d.getPropStr("SESSION"));
            form.AddField("deviceid", deviceId);
            form.AddField("channel_gameid", "g0");
            form.AddField("app_channel" , channel_name + "_appchannel");

            string postUrl = "http://203.0.113.1:9999/sauth";
            log (string.Format("validateAccessTokenUsingOauthCodeGAS:{0}?gameid={1}&hostid={2}&channel={3}&platform={4}&ip={5}&username={6}&sessionid={7}&deviceid={8}&channel_gameid={9}&app_channel={10}",
                                postUrl, "g0", "600", channel_name, platform, "127.0.0.1", username, "***", deviceId, "g0", channel_name + "_appchannel"));


            WWW www = new WWW(postUrl, form);
            yield return www;

            string errorRet = string.Empty;
            if (!string.IsNullOrEmpty(www.error))
            {
				errorRet = "WWW error: " + www.error + "content: " + www.text;
                log(errorRet);
            }
			else
            {
				JsonData jsonNode = JsonMapper.ToObject(www.text);
				log("validateAccessTokenUsingOauthCodeGAS " + www.text);
				int code = (int)jsonNode["code"];
				switch (code)
				{
					case 400:
                        int subCode = (int) jsonNode["subcode"];
                        if ( subCode == 0 ) // 0 未知cmd
                        {
                            errorRet = "validateAccessTokenUsingOauthCodeGAS code 400: unknown cmd";
                        }
                        else if ( subCode == 1 ) // 1 参数错误
                        {
                            errorRet = "validateAccessTokenUsingOauthCodeGAS code 400: invalid param";
                        }
                        else // 2 非法的gameid
                        {
                            errorRet = "validateAccessTokenUsingOauthCodeGAS code 400: bad gameid";
                        }
                        
                        log (errorRet);
						break;
                    case 401:
                        errorRet = "validateAccessTokenUsingOauthCodeGAS code 401: auth fail";
                        log(errorRet);
						break;
                    case 501:
                        errorRet = "validateAccessTokenUsingOauthCodeGAS code 501: internal error";
						log (errorRet);
						break;
                    case 502:
                        errorRet = "validateAccessTokenUsingOauthCodeGAS code 502: external system error";
						log (errorRet);
						break;
					case 200:
						log ("jfLogin OK!");
						break;
					case -1:
						errorRet = "validateAccessTokenUsingOauthCodeGAS :parse code error";
						log (errorRet);
						break;
				} 
            }
        }

        /// <summary>
        /// 退出登录回调。注意：部分渠道没有退出登录回调，因此该回调不可靠，参考errorcode.txt
        /// </summary>
        /// <param name="code"></param>
        /// <param name="msg"></param>
        private void OnLogoutDone(int code, string msg)
        {
            log(string.Format("CallbackMessage - OnLogoutDone: code={0}, msg={1}", code, msg));

            if (SdkU3d.onLogoutDone != null)
            {
                SdkU3d.onLogoutDone(code, msg);
                SdkU3d.onLogoutDone = null;

            }
            else if (code == 0)
            {
                // code==0 代表重登录
                GameClient.Instance.LogoutWithClearAccountInfo();
            }
            else
            {
                NoticeWindow.Show(Localizer.LT("code.optionwindow.cs.17"), NoticeWindow.NoticeType.Error);
            }
        }

        /// <summary>
        /// 离开SDK界面
        /// </summary>
        /// <param name="code"></param>
        /// <param name="msg"></param>
        private void OnLeaveSdk(int code, string msg)
        {
            log(string.Format("CallbackMessage - OnLeaveSdk: code={0}, msg={1}", code, msg));

            // 回调到UI类继续后续流程
            if (SdkU3d.onLeaveSdk != null)
            {
                SdkU3d.onLeaveSdk(code, msg);
                SdkU3d.onLeaveSdk = null;
            }
        }

        /// <summary>
        /// 进入游戏前的轮询服务器订单状态请求
        /// </summary>
        /// <param name="code"></param>
        /// <param name="jsonOrder"></param>
        private void OnOrderCheck(int code, JsonData jsonOrder)
        {
            if (SdkU3d.onOrderCheck != null)
            {
                SdkU3d.onOrderCheck(code, jsonOrder);
                SdkU3d.onOrderCheck = null;
            }

            // 转成本地数据结构
            NtOrderInfo order = NtOrderInfo.FromJsonData(jsonOrder);
            log(string.Format("CallbackMessage - OnOrderCheck: code={0} order={1} status={2}",
                              code, order.orderId, order.orderStatus));

            if (order.orderStatus == OrderStatus.OS_SDK_CHECK_OK || order.orderStatus == OrderStatus.OS_SDK_CHECKING)
            {
                log ("order.orderStatus == OrderStatus.OS_SDK_CHECK_OK");
				#if (UNITY_IOS && !UNITY_EDITOR) || (UNITY_ANDROID && !UNITY_EDITOR)
                StartCoroutine(validateMpayResult(order));
				#endif
            } 
        }

        private IEnumerator validateMpayResult(NtOrderInfo order)
        {
            log ("validateMpayResult");
            WWWForm form = new WWWForm();
            string channel_name = SdkU3d.getChannel();
            string username = SdkU3d.getPropStr("UIN") + "@" + SdkU3d.getPlatform() + "." + channel_name + ".win.example";
            string deviceId = SdkU3d.getPropStr("DEVICE_ID") != null ? SdkU3d.getPropStr("DEVICE_ID") : "iphone";
			form.AddField("channel", channel_name);
			form.AddField("platform",SdkU3d.getPlatform());
            form.AddField("app_channel",channel_name + "_appchannel");
            form.AddField("gameid","g0");
            form.AddField("hostnum","600");
            form.AddField("userip","127.0.0.1");
			form.AddField("username",username);
            form.AddField("unum",username);
            form.AddField("aid","123456789");
            form.AddField("sessionid", SdkU3d.getPropStr("SESSION"));
            form.AddField("devname",deviceId);
            form.AddField("channel_gameid","g0");
            form.AddField("sn",order.orderId);
            form.AddField("goodsid",order.productId);
            form.AddField("goodsinfo",order.orderDesc);
            form.AddField("goodscount",order.productCount);	
            form.AddField("originalmoney",order.productCurrentPrice+string.Empty);
            form.AddField("ordermoney",order.productCurrentPrice+string.Empty);
            form.AddField("amount", order.productCount * 10);
            form.AddField("currency","CNY");
            form.AddField("uinistest",1);

			string postUrl = "http://203.0.113.2:7660/mp/mpay_result";
            WWW www = new WWW(postUrl, form);
            yield return www;

            string errorRet = string.Empty;
            if (!string.IsNullOrEmpty(www.error))
            {
				errorRet = "WWW error: " + www.error + "content: " + www.text;
                log(errorRet);
            }
			else
            {
				JsonData jsonNode = JsonMapper.ToObject(www.text);
				log("validateMpayResult " + www.text);
				int code = (int)jsonNode["ret"];
				switch (code)
				{
					case 1:
						log ("jfOrder OK!");
						break;
					default:
						log ("jfOrder fail!");
						break;
				} 
            }
        }

        /// <summary>
        /// 继续游戏回调
        /// </summary>
        /// <param name="code"></param>
        /// <param name="msg"></param>
        private void OnContinue(int code, string msg)
        {
            log(string.Format("CallbackMessage - OnContinue: code={0}, msg={1}", code, msg));
        }

        /// <summary>
        /// sdk退出界面
        /// </summary>
        /// <param name="code"></param>
        /// <param name="msg"></param>
        private void OnExitView(int code, string msg)
        {
            log(string.Format("CallbackMessage - OnExitView: code={0}, msg={1}", code, msg));

            // 回调到UI类继续后续流程
            if (SdkU3d.onEixtView != null)
            {
                SdkU3d.onEixtView(code, msg);
                SdkU3d.onEixtView = null;
            }
        }

        /// <summary>
        /// 拉取朋友列表
        /// </summary>
        private void OnQueryFriendList(int code, JsonData data)
        {
            List<AccountInfo> list = AccountInfo.ListFromJsonData(data);
            string msg = string.Empty;
            foreach (AccountInfo acountInfo in list)
            {
                msg += acountInfo.toJsonData().ToJson(false, true) + "\n";
            }
            log(string.Format("CallbackMessage - OnQueryFriendList: code={0}, FriendList={1}",
                                  code, msg));
        }

        /// <summary>
        /// 拉取可邀请的好友列表
        /// </summary>
        /// <param name="code"></param>
        /// <param name="data"></param>
        private void OnQueryAvailablesInvitees(int code, JsonData data)
        {
            List<AccountInfo> list = AccountInfo.ListFromJsonData(data);
            string msg = string.Empty;
            foreach (AccountInfo acountInfo in list)
            {
                msg += acountInfo.toJsonData().ToJson(false, true) + "\n";
            }
            log(string.Format("CallbackMessage - OnQueryAvailablesInvitees: code={0}, FriendList={1}",
                                  code, msg));
        }

        /// <summary>
        /// 拉取我的账户信息
        /// </summary>
        /// <param name="code"></param>
        /// <param name="data"></param>
        private void OnQueryMyAccount(int code, JsonData data)
        {
            log(string.Format("CallbackMessage - OnQueryMyAccounts: code={0}, FriendList={1}",
                                  code, AccountInfo.fromJsonData(data).toJsonData().ToJson(false, true)));
        }

        /// <summary>
        /// 发起邀请好友游戏
        /// </summary>
        /// <param name="code"></param>
        /// <param name="result"></param>
        private void OnApplyFriend(int code, bool result)
        {
            log(string.Format("CallbackMessage - OnApplyFriend: code={0}, msg={1}",
                                  code, result));
        }

        private void OnIsDarenUpdated(int code, bool result)
        {
            log(string.Format("CallbackMessage - OnIsDarenUpdated: code={0}, msg={1}",
                                  code, result));
        }

        // 排行榜
        private void OnQueryRank(int code, JsonData data)
        {
            List<AccountInfo> list = AccountInfo.ListFromJsonData(data);
            string msg = string.Empty;
            foreach (AccountInfo acountInfo in list)
            {
                msg += acountInfo.toJsonData().ToJson(false, true) + "\n";
            }
            log(string.Format("CallbackMessage - OnQueryRank: code={0}, FriendList={1}",
                                  code, msg));
        }

        /// 打印日志
        private void log(string msg)
        {
            UnityEngine.Debug.Log(msg);
            this.SendMessageUpwards("setMessage", msg);
        }

        private void NT_NOTIFICATION_REGISTER()
        {
            UnityEngine.Debug.Log("NT_NOTIFICATION_REGISTER");
            string msg = "NT_NOTIFICATION_REGISTER\n";
            log(msg);
        }

        private void NT_NOTIFICATION_LOGIN()
        {
            UnityEngine.Debug.Log("NT_NOTIFICATION_LOGIN");
            string msg = "NT_NOTIFICATION_LOGIN\n"
                + "UID:" + SdkU3d.getPropStr("UIN") + "\n"
                + "UserName:" + SdkU3d.getPropStr("USR_NAME") + "\n"
                + "Session:" + "***" + "\n";
            log(msg);
        }

        private void NT_NOTIFICATION_LOGOUT()
        {
            UnityEngine.Debug.Log("NT_NOTIFICATION_LOGOUT");
            string msg = "NT_NOTIFICATION_LOGOUT\n";
            log(msg);
        }
        private void NT_NOTIFICATION_CLOSE_MANAGERVIEW()
        {
            UnityEngine.Debug.Log("NT_NOTIFICATION_CLOSE_MANAGERVIEW");
            string msg = "NT_NOTIFICATION_CLOSE_MANAGERVIEW\n";
            log(msg);
        }

        private void NT_NOTIFICATION_CLOSE_PAYVIEW()
        {
            UnityEngine.Debug.Log("NT_NOTIFICATION_CLOSE_PAYVIEW");
            string msg = "NT_NOTIFICATION_CLOSE_PAYVIEW\n";
            log(msg);
        }

        private void NT_NOTIFICATION_CLOSE_PAUSEVIEW()
        {
            UnityEngine.Debug.Log("NT_NOTIFICATION_CLOSE_PAUSEVIEWR");
            string msg = "NT_NOTIFICATION_CLOSE_PAUSEVIEWR\n";
            log(msg);
        }

        private void NT_NOTIFICATION_FINISH_INIT()
        {
            UnityEngine.Debug.Log("NT_NOTIFICATION_FINISH_INIT");
            string msg = "NT_NOTIFICATION_FINISH_INIT\n";
            log(msg);
        }
    }

    /// <summary>
    /// 分享信息
    /// </summary>
    public class ShareInfo
    {
        public string toUser;          // 消息接收人
        public string title;           // 分享主题
        public string desc;            // 详情描述
        public string image;           // 分享图片（本地图片必须用绝对路径，例如安卓：sdcard/DCIM/xxx.jpg）
        public string text;            // 文本分享
        public string link;            // 链接分享


        public JsonData ToJsonData()
        {
            JsonData data = new JsonData();
            data["toUser"] = this.toUser;
            data["title"] = this.title;
            data["desc"] = this.desc;
            data["image"] = this.image;
            data["text"] = this.text;
            data["link"] = this.link;
            return data;
        }
    }

}
