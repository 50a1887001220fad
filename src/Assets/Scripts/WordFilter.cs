/*
 * Provides one lazily created shared filter that picks random name parts and checks or masks text
 * against regular-expression rules. Name parts come from a Resources text asset holding JSON, read
 * by LoadUserNames. The two rule sets are fetched by LoadNickNameRepx and LoadRepx through the API
 * loader, and CreateList splits each raw string into a list of distinct lines. Until a list is
 * loaded, the name lookups return an empty string, the match checks return false and Replace
 * returns its input unchanged, so the load methods must run before results mean anything.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class WordFilter
{
    #region 单例

    private static WordFilter _instance;

    public static WordFilter Instance
    {
        get
        {
            if (_instance != null)
                return _instance;
            _instance = new WordFilter();
            return _instance;
        }
    }

    #endregion

    #region member

    private List<string> _familyList;
    private List<string> _middleList;
    private List<string> _lastList;

    private List<string> _nickNameRepxs;
    private List<string> _repxList;

    public bool userNameLoaded = false;
    public bool wordRepxLoaded = false;

    #endregion

    #region const

    /// <summary>
    /// Keys passed to the server loader to choose which rule set comes back. The nickname set feeds
    /// IsNickNameMatch, and the word set feeds both IsWordMatch and Replace.
    /// </summary>
    private string wordsRegx = "WordFilter";
    private string nickNameRegx = "NickNameFilter";
    private string namePath = "Text/Localization/UserName_cn";

    #endregion

    /// <summary>
    /// Seeded from the millisecond part of the current time, so the seed is one of 1000 values, 0
    /// to 999.
    /// </summary>
    private System.Random random = new System.Random(System.DateTime.Now.Millisecond);

    #region

    /// <summary>
    /// 随机取一个姓
    /// </summary>
    /// <returns></returns>
    public string GetRandomFamilyName()
    {
        if (_familyList == null)
        {
            return string.Empty;
        }
        int i = random.Next(0,_familyList.Count - 1);

        return _familyList[i];
    }

    /// <summary>
    /// 随机取一个中间名
    /// </summary>
    /// <returns></returns>
    public string GetRandomMiddleName()
    {
        if (_middleList == null)
        {
            return string.Empty;
        }

        int i = random.Next(0, _middleList.Count - 1);

        return _middleList[i];
    }

    /// <summary>
    /// 随机取一个名
    /// </summary>
    /// <returns></returns>
    public string GetRandomLastName()
    {
        if (_lastList == null)
        {
            return string.Empty;
        }

        int i = random.Next(0, _lastList.Count - 1);

        return _lastList[i];
    }

    public bool IsNickNameMatch(string str)
    {
        if (_nickNameRepxs == null)
        {
            return false;
        }

        int count = _nickNameRepxs.Count;
        for (int i = 0; i < count; i++)
        {
            // Each pattern is compiled anew on every call, and the loop returns at the first
            // pattern found anywhere in the string; IsMatch is unanchored unless the pattern
            // itself anchors.
            Regex regex = new Regex(_nickNameRepxs[i]);

            if (regex.IsMatch(str))
            {
                return true;
            }

        }

        return false;
    }

    /// <summary>
    /// 是否匹配字词
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public bool IsWordMatch(string str)
    {
        if (_repxList == null)
        {
            return false;
        }

        int count = _repxList.Count;
        for (int i = 0; i < count; i++)
        {
            Regex regex = new Regex(_repxList[i]);

            if (regex.IsMatch(str))
            {
                return true;
            }
            
        }

        return false;
    }

    /// <summary>
    /// 替换字词库内容
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public string Replace(string str)
    {
        if (_repxList == null)
        {
            return str;
        }

        int count = _repxList.Count;
        for (int i = 0; i < count; i++)
        {
            // Each match becomes a single asterisk whatever its length, and later patterns run on
            // the already-replaced text; with a pattern "bad", "a bad word" becomes "a * word".
            str = Regex.Replace(str, _repxList[i], "*");
        }

        return str;
    }

    #endregion

    #region 加载

    private List<string> CreateList(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return null;
        }
        // Entries must be separated by carriage returns, because every line feed is removed first:
        // "a\r\nb\r\na" becomes "a\rb\ra" and yields [a, b]. Blank lines and repeats are dropped,
        // and first-seen order is kept. Null or empty input gives null, not an empty list.
        str = str.Replace("\n", string.Empty);
        string[] strs = str.Split('\r');
        List<string> list = new List<string>();

        for (int i = 0; i < strs.Length; i++)
        {
            if (strs[i].Length == 0 || list.Contains(strs[i]))
            {
                continue;
            }
            list.Add(strs[i]);
        }

        return list;
    }

    public bool LoadUserNames()
    {
        
        // The JSON must hold string fields familyName, middle and lastName, each with one name per
        // line; the method returns true whenever it gets past parsing.
        TextAsset textAsset = (TextAsset)Resources.Load(namePath, typeof(TextAsset));
        LitJson.JsonData jd = LitJson.JsonMapper.ToObject(textAsset.text);

        _familyList = CreateList((string)jd["familyName"]);
        _middleList = CreateList((string)jd["middle"]);
        _lastList = CreateList((string)jd["lastName"]);

        return true;
    }

    /// <summary>
    /// 加载特殊用户名过滤规则
    /// </summary>
    /// <returns></returns>
    public bool LoadNickNameRepx()
    {
        string str = API.Instance.loadServerWordFilterRepx(nickNameRegx);
        // A null or empty rule string counts as a failed load: the flag is cleared, a notice is
        // shown whose callback logs out and clears local data and account info, and any previously
        // loaded list is kept.
        if (str == null || str == string.Empty)
        {
            userNameLoaded = false;
            NoticeWindow.Show(Localizer.LT("code.wordfilter.cs1"), GameClient.Instance.LogoutWithClearLocalDataAndAccountInfo, NoticeWindow.NoticeType.Info);
            return false;
        }
        _nickNameRepxs = CreateList(str);
        return true;
    }

    public bool LoadRepx()
    {
        string str = API.Instance.loadServerWordFilterRepx(wordsRegx);
        if (str == null || str == string.Empty)
        {
            wordRepxLoaded = false;
            NoticeWindow.Show(Localizer.LT("code.wordfilter.cs1"), GameClient.Instance.LogoutWithClearLocalDataAndAccountInfo, NoticeWindow.NoticeType.Info);
            return false;
        }
        _repxList = CreateList(str);
        return true;
    }
    #endregion
}
