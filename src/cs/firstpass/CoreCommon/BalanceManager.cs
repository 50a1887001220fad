/*
 * Holds the game's balance tables in one lazily created instance and fills it from serialized
 * data. Each load overload turns a file path or an in-memory byte array into a BalanceData object
 * through BalanceDataSerializer. It then passes that object to registerBalanceData, which stores
 * it in the field matching its runtime type. The list and dictionary loaders clear the loaded flag
 * first and set it only after every entry succeeds, so isLoaded and version reflect a complete
 * pass. The static getters return whatever has been registered so far, and null for a table not
 * yet loaded. exportToJson reads the same binary files but writes JSON copies instead of
 * registering them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

namespace Core
{

/// <summary>
/// Maps a file name, which the serializer receives along with the reader, to that file's raw bytes;
/// load(RawBalanceData) walks it entry by entry.
/// </summary>
public class RawBalanceData : Dictionary <string, byte[]>
{
}

public class BalanceManager
{
    /// <summary>
    /// Created on the first access to instance and reused after that; the constructor is private,
    /// so no other instance can exist.
    /// </summary>
    static BalanceManager _instance = null;

    /// <summary>
    /// Set only at the end of a fully successful list or dictionary load, and cleared at the start
    /// of each such load.
    /// </summary>
    private bool _loaded;

    private VersionInfo _version;
    
    private MonsterParameter _monsterParameter;
    
    private BattleParameter _battleParameter;
    
    private SkillTable _skillTable;
    
    private ItemTable _itemTable;
    
    private TeamParameter _teamParameter;
    
    private StageTable _stageTable;
    
    private AchievementTable _achievementTable;

    private DailyRewardTable _dailyRewardTable;
    
    private UnlockTable _unlockTable;
    
    private BalanceDailyRoulette _dailyRoulette;

    private BalanceManager()
    {
    }
    
    public static BalanceManager instance
    {
        get
        {
            if (_instance == null) {
                _instance = new BalanceManager();
            }
            return _instance;
        }
    }
    
    public static bool isLoaded
    {
        get {
            return instance._loaded;
        }
    }

    /// <summary>
    /// Returns -1 until a complete load has finished; after that it reads the registered
    /// VersionInfo, so the loaded data is expected to include one.
    /// </summary>
    public static int version
    {
        get {
            if (instance._loaded) {
                return instance._version.version;
            }
            return -1;
        }
    }
    
    public static MonsterParameter getMonsterParameter()
    {
        return instance._monsterParameter;
    }

    public static BattleParameter getBattleParameter ()
    {
        return instance._battleParameter;
    }
    
    public static SkillTable getSkillTable ()
    {
        return instance._skillTable;
    }
    
    public static ItemTable getItemTable ()
    {
        return instance._itemTable;
    }
    
    public static TeamParameter getTeamParameter ()
    {
        return instance._teamParameter;
    }
    
    public static StageTable getStageTable ()
    {
        return instance._stageTable;
    }
    
    public static AchievementTable getAchievementTable ()
    {
        return instance._achievementTable;
    }
    
    public static DailyRewardTable getDailyRewardTable ()
    {
        return instance._dailyRewardTable;
    }
    
    public static UnlockTable getUnlockTable ()
    {
        return instance._unlockTable;
    }
    
    public static BalanceDailyRoulette getDailyRoulette ()
    {
        return instance._dailyRoulette;
    }
    
    public static VersionInfo getVersionInfo ()
    {
        return instance._version;
    }

    /// <summary>
    /// Chooses the field by the object's runtime type, testing the branches in order. Registering a
    /// second object of the same type replaces the first, and an object matching no branch is
    /// ignored.
    /// </summary>
    public void registerBalanceData (BalanceData data)
    {
        if(data is MonsterParameter)
        {
           _monsterParameter = data as MonsterParameter;
        }
        else if(data is BattleParameter)
        {
           _battleParameter = data as BattleParameter;
        }
        else if(data is SkillTable)
        {
           _skillTable = data as SkillTable;
        }
        else if(data is ItemTable)
        {
           _itemTable = data as ItemTable;
        }
        else if(data is TeamParameter)
        {
           _teamParameter = data as TeamParameter;
        }
        else if(data is StageTable)
        {
           _stageTable = data as StageTable;
        }
        else if(data is AchievementTable)
        {
           _achievementTable = data as AchievementTable;
        }
        else if(data is DailyRewardTable)
        {
           _dailyRewardTable = data as DailyRewardTable;
        }
        else if(data is UnlockTable)
        {
           _unlockTable = data as UnlockTable;
        }
        else if (data is BalanceDailyRoulette)
        {
            _dailyRoulette = data as BalanceDailyRoulette;
        }
        else if (data is VersionInfo )
        {
            _version = data as VersionInfo;
        }
    }
    
    /// <summary>
    /// Stops at the first entry that fails and returns false with _loaded still false, but tables
    /// registered from earlier entries stay in place. An empty dictionary succeeds and marks the
    /// data as loaded.
    /// </summary>
    public bool load (RawBalanceData rawData)
    {
        _loaded = false;
        var enumerator = rawData.GetEnumerator();
        while (enumerator.MoveNext()) {
            var fileName = enumerator.Current.Key;
            var bytes = enumerator.Current.Value;
            if (!load(fileName, bytes)) {
                return false;
            }
        }
        _loaded = true;
        return true;
    }
    
    /// <summary>
    /// Converts each binary balance file to JSON under dir with the same file name, without
    /// registering anything. The first exception ends the run with false and leaves the files
    /// already written in place; this includes a null result from Load, which fails at
    /// serializeToJsonFile.
    /// </summary>
    public bool exportToJson (List <string> list, string dir)
    {
        foreach (var fileName in list) {
            var balanceDataSerializer = new BalanceDataSerializer();
            try
            {
                Directory.CreateDirectory(dir);
                
                using (var inputFs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                    using (var binaryReader = new BinaryReader(inputFs)) {
                        var balanceData = balanceDataSerializer.Load(fileName, binaryReader);
                        var fileName2 = Path.GetFileName(fileName);
                        var outputFilePath = Path.Combine(dir, fileName2);
                        balanceData.serializeToJsonFile(outputFilePath, true);
                    }
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        return true;
    }
    
    /// <summary>
    /// Uses the same all-or-nothing flag handling as the dictionary overload, but reads each entry
    /// from disk.
    /// </summary>
    public bool load (List <string> list)
    {
        _loaded = false;
        foreach (string fileName in list) {
            if (!load(fileName)) {
                return false;
            }
        }
        _loaded = true;
        return true;
    }
    
    /// <summary>
    /// Returns true only when the serializer produced an object; any exception from opening or
    /// reading the file yields false.
    /// </summary>
    public bool load (string fileName)
    {
        BalanceDataSerializer balanceDataSerializer = new BalanceDataSerializer();
        try
        {
            FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            BinaryReader binaryReader = new BinaryReader(fs);
            BalanceData balanceData = balanceDataSerializer.Load(fileName, binaryReader);
            if (balanceData != null) {
                registerBalanceData(balanceData);
            }
            binaryReader.Close();
            fs.Close();
            fs.Dispose();
            return balanceData != null;
            
        }
        catch (Exception ex)
        {
            return false;
        }
    }

    /// <summary>
    /// Wraps the bytes in a MemoryStream so they go through the same serializer path as a file; a
    /// null result or any exception gives false.
    /// </summary>
    public bool load (string fileName, byte[] bytes)
    {
        BalanceDataSerializer balanceDataSerializer = new BalanceDataSerializer();
        try
        {
            BinaryReader binaryReader = new BinaryReader( new MemoryStream(bytes) );
            BalanceData balanceData = balanceDataSerializer.Load(fileName, binaryReader);
            if (balanceData != null) {
                registerBalanceData(balanceData);
                return true;
            }
        }
        catch (Exception ex)
        {
            return false;
        }
        return false;
    }
    
    public List <string> getFileNames ()
    {
        return BalanceDataSerializer.BalanceDataTypeNames;
    }
}
}
