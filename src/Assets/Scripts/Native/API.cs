/*
 * Reads encrypted balance and config JSON files from BalanceDataTool's extract folder, decrypts
 * them, and either returns them as strings or loads them into BalanceManager; it also wraps a
 * Crypto object for message encryption. Access goes through the lazily created Instance, which
 * builds a persistent GameObject, initializes the native hooks and forces SceneLoader into
 * existence. Each loadServer* method takes the same path: load() reads the raw bytes,
 * BalanceDataTool.decrypt turns them into plain bytes, and a null at either step becomes an empty
 * string or -1. loadServerBalanceData does the bulk load as a coroutine with a progress window,
 * and deleteLocalJsonData wipes the extract folder.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LitJson;
using Core;

public class API : MonoBehaviour {
    private static API _instance;
    /// <summary>
    /// One Crypto per component; the four methods in the encryption region all go through this same
    /// object.
    /// </summary>
    private Crypto crypto = new Crypto();

    public delegate void BalanceDataLoadCallback(bool result);

    /// <summary>
    /// The constructor, OnApplicationQuit and the finalizer all call close(), so closeHooks can run
    /// more than once per instance, while initialize() runs only from the Instance getter.
    /// </summary>
    public API()
    {
        close();
    }
    public static API Instance
    {
        get
        {
            // Lazy singleton: the first access builds the object, and later ones return the cached
            // component.
            if (_instance != null)
            {
                return _instance;
            }
            GameObject obj = new GameObject();
            obj.name = "API";
            // AddComponent runs Awake at once, so DontDestroyOnLoad and Option.Apply have happened
            // before the hooks are initialized on the next line.
            _instance = obj.AddComponent<API>();
            initialize();
            // Touching SceneLoader.Instance forces that singleton to be created before its
            // CurrentSceneType is read; the call itself does nothing.
            SceneLoader.Instance.DoNothing();
            if (SceneLoader.Instance.CurrentSceneType != SceneType.Login)
            {
                // Runs only outside the Login scene, but loadLocalBalanceData returns false
                // without loading anything.
                _instance.loadLocalBalanceData();
            }
            return _instance;
        }
    }
    /// <summary>
    /// Empty, so API.Instance.DoNothing() forces creation of the singleton with no other effect.
    /// </summary>
    public void DoNothing() {}

    void OnApplicationQuit()
    {
        close();
    }
    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
        Option.Apply();
    }
    ~API()
    {
        close();
    }
    static private void initialize()
    {
        NativeMethods.initializeHooks();
    }
    static private void close()
    {
        NativeMethods.closeHooks();
    }

    /// <summary>
    /// Reads a whole file into a byte array. Any exception, such as a missing file or denied
    /// access, is logged and turned into null, which every caller treats as the file being absent.
    /// </summary>
    static private byte[] load(string path)
    {
        try
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    byte[] data = new byte[fs.Length];
                    fs.Read(data, 0, (int)fs.Length);
                    ms.Write(data, 0, (int)fs.Length);
                    return data;
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            return null;
        }
    }

    /// <summary>
    /// Returns the version from VersionInfo.json. A result of -1 means the file was missing, failed
    /// to decrypt, or was rejected by BalanceManager.
    /// </summary>
    public int loadServerBalanceDataVersion()
    {
        string filename = "VersionInfo";
        byte[] file = load(BalanceDataTool.Instance.extractPath + "/" + filename + ".json");
        if (file == null)
        {
            return -1;
        }
        byte[] data = BalanceDataTool.decrypt(file);

        if (data == null)
        {
            return -1;
        }

        // Unlike the string loaders, this one feeds the decrypted bytes to BalanceManager so that
        // getVersionInfo can read the parsed result.
        if (!BalanceManager.instance.load(filename, data))
        {
            return -1;
        }

        return BalanceManager.getVersionInfo().version;
    }

    public string loadServerMixedMonsterInfo()
    {
        string filename = "MixedMonsters";
        byte[] file = load(BalanceDataTool.Instance.extractPath + "/" + filename + ".json");
        if (file == null)
        {
            return string.Empty;
        }
        byte[] data = BalanceDataTool.decrypt(file);

        if (data == null)
        {
            return string.Empty;
        }
        // Decoded with Encoding.Default, the platform's default code page, while the VIP,
        // activity, event and word-filter loaders use UTF8. Trim removes NUL characters from both
        // ends of the text.
        string monsterData = System.Text.Encoding.Default.GetString(data);

        return monsterData.Trim('\0');
    }

    public string loadServerVipDetialsInfo()
    {
        string filename = "Vip_Zenvalor";
        byte[] file = load(BalanceDataTool.Instance.extractPath + "/" + filename + ".json");
        if (file == null)
        {
            return string.Empty;
        }
        byte[] data = BalanceDataTool.decrypt(file);

        if (data == null)
        {
            return string.Empty;
        }
        string vipData = System.Text.Encoding.UTF8.GetString(data);
        return vipData.Trim('\0');
    }

    public string loadServerActivityInfo()
    {
        string filename = "Activity_Zenvalor";
        byte[] file = load(BalanceDataTool.Instance.extractPath + "/" + filename + ".json");
        if (file == null)
        {
            return string.Empty;
        }
        byte[] data = BalanceDataTool.decrypt(file);

        if (data == null)
        {
            return string.Empty;
        }
        string activityData = System.Text.Encoding.UTF8.GetString(data);
        return activityData.Trim('\0');
    }

    public string loadServerGameEventInfo()
    {
        string filename = "GameEventInfo_cn";
        byte[] file = load(BalanceDataTool.Instance.extractPath + "/" + filename + ".json");
        if (file == null)
        {
            return string.Empty;
        }
        byte[] data = BalanceDataTool.decrypt(file);

        if (data == null)
        {
            return string.Empty;
        }
        string gameEventData = System.Text.Encoding.UTF8.GetString(data);
        return gameEventData.Trim('\0');
    }

    public string loadServerShopData()
    {
        string filename = "GoldAndEnergy_Zenvalor";
        byte[] file = load(BalanceDataTool.Instance.extractPath + "/" + filename + ".json");
        if (file == null)
        {
            return string.Empty;
        }
        byte[] data = BalanceDataTool.decrypt(file);

        if (data == null)
        {
            return string.Empty;
        }
        string shopData = System.Text.Encoding.Default.GetString(data);
        return shopData.Trim('\0');
    }

    public string loadServerStrengthData()
    {
        string filename = "StrengthenInfos_Zenvalor";
        byte[] file = load(BalanceDataTool.Instance.extractPath + "/" + filename + ".json");
        if (file == null)
        {
            return string.Empty;
        }
        byte[] data = BalanceDataTool.decrypt(file);

        if (data == null)
        {
            return string.Empty;
        }
        string shopData = System.Text.Encoding.Default.GetString(data);
        return shopData.Trim('\0');
    }

    /// <summary>
    /// Same path as the other loaders, but the caller supplies the file name without the .json
    /// extension: for example "abc" reads extractPath/abc.json.
    /// </summary>
    public string loadServerWordFilterRepx(string fileName)
    {
        byte[] file = load(BalanceDataTool.Instance.extractPath + "/" + fileName + ".json");
        if (file == null)
        {
            return string.Empty;
        }
        byte[] data = BalanceDataTool.decrypt(file);

        if (data == null)
        {
            return string.Empty;
        }
        string repxData = System.Text.Encoding.UTF8.GetString(data);
        return repxData.Trim('\0');
    }

    /// <summary>
    /// Coroutine that reads every file BalanceManager lists, has BalanceDataTool decrypt them,
    /// loads them, and then reports BalanceManager.isLoaded through callback. Files that fail to
    /// read are skipped; if none load, the callback gets false and no decryption runs.
    /// </summary>
    public IEnumerator loadServerBalanceData(BalanceDataLoadCallback callback)
    {
        System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
        sw.Start();
        GameObject window = ProgressWindow.ShowStandalone(Localizer.LT("code.api.cs.1"));

        List<string> fileNames = BalanceManager.instance.getFileNames();
        RawBalanceData rawData = new RawBalanceData();
        foreach (string fileName in fileNames)
        {
            byte[] file = load(BalanceDataTool.Instance.extractPath + "/" + fileName + ".json");
            if (file == null)
            {
            }
            else
            {
                rawData.Add(fileName, file);
            }
        }
        sw.Stop();
        Debug.Log("[1] " + sw.ElapsedMilliseconds);

        // Stopwatch.Start resumes without resetting, so the [2] and [3] timings are running totals
        // that include the earlier phases.
        sw.Start();
        if (rawData.Count > 0)
        {
            BalanceDataTool.Instance.decryptBalanceData(rawData);

            // Polls every 0.1 s while decryption is in progress and shows step out of the file
            // count, e.g. 4 of 12.
            while (BalanceDataTool.Instance.isDecrypting)
            {
                int step = BalanceDataTool.Instance.decryptStep;
                ProgressWindow.SetMessage(window, string.Format(Localizer.LT("code.api.cs.2"), step, rawData.Count));

                yield return new WaitForSeconds(0.1f);
            }
            sw.Stop();
            Debug.Log("[2] " + sw.ElapsedMilliseconds);

            sw.Start();
            ProgressWindow.SetMessage(window, Localizer.LT("code.api.cs.3"));
            // One more 0.1 s wait lets a frame draw the new message before the synchronous
            // BalanceManager.load runs.
            yield return new WaitForSeconds(0.1f);
            BalanceManager.instance.load(rawData);
            sw.Stop();
            Debug.Log("[3] " + sw.ElapsedMilliseconds);

            callback(BalanceManager.isLoaded);
        }
        else
        {
            callback(false);
        }

        // The progress window is destroyed on both paths, after the callback has returned.
        UnityEngine.Object.Destroy(window);
    }

    /// <summary>
    /// Callers always get false, meaning nothing was loaded.
    /// </summary>
    public bool loadLocalBalanceData()
    {
        // Do Nothing
        // Reason: Balance Data can not be load in every scene
        return false;
    }
    #region 新加密方式
    public void setServerPublicKey(string publicKey)
    {
        crypto.SetServerPublicKey(publicKey);
    }
    public string getClientPublicKey()
    {
        return crypto.GetClientPublicKey();
    }
    public string encrypt(StringBuilder content)
    {
        return crypto.AESEncrypt(content.ToString());
    }
    public string decrypt(string text)
    {
        return crypto.AESDecrypt(text);
    }
    #endregion
    
    /// <summary>
    /// Removes the whole extract folder, the folder included, so later loadServer* calls return
    /// empty or -1 until the files are present again.
    /// </summary>
    public void deleteLocalJsonData()
    {
        deleteFolder(BalanceDataTool.Instance.extractPath);
    }

    /// <summary>
    /// Recursive delete: files are removed, subfolders recurse, then the folder itself is deleted.
    /// Exceptions are only logged. A failure inside a subfolder is caught in that call, after which
    /// the parent's Directory.Delete fails on the non-empty folder and is logged too.
    /// </summary>
    private void deleteFolder(string dir)
    {
        try
        {
            string[] files = Directory.GetFileSystemEntries(dir);
            foreach (string file in files)
            {
                if (File.Exists(file))
                {
                    FileInfo fileInfo = new FileInfo(file);
                    // FileAttributes.ToString lists the flags by name, e.g. "ReadOnly, Archive",
                    // so this substring test finds the read-only flag. It is cleared because
                    // File.Delete refuses read-only files.
                    if (fileInfo.Attributes.ToString().IndexOf("ReadOnly") != -1)
                    {
                        fileInfo.Attributes = FileAttributes.Normal;
                    }
                    File.Delete(file);
                }
                else
                {
                    deleteFolder(file);
                }
            }
            Directory.Delete(dir);
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
        }
    }
}
