using LitJson;
using System.Collections.Generic;

namespace BrivoRix.Unity3d{
    /// <summary>
    /// SDK 账户信息 (好友列表, 排行榜, 我的账户)
    /// </summary>
    public class AccountInfo
    {
        public string uid;             // 账户 UIN
        public string name;            // 账户名 USR_NAME

        public static AccountInfo fromJsonData(JsonData data)
        {
            AccountInfo info = new AccountInfo();
            if (data.Contains("uid")) info.uid = (string)data["uid"];
            if (data.Contains("name")) info.name = (string)data["name"];
            return info;
        }

        public static List<AccountInfo> ListFromJsonData(JsonData data)
        {
            List<AccountInfo> list = new List<AccountInfo>();
            for (int i = 0; i < data.Count; i++)
            {
                list.Add(fromJsonData(data[i]));
            }
            return list;
        }

        public JsonData toJsonData()
        {
            JsonData data = new JsonData();
            data["uid"] = this.uid;
            data["name"] = this.name;
            return data;
        }
    }
}
