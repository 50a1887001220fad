/*
 * Balance data tables are loaded either from bundled resources or from a downloaded zip, with the
 * zip path and decryption run on background threads. updateBalanceData clears the Update folder
 * under persistent data, unzips the new files there and, when encryption is on, rewrites each file
 * as Triple DES ciphertext; decryptBalanceData later decrypts every entry of a RawBalanceData in
 * place. The worker threads publish flags and progress fields under one shared lock, and callers
 * poll the locked properties to learn when a job has finished.
 */
using Core;

using UnityEngine;

using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Text;
using System.Security.Cryptography;

using ICSharpCode.SharpZipLib;

public class BalanceDataTool
{
    /// <summary>
    /// Single shared instance; the private constructor runs once when the class is first touched
    /// and turns encryption on for both the update and the decrypt paths.
    /// </summary>
    public static readonly BalanceDataTool Instance = new BalanceDataTool();
    public const string BasePath = "BalanceData/";
    /// <summary>
    /// Static and set only in the constructor; when false, downloaded files stay plain on disk and
    /// decryptBalanceData just clears the decrypting flag.
    /// </summary>
    private static bool _useEncrypt;

    private BalanceDataTool()
    {
        _useEncrypt = true;
    }

    #region member variables. 
    //
    private string _extractPath = string.Empty;
    /// <summary>
    /// Guards the flags and progress fields below, which worker threads write while the main thread
    /// reads them through the properties.
    /// </summary>
    private readonly object _lock = new object();
    private bool _updating = false;
    private bool _decrypting = false;
    private float _decryptProgress = 0.0f;
    /// <summary>
    /// Zero-based index of the entry decryptAll is currently working on.
    /// </summary>
    private int _decryptStep = 0;
    /// <summary>
    /// Fraction of extracted files handled so far, from 0 to 1.
    /// </summary>
    private float _updateProgress = 0.0f;
    #endregion

    #region methods. 
    //
    public bool isUpdating
    {
        get
        {
            lock (_lock)
            {
                return _updating;
            }
        }
    }

    public bool isDecrypting
    {
        get
        {
            lock (_lock)
            {
                return _decrypting;
            }
        }
    }
    
    public float decryptProgress
    {
        get
        {
            lock (_lock)
            {
                return _decryptProgress;
            }
        }
    }

    public int decryptStep
    {
        get
        {
            lock (_lock)
            {
                return _decryptStep;
            }
        }
    }

    public float updateProgress
    {
        get
        {
            lock (_lock)
            {
                return _updateProgress;
            }
        }
    }

    public string extractPath
    {
        get
        {
            // Built lazily on first use as persistentDataPath followed by "/Update".
            if (string.IsNullOrEmpty(_extractPath))
            {
                _extractPath = AppHelper.persistentDataPath + "/" + "Update";
            }
            return _extractPath;
        }
    }

    /// <summary>
    /// Reads every table name listed by the balance manager from Resources at
    /// "Text/BalanceData/&lt;name&gt;" and hands all the bytes to the manager in one load call,
    /// returning its result. A name with no matching asset leaves source null, so the access to
    /// bytes throws.
    /// </summary>
    public bool loadAllLocalData()
    {
        List<string> fileNames = BalanceManager.instance.getFileNames();
        RawBalanceData rawData = new RawBalanceData();
        foreach (string fileName in fileNames)
        {
            string sourceName = string.Format("Text/{0}{1}", BasePath, fileName);
            TextAsset source = Resources.Load(sourceName, typeof(TextAsset)) as TextAsset;
            rawData.Add(fileName, source.bytes);
        }
        bool ret = BalanceManager.instance.load(rawData);
        
        return ret;
    }

    public static void updateBalanceData(byte[] buffer)
    {
        // Set before the thread starts so a caller polling isUpdating right after this call
        // already sees true; the worker clears it under the lock when done.
        Instance._updating = true;
        Thread thread = new Thread(internalUpdateBalanceData);
        thread.Start(buffer);
    }

    private static void internalUpdateBalanceData(object obj)
    {
        System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();
        watch.Start();

        // Any exception inside the try is swallowed, so a bad zip or IO error just ends the job
        // early; the flag is still cleared below.
        try
        {
            string extractPath = Instance.extractPath;
            byte[] buffer = (byte[])obj;
            Directory.CreateDirectory(extractPath);
            // 删除老的平衡性数据. 
            string[] oldFilePaths = Directory.GetFiles(extractPath);
            foreach (string oldFilePath in oldFilePaths)
            {
                File.Delete(oldFilePath);
            }

            // extract new data from download zip file. 
            MemoryStream inputStream = new MemoryStream(buffer);
            bool result = ZipUtil.Decompress(inputStream, extractPath);
            if (result)
            {
                #region if extract successfully. 
                //
                string[] filePaths = Directory.GetFiles(extractPath);
                // Progress is step/count: with 4 files it reads 0.25, 0.5, 0.75 and 1.0, each set
                // before that file is handled; an empty folder leaves it untouched.
                int count = filePaths.Length;
                int step = 0;

                foreach (string filePath in filePaths)
                {
                    step += 1;
                    // update progress. 
                    lock (Instance._lock)
                    {
                        Instance._updateProgress = (float)step/(float)count;
                    }
                        
                    // delete file. 
                    // write again by using encrypt. 
                    FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                    byte[] fileBuffer = new byte[file.Length];
                    file.Read(fileBuffer, 0, (int)file.Length);
                    file.Close();
                    // 
                    if (_useEncrypt)
                    {
                        File.Delete(filePath);
                        // encrypt directly use stream is slowly.. 
                        byte[] encryptedBytes = encrypt(fileBuffer);
                        FileStream encrypted = new FileStream(filePath, FileMode.Create, FileAccess.Write);
                        encrypted.Write(encryptedBytes, 0, encryptedBytes.Length);
                        encrypted.Close();
                        //
                    }
                    // Short pause between files so the background thread does not hog the CPU.
                    Thread.Sleep(10);
                }
                #endregion
            }
        }
        catch
        {
        }

        watch.Stop();

        lock (Instance._lock)
        {
            Instance._updating = false;
        }
    }
    
    public void decryptBalanceData(RawBalanceData rawData)
    {
        if (_useEncrypt == false)
        {
            Instance._decrypting = false;
            return;
        }

        // Written without the lock, before the thread starts, so isDecrypting is already true when
        // this returns.
        Instance._decrypting = true;
        Thread thread = new Thread(decryptAll);
        thread.Start(rawData);
    }
    //-------------------------------------------------------------
    private static byte[] encrypt(byte[] sourceBytes)
    {
        // The key is the 16-byte MD5 hash of the string from getSecretKey, which Triple DES
        // accepts as a two-key key; decrypt derives it the same way, so both must stay in step.
        byte[] key = new MD5CryptoServiceProvider().ComputeHash(UTF8Encoding.UTF8.GetBytes(getSecretKey()));
        //
        TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
        des.Key = key;
        // ECB uses no IV, and the provider's default padding applies in TransformFinalBlock; the
        // output is all transformed blocks followed by the final padded block.
        des.Mode = CipherMode.ECB;
        //
        ICryptoTransform ict = des.CreateEncryptor();
        int inputBlockSize = ict.InputBlockSize;
        int outputBlockSize = ict.OutputBlockSize;
        byte[] outBuffer = new byte[sourceBytes.Length];
        int readPosition = 0;
        int endPosition = sourceBytes.Length;

        Array.Clear(outBuffer, 0, outBuffer.Length);

        MemoryStream encryptStream = new MemoryStream(1024);

        try
        {
            if (ict.CanTransformMultipleBlocks)
            {
                int delta = 1024 * 100;
                // process all possible blockes. 
                int nTransformed = 0;
                // Whole blocks are fed one at a time; with 20 input bytes and an 8-byte block, two
                // full blocks go through here and the last 4 bytes go to TransformFinalBlock.
                while (endPosition - readPosition >= inputBlockSize)
                {
                    nTransformed = ict.TransformBlock(sourceBytes, readPosition, inputBlockSize, outBuffer, 0);
                    readPosition += nTransformed;
                    encryptStream.Write(outBuffer, 0, nTransformed);
                    //
                    if (delta <= 0)
                    {
                        Thread.Sleep(10);
                        delta = 1024 * 100;
                    }
                }
                // process remain block(terminated)
                byte[] encodedBytes = ict.TransformFinalBlock(sourceBytes, readPosition, endPosition - readPosition);
                encryptStream.Write(encodedBytes, 0, encodedBytes.Length);
            }

            // If the transform can't do multiple blocks, nothing is written and an empty array is
            // returned. On any crypto error the method logs it and returns null.
            return encryptStream.ToArray();
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log(e.ToString());
            return null;
        }
    }

    /// <summary>
    /// Thread entry for decryptBalanceData; decrypts each entry and writes the result back into the
    /// same RawBalanceData by key.
    /// </summary>
    private static void decryptAll(object obj)
    {
        RawBalanceData rawData = (RawBalanceData)obj;
        int step = 0;
        // Snapshot of the entries so the loop below can replace values by key without enumerating
        // rawData at the same time.
        List<KeyValuePair<string, byte[]>> items = new List<KeyValuePair<string, byte[]>>();
        foreach (KeyValuePair<string, byte[]> item in rawData)
        {
            items.Add(item);
        }
        foreach (KeyValuePair<string, byte[]> item in items)
        {
            lock (Instance._lock)
            {
                Instance._decryptStep = step;
            }
            // 
            byte[] decryptResult = decrypt(item.Value);
            // When decrypt fails and returns null, the entry keeps its original bytes.
            if (decryptResult != null)
            {
                rawData[item.Key] = decryptResult;
            }

            step += 1;
        }
        lock (Instance._lock)
        {
            Instance._decrypting = false;
        }
    }
    
    /// <summary>
    /// Decrypts Triple DES ECB data using the same key derivation as encrypt and returns a buffer
    /// whose length is always the input length plus 10000, or null on null input or when setup
    /// throws.
    /// </summary>
    public static byte[] decrypt(byte[] sourceBytes)
    {        
        if (sourceBytes == null)
        {
            return null;
        }
        try
        {
            int outDataLength = 0;
            byte[] outBuffer = new byte[sourceBytes.Length + 10000];
            int endPosition = sourceBytes.Length;
            
            byte[] key = new MD5CryptoServiceProvider().ComputeHash(UTF8Encoding.UTF8.GetBytes(getSecretKey()));

            TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
            des.Key = key;
            des.Mode = CipherMode.ECB;

            ICryptoTransform ict = des.CreateDecryptor();
            int inputBlockSize = ict.InputBlockSize;

            if (ict.CanTransformMultipleBlocks)
            {
                int delta = 1024 * 2000;
                // Decrypted output is written at the same offset it was read from, so
                // outDataLength serves as both read and write position.
                while (endPosition - outDataLength >= inputBlockSize)
                {
                    int nTransformed = ict.TransformBlock(sourceBytes, outDataLength, inputBlockSize, outBuffer, outDataLength);
                    outDataLength += nTransformed;
                    // delta counts down from 2,048,000 bytes; each time it runs out, progress is
                    // published under the lock and the thread sleeps 1 ms.
                    delta -= nTransformed;

                    if (delta <= 0)
                    {
                        lock (Instance._lock)
                        {
                            Instance._decryptProgress = (float)outDataLength/(float)endPosition;
                        }
                        Thread.Sleep(1);
                        delta = 1024 * 2000;
                    }
                }
                //-----------------------------------
                // process remain block(terminated).
                try
                {
                    // Errors from the final block, such as padding that doesn't check out, are
                    // ignored and the bytes already decrypted are kept.
                    byte[] encodedBytes = ict.TransformFinalBlock(sourceBytes, outDataLength, endPosition - outDataLength);
                    encodedBytes.CopyTo(outBuffer, outDataLength);
                }
                catch (Exception)
                {
                    // 忽略最后的padding. 
                }
            }
            // 去除文件加密时添加的前2块与后一块长度为16的块. 
            // one block
            Array.Copy(outBuffer, inputBlockSize*2, outBuffer, inputBlockSize, outBuffer.Length - inputBlockSize*2);
            //
            return outBuffer;
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log(e.ToString());
            return null;
        }
    }

    /// <summary>
    /// Builds an 8-character string, one char per index, each computed arithmetically from i; the
    /// result feeds only the MD5 key derivation in encrypt and decrypt.
    /// </summary>
    private static string getSecretKey()
    {
        #region new implement. 
        string key = string.Empty;
        for (int i = 0; i < 8; ++i)
        {
            int ip1 = i - 1;
            int ip2 = i - 2;
            int ip3 = i - 3;
            int ip4 = i - 4;
            int ip5 = i - 5;
            int ip6 = i - 6;
            int ip7 = i - 7;

            // ip10 to ip70 are running factorials from 1 up to 7, used as divisors in the
            // expression below.
            int ip10 = Convert.ToInt32(1);
            int ip20 = Convert.ToInt32(ip10 * 2);
            int ip30 = Convert.ToInt32(ip20 * 3);
            int ip40 = Convert.ToInt32(ip30 * 4);
            int ip50 = Convert.ToInt32(ip40 * 5);
            int ip60 = Convert.ToInt32(ip50 * 6);
            int ip70 = Convert.ToInt32(ip60 * 7);
            int newKeyChar = ip7*ip6*ip5*ip4*ip3*ip2*ip1*67/-ip70 + ip7*ip6*ip5*ip4*ip3*ip2*i*114/(ip10*ip60) + ip7*ip6*ip5*ip4*ip3*i*ip1*97/(ip20*-ip50) + ip7*ip6*ip5*ip4*i*ip2*ip1*118/(ip30*ip40) + ip7*ip6*ip5*i*ip3*ip2*ip1*101/(ip40*-ip30) + ip7*ip6*i*ip4*ip3*ip2*ip1*77/(ip50*ip20) + ip7*i*ip5*ip4*ip3*ip2*ip1*79/(ip60*-ip10) + i*ip6*ip5*ip4*ip3*ip2*ip1*66/ip70;
            key += string.Format("{0}", (char)newKeyChar);
        }
        return key;
        #endregion
    }
    #endregion
}
