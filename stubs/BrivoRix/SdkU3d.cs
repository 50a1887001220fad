// Stand-in for the BrivoRix platform SDK's Unity facade (sign-in and billing; its Unity scripts sit beside SDKOrder.cs): a local account signs in, and every order check answers unpaid.
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace BrivoRix.Unity3d
{
    public class SdkU3d
    {
        public static Action<int, string> onFinishInit;
        public static Action<int, string> onLeaveSdk;
        public static Action<int, string> onLogoutDone;
        public static Action<int, string> onEixtView;
        public static Action<int, string, string, string> onLoginDone;
        public static Action<int, JsonData> onOrderCheck;

        // Orders that a test's own call marks paid; nothing in the game or the Player sets it.
        public static readonly HashSet<string> PaidOrdersForTests = new HashSet<string>();

        const string LocalAccountKey = "BrivoRixSdk.LocalAccount";

        static string callbackModule;
        static bool loggedIn;
        static readonly Dictionary<string, string> props = new Dictionary<string, string>();
        static readonly Dictionary<string, string> userInfo = new Dictionary<string, string>();

        // Name of the GameObject whose SdkU3dCallbackMessage receives the SDK's answers.
        public static void setCallbackModule(string name)
        {
            callbackModule = name;
        }

        public static bool hasLogin()
        {
            return loggedIn;
        }

        public static string getChannel()
        {
            return string.Empty;
        }

        public static string getPlatform()
        {
            return "pc";
        }

        public static string getPropStr(string name)
        {
            string value;
            return props.TryGetValue(name, out value) ? value : null;
        }

        public static void setPropStr(string name, string value)
        {
            props[name] = value;
        }

        public static void setUserInfo(string name, string value)
        {
            userInfo[name] = value;
        }

        public static bool hasFeature(string feature)
        {
            return false;
        }

        public static void ntUpLoadUserInfo() { }
        public static void ntSetFloatBtnVisible(bool visible) { }
        public static void ntOpenExitView() { }
        public static void ntOpenManager() { Debug.Log("SDK: account manager opened"); }

        // Signs in this device's local account (made on the first sign-in) with a new session.
        public static void ntLogin()
        {
            string uid = PlayerPrefs.GetString(LocalAccountKey);
            if (string.IsNullOrEmpty(uid))
            {
                uid = Guid.NewGuid().ToString("N");
                PlayerPrefs.SetString(LocalAccountKey, uid);
                PlayerPrefs.Save();
            }
            props["UIN"] = uid;
            props["USR_NAME"] = uid;
            props["SESSION"] = Guid.NewGuid().ToString("N");
            loggedIn = true;
            sendCallback("OnLoginDone", 0, string.Empty);
        }

        public static void ntLogout()
        {
            loggedIn = false;
            props.Remove("UIN");
            props.Remove("USR_NAME");
            props.Remove("SESSION");
            sendCallback("onLogoutDone", 0, string.Empty);
        }

        // Answers with the order's status as its code: the SDK found no payment for it.
        public static void ntCheckOrder(NtOrderInfo order)
        {
            order.fillProduct();
            order.orderStatus = order.orderId != null && PaidOrdersForTests.Contains(order.orderId) ? OrderStatus.OS_SDK_CHECK_OK : OrderStatus.OS_SDK_CHECK_ERR;
            sendCallback("OnOrderCheck", (int)order.orderStatus, order.ToJsonData());
        }

        // As the device SDK does: a JSON message to OnSdkMsgCallback of the callback module's GameObject.
        static void sendCallback(string callbackType, int code, JsonData data)
        {
            var go = callbackModule != null ? GameObject.Find(callbackModule) : null;
            if (go == null)
                return;
            var json = new JsonData();
            json["callbackType"] = callbackType;
            json["code"] = code;
            json["data"] = data;
            go.SendMessage("OnSdkMsgCallback", json.ToJson());
        }
    }
}
