/*
 * Converts game balance tables to and from a compact binary stream using BinaryWriter and
 * BinaryReader. Each data type has one Write overload and one Read overload, and these call each
 * other recursively down the object graph. Every class-typed value begins with a 4-byte int
 * marker, 0 for null or 0x270f for a present object, followed by its fields in a fixed order.
 * Ints, floats, bools and strings are written bare, with no marker, and lists and maps are written
 * as an int count followed by their elements or key/value pairs. Write(BalanceData) picks a table
 * overload from the object's runtime type, while Load picks a Read overload from the file name, so
 * each table's Write and Read must keep the same field order or the file will not read back.
 * VersionInfo alone is stored as a JSON string rather than as marker and fields.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using JsonFx.Json;
using Core;

using Type = System.Type;
using StringBuilder = System.Text.StringBuilder;

/// <summary>
/// Holds no instance fields: every method works only on its arguments and the static type list. One
/// instance can therefore serve any number of Write and Read calls, as long as each reader or
/// writer is used in sequence.
/// </summary>
public class BalanceDataSerializer
{
    /// <summary>
    /// The top-level table types this serializer handles. Write(BalanceData) and Load each test
    /// exactly these eleven types, in this same order. Adding an entry at run time does not extend
    /// either method; both need a matching branch and a Write/Read pair for the new type.
    /// </summary>
    public static List<Type> BalanceDataTypes = new List<Type>()
    {
        typeof(AchievementTable),
        typeof(BattleParameter),
        typeof(DailyRewardTable),
        typeof(BalanceDailyRoulette),
        typeof(ItemTable),
        typeof(MonsterParameter),
        typeof(SkillTable),
        typeof(StageTable),
        typeof(TeamParameter),
        typeof(UnlockTable),
		typeof(VersionInfo),
    };

    /// <summary>
    /// Names of the table types, used as the file names Load recognises.
    /// </summary>
    public static List<string> BalanceDataTypeNames
    {
        // ConvertAll builds a new list on every get, so a caller can change the result without
        // touching BalanceDataTypes. Type.Name has no namespace or enclosing type:
        // typeof(ItemTable) gives "ItemTable", the exact string Load compares a file name against.
        get { return BalanceDataTypes.ConvertAll((c)=>c.Name); }
    }
	
	/// <summary>
	/// Chooses the typed Write overload from val's runtime type through a chain of is tests; the
	/// first test that matches writes and returns. The casts are required, because without them the
	/// call would bind at compile time to this same BalanceData overload and recurse until the
	/// stack overflowed. A null val, or a BalanceData of a type not in the list, matches no test,
	/// so nothing is written, not even the 4-byte null marker the typed overloads emit for null.
	/// </summary>
	public void	Write(BalanceData  val, BinaryWriter writer)
	{
		if(val is AchievementTable) {
			Write((AchievementTable)val, writer);
			return ;
		}
		if(val is BattleParameter) {
			Write((BattleParameter)val, writer);
			return ;
		}
		if(val is DailyRewardTable) {
			Write((DailyRewardTable)val, writer);
			return ;
		}
		if(val is BalanceDailyRoulette) {
			Write((BalanceDailyRoulette)val, writer);
			return ;
		}
		if(val is ItemTable) {
			Write((ItemTable)val, writer);
			return ;
		}
		if(val is MonsterParameter) {
			Write((MonsterParameter)val, writer);
			return ;
		}
		if(val is SkillTable) {
			Write((SkillTable)val, writer);
			return ;
		}
		if(val is StageTable) {
			Write((StageTable)val, writer);
			return ;
		}
		if(val is TeamParameter) {
			Write((TeamParameter)val, writer);
			return ;
		}
		if(val is UnlockTable) {
			Write((UnlockTable)val, writer);
			return ;
		}
		// VersionInfo goes through the JSON overload, so its bytes are a length-prefixed string
		// rather than a marker followed by fields.
		if(val is VersionInfo) {
			Write((VersionInfo)val, writer);
			return ;
		}
	}
	
	/// <summary>
	/// Chooses the Read overload from the file name alone and reads from the reader's current
	/// position. The path is never opened here; the caller supplies a reader already positioned at
	/// the table's first byte. A name that matches none of the eleven tests returns null without
	/// consuming any bytes. A table whose stored marker is 0 also comes back as null, so the caller
	/// cannot tell the two cases apart from the result.
	/// </summary>
	public BalanceData Load(string path, BinaryReader reader)
	{
        // GetFileNameWithoutExtension drops the folders and only the last extension.
        // "Balance/ItemTable.bytes" becomes "ItemTable" and matches, but
        // "Balance/ItemTable.v2.bytes" becomes "ItemTable.v2" and matches nothing.
        string fileName = System.IO.Path.GetFileNameWithoutExtension(path);

        // The == comparison on strings is ordinal and case-sensitive, so "itemtable.bytes" or
        // "ITEMTABLE.bytes" falls through to null.
        if (fileName == "AchievementTable")
        {
            AchievementTable balTable;
            // The local is passed as out, so the Read overload assigns it on every path that
            // returns normally. If the marker is wrong, the exception comes out of Load itself.
            Read(out balTable, reader);
            return balTable;
        }

        if (fileName == "BattleParameter")
        {
            BattleParameter balTable;
            Read(out balTable, reader);
            return balTable;
        }

        if (fileName == "DailyRewardTable")
        {
            DailyRewardTable balTable;
            Read(out balTable, reader);
            return balTable;
        }

        if (fileName == "BalanceDailyRoulette")
        {
            BalanceDailyRoulette balTable;
            Read(out balTable, reader);
            return balTable;
        }

        if (fileName == "ItemTable")
        {
            ItemTable balTable;
            Read(out balTable, reader);
            return balTable;
        }

        if (fileName == "MonsterParameter")
        {
            MonsterParameter balTable;
            Read(out balTable, reader);
            return balTable;
        }

        if (fileName == "SkillTable")
        {
            SkillTable balTable;
            Read(out balTable, reader);
            return balTable;
        }

        if (fileName == "StageTable")
        {
            StageTable balTable;
            Read(out balTable, reader);
            return balTable;
        }

        if (fileName == "TeamParameter")
        {
            TeamParameter balTable;
            Read(out balTable, reader);
            return balTable;
        }

        if (fileName == "UnlockTable")
        {
            UnlockTable balTable;
            Read(out balTable, reader);
            return balTable;
        }

        if (fileName == "VersionInfo")
        {
            // Unlike the other branches, this one reads a length-prefixed string and parses it as
            // JSON; no marker is checked.
            VersionInfo balTable;
            Read(out balTable, reader);
            return balTable;
        }

        // Reached only when no name matched; the reader's position is left unchanged.
        return null;
	}

	
/// <summary>
/// Layout: marker, the number of entries in infoMap, then each entry's int key followed by its full
/// AchievementInfo record. For a present table infoMap must be non-null, because its Count is read
/// with no check. Entries go out in the map's enumeration order, and Read adds them back in that
/// order. Example: one entry whose value is null writes 0x270f, 1, the key, then 0, which is 16
/// bytes.
/// </summary>
public void Write(AchievementTable val, BinaryWriter writer)
{
	// A null table costs exactly 4 zero bytes; the matching Read turns those back into null.
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	// The present-object marker. Read throws on any other value except 0, which catches most
	// streams that have drifted out of step with the layout.
	writer.Write((int)0x270f);
		// Count binds to the int overload, so the count is a bare 4-byte int with no marker in
		// front of it.
		Write(val.infoMap.Count, writer);
	foreach(var f in val.infoMap)
	{
		Write(f.Key, writer);// | TYPE:int
		// The value carries its own marker, so a null AchievementInfo in the map round-trips as a
		// null value under the same key.
		Write(f.Value, writer);// | TYPE:AchievementInfo
	}
}
	
/// <summary>
/// Mirrors the Write above: reads the marker, then a count, then that many key/value pairs, and
/// builds the table only after every entry is read. A count of zero or below leaves the loop unrun
/// and the map empty.
/// </summary>
public void Read(out AchievementTable val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	// A 0 marker stands for null. If the stream is out of step and an ordinary field value of 0
	// lands here, it is also taken as null without complaint, and later reads then shift further.
	if( valId == 0 ) {
		val = null;
		return ;
	}
	// Any other marker means the bytes do not match this type's layout. A plain Exception with no
	// message is thrown, and the reader is left at the position just after the bad marker.
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		var varinfoMap = new Dictionary<int, AchievementInfo>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		// Each pass reads the key first and then the value, the order Write used. A stream that
		// ends early makes ReadInt32 throw EndOfStreamException.
		for(int i=0; i<numArg0; ++i)
		{
			int tempinfoMap0;
			Read(out tempinfoMap0, reader);
			AchievementInfo tempinfoMap1;
			Read(out tempinfoMap1, reader);
			// Dictionary.Add throws ArgumentException if the stream repeats a key, which aborts
			// the whole table read.
			varinfoMap.Add(tempinfoMap0, tempinfoMap1);
		}
		// The table is created only after all entries are read, so an exception partway never
		// hands back a half-filled object.
		val = new AchievementTable{ infoMap = varinfoMap};
	}
}
	
/// <summary>
/// Writes the marker, compareAbilityBaseVal, the nested hpMaxCalc record, 31 more ints, three int
/// lists, 13 ints, two more int lists, and finally maxContinueNum, in exactly the order Read below
/// expects. With every list empty and hpMaxCalc present, the record is 4 + 46 ints (184) + 32 + 5
/// counts (20) = 240 bytes.
/// </summary>
public void Write(BattleParameter val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.compareAbilityBaseVal, writer);// | TYPE:int
		// hpMaxCalc has its own marker: a null here costs 4 bytes, a present one 32.
		Write(val.hpMaxCalc, writer);// | TYPE:ParamCalcInfo
		Write(val.aiThinkDelay, writer);// | TYPE:int
		Write(val.criticalMinChance, writer);// | TYPE:int
		Write(val.criticalMaxChance, writer);// | TYPE:int
		Write(val.criticalDamageRate, writer);// | TYPE:int
		Write(val.physicDamDefCompareRate, writer);// | TYPE:int
		Write(val.physicDamDefBaseRate, writer);// | TYPE:int
		Write(val.physicDamDefMaxRate, writer);// | TYPE:int
		Write(val.magicDamDefCompareRate, writer);// | TYPE:int
		Write(val.magicDamDefBaseRate, writer);// | TYPE:int
		Write(val.magicDamDefMaxRate, writer);// | TYPE:int
		Write(val.minDamStart, writer);// | TYPE:int
		Write(val.damIncModRateByMinusDef, writer);// | TYPE:int
		Write(val.damDecBaseRate, writer);// | TYPE:int
		Write(val.evadeMinChance, writer);// | TYPE:int
		Write(val.evadeAddChance, writer);// | TYPE:int
		Write(val.evadeMaxChance, writer);// | TYPE:int
		Write(val.aggroMaxPt, writer);// | TYPE:int
		Write(val.aggroHighBasePt, writer);// | TYPE:int
		Write(val.newTypeChance, writer);// | TYPE:int
		Write(val.newTypeMaxChance, writer);// | TYPE:int
		Write(val.newTypeConditionHpRate, writer);// | TYPE:int
		Write(val.newTypeAbilityIncRate, writer);// | TYPE:int
		Write(val.newTypeAbilityMaxIncRate, writer);// | TYPE:int
		Write(val.newTypeMaxTryCount, writer);// | TYPE:int
		Write(val.newTypeCheckDelay, writer);// | TYPE:int
		Write(val.fearRunawayMaxDist, writer);// | TYPE:int
		Write(val.fearMaxAccumCnt, writer);// | TYPE:int
		Write(val.magicAttrChainDecDamRate, writer);// | TYPE:int
		Write(val.magicAttrChainIncDamRate, writer);// | TYPE:int
		Write(val.specialAttrChainDecDamRate, writer);// | TYPE:int
		Write(val.specialAttrChainIncDamRate, writer);// | TYPE:int
		// Each list field must be non-null, since its Count is read directly. Elements are bare
		// ints, so a list of 3 values costs 4 + 12 = 16 bytes.
		Write(val.attackPriorityPointPerBattleType1.Count, writer);
	foreach(var f in val.attackPriorityPointPerBattleType1)
	{
		Write(f, writer);// | TYPE:int
	}
		Write(val.attackPriorityPointPerBattleType2.Count, writer);
	foreach(var f in val.attackPriorityPointPerBattleType2)
	{
		Write(f, writer);// | TYPE:int
	}
		Write(val.aggressionFallbackHpRatioPerStep.Count, writer);
	foreach(var f in val.aggressionFallbackHpRatioPerStep)
	{
		Write(f, writer);// | TYPE:int
	}
		// The thirteen ints from worldCellSize to blindAccuracyDebuffPt sit between the two groups
		// of lists; their position is fixed relative to both.
		Write(val.worldCellSize, writer);// | TYPE:int
		Write(val.worldGridWidth, writer);// | TYPE:int
		Write(val.worldGridHeight, writer);// | TYPE:int
		Write(val.fallbackCheckDelay, writer);// | TYPE:int
		Write(val.fallbackAfterMovePenaltyDelay, writer);// | TYPE:int
		Write(val.checkAndCancelLaunchedSkillDelay, writer);// | TYPE:int
		Write(val.battlePowerCalcParam1, writer);// | TYPE:int
		Write(val.battlePowerCalcParam2, writer);// | TYPE:int
		Write(val.battlePowerCalcParam3, writer);// | TYPE:int
		Write(val.battlePowerCalcParam4, writer);// | TYPE:int
		Write(val.poisoningDamageRate, writer);// | TYPE:int
		Write(val.poisoningDamageDelay, writer);// | TYPE:int
		Write(val.blindAccuracyDebuffPt, writer);// | TYPE:int
		Write(val.buffPriorityPointPerBattleType.Count, writer);
	foreach(var f in val.buffPriorityPointPerBattleType)
	{
		Write(f, writer);// | TYPE:int
	}
		Write(val.debuffPriorityPointPerBattleType.Count, writer);
	foreach(var f in val.debuffPriorityPointPerBattleType)
	{
		Write(f, writer);// | TYPE:int
	}
		// maxContinueNum is the last field, so anything read after a BattleParameter starts right
		// after its 4 bytes.
		Write(val.maxContinueNum, writer);// | TYPE:int
}
	
/// <summary>
/// Reads each field into a local in the same order Write emitted it, then builds the object in one
/// initializer at the end. Reordering any read here without the same change in Write shifts every
/// later field and usually ends in a marker exception further on.
/// </summary>
public void Read(out BattleParameter val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varcompareAbilityBaseVal; Read(out varcompareAbilityBaseVal, reader);
		ParamCalcInfo varhpMaxCalc; Read(out varhpMaxCalc, reader);
		// The local is named variThinkDelay but feeds aiThinkDelay in the initializer below; only
		// its position in the stream matters, not its name.
		int variThinkDelay; Read(out variThinkDelay, reader);
		int varcriticalMinChance; Read(out varcriticalMinChance, reader);
		int varcriticalMaxChance; Read(out varcriticalMaxChance, reader);
		int varcriticalDamageRate; Read(out varcriticalDamageRate, reader);
		int varphysicDamDefCompareRate; Read(out varphysicDamDefCompareRate, reader);
		int varphysicDamDefBaseRate; Read(out varphysicDamDefBaseRate, reader);
		int varphysicDamDefMaxRate; Read(out varphysicDamDefMaxRate, reader);
		int varmagicDamDefCompareRate; Read(out varmagicDamDefCompareRate, reader);
		int varmagicDamDefBaseRate; Read(out varmagicDamDefBaseRate, reader);
		int varmagicDamDefMaxRate; Read(out varmagicDamDefMaxRate, reader);
		int varminDamStart; Read(out varminDamStart, reader);
		int vardamIncModRateByMinusDef; Read(out vardamIncModRateByMinusDef, reader);
		int vardamDecBaseRate; Read(out vardamDecBaseRate, reader);
		int varevadeMinChance; Read(out varevadeMinChance, reader);
		int varevadeAddChance; Read(out varevadeAddChance, reader);
		int varevadeMaxChance; Read(out varevadeMaxChance, reader);
		int varaggroMaxPt; Read(out varaggroMaxPt, reader);
		int varaggroHighBasePt; Read(out varaggroHighBasePt, reader);
		int varnewTypeChance; Read(out varnewTypeChance, reader);
		int varnewTypeMaxChance; Read(out varnewTypeMaxChance, reader);
		int varnewTypeConditionHpRate; Read(out varnewTypeConditionHpRate, reader);
		int varnewTypeAbilityIncRate; Read(out varnewTypeAbilityIncRate, reader);
		int varnewTypeAbilityMaxIncRate; Read(out varnewTypeAbilityMaxIncRate, reader);
		int varnewTypeMaxTryCount; Read(out varnewTypeMaxTryCount, reader);
		int varnewTypeCheckDelay; Read(out varnewTypeCheckDelay, reader);
		int varfearRunawayMaxDist; Read(out varfearRunawayMaxDist, reader);
		int varfearMaxAccumCnt; Read(out varfearMaxAccumCnt, reader);
		int varmagicAttrChainDecDamRate; Read(out varmagicAttrChainDecDamRate, reader);
		int varmagicAttrChainIncDamRate; Read(out varmagicAttrChainIncDamRate, reader);
		int varspecialAttrChainDecDamRate; Read(out varspecialAttrChainDecDamRate, reader);
		int varspecialAttrChainIncDamRate; Read(out varspecialAttrChainIncDamRate, reader);
		// Each list is rebuilt from its stored count. A count of 0 gives an empty list rather than
		// null, so a round trip never restores a null list.
		var varattackPriorityPointPerBattleType1 = new List<int>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			int tempattackPriorityPointPerBattleType10;
			Read(out tempattackPriorityPointPerBattleType10, reader);
			varattackPriorityPointPerBattleType1.Add(tempattackPriorityPointPerBattleType10);
		}
		var varattackPriorityPointPerBattleType2 = new List<int>();
		int numArg1 = 0;
		Read(out numArg1, reader);
		for(int i=0; i<numArg1; ++i)
		{
			int tempattackPriorityPointPerBattleType20;
			Read(out tempattackPriorityPointPerBattleType20, reader);
			varattackPriorityPointPerBattleType2.Add(tempattackPriorityPointPerBattleType20);
		}
		var varaggressionFallbackHpRatioPerStep = new List<int>();
		int numArg2 = 0;
		Read(out numArg2, reader);
		for(int i=0; i<numArg2; ++i)
		{
			int tempaggressionFallbackHpRatioPerStep0;
			Read(out tempaggressionFallbackHpRatioPerStep0, reader);
			varaggressionFallbackHpRatioPerStep.Add(tempaggressionFallbackHpRatioPerStep0);
		}
		// These locals mirror the int run Write emits after the third list; their order must match
		// line for line.
		int varworldCellSize; Read(out varworldCellSize, reader);
		int varworldGridWidth; Read(out varworldGridWidth, reader);
		int varworldGridHeight; Read(out varworldGridHeight, reader);
		int varfallbackCheckDelay; Read(out varfallbackCheckDelay, reader);
		int varfallbackAfterMovePenaltyDelay; Read(out varfallbackAfterMovePenaltyDelay, reader);
		int varcheckAndCancelLaunchedSkillDelay; Read(out varcheckAndCancelLaunchedSkillDelay, reader);
		int varbattlePowerCalcParam1; Read(out varbattlePowerCalcParam1, reader);
		int varbattlePowerCalcParam2; Read(out varbattlePowerCalcParam2, reader);
		int varbattlePowerCalcParam3; Read(out varbattlePowerCalcParam3, reader);
		int varbattlePowerCalcParam4; Read(out varbattlePowerCalcParam4, reader);
		int varpoisoningDamageRate; Read(out varpoisoningDamageRate, reader);
		int varpoisoningDamageDelay; Read(out varpoisoningDamageDelay, reader);
		int varblindAccuracyDebuffPt; Read(out varblindAccuracyDebuffPt, reader);
		var varbuffPriorityPointPerBattleType = new List<int>();
		int numArg3 = 0;
		Read(out numArg3, reader);
		for(int i=0; i<numArg3; ++i)
		{
			int tempbuffPriorityPointPerBattleType0;
			Read(out tempbuffPriorityPointPerBattleType0, reader);
			varbuffPriorityPointPerBattleType.Add(tempbuffPriorityPointPerBattleType0);
		}
		var vardebuffPriorityPointPerBattleType = new List<int>();
		int numArg4 = 0;
		Read(out numArg4, reader);
		for(int i=0; i<numArg4; ++i)
		{
			int tempdebuffPriorityPointPerBattleType0;
			Read(out tempdebuffPriorityPointPerBattleType0, reader);
			vardebuffPriorityPointPerBattleType.Add(tempdebuffPriorityPointPerBattleType0);
		}
		int varmaxContinueNum; Read(out varmaxContinueNum, reader);
		// All locals are assigned to their fields in one step; the object does not exist until
		// every read above has succeeded.
		val = new BattleParameter{ compareAbilityBaseVal = varcompareAbilityBaseVal, hpMaxCalc = varhpMaxCalc, aiThinkDelay = variThinkDelay, criticalMinChance = varcriticalMinChance, criticalMaxChance = varcriticalMaxChance, criticalDamageRate = varcriticalDamageRate, physicDamDefCompareRate = varphysicDamDefCompareRate, physicDamDefBaseRate = varphysicDamDefBaseRate, physicDamDefMaxRate = varphysicDamDefMaxRate, magicDamDefCompareRate = varmagicDamDefCompareRate, magicDamDefBaseRate = varmagicDamDefBaseRate, magicDamDefMaxRate = varmagicDamDefMaxRate, minDamStart = varminDamStart, damIncModRateByMinusDef = vardamIncModRateByMinusDef, damDecBaseRate = vardamDecBaseRate, evadeMinChance = varevadeMinChance, evadeAddChance = varevadeAddChance, evadeMaxChance = varevadeMaxChance, aggroMaxPt = varaggroMaxPt, aggroHighBasePt = varaggroHighBasePt, newTypeChance = varnewTypeChance, newTypeMaxChance = varnewTypeMaxChance, newTypeConditionHpRate = varnewTypeConditionHpRate, newTypeAbilityIncRate = varnewTypeAbilityIncRate, newTypeAbilityMaxIncRate = varnewTypeAbilityMaxIncRate, newTypeMaxTryCount = varnewTypeMaxTryCount, newTypeCheckDelay = varnewTypeCheckDelay, fearRunawayMaxDist = varfearRunawayMaxDist, fearMaxAccumCnt = varfearMaxAccumCnt, magicAttrChainDecDamRate = varmagicAttrChainDecDamRate, magicAttrChainIncDamRate = varmagicAttrChainIncDamRate, specialAttrChainDecDamRate = varspecialAttrChainDecDamRate, specialAttrChainIncDamRate = varspecialAttrChainIncDamRate, attackPriorityPointPerBattleType1 = varattackPriorityPointPerBattleType1, attackPriorityPointPerBattleType2 = varattackPriorityPointPerBattleType2, aggressionFallbackHpRatioPerStep = varaggressionFallbackHpRatioPerStep, worldCellSize = varworldCellSize, worldGridWidth = varworldGridWidth, worldGridHeight = varworldGridHeight, fallbackCheckDelay = varfallbackCheckDelay, fallbackAfterMovePenaltyDelay = varfallbackAfterMovePenaltyDelay, checkAndCancelLaunchedSkillDelay = varcheckAndCancelLaunchedSkillDelay, battlePowerCalcParam1 = varbattlePowerCalcParam1, battlePowerCalcParam2 = varbattlePowerCalcParam2, battlePowerCalcParam3 = varbattlePowerCalcParam3, battlePowerCalcParam4 = varbattlePowerCalcParam4, poisoningDamageRate = varpoisoningDamageRate, poisoningDamageDelay = varpoisoningDamageDelay, blindAccuracyDebuffPt = varblindAccuracyDebuffPt, buffPriorityPointPerBattleType = varbuffPriorityPointPerBattleType, debuffPriorityPointPerBattleType = vardebuffPriorityPointPerBattleType, maxContinueNum = varmaxContinueNum};
	}
}
	
/// <summary>
/// Same shape as AchievementTable: marker, entry count, then each int key with its DailyRewardInfo.
/// A present DailyRewardInfo takes 44 bytes (its marker, day and a 36-byte reward preset), so one
/// full entry costs 4 for the key plus 44.
/// </summary>
public void Write(DailyRewardTable val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.infoMap.Count, writer);
	foreach(var f in val.infoMap)
	{
		Write(f.Key, writer);// | TYPE:int
		Write(f.Value, writer);// | TYPE:DailyRewardInfo
	}
}
	
/// <summary>
/// Rebuilds the day-reward map entry by entry; a repeated key throws ArgumentException from
/// Dictionary.Add, and a count of 0 leaves the map empty but non-null.
/// </summary>
public void Read(out DailyRewardTable val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		var varinfoMap = new Dictionary<int, DailyRewardInfo>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			int tempinfoMap0;
			Read(out tempinfoMap0, reader);
			DailyRewardInfo tempinfoMap1;
			Read(out tempinfoMap1, reader);
			varinfoMap.Add(tempinfoMap0, tempinfoMap1);
		}
		val = new DailyRewardTable{ infoMap = varinfoMap};
	}
}
	
/// <summary>
/// Wraps a single DailyRoulette, so the table marker is followed directly by the roulette's own
/// marker. A table holding a null roulette writes 0x270f then 0, eight bytes, while a null table
/// writes only 4.
/// </summary>
public void Write(BalanceDailyRoulette val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.dailyRoulette, writer);// | TYPE:DailyRoulette
}
	
/// <summary>
/// Two markers are checked in turn: this table's here, then the roulette's inside Read(out
/// DailyRoulette).
/// </summary>
public void Read(out BalanceDailyRoulette val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		DailyRoulette vardailyRoulette; Read(out vardailyRoulette, reader);
		val = new BalanceDailyRoulette{ dailyRoulette = vardailyRoulette};
	}
}
	
/// <summary>
/// Writes three maps (itemMap, craftInfoMap, buyItemInfoMap), an int list, one int, and three
/// roulette records, in that order. The roulettes use the nested ItemGotcha.RouletteInfo overload,
/// each with its own marker. All four collections must be non-null for a present table.
/// </summary>
public void Write(ItemTable val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.itemMap.Count, writer);
	foreach(var f in val.itemMap)
	{
		Write(f.Key, writer);// | TYPE:int
		Write(f.Value, writer);// | TYPE:ItemInfo
	}
		Write(val.craftInfoMap.Count, writer);
	foreach(var f in val.craftInfoMap)
	{
		Write(f.Key, writer);// | TYPE:int
		// CraftInfo values can nest further CraftInfo records, so one entry here can span many
		// bytes; the next key starts only after the whole nested chain.
		Write(f.Value, writer);// | TYPE:CraftInfo
	}
		Write(val.buyItemInfoMap.Count, writer);
	foreach(var f in val.buyItemInfoMap)
	{
		Write(f.Key, writer);// | TYPE:int
		Write(f.Value, writer);// | TYPE:BuyItemInfo
	}
		Write(val.runeOptionNumTable.Count, writer);
	foreach(var f in val.runeOptionNumTable)
	{
		Write(f, writer);// | TYPE:int
	}
		// salvageCostReturnRate sits between the collections and the roulettes; moving it changes
		// the offset of everything written after it.
		Write(val.salvageCostReturnRate, writer);// | TYPE:int
		// Each of the three roulette fields can be null on its own and then costs just 4 bytes.
		Write(val.blueprintWeaponRouletteInfo, writer);// | TYPE:RouletteInfo
		Write(val.blueprintArmorRouletteInfo, writer);// | TYPE:RouletteInfo
		Write(val.blueprintAccRouletteInfo, writer);// | TYPE:RouletteInfo
}
	
/// <summary>
/// Rebuilds the three maps with Dictionary.Add, so a repeated key in any of them aborts the whole
/// read with ArgumentException. The int list and the scalar follow, then the three roulettes in
/// weapon, armor, accessory order.
/// </summary>
public void Read(out ItemTable val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		var varitemMap = new Dictionary<int, ItemInfo>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			int tempitemMap0;
			Read(out tempitemMap0, reader);
			ItemInfo tempitemMap1;
			Read(out tempitemMap1, reader);
			varitemMap.Add(tempitemMap0, tempitemMap1);
		}
		var varcraftInfoMap = new Dictionary<int, CraftInfo>();
		int numArg1 = 0;
		Read(out numArg1, reader);
		for(int i=0; i<numArg1; ++i)
		{
			int tempcraftInfoMap0;
			Read(out tempcraftInfoMap0, reader);
			CraftInfo tempcraftInfoMap1;
			Read(out tempcraftInfoMap1, reader);
			varcraftInfoMap.Add(tempcraftInfoMap0, tempcraftInfoMap1);
		}
		var varbuyItemInfoMap = new Dictionary<int, BuyItemInfo>();
		int numArg2 = 0;
		Read(out numArg2, reader);
		for(int i=0; i<numArg2; ++i)
		{
			int tempbuyItemInfoMap0;
			Read(out tempbuyItemInfoMap0, reader);
			BuyItemInfo tempbuyItemInfoMap1;
			Read(out tempbuyItemInfoMap1, reader);
			varbuyItemInfoMap.Add(tempbuyItemInfoMap0, tempbuyItemInfoMap1);
		}
		var varruneOptionNumTable = new List<int>();
		int numArg3 = 0;
		Read(out numArg3, reader);
		for(int i=0; i<numArg3; ++i)
		{
			int tempruneOptionNumTable0;
			Read(out tempruneOptionNumTable0, reader);
			varruneOptionNumTable.Add(tempruneOptionNumTable0);
		}
		int varsalvageCostReturnRate; Read(out varsalvageCostReturnRate, reader);
		// The three roulettes are read back to back with the nested ItemGotcha.RouletteInfo
		// overload; each is independently null or a full record.
		ItemGotcha.RouletteInfo varblueprintWeaponRouletteInfo; Read(out varblueprintWeaponRouletteInfo, reader);
		ItemGotcha.RouletteInfo varblueprintArmorRouletteInfo; Read(out varblueprintArmorRouletteInfo, reader);
		ItemGotcha.RouletteInfo varblueprintAccRouletteInfo; Read(out varblueprintAccRouletteInfo, reader);
		val = new ItemTable{ itemMap = varitemMap, craftInfoMap = varcraftInfoMap, buyItemInfoMap = varbuyItemInfoMap, runeOptionNumTable = varruneOptionNumTable, salvageCostReturnRate = varsalvageCostReturnRate, blueprintWeaponRouletteInfo = varblueprintWeaponRouletteInfo, blueprintArmorRouletteInfo = varblueprintArmorRouletteInfo, blueprintAccRouletteInfo = varblueprintAccRouletteInfo};
	}
}
	
/// <summary>
/// The largest table. In order it writes a race map, a grade list, a growth int and an int list, an
/// ability step map, a Tuple2 range list, seven MonsterRouletteInfo records, two int lists, five
/// nested records, two floats, two more records, a set-buff map, and four lists. Every collection
/// here must be non-null for a present table.
/// </summary>
public void Write(MonsterParameter val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.raceInfoMap.Count, writer);
	foreach(var f in val.raceInfoMap)
	{
		Write(f.Key, writer);// | TYPE:int
		Write(f.Value, writer);// | TYPE:MonsterRaceInfo
	}
		Write(val.gradeInfos.Count, writer);
	foreach(var f in val.gradeInfos)
	{
		Write(f, writer);// | TYPE:MonsterGradeInfo
	}
		Write(val.growingAbilityIncVal, writer);// | TYPE:int
		Write(val.growingAbilityWeightPerStep.Count, writer);
	foreach(var f in val.growingAbilityWeightPerStep)
	{
		Write(f, writer);// | TYPE:int
	}
		// abilityStepsPerMob is a map of maps: its own marker and count, then for each int key an
		// AbilityStepMap with a marker, a count and int pairs.
		Write(val.abilityStepsPerMob, writer);// | TYPE:AbilityStepMapPerType
		Write(val.generateAbilityValRangePerStep.Count, writer);
	foreach(var f in val.generateAbilityValRangePerStep)
	{
		// Each Tuple2 element carries its own marker, so a range list of 2 present pairs costs 4 +
		// 2 × 12 = 28 bytes.
		Write(f, writer);// | TYPE:Tuple2
	}
		// The seven roulette records differ only in which field holds them; their stream order,
		// not their names, is what Read depends on.
		Write(val.freeHonorRouletteInfo, writer);// | TYPE:MonsterRouletteInfo
		Write(val.freeCrystalRouletteInfo, writer);// | TYPE:MonsterRouletteInfo
		Write(val.honorPointRangeRouletteInfo, writer);// | TYPE:MonsterRouletteInfo
		Write(val.crystalRangeRouletteInfo, writer);// | TYPE:MonsterRouletteInfo
		Write(val.crystal3StarRouletteInfo, writer);// | TYPE:MonsterRouletteInfo
		Write(val.crystal4StarRouletteInfo, writer);// | TYPE:MonsterRouletteInfo
		Write(val.crystal5StarRouletteInfo, writer);// | TYPE:MonsterRouletteInfo
		Write(val.gainExpWeightPerScore.Count, writer);
	foreach(var f in val.gainExpWeightPerScore)
	{
		Write(f, writer);// | TYPE:int
	}
		Write(val.maxLevelTable.Count, writer);
	foreach(var f in val.maxLevelTable)
	{
		Write(f, writer);// | TYPE:int
	}
		Write(val.expTableInfo, writer);// | TYPE:ExpTableInfo
		Write(val.transcendInfo, writer);// | TYPE:MonsterTranscendInfo
		Write(val.evolutionInfo, writer);// | TYPE:MonsterEvolutionInfo
		Write(val.mixInfo, writer);// | TYPE:MonsterMixInfo
		Write(val.rebornInfo, writer);// | TYPE:MonsterRebornInfo
		// deadMemgerGainExpRatio and the next field are floats. They go through the float overload
		// at 4 bytes each in IEEE single format, so Read must use ReadSingle at the same position.
		Write(val.deadMemgerGainExpRatio, writer);// | TYPE:float
		Write(val.reserveMemgerGainExpRatio, writer);// | TYPE:float
		Write(val.remodelInfo, writer);// | TYPE:MonsterRemodelInfo
		Write(val.reshapeInfo, writer);// | TYPE:MonsterReshapeInfo
		// The set-buff map is keyed by int, but each MonsterSetBuffInfo value also stores an id
		// field of its own; the two are written independently.
		Write(val.monsterSetBuffInfos.Count, writer);
	foreach(var f in val.monsterSetBuffInfos)
	{
		Write(f.Key, writer);// | TYPE:int
		Write(f.Value, writer);// | TYPE:MonsterSetBuffInfo
	}
		Write(val.promoteInfo.Count, writer);
	foreach(var f in val.promoteInfo)
	{
		Write(f, writer);// | TYPE:PromoteInfo
	}
		Write(val.monsterSoulStoneSellPriceByGrade.Count, writer);
	foreach(var f in val.monsterSoulStoneSellPriceByGrade)
	{
		Write(f, writer);// | TYPE:int
	}
		Write(val.monsterSoulStoneRequiredNumByGrade.Count, writer);
	foreach(var f in val.monsterSoulStoneRequiredNumByGrade)
	{
		Write(f, writer);// | TYPE:int
	}
		Write(val.monsterSoulStoneInfos.Count, writer);
	foreach(var f in val.monsterSoulStoneInfos)
	{
		Write(f, writer);// | TYPE:MonsterSoulStoneInfo
	}
}
	
/// <summary>
/// Calls every nested Read at the same position Write used. Changing any nested record's layout
/// also moves the rest of this table, so a mismatch often surfaces as a marker exception far from
/// its cause.
/// </summary>
public void Read(out MonsterParameter val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		// First of the eleven collections rebuilt here; numArg0 to numArg10 count them in stream
		// order.
		var varraceInfoMap = new Dictionary<int, MonsterRaceInfo>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			int tempraceInfoMap0;
			Read(out tempraceInfoMap0, reader);
			MonsterRaceInfo tempraceInfoMap1;
			Read(out tempraceInfoMap1, reader);
			varraceInfoMap.Add(tempraceInfoMap0, tempraceInfoMap1);
		}
		var vargradeInfos = new List<MonsterGradeInfo>();
		int numArg1 = 0;
		Read(out numArg1, reader);
		for(int i=0; i<numArg1; ++i)
		{
			MonsterGradeInfo tempgradeInfos0;
			Read(out tempgradeInfos0, reader);
			vargradeInfos.Add(tempgradeInfos0);
		}
		int vargrowingAbilityIncVal; Read(out vargrowingAbilityIncVal, reader);
		var vargrowingAbilityWeightPerStep = new List<int>();
		int numArg2 = 0;
		Read(out numArg2, reader);
		for(int i=0; i<numArg2; ++i)
		{
			int tempgrowingAbilityWeightPerStep0;
			Read(out tempgrowingAbilityWeightPerStep0, reader);
			vargrowingAbilityWeightPerStep.Add(tempgrowingAbilityWeightPerStep0);
		}
		AbilityStepMapPerType varabilityStepsPerMob; Read(out varabilityStepsPerMob, reader);
		var vargenerateAbilityValRangePerStep = new List<Tuple2>();
		int numArg3 = 0;
		Read(out numArg3, reader);
		for(int i=0; i<numArg3; ++i)
		{
			Tuple2 tempgenerateAbilityValRangePerStep0;
			Read(out tempgenerateAbilityValRangePerStep0, reader);
			vargenerateAbilityValRangePerStep.Add(tempgenerateAbilityValRangePerStep0);
		}
		MonsterRouletteInfo varfreeHonorRouletteInfo; Read(out varfreeHonorRouletteInfo, reader);
		MonsterRouletteInfo varfreeCrystalRouletteInfo; Read(out varfreeCrystalRouletteInfo, reader);
		MonsterRouletteInfo varhonorPointRangeRouletteInfo; Read(out varhonorPointRangeRouletteInfo, reader);
		MonsterRouletteInfo varcrystalRangeRouletteInfo; Read(out varcrystalRangeRouletteInfo, reader);
		MonsterRouletteInfo varcrystal3StarRouletteInfo; Read(out varcrystal3StarRouletteInfo, reader);
		MonsterRouletteInfo varcrystal4StarRouletteInfo; Read(out varcrystal4StarRouletteInfo, reader);
		MonsterRouletteInfo varcrystal5StarRouletteInfo; Read(out varcrystal5StarRouletteInfo, reader);
		var vargainExpWeightPerScore = new List<int>();
		int numArg4 = 0;
		Read(out numArg4, reader);
		for(int i=0; i<numArg4; ++i)
		{
			int tempgainExpWeightPerScore0;
			Read(out tempgainExpWeightPerScore0, reader);
			vargainExpWeightPerScore.Add(tempgainExpWeightPerScore0);
		}
		var varmaxLevelTable = new List<int>();
		int numArg5 = 0;
		Read(out numArg5, reader);
		for(int i=0; i<numArg5; ++i)
		{
			int tempmaxLevelTable0;
			Read(out tempmaxLevelTable0, reader);
			varmaxLevelTable.Add(tempmaxLevelTable0);
		}
		ExpTableInfo varexpTableInfo; Read(out varexpTableInfo, reader);
		MonsterTranscendInfo vartranscendInfo; Read(out vartranscendInfo, reader);
		MonsterEvolutionInfo varevolutionInfo; Read(out varevolutionInfo, reader);
		MonsterMixInfo varmixInfo; Read(out varmixInfo, reader);
		MonsterRebornInfo varrebornInfo; Read(out varrebornInfo, reader);
		// Read as floats with ReadSingle. Reading an int here would return the raw bit pattern of
		// the stored float and also misalign nothing, since both are 4 bytes, so such a slip would
		// not be caught by any marker.
		float vardeadMemgerGainExpRatio; Read(out vardeadMemgerGainExpRatio, reader);
		float varreserveMemgerGainExpRatio; Read(out varreserveMemgerGainExpRatio, reader);
		MonsterRemodelInfo varremodelInfo; Read(out varremodelInfo, reader);
		MonsterReshapeInfo varreshapeInfo; Read(out varreshapeInfo, reader);
		var varmonsterSetBuffInfos = new Dictionary<int, MonsterSetBuffInfo>();
		int numArg6 = 0;
		Read(out numArg6, reader);
		for(int i=0; i<numArg6; ++i)
		{
			int tempmonsterSetBuffInfos0;
			Read(out tempmonsterSetBuffInfos0, reader);
			MonsterSetBuffInfo tempmonsterSetBuffInfos1;
			Read(out tempmonsterSetBuffInfos1, reader);
			varmonsterSetBuffInfos.Add(tempmonsterSetBuffInfos0, tempmonsterSetBuffInfos1);
		}
		var varpromoteInfo = new List<PromoteInfo>();
		int numArg7 = 0;
		Read(out numArg7, reader);
		for(int i=0; i<numArg7; ++i)
		{
			PromoteInfo temppromoteInfo0;
			Read(out temppromoteInfo0, reader);
			varpromoteInfo.Add(temppromoteInfo0);
		}
		var varmonsterSoulStoneSellPriceByGrade = new List<int>();
		int numArg8 = 0;
		Read(out numArg8, reader);
		for(int i=0; i<numArg8; ++i)
		{
			int tempmonsterSoulStoneSellPriceByGrade0;
			Read(out tempmonsterSoulStoneSellPriceByGrade0, reader);
			varmonsterSoulStoneSellPriceByGrade.Add(tempmonsterSoulStoneSellPriceByGrade0);
		}
		var varmonsterSoulStoneRequiredNumByGrade = new List<int>();
		int numArg9 = 0;
		Read(out numArg9, reader);
		for(int i=0; i<numArg9; ++i)
		{
			int tempmonsterSoulStoneRequiredNumByGrade0;
			Read(out tempmonsterSoulStoneRequiredNumByGrade0, reader);
			varmonsterSoulStoneRequiredNumByGrade.Add(tempmonsterSoulStoneRequiredNumByGrade0);
		}
		var varmonsterSoulStoneInfos = new List<MonsterSoulStoneInfo>();
		int numArg10 = 0;
		Read(out numArg10, reader);
		for(int i=0; i<numArg10; ++i)
		{
			MonsterSoulStoneInfo tempmonsterSoulStoneInfos0;
			Read(out tempmonsterSoulStoneInfos0, reader);
			varmonsterSoulStoneInfos.Add(tempmonsterSoulStoneInfos0);
		}
		// Assembles the monster parameters in one initializer once all twenty-nine fields have
		// been read.
		val = new MonsterParameter{ raceInfoMap = varraceInfoMap, gradeInfos = vargradeInfos, growingAbilityIncVal = vargrowingAbilityIncVal, growingAbilityWeightPerStep = vargrowingAbilityWeightPerStep, abilityStepsPerMob = varabilityStepsPerMob, generateAbilityValRangePerStep = vargenerateAbilityValRangePerStep, freeHonorRouletteInfo = varfreeHonorRouletteInfo, freeCrystalRouletteInfo = varfreeCrystalRouletteInfo, honorPointRangeRouletteInfo = varhonorPointRangeRouletteInfo, crystalRangeRouletteInfo = varcrystalRangeRouletteInfo, crystal3StarRouletteInfo = varcrystal3StarRouletteInfo, crystal4StarRouletteInfo = varcrystal4StarRouletteInfo, crystal5StarRouletteInfo = varcrystal5StarRouletteInfo, gainExpWeightPerScore = vargainExpWeightPerScore, maxLevelTable = varmaxLevelTable, expTableInfo = varexpTableInfo, transcendInfo = vartranscendInfo, evolutionInfo = varevolutionInfo, mixInfo = varmixInfo, rebornInfo = varrebornInfo, deadMemgerGainExpRatio = vardeadMemgerGainExpRatio, reserveMemgerGainExpRatio = varreserveMemgerGainExpRatio, remodelInfo = varremodelInfo, reshapeInfo = varreshapeInfo, monsterSetBuffInfos = varmonsterSetBuffInfos, promoteInfo = varpromoteInfo, monsterSoulStoneSellPriceByGrade = varmonsterSoulStoneSellPriceByGrade, monsterSoulStoneRequiredNumByGrade = varmonsterSoulStoneRequiredNumByGrade, monsterSoulStoneInfos = varmonsterSoulStoneInfos};
	}
}
	
/// <summary>
/// Three maps and then two int lists. learnSuccessChanceMap has int values, so each of its entries
/// is two bare ints, 8 bytes, with no marker.
/// </summary>
public void Write(SkillTable val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.skillMap.Count, writer);
	foreach(var f in val.skillMap)
	{
		Write(f.Key, writer);// | TYPE:int
		Write(f.Value, writer);// | TYPE:SkillInfo
	}
		Write(val.learnSuccessChanceMap.Count, writer);
	foreach(var f in val.learnSuccessChanceMap)
	{
		Write(f.Key, writer);// | TYPE:int
		// Both key and value go through the int overload; neither has a marker.
		Write(f.Value, writer);// | TYPE:int
	}
		Write(val.reqItemInfoMap.Count, writer);
	foreach(var f in val.reqItemInfoMap)
	{
		Write(f.Key, writer);// | TYPE:int
		Write(f.Value, writer);// | TYPE:SkillReqItemInfo
	}
		Write(val.maxSkillLevelList.Count, writer);
	foreach(var f in val.maxSkillLevelList)
	{
		Write(f, writer);// | TYPE:int
	}
		Write(val.skillLevelGoldReturn.Count, writer);
	foreach(var f in val.skillLevelGoldReturn)
	{
		Write(f, writer);// | TYPE:int
	}
}
	
/// <summary>
/// Reads the skill map, the chance map, the required-item map and two level lists. Each SkillInfo
/// in the first map holds a header and nineteen lists of its own, so most of this table's bytes sit
/// inside the first loop.
/// </summary>
public void Read(out SkillTable val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		var varskillMap = new Dictionary<int, SkillInfo>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			int tempskillMap0;
			Read(out tempskillMap0, reader);
			SkillInfo tempskillMap1;
			Read(out tempskillMap1, reader);
			varskillMap.Add(tempskillMap0, tempskillMap1);
		}
		// An int-to-int map, read as plain pairs; a repeated key throws from Add.
		var varlearnSuccessChanceMap = new Dictionary<int, int>();
		int numArg1 = 0;
		Read(out numArg1, reader);
		for(int i=0; i<numArg1; ++i)
		{
			int templearnSuccessChanceMap0;
			Read(out templearnSuccessChanceMap0, reader);
			int templearnSuccessChanceMap1;
			Read(out templearnSuccessChanceMap1, reader);
			varlearnSuccessChanceMap.Add(templearnSuccessChanceMap0, templearnSuccessChanceMap1);
		}
		var varreqItemInfoMap = new Dictionary<int, SkillReqItemInfo>();
		int numArg2 = 0;
		Read(out numArg2, reader);
		for(int i=0; i<numArg2; ++i)
		{
			int tempreqItemInfoMap0;
			Read(out tempreqItemInfoMap0, reader);
			SkillReqItemInfo tempreqItemInfoMap1;
			Read(out tempreqItemInfoMap1, reader);
			varreqItemInfoMap.Add(tempreqItemInfoMap0, tempreqItemInfoMap1);
		}
		var varmaxSkillLevelList = new List<int>();
		int numArg3 = 0;
		Read(out numArg3, reader);
		for(int i=0; i<numArg3; ++i)
		{
			int tempmaxSkillLevelList0;
			Read(out tempmaxSkillLevelList0, reader);
			varmaxSkillLevelList.Add(tempmaxSkillLevelList0);
		}
		var varskillLevelGoldReturn = new List<int>();
		int numArg4 = 0;
		Read(out numArg4, reader);
		for(int i=0; i<numArg4; ++i)
		{
			int tempskillLevelGoldReturn0;
			Read(out tempskillLevelGoldReturn0, reader);
			varskillLevelGoldReturn.Add(tempskillLevelGoldReturn0);
		}
		val = new SkillTable{ skillMap = varskillMap, learnSuccessChanceMap = varlearnSuccessChanceMap, reqItemInfoMap = varreqItemInfoMap, maxSkillLevelList = varmaxSkillLevelList, skillLevelGoldReturn = varskillLevelGoldReturn};
	}
}
	
/// <summary>
/// Writes two ints, then stageMap, raidMap with its shared RaidCommonnInfo, worldBossMap with
/// WorldBossCommonInfo, colosseumMap with ColosseumCommonInfo, the string-keyed presetTeamMap,
/// explorerPresetMap, SurvivalInfo, and thirteen ints. Each shared record follows straight after
/// its map.
/// </summary>
public void Write(StageTable val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.eliteStageBattleCount, writer);// | TYPE:int
		Write(val.eliteStageResetPrice, writer);// | TYPE:int
		Write(val.stageMap.Count, writer);
	foreach(var f in val.stageMap)
	{
		Write(f.Key, writer);// | TYPE:int
		Write(f.Value, writer);// | TYPE:StageInfo
	}
		Write(val.raidMap.Count, writer);
	foreach(var f in val.raidMap)
	{
		Write(f.Key, writer);// | TYPE:int
		Write(f.Value, writer);// | TYPE:RaidInfo
	}
		// The common raid record is written once, not per raid.
		Write(val.raidCommonInfo, writer);// | TYPE:RaidCommonnInfo
		Write(val.worldBossMap.Count, writer);
	foreach(var f in val.worldBossMap)
	{
		Write(f.Key, writer);// | TYPE:int
		Write(f.Value, writer);// | TYPE:WorldBossInfo
	}
		Write(val.worldBossCommonInfo, writer);// | TYPE:WorldBossCommonInfo
		Write(val.colosseumMap.Count, writer);
	foreach(var f in val.colosseumMap)
	{
		Write(f.Key, writer);// | TYPE:int
		Write(f.Value, writer);// | TYPE:ColosseumInfo
	}
		Write(val.colosseumCommonInfo, writer);// | TYPE:ColosseumCommonInfo
		Write(val.presetTeamMap.Count, writer);
	foreach(var f in val.presetTeamMap)
	{
		// presetTeamMap is the only string-keyed map. The key goes through the string overload as
		// a length prefix and then the encoded characters, so its size varies; with a UTF-8
		// writer, "A1" takes 3 bytes.
		Write(f.Key, writer);// | TYPE:string
		Write(f.Value, writer);// | TYPE:PresetTeamInfo
	}
		Write(val.explorerPresetMap.Count, writer);
	foreach(var f in val.explorerPresetMap)
	{
		Write(f.Key, writer);// | TYPE:int
		Write(f.Value, writer);// | TYPE:ExplorerAIPreset
	}
		Write(val.survivalInfo, writer);// | TYPE:SurvivalInfo
		// The thirteen trailing ints, from contineReqCrystal to colossumeLimitTime, close the
		// table in this order.
		Write(val.contineReqCrystal, writer);// | TYPE:int
		Write(val.helperGiftGiveFriendHonorPoint, writer);// | TYPE:int
		Write(val.helperGiftTakeFriendHonorPoint, writer);// | TYPE:int
		Write(val.helperGiftGiveAdventurerHonorPoint, writer);// | TYPE:int
		Write(val.helperGiftTakeAdventurerHonorPoint, writer);// | TYPE:int
		Write(val.colosseumHonorPoint, writer);// | TYPE:int
		Write(val.survivalHonorPoint, writer);// | TYPE:int
		Write(val.worldBossHonorPoint, writer);// | TYPE:int
		Write(val.maxExplorerTurn, writer);// | TYPE:int
		Write(val.maxBattleCountPerTurn, writer);// | TYPE:int
		Write(val.adventureLimitTime, writer);// | TYPE:int
		Write(val.eliteLimitTime, writer);// | TYPE:int
		Write(val.colossumeLimitTime, writer);// | TYPE:int
}
	
/// <summary>
/// Rebuilds the stage table in Write's order, including the one map whose keys are strings and are
/// read with ReadString.
/// </summary>
public void Read(out StageTable val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int vareliteStageBattleCount; Read(out vareliteStageBattleCount, reader);
		int vareliteStageResetPrice; Read(out vareliteStageResetPrice, reader);
		var varstageMap = new Dictionary<int, StageInfo>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			int tempstageMap0;
			Read(out tempstageMap0, reader);
			StageInfo tempstageMap1;
			Read(out tempstageMap1, reader);
			varstageMap.Add(tempstageMap0, tempstageMap1);
		}
		var varraidMap = new Dictionary<int, RaidInfo>();
		int numArg1 = 0;
		Read(out numArg1, reader);
		for(int i=0; i<numArg1; ++i)
		{
			int tempraidMap0;
			Read(out tempraidMap0, reader);
			RaidInfo tempraidMap1;
			Read(out tempraidMap1, reader);
			varraidMap.Add(tempraidMap0, tempraidMap1);
		}
		RaidCommonnInfo varraidCommonInfo; Read(out varraidCommonInfo, reader);
		var varworldBossMap = new Dictionary<int, WorldBossInfo>();
		int numArg2 = 0;
		Read(out numArg2, reader);
		for(int i=0; i<numArg2; ++i)
		{
			int tempworldBossMap0;
			Read(out tempworldBossMap0, reader);
			WorldBossInfo tempworldBossMap1;
			Read(out tempworldBossMap1, reader);
			varworldBossMap.Add(tempworldBossMap0, tempworldBossMap1);
		}
		WorldBossCommonInfo varworldBossCommonInfo; Read(out varworldBossCommonInfo, reader);
		var varcolosseumMap = new Dictionary<int, ColosseumInfo>();
		int numArg3 = 0;
		Read(out numArg3, reader);
		for(int i=0; i<numArg3; ++i)
		{
			int tempcolosseumMap0;
			Read(out tempcolosseumMap0, reader);
			ColosseumInfo tempcolosseumMap1;
			Read(out tempcolosseumMap1, reader);
			varcolosseumMap.Add(tempcolosseumMap0, tempcolosseumMap1);
		}
		ColosseumCommonInfo varcolosseumCommonInfo; Read(out varcolosseumCommonInfo, reader);
		var varpresetTeamMap = new Dictionary<string, PresetTeamInfo>();
		int numArg4 = 0;
		Read(out numArg4, reader);
		for(int i=0; i<numArg4; ++i)
		{
			// Reads the string key with the same length prefix the writer produced; a prefix that
			// points past the end of the stream throws EndOfStreamException.
			string temppresetTeamMap0;
			Read(out temppresetTeamMap0, reader);
			PresetTeamInfo temppresetTeamMap1;
			Read(out temppresetTeamMap1, reader);
			varpresetTeamMap.Add(temppresetTeamMap0, temppresetTeamMap1);
		}
		var varexplorerPresetMap = new Dictionary<int, ExplorerAIPreset>();
		int numArg5 = 0;
		Read(out numArg5, reader);
		for(int i=0; i<numArg5; ++i)
		{
			int tempexplorerPresetMap0;
			Read(out tempexplorerPresetMap0, reader);
			ExplorerAIPreset tempexplorerPresetMap1;
			Read(out tempexplorerPresetMap1, reader);
			varexplorerPresetMap.Add(tempexplorerPresetMap0, tempexplorerPresetMap1);
		}
		SurvivalInfo varsurvivalInfo; Read(out varsurvivalInfo, reader);
		int varcontineReqCrystal; Read(out varcontineReqCrystal, reader);
		int varhelperGiftGiveFriendHonorPoint; Read(out varhelperGiftGiveFriendHonorPoint, reader);
		int varhelperGiftTakeFriendHonorPoint; Read(out varhelperGiftTakeFriendHonorPoint, reader);
		int varhelperGiftGiveAdventurerHonorPoint; Read(out varhelperGiftGiveAdventurerHonorPoint, reader);
		int varhelperGiftTakeAdventurerHonorPoint; Read(out varhelperGiftTakeAdventurerHonorPoint, reader);
		int varcolosseumHonorPoint; Read(out varcolosseumHonorPoint, reader);
		int varsurvivalHonorPoint; Read(out varsurvivalHonorPoint, reader);
		int varworldBossHonorPoint; Read(out varworldBossHonorPoint, reader);
		int varmaxExplorerTurn; Read(out varmaxExplorerTurn, reader);
		int varmaxBattleCountPerTurn; Read(out varmaxBattleCountPerTurn, reader);
		int varadventureLimitTime; Read(out varadventureLimitTime, reader);
		int vareliteLimitTime; Read(out vareliteLimitTime, reader);
		int varcolossumeLimitTime; Read(out varcolossumeLimitTime, reader);
		// All twenty-five fields are assigned here at once.
		val = new StageTable{ eliteStageBattleCount = vareliteStageBattleCount, eliteStageResetPrice = vareliteStageResetPrice, stageMap = varstageMap, raidMap = varraidMap, raidCommonInfo = varraidCommonInfo, worldBossMap = varworldBossMap, worldBossCommonInfo = varworldBossCommonInfo, colosseumMap = varcolosseumMap, colosseumCommonInfo = varcolosseumCommonInfo, presetTeamMap = varpresetTeamMap, explorerPresetMap = varexplorerPresetMap, survivalInfo = varsurvivalInfo, contineReqCrystal = varcontineReqCrystal, helperGiftGiveFriendHonorPoint = varhelperGiftGiveFriendHonorPoint, helperGiftTakeFriendHonorPoint = varhelperGiftTakeFriendHonorPoint, helperGiftGiveAdventurerHonorPoint = varhelperGiftGiveAdventurerHonorPoint, helperGiftTakeAdventurerHonorPoint = varhelperGiftTakeAdventurerHonorPoint, colosseumHonorPoint = varcolosseumHonorPoint, survivalHonorPoint = varsurvivalHonorPoint, worldBossHonorPoint = varworldBossHonorPoint, maxExplorerTurn = varmaxExplorerTurn, maxBattleCountPerTurn = varmaxBattleCountPerTurn, adventureLimitTime = varadventureLimitTime, eliteLimitTime = vareliteLimitTime, colossumeLimitTime = varcolossumeLimitTime};
	}
}
	
/// <summary>
/// Writes two int lists of initial races, then a long run of ints with expTableInfo and
/// vipExpTableInfo nested after maxLevel, a limit list, the team and guild skill maps, GuildInfo,
/// name and recommendation ints, MentorSystemInfo, remodel and shop ints, five floats, and a final
/// int.
/// </summary>
public void Write(TeamParameter val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.initialMonsterRaces1.Count, writer);
	foreach(var f in val.initialMonsterRaces1)
	{
		Write(f, writer);// | TYPE:int
	}
		Write(val.initialMonsterRaces2.Count, writer);
	foreach(var f in val.initialMonsterRaces2)
	{
		Write(f, writer);// | TYPE:int
	}
		Write(val.initialGold, writer);// | TYPE:int
		Write(val.initialCrystal, writer);// | TYPE:int
		Write(val.defaultMaxNumItems, writer);// | TYPE:int
		Write(val.incMaxNumItemsPerStorageLevel, writer);// | TYPE:int
		Write(val.maxLevel, writer);// | TYPE:int
		// Both experience tables are nested records with their own markers, so either can be null
		// and cost only 4 bytes.
		Write(val.expTableInfo, writer);// | TYPE:ExpTableInfo
		Write(val.vipExpTableInfo, writer);// | TYPE:VipExpTableInfo
		Write(val.maxEnergyIncPerLevel, writer);// | TYPE:int
		Write(val.maxEnergyBase, writer);// | TYPE:int
		Write(val.maxEnergyLimit, writer);// | TYPE:int
		Write(val.rechargeEnergyTime, writer);// | TYPE:int
		Write(val.EnergyPrice, writer);// | TYPE:int
		Write(val.EnergyAmount, writer);// | TYPE:int
		Write(val.defaultMaxHonorPoint, writer);// | TYPE:int
		Write(val.incHonorPointPerTeamLevel, writer);// | TYPE:int
		Write(val.helperUseDelay, writer);// | TYPE:int
		Write(val.mentorUseDelay, writer);// | TYPE:int
		Write(val.mailKeepTime, writer);// | TYPE:int
		Write(val.defaultMaxFriendNum, writer);// | TYPE:int
		Write(val.incMaxFriendNumPerLevel, writer);// | TYPE:int
		Write(val.incMaxFriendNumAmount, writer);// | TYPE:int
		Write(val.inviteFriendIntervalTime, writer);// | TYPE:int
		Write(val.defaultMaxCost, writer);// | TYPE:int
		Write(val.incMaxCostPerLevel, writer);// | TYPE:int
		Write(val.defaultMaxNumMonsters, writer);// | TYPE:int
		Write(val.incMaxNumMonstersPerManagingLevel, writer);// | TYPE:int
		Write(val.maxNumMonstersInTactics, writer);// | TYPE:int
		Write(val.minNumMonstersInTactics, writer);// | TYPE:int
		// Each limit entry is 16 bytes when present: marker, stageId, levelIdx, maxNum.
		Write(val.maxTacticsMonstersLimits.Count, writer);
	foreach(var f in val.maxTacticsMonstersLimits)
	{
		Write(f, writer);// | TYPE:MaxTacticsMonstersLimit
	}
		Write(val.teamSkillMap.Count, writer);
	foreach(var f in val.teamSkillMap)
	{
		Write(f.Key, writer);// | TYPE:int
		Write(f.Value, writer);// | TYPE:TeamSkillInfo
	}
		Write(val.guildSkillMap.Count, writer);
	foreach(var f in val.guildSkillMap)
	{
		Write(f.Key, writer);// | TYPE:int
		Write(f.Value, writer);// | TYPE:GuildSkillInfo
	}
		Write(val.guildInfo, writer);// | TYPE:GuildInfo
		Write(val.minTeamNameLength, writer);// | TYPE:int
		Write(val.maxTeamNameLength, writer);// | TYPE:int
		Write(val.maxBeRecommendedNum, writer);// | TYPE:int
		Write(val.mentorSystemInfo, writer);// | TYPE:MentorSystemInfo
		Write(val.maxRemodelPoint, writer);// | TYPE:int
		Write(val.rechargeRemodelPointTime, writer);// | TYPE:int
		Write(val.matShopInitSlotNum, writer);// | TYPE:int
		Write(val.matShopMaxSlotNum, writer);// | TYPE:int
		Write(val.matShopSlotPrice, writer);// | TYPE:int
		Write(val.matShopRefreshPrice, writer);// | TYPE:int
		// The five mana fields are floats, 20 bytes in all, and newTypeTick after them is an int
		// again; Read must switch between ReadSingle and ReadInt32 at the same points.
		Write(val.maxMana, writer);// | TYPE:float
		Write(val.manaPerTick, writer);// | TYPE:float
		Write(val.manaPerKill, writer);// | TYPE:float
		Write(val.manaPerDeath, writer);// | TYPE:float
		Write(val.manaToUseNewType, writer);// | TYPE:float
		Write(val.newTypeTick, writer);// | TYPE:int
}
	
/// <summary>
/// Reads the team parameters field by field in Write's order. The two skill maps are keyed by int,
/// and the guild and mentor records are read whole before the next int.
/// </summary>
public void Read(out TeamParameter val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		var varinitialMonsterRaces1 = new List<int>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			int tempinitialMonsterRaces10;
			Read(out tempinitialMonsterRaces10, reader);
			varinitialMonsterRaces1.Add(tempinitialMonsterRaces10);
		}
		var varinitialMonsterRaces2 = new List<int>();
		int numArg1 = 0;
		Read(out numArg1, reader);
		for(int i=0; i<numArg1; ++i)
		{
			int tempinitialMonsterRaces20;
			Read(out tempinitialMonsterRaces20, reader);
			varinitialMonsterRaces2.Add(tempinitialMonsterRaces20);
		}
		int varinitialGold; Read(out varinitialGold, reader);
		int varinitialCrystal; Read(out varinitialCrystal, reader);
		int vardefaultMaxNumItems; Read(out vardefaultMaxNumItems, reader);
		int varincMaxNumItemsPerStorageLevel; Read(out varincMaxNumItemsPerStorageLevel, reader);
		int varmaxLevel; Read(out varmaxLevel, reader);
		ExpTableInfo varexpTableInfo; Read(out varexpTableInfo, reader);
		VipExpTableInfo varvipExpTableInfo; Read(out varvipExpTableInfo, reader);
		int varmaxEnergyIncPerLevel; Read(out varmaxEnergyIncPerLevel, reader);
		int varmaxEnergyBase; Read(out varmaxEnergyBase, reader);
		int varmaxEnergyLimit; Read(out varmaxEnergyLimit, reader);
		int varrechargeEnergyTime; Read(out varrechargeEnergyTime, reader);
		int varEnergyPrice; Read(out varEnergyPrice, reader);
		int varEnergyAmount; Read(out varEnergyAmount, reader);
		int vardefaultMaxHonorPoint; Read(out vardefaultMaxHonorPoint, reader);
		int varincHonorPointPerTeamLevel; Read(out varincHonorPointPerTeamLevel, reader);
		int varhelperUseDelay; Read(out varhelperUseDelay, reader);
		int varmentorUseDelay; Read(out varmentorUseDelay, reader);
		int varmailKeepTime; Read(out varmailKeepTime, reader);
		int vardefaultMaxFriendNum; Read(out vardefaultMaxFriendNum, reader);
		int varincMaxFriendNumPerLevel; Read(out varincMaxFriendNumPerLevel, reader);
		int varincMaxFriendNumAmount; Read(out varincMaxFriendNumAmount, reader);
		int varinviteFriendIntervalTime; Read(out varinviteFriendIntervalTime, reader);
		int vardefaultMaxCost; Read(out vardefaultMaxCost, reader);
		int varincMaxCostPerLevel; Read(out varincMaxCostPerLevel, reader);
		int vardefaultMaxNumMonsters; Read(out vardefaultMaxNumMonsters, reader);
		int varincMaxNumMonstersPerManagingLevel; Read(out varincMaxNumMonstersPerManagingLevel, reader);
		int varmaxNumMonstersInTactics; Read(out varmaxNumMonstersInTactics, reader);
		int varminNumMonstersInTactics; Read(out varminNumMonstersInTactics, reader);
		var varmaxTacticsMonstersLimits = new List<MaxTacticsMonstersLimit>();
		int numArg2 = 0;
		Read(out numArg2, reader);
		for(int i=0; i<numArg2; ++i)
		{
			MaxTacticsMonstersLimit tempmaxTacticsMonstersLimits0;
			Read(out tempmaxTacticsMonstersLimits0, reader);
			varmaxTacticsMonstersLimits.Add(tempmaxTacticsMonstersLimits0);
		}
		var varteamSkillMap = new Dictionary<int, TeamSkillInfo>();
		int numArg3 = 0;
		Read(out numArg3, reader);
		for(int i=0; i<numArg3; ++i)
		{
			int tempteamSkillMap0;
			Read(out tempteamSkillMap0, reader);
			TeamSkillInfo tempteamSkillMap1;
			Read(out tempteamSkillMap1, reader);
			varteamSkillMap.Add(tempteamSkillMap0, tempteamSkillMap1);
		}
		var varguildSkillMap = new Dictionary<int, GuildSkillInfo>();
		int numArg4 = 0;
		Read(out numArg4, reader);
		for(int i=0; i<numArg4; ++i)
		{
			int tempguildSkillMap0;
			Read(out tempguildSkillMap0, reader);
			GuildSkillInfo tempguildSkillMap1;
			Read(out tempguildSkillMap1, reader);
			varguildSkillMap.Add(tempguildSkillMap0, tempguildSkillMap1);
		}
		GuildInfo varguildInfo; Read(out varguildInfo, reader);
		int varminTeamNameLength; Read(out varminTeamNameLength, reader);
		int varmaxTeamNameLength; Read(out varmaxTeamNameLength, reader);
		int varmaxBeRecommendedNum; Read(out varmaxBeRecommendedNum, reader);
		MentorSystemInfo varmentorSystemInfo; Read(out varmentorSystemInfo, reader);
		int varmaxRemodelPoint; Read(out varmaxRemodelPoint, reader);
		int varrechargeRemodelPointTime; Read(out varrechargeRemodelPointTime, reader);
		int varmatShopInitSlotNum; Read(out varmatShopInitSlotNum, reader);
		int varmatShopMaxSlotNum; Read(out varmatShopMaxSlotNum, reader);
		int varmatShopSlotPrice; Read(out varmatShopSlotPrice, reader);
		int varmatShopRefreshPrice; Read(out varmatShopRefreshPrice, reader);
		// Float reads must line up with the float writes above; see the order maxMana,
		// manaPerTick, manaPerKill, manaPerDeath, manaToUseNewType.
		float varmaxMana; Read(out varmaxMana, reader);
		float varmanaPerTick; Read(out varmanaPerTick, reader);
		float varmanaPerKill; Read(out varmanaPerKill, reader);
		float varmanaPerDeath; Read(out varmanaPerDeath, reader);
		float varmanaToUseNewType; Read(out varmanaToUseNewType, reader);
		int varnewTypeTick; Read(out varnewTypeTick, reader);
		val = new TeamParameter{ initialMonsterRaces1 = varinitialMonsterRaces1, initialMonsterRaces2 = varinitialMonsterRaces2, initialGold = varinitialGold, initialCrystal = varinitialCrystal, defaultMaxNumItems = vardefaultMaxNumItems, incMaxNumItemsPerStorageLevel = varincMaxNumItemsPerStorageLevel, maxLevel = varmaxLevel, expTableInfo = varexpTableInfo, vipExpTableInfo = varvipExpTableInfo, maxEnergyIncPerLevel = varmaxEnergyIncPerLevel, maxEnergyBase = varmaxEnergyBase, maxEnergyLimit = varmaxEnergyLimit, rechargeEnergyTime = varrechargeEnergyTime, EnergyPrice = varEnergyPrice, EnergyAmount = varEnergyAmount, defaultMaxHonorPoint = vardefaultMaxHonorPoint, incHonorPointPerTeamLevel = varincHonorPointPerTeamLevel, helperUseDelay = varhelperUseDelay, mentorUseDelay = varmentorUseDelay, mailKeepTime = varmailKeepTime, defaultMaxFriendNum = vardefaultMaxFriendNum, incMaxFriendNumPerLevel = varincMaxFriendNumPerLevel, incMaxFriendNumAmount = varincMaxFriendNumAmount, inviteFriendIntervalTime = varinviteFriendIntervalTime, defaultMaxCost = vardefaultMaxCost, incMaxCostPerLevel = varincMaxCostPerLevel, defaultMaxNumMonsters = vardefaultMaxNumMonsters, incMaxNumMonstersPerManagingLevel = varincMaxNumMonstersPerManagingLevel, maxNumMonstersInTactics = varmaxNumMonstersInTactics, minNumMonstersInTactics = varminNumMonstersInTactics, maxTacticsMonstersLimits = varmaxTacticsMonstersLimits, teamSkillMap = varteamSkillMap, guildSkillMap = varguildSkillMap, guildInfo = varguildInfo, minTeamNameLength = varminTeamNameLength, maxTeamNameLength = varmaxTeamNameLength, maxBeRecommendedNum = varmaxBeRecommendedNum, mentorSystemInfo = varmentorSystemInfo, maxRemodelPoint = varmaxRemodelPoint, rechargeRemodelPointTime = varrechargeRemodelPointTime, matShopInitSlotNum = varmatShopInitSlotNum, matShopMaxSlotNum = varmatShopMaxSlotNum, matShopSlotPrice = varmatShopSlotPrice, matShopRefreshPrice = varmatShopRefreshPrice, maxMana = varmaxMana, manaPerTick = varmanaPerTick, manaPerKill = varmanaPerKill, manaPerDeath = varmanaPerDeath, manaToUseNewType = varmanaToUseNewType, newTypeTick = varnewTypeTick};
	}
}
	
/// <summary>
/// Two lists of small records. Each present UnlockByStage is 16 bytes and each UnlockByTeamLevel 12
/// bytes, so a table with 2 of each writes 4 + (4 + 32) + (4 + 24) = 68 bytes.
/// </summary>
public void Write(UnlockTable val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.unlockByStage.Count, writer);
	foreach(var f in val.unlockByStage)
	{
		Write(f, writer);// | TYPE:UnlockByStage
	}
		Write(val.unlockByTeamLevel.Count, writer);
	foreach(var f in val.unlockByTeamLevel)
	{
		Write(f, writer);// | TYPE:UnlockByTeamLevel
	}
}
	
/// <summary>
/// Reads the stage unlocks and then the team-level unlocks; list order is kept exactly as written.
/// </summary>
public void Read(out UnlockTable val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		var varunlockByStage = new List<UnlockByStage>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			UnlockByStage tempunlockByStage0;
			Read(out tempunlockByStage0, reader);
			varunlockByStage.Add(tempunlockByStage0);
		}
		var varunlockByTeamLevel = new List<UnlockByTeamLevel>();
		int numArg1 = 0;
		Read(out numArg1, reader);
		for(int i=0; i<numArg1; ++i)
		{
			UnlockByTeamLevel tempunlockByTeamLevel0;
			Read(out tempunlockByTeamLevel0, reader);
			varunlockByTeamLevel.Add(tempunlockByTeamLevel0);
		}
		val = new UnlockTable{ unlockByStage = varunlockByStage, unlockByTeamLevel = varunlockByTeamLevel};
	}
}
	
/// <summary>
/// Unlike every other record, VersionInfo has no marker. Serialize.serializeToJson turns it into a
/// string, and BinaryWriter writes that string with a length prefix.
/// </summary>
public void Write(VersionInfo val, BinaryWriter writer)
{
	string tempStr;
	tempStr = Serialize.serializeToJson(val);
	writer.Write(tempStr);
}

/// <summary>
/// Reads one length-prefixed string and hands it to Serialize.deserializeFromJson. No marker is
/// checked, so the stream must hold a string at this position.
/// </summary>
public void Read(out VersionInfo val, BinaryReader reader)
{
	string tempStr;
	tempStr = reader.ReadString();
	val = Serialize.deserializeFromJson<VersionInfo>(tempStr);
}
		
/// <summary>
/// A bare 4-byte little-endian int with no marker, used for counts, keys and every int field.
/// Example: 1 is written as the bytes 01 00 00 00.
/// </summary>
public void Write(int val, BinaryWriter writer)
{
	writer.Write(val);
}

/// <summary>
/// Throws EndOfStreamException if fewer than 4 bytes remain.
/// </summary>
public void Read(out int val, BinaryReader reader)
{
	val = reader.ReadInt32();
}
	
/// <summary>
/// Writes the marker, four ints, a Tuple2 list of conditions, one int, three one-byte bools, and a
/// nested AchievementRewardInfo. With no conditions and a null reward this is 4 + 16 + 4 + 4 + 3 +
/// 4 = 35 bytes.
/// </summary>
public void Write(AchievementInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.id, writer);// | TYPE:int
		Write(val.requireTeamLevel, writer);// | TYPE:int
		Write(val.requireCompleteAId, writer);// | TYPE:int
		Write(val.taskType, writer);// | TYPE:int
		Write(val.condition.Count, writer);
	foreach(var f in val.condition)
	{
		Write(f, writer);// | TYPE:Tuple2
	}
		Write(val.completeConditionFlag, writer);// | TYPE:int
		// Bools take one byte each through the bool overload, so the reward marker after them does
		// not start on a 4-byte boundary; the format has no padding.
		Write(val.hiddenInProgress, writer);// | TYPE:bool
		Write(val.hiddenInAll, writer);// | TYPE:bool
		Write(val.deprecated, writer);// | TYPE:bool
		Write(val.reward, writer);// | TYPE:AchievementRewardInfo
}
	
/// <summary>
/// Reads the achievement in Write's order. The three bools are single bytes, and the nested reward
/// is read last.
/// </summary>
public void Read(out AchievementInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varid; Read(out varid, reader);
		int varrequireTeamLevel; Read(out varrequireTeamLevel, reader);
		int varrequireCompleteAId; Read(out varrequireCompleteAId, reader);
		int vartaskType; Read(out vartaskType, reader);
		var varcondition = new List<Tuple2>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			Tuple2 tempcondition0;
			Read(out tempcondition0, reader);
			varcondition.Add(tempcondition0);
		}
		int varcompleteConditionFlag; Read(out varcompleteConditionFlag, reader);
		// ReadBoolean treats any non-zero byte as true.
		bool varhiddenInProgress; Read(out varhiddenInProgress, reader);
		bool varhiddenInAll; Read(out varhiddenInAll, reader);
		bool vardeprecated; Read(out vardeprecated, reader);
		AchievementRewardInfo varreward; Read(out varreward, reader);
		val = new AchievementInfo{ id = varid, requireTeamLevel = varrequireTeamLevel, requireCompleteAId = varrequireCompleteAId, taskType = vartaskType, condition = varcondition, completeConditionFlag = varcompleteConditionFlag, hiddenInProgress = varhiddenInProgress, hiddenInAll = varhiddenInAll, deprecated = vardeprecated, reward = varreward};
	}
}
	
/// <summary>
/// Seven ints after the marker, 32 bytes in all when present. The same record is nested in
/// BattleParameter and in the damage, heal and self-damage skill operations, so a layout change
/// here shifts all of them.
/// </summary>
public void Write(ParamCalcInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.calcType, writer);// | TYPE:int
		Write(val.refAbility1, writer);// | TYPE:int
		Write(val.refAbility2, writer);// | TYPE:int
		Write(val.refAbility3, writer);// | TYPE:int
		Write(val.param1, writer);// | TYPE:int
		Write(val.param2, writer);// | TYPE:int
		Write(val.param3, writer);// | TYPE:int
}
	
/// <summary>
/// Reads the seven ints in order calcType, refAbility1 to 3, param1 to 3.
/// </summary>
public void Read(out ParamCalcInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varcalcType; Read(out varcalcType, reader);
		int varrefAbility1; Read(out varrefAbility1, reader);
		int varrefAbility2; Read(out varrefAbility2, reader);
		int varrefAbility3; Read(out varrefAbility3, reader);
		int varparam1; Read(out varparam1, reader);
		int varparam2; Read(out varparam2, reader);
		int varparam3; Read(out varparam3, reader);
		val = new ParamCalcInfo{ calcType = varcalcType, refAbility1 = varrefAbility1, refAbility2 = varrefAbility2, refAbility3 = varrefAbility3, param1 = varparam1, param2 = varparam2, param3 = varparam3};
	}
}
	
/// <summary>
/// Writes day and then a nested DailyRewardPresetInfo. A present reward is 36 bytes, so a full
/// record is 4 + 4 + 36 = 44.
/// </summary>
public void Write(DailyRewardInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.day, writer);// | TYPE:int
		Write(val.reward, writer);// | TYPE:DailyRewardPresetInfo
}
	
/// <summary>
/// Reads day and then the reward preset, which may itself come back null.
/// </summary>
public void Read(out DailyRewardInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varday; Read(out varday, reader);
		DailyRewardPresetInfo varreward; Read(out varreward, reader);
		val = new DailyRewardInfo{ day = varday, reward = varreward};
	}
}
	
/// <summary>
/// Writes the unit list first and the price last. Each present unit is 20 bytes, so a roulette of 3
/// units writes 4 + 4 + 60 + 4 = 72 bytes.
/// </summary>
public void Write(DailyRoulette val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.units.Count, writer);
	foreach(var f in val.units)
	{
		Write(f, writer);// | TYPE:DailyRouletteUnitInfo
	}
		Write(val.price, writer);// | TYPE:int
}
	
/// <summary>
/// Reads the units into a new list, then price; a null unit in the stream comes back as a null
/// entry in the list.
/// </summary>
public void Read(out DailyRoulette val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		var varunits = new List<DailyRouletteUnitInfo>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			DailyRouletteUnitInfo tempunits0;
			Read(out tempunits0, reader);
			varunits.Add(tempunits0);
		}
		int varprice; Read(out varprice, reader);
		val = new DailyRoulette{ units = varunits, price = varprice};
	}
}
	
/// <summary>
/// Writes nine ints, a bool, one int, then the buff and debuff lists. Buff and debuff entries are
/// different records, 40 and 32 bytes when present, so the two lists cannot be swapped in the
/// stream.
/// </summary>
public void Write(ItemInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.itemType, writer);// | TYPE:int
		Write(val.kindType, writer);// | TYPE:int
		Write(val.iconType, writer);// | TYPE:int
		Write(val.grade, writer);// | TYPE:int
		Write(val.sellPrice, writer);// | TYPE:int
		Write(val.expAmount, writer);// | TYPE:int
		Write(val.reqLevel, writer);// | TYPE:int
		Write(val.reqRaceType, writer);// | TYPE:int
		Write(val.reqRoleType, writer);// | TYPE:int
		// shuffleBuffOpOrder is this record's only bool and takes one byte.
		Write(val.shuffleBuffOpOrder, writer);// | TYPE:bool
		Write(val.numSelBuffOps, writer);// | TYPE:int
		Write(val.buffOp.Count, writer);
	foreach(var f in val.buffOp)
	{
		Write(f, writer);// | TYPE:ItemBuffOpInfo
	}
		Write(val.debuffOp.Count, writer);
	foreach(var f in val.debuffOp)
	{
		Write(f, writer);// | TYPE:ItemDebuffOpInfo
	}
}
	
/// <summary>
/// Reads the item record. The single bool sits between reqRoleType and numSelBuffOps, and the two
/// op lists come last.
/// </summary>
public void Read(out ItemInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varitemType; Read(out varitemType, reader);
		int varkindType; Read(out varkindType, reader);
		int variconType; Read(out variconType, reader);
		int vargrade; Read(out vargrade, reader);
		int varsellPrice; Read(out varsellPrice, reader);
		int varexpAmount; Read(out varexpAmount, reader);
		int varreqLevel; Read(out varreqLevel, reader);
		int varreqRaceType; Read(out varreqRaceType, reader);
		int varreqRoleType; Read(out varreqRoleType, reader);
		bool varshuffleBuffOpOrder; Read(out varshuffleBuffOpOrder, reader);
		int varnumSelBuffOps; Read(out varnumSelBuffOps, reader);
		var varbuffOp = new List<ItemBuffOpInfo>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			ItemBuffOpInfo tempbuffOp0;
			Read(out tempbuffOp0, reader);
			varbuffOp.Add(tempbuffOp0);
		}
		var vardebuffOp = new List<ItemDebuffOpInfo>();
		int numArg1 = 0;
		Read(out numArg1, reader);
		for(int i=0; i<numArg1; ++i)
		{
			ItemDebuffOpInfo tempdebuffOp0;
			Read(out tempdebuffOp0, reader);
			vardebuffOp.Add(tempdebuffOp0);
		}
		val = new ItemInfo{ itemType = varitemType, kindType = varkindType, iconType = variconType, grade = vargrade, sellPrice = varsellPrice, expAmount = varexpAmount, reqLevel = varreqLevel, reqRaceType = varreqRaceType, reqRoleType = varreqRoleType, shuffleBuffOpOrder = varshuffleBuffOpOrder, numSelBuffOps = varnumSelBuffOps, buffOp = varbuffOp, debuffOp = vardebuffOp};
	}
}
	
/// <summary>
/// Recursive layout: salvageInfo and each sequence entry are written with this same overload, so
/// nesting goes as deep as the data and stops at each null, which costs 4 bytes. The object graph
/// must not loop back to an ancestor CraftInfo, or Write recurses until the stack overflows.
/// reqTeamSkill is a single Tuple2 with its own marker.
/// </summary>
public void Write(CraftInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.reqTeamSkill, writer);// | TYPE:Tuple2
		Write(val.costItems.Count, writer);
	foreach(var f in val.costItems)
	{
		Write(f, writer);// | TYPE:Tuple2
	}
		Write(val.costGold, writer);// | TYPE:int
		Write(val.resultItemType, writer);// | TYPE:int
		Write(val.resultItemLevel, writer);// | TYPE:int
		// Two one-byte bools between the result ints and the nested salvage record.
		Write(val.isLastLevel, writer);// | TYPE:bool
		Write(val.isAuto, writer);// | TYPE:bool
		// A present salvage record writes its whole layout, including its own sequence list,
		// before this record continues with its own sequence.
		Write(val.salvageInfo, writer);// | TYPE:CraftInfo
		Write(val.sequence.Count, writer);
	foreach(var f in val.sequence)
	{
		Write(f, writer);// | TYPE:CraftInfo
	}
		Write(val.premiumCostGold, writer);// | TYPE:int
		Write(val.premiumCostCrystal, writer);// | TYPE:int
		Write(val.premiumCostItems.Count, writer);
	foreach(var f in val.premiumCostItems)
	{
		Write(f, writer);// | TYPE:Tuple2
	}
		Write(val.premiumCanBuyAllItem, writer);// | TYPE:bool
}
	
/// <summary>
/// Recurses the same way Write does: salvageInfo and every sequence entry are read with this
/// overload before the outer premium fields, so the reader moves depth-first through the nested
/// recipes.
/// </summary>
public void Read(out CraftInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		Tuple2 varreqTeamSkill; Read(out varreqTeamSkill, reader);
		var varcostItems = new List<Tuple2>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			Tuple2 tempcostItems0;
			Read(out tempcostItems0, reader);
			varcostItems.Add(tempcostItems0);
		}
		int varcostGold; Read(out varcostGold, reader);
		int varresultItemType; Read(out varresultItemType, reader);
		int varresultItemLevel; Read(out varresultItemLevel, reader);
		bool varisLastLevel; Read(out varisLastLevel, reader);
		bool varisAuto; Read(out varisAuto, reader);
		// A nested CraftInfo; its full subtree is consumed before varsequence is read.
		CraftInfo varsalvageInfo; Read(out varsalvageInfo, reader);
		var varsequence = new List<CraftInfo>();
		int numArg1 = 0;
		Read(out numArg1, reader);
		for(int i=0; i<numArg1; ++i)
		{
			CraftInfo tempsequence0;
			Read(out tempsequence0, reader);
			varsequence.Add(tempsequence0);
		}
		int varpremiumCostGold; Read(out varpremiumCostGold, reader);
		int varpremiumCostCrystal; Read(out varpremiumCostCrystal, reader);
		var varpremiumCostItems = new List<Tuple2>();
		int numArg2 = 0;
		Read(out numArg2, reader);
		for(int i=0; i<numArg2; ++i)
		{
			Tuple2 temppremiumCostItems0;
			Read(out temppremiumCostItems0, reader);
			varpremiumCostItems.Add(temppremiumCostItems0);
		}
		bool varpremiumCanBuyAllItem; Read(out varpremiumCanBuyAllItem, reader);
		val = new CraftInfo{ reqTeamSkill = varreqTeamSkill, costItems = varcostItems, costGold = varcostGold, resultItemType = varresultItemType, resultItemLevel = varresultItemLevel, isLastLevel = varisLastLevel, isAuto = varisAuto, salvageInfo = varsalvageInfo, sequence = varsequence, premiumCostGold = varpremiumCostGold, premiumCostCrystal = varpremiumCostCrystal, premiumCostItems = varpremiumCostItems, premiumCanBuyAllItem = varpremiumCanBuyAllItem};
	}
}
	
/// <summary>
/// Four ints after the marker, 20 bytes when present.
/// </summary>
public void Write(BuyItemInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.itemType, writer);// | TYPE:int
		Write(val.itemLevel, writer);// | TYPE:int
		Write(val.costGold, writer);// | TYPE:int
		Write(val.costCrystal, writer);// | TYPE:int
}
	
/// <summary>
/// Reads itemType, itemLevel, costGold and costCrystal in that order.
/// </summary>
public void Read(out BuyItemInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varitemType; Read(out varitemType, reader);
		int varitemLevel; Read(out varitemLevel, reader);
		int varcostGold; Read(out varcostGold, reader);
		int varcostCrystal; Read(out varcostCrystal, reader);
		val = new BuyItemInfo{ itemType = varitemType, itemLevel = varitemLevel, costGold = varcostGold, costCrystal = varcostCrystal};
	}
}
	
/// <summary>
/// Writes the unit list and then the price. Each present ItemGotcha.UnitInfo is 12 bytes, so 2
/// units make 4 + 4 + 24 + 4 = 36.
/// </summary>
public void Write(ItemGotcha.RouletteInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.units.Count, writer);
	foreach(var f in val.units)
	{
		Write(f, writer);// | TYPE:UnitInfo
	}
		Write(val.price, writer);// | TYPE:int
}
	
/// <summary>
/// The list holds the nested ItemGotcha.UnitInfo type; each element is checked against its own
/// marker.
/// </summary>
public void Read(out ItemGotcha.RouletteInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		var varunits = new List<ItemGotcha.UnitInfo>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			ItemGotcha.UnitInfo tempunits0;
			Read(out tempunits0, reader);
			varunits.Add(tempunits0);
		}
		int varprice; Read(out varprice, reader);
		val = new ItemGotcha.RouletteInfo{ units = varunits, price = varprice};
	}
}
	
/// <summary>
/// Writes seven ints, an int-to-int bonus map, four ints, a skill list, then a mix of bools and
/// ints. Map entries are 8 bytes each with no marker; each skill entry is a 16-byte
/// MonsterSkillInfo when present.
/// </summary>
public void Write(MonsterRaceInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.type, writer);// | TYPE:int
		Write(val.grade, writer);// | TYPE:int
		Write(val.battleType, writer);// | TYPE:int
		Write(val.roleType, writer);// | TYPE:int
		Write(val.moveSpeed, writer);// | TYPE:int
		Write(val.magicAttrType, writer);// | TYPE:int
		Write(val.specialAttrType, writer);// | TYPE:int
		Write(val.bonusAbilityMap.Count, writer);
	foreach(var f in val.bonusAbilityMap)
	{
		Write(f.Key, writer);// | TYPE:int
		Write(f.Value, writer);// | TYPE:int
	}
		Write(val.damageType, writer);// | TYPE:int
		Write(val.fixedMaxHp, writer);// | TYPE:int
		Write(val.raceChanceForMix, writer);// | TYPE:int
		Write(val.raceChanceForGotcha, writer);// | TYPE:int
		Write(val.skillList.Count, writer);
	foreach(var f in val.skillList)
	{
		Write(f, writer);// | TYPE:MonsterSkillInfo
	}
		// collectable, isProp and isOffering are one-byte bools interleaved with the int
		// costWeight, so their order among the ints must match Read exactly.
		Write(val.collectable, writer);// | TYPE:bool
		Write(val.costWeight, writer);// | TYPE:int
		Write(val.isProp, writer);// | TYPE:bool
		Write(val.isOffering, writer);// | TYPE:bool
		Write(val.aggressionStep, writer);// | TYPE:int
		Write(val.attackPriorityStep, writer);// | TYPE:int
}
	
/// <summary>
/// Reads the race record in Write's order; the bonus map is rebuilt with Add, so a repeated ability
/// key throws.
/// </summary>
public void Read(out MonsterRaceInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int vartype; Read(out vartype, reader);
		int vargrade; Read(out vargrade, reader);
		int varbattleType; Read(out varbattleType, reader);
		int varroleType; Read(out varroleType, reader);
		int varmoveSpeed; Read(out varmoveSpeed, reader);
		int varmagicAttrType; Read(out varmagicAttrType, reader);
		int varspecialAttrType; Read(out varspecialAttrType, reader);
		var varbonusAbilityMap = new Dictionary<int, int>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			int tempbonusAbilityMap0;
			Read(out tempbonusAbilityMap0, reader);
			int tempbonusAbilityMap1;
			Read(out tempbonusAbilityMap1, reader);
			varbonusAbilityMap.Add(tempbonusAbilityMap0, tempbonusAbilityMap1);
		}
		int vardamageType; Read(out vardamageType, reader);
		int varfixedMaxHp; Read(out varfixedMaxHp, reader);
		int varraceChanceForMix; Read(out varraceChanceForMix, reader);
		int varraceChanceForGotcha; Read(out varraceChanceForGotcha, reader);
		var varskillList = new List<MonsterSkillInfo>();
		int numArg1 = 0;
		Read(out numArg1, reader);
		for(int i=0; i<numArg1; ++i)
		{
			MonsterSkillInfo tempskillList0;
			Read(out tempskillList0, reader);
			varskillList.Add(tempskillList0);
		}
		bool varcollectable; Read(out varcollectable, reader);
		int varcostWeight; Read(out varcostWeight, reader);
		bool varisProp; Read(out varisProp, reader);
		bool varisOffering; Read(out varisOffering, reader);
		int varaggressionStep; Read(out varaggressionStep, reader);
		int varattackPriorityStep; Read(out varattackPriorityStep, reader);
		val = new MonsterRaceInfo{ type = vartype, grade = vargrade, battleType = varbattleType, roleType = varroleType, moveSpeed = varmoveSpeed, magicAttrType = varmagicAttrType, specialAttrType = varspecialAttrType, bonusAbilityMap = varbonusAbilityMap, damageType = vardamageType, fixedMaxHp = varfixedMaxHp, raceChanceForMix = varraceChanceForMix, raceChanceForGotcha = varraceChanceForGotcha, skillList = varskillList, collectable = varcollectable, costWeight = varcostWeight, isProp = varisProp, isOffering = varisOffering, aggressionStep = varaggressionStep, attackPriorityStep = varattackPriorityStep};
	}
}
	
/// <summary>
/// Four ints, 20 bytes when present. MonsterParameter stores these in a list, and list order is
/// preserved on read.
/// </summary>
public void Write(MonsterGradeInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.cost, writer);// | TYPE:int
		Write(val.baseAbilityVal, writer);// | TYPE:int
		Write(val.sellGoldPrice, writer);// | TYPE:int
		Write(val.sellGoldPriceWeightPerLevel, writer);// | TYPE:int
}
	
/// <summary>
/// Reads cost, baseAbilityVal, sellGoldPrice and sellGoldPriceWeightPerLevel.
/// </summary>
public void Read(out MonsterGradeInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varcost; Read(out varcost, reader);
		int varbaseAbilityVal; Read(out varbaseAbilityVal, reader);
		int varsellGoldPrice; Read(out varsellGoldPrice, reader);
		int varsellGoldPriceWeightPerLevel; Read(out varsellGoldPriceWeightPerLevel, reader);
		val = new MonsterGradeInfo{ cost = varcost, baseAbilityVal = varbaseAbilityVal, sellGoldPrice = varsellGoldPrice, sellGoldPriceWeightPerLevel = varsellGoldPriceWeightPerLevel};
	}
}
	
/// <summary>
/// A map from int key to AbilityStepMap, where each value has its own marker, count and int pairs.
/// One key whose step map has 2 pairs writes 4 + 4 + 4 + (4 + 4 + 16) = 36 bytes.
/// </summary>
public void Write(AbilityStepMapPerType val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.table.Count, writer);
	foreach(var f in val.table)
	{
		Write(f.Key, writer);// | TYPE:int
		Write(f.Value, writer);// | TYPE:AbilityStepMap
	}
}
	
/// <summary>
/// Two levels of maps are rebuilt here: this one, keyed per type, and each inner AbilityStepMap in
/// Read(out AbilityStepMap).
/// </summary>
public void Read(out AbilityStepMapPerType val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		var vartable = new Dictionary<int, AbilityStepMap>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			int temptable0;
			Read(out temptable0, reader);
			AbilityStepMap temptable1;
			Read(out temptable1, reader);
			vartable.Add(temptable0, temptable1);
		}
		val = new AbilityStepMapPerType{ table = vartable};
	}
}
	
/// <summary>
/// The smallest record: a marker plus x and y, 12 bytes when present or 4 when null. Example: x =
/// 3, y = 5 writes 0x270f, 3, 5. Many records hold Tuple2 fields or lists, so a change here moves
/// offsets across the whole format.
/// </summary>
public void Write(Tuple2 val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.x, writer);// | TYPE:int
		Write(val.y, writer);// | TYPE:int
}
	
/// <summary>
/// Reads x, then y.
/// </summary>
public void Read(out Tuple2 val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varx; Read(out varx, reader);
		int vary; Read(out vary, reader);
		val = new Tuple2{ x = varx, y = vary};
	}
}
	
/// <summary>
/// Writes the unit list and then the price. Units are MonsterUnitInfo records whose size depends on
/// their own raceGroupTypes list, so this record has no fixed size.
/// </summary>
public void Write(MonsterRouletteInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.units.Count, writer);
	foreach(var f in val.units)
	{
		Write(f, writer);// | TYPE:MonsterUnitInfo
	}
		Write(val.price, writer);// | TYPE:int
}
	
/// <summary>
/// Reads the monster units and the price; used for the roulette fields in MonsterParameter and in
/// the reward records.
/// </summary>
public void Read(out MonsterRouletteInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		var varunits = new List<MonsterUnitInfo>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			MonsterUnitInfo tempunits0;
			Read(out tempunits0, reader);
			varunits.Add(tempunits0);
		}
		int varprice; Read(out varprice, reader);
		val = new MonsterRouletteInfo{ units = varunits, price = varprice};
	}
}
	
/// <summary>
/// Writes initialVal and then a list of Tuple2 points. Two present points make 4 + 4 + 4 + 24 = 36
/// bytes. The same record is nested in both MonsterParameter and TeamParameter.
/// </summary>
public void Write(ExpTableInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.initialVal, writer);// | TYPE:int
		Write(val.inflectPts.Count, writer);
	foreach(var f in val.inflectPts)
	{
		Write(f, writer);// | TYPE:Tuple2
	}
}
	
/// <summary>
/// Reads initialVal and the inflection point list in order.
/// </summary>
public void Read(out ExpTableInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varinitialVal; Read(out varinitialVal, reader);
		var varinflectPts = new List<Tuple2>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			Tuple2 tempinflectPts0;
			Read(out tempinflectPts0, reader);
			varinflectPts.Add(tempinflectPts0);
		}
		val = new ExpTableInfo{ initialVal = varinitialVal, inflectPts = varinflectPts};
	}
}
	
/// <summary>
/// Writes the cost list first and reqGrade last; each cost entry holds its own Tuple2 item list.
/// </summary>
public void Write(MonsterTranscendInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.costTable.Count, writer);
	foreach(var f in val.costTable)
	{
		Write(f, writer);// | TYPE:MonsterTranscendCostInfo
	}
		Write(val.reqGrade, writer);// | TYPE:int
}
	
/// <summary>
/// reqGrade is read only after every cost entry, nested item lists included, has been consumed.
/// </summary>
public void Read(out MonsterTranscendInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		var varcostTable = new List<MonsterTranscendCostInfo>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			MonsterTranscendCostInfo tempcostTable0;
			Read(out tempcostTable0, reader);
			varcostTable.Add(tempcostTable0);
		}
		int varreqGrade; Read(out varreqGrade, reader);
		val = new MonsterTranscendInfo{ costTable = varcostTable, reqGrade = varreqGrade};
	}
}
	
/// <summary>
/// A single list of per-grade entries, each 12 bytes when present.
/// </summary>
public void Write(MonsterEvolutionInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.table.Count, writer);
	foreach(var f in val.table)
	{
		Write(f, writer);// | TYPE:MonsterEvolutionInfoPerGrade
	}
}
	
/// <summary>
/// Rebuilds the per-grade list, keeping the written order.
/// </summary>
public void Read(out MonsterEvolutionInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		var vartable = new List<MonsterEvolutionInfoPerGrade>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			MonsterEvolutionInfoPerGrade temptable0;
			Read(out temptable0, reader);
			vartable.Add(temptable0);
		}
		val = new MonsterEvolutionInfo{ table = vartable};
	}
}
	
/// <summary>
/// Two ints, then an int-to-int price map at 8 bytes per entry.
/// </summary>
public void Write(MonsterMixInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.reqLevel, writer);// | TYPE:int
		Write(val.reqStrengthenLevel, writer);// | TYPE:int
		Write(val.goldPricePerGrade.Count, writer);
	foreach(var f in val.goldPricePerGrade)
	{
		Write(f.Key, writer);// | TYPE:int
		Write(f.Value, writer);// | TYPE:int
	}
}
	
/// <summary>
/// Reads the two level requirements, then the price map; a repeated grade key throws from Add.
/// </summary>
public void Read(out MonsterMixInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varreqLevel; Read(out varreqLevel, reader);
		int varreqStrengthenLevel; Read(out varreqStrengthenLevel, reader);
		var vargoldPricePerGrade = new Dictionary<int, int>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			int tempgoldPricePerGrade0;
			Read(out tempgoldPricePerGrade0, reader);
			int tempgoldPricePerGrade1;
			Read(out tempgoldPricePerGrade1, reader);
			vargoldPricePerGrade.Add(tempgoldPricePerGrade0, tempgoldPricePerGrade1);
		}
		val = new MonsterMixInfo{ reqLevel = varreqLevel, reqStrengthenLevel = varreqStrengthenLevel, goldPricePerGrade = vargoldPricePerGrade};
	}
}
	
/// <summary>
/// Four ints, 20 bytes when present.
/// </summary>
public void Write(MonsterRebornInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.reqLevel, writer);// | TYPE:int
		Write(val.reqStrengthenLevel, writer);// | TYPE:int
		Write(val.reqGrade, writer);// | TYPE:int
		Write(val.crystalPrice, writer);// | TYPE:int
}
	
/// <summary>
/// Reads reqLevel, reqStrengthenLevel, reqGrade and crystalPrice.
/// </summary>
public void Read(out MonsterRebornInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varreqLevel; Read(out varreqLevel, reader);
		int varreqStrengthenLevel; Read(out varreqStrengthenLevel, reader);
		int varreqGrade; Read(out varreqGrade, reader);
		int varcrystalPrice; Read(out varcrystalPrice, reader);
		val = new MonsterRebornInfo{ reqLevel = varreqLevel, reqStrengthenLevel = varreqStrengthenLevel, reqGrade = varreqGrade, crystalPrice = varcrystalPrice};
	}
}
	
/// <summary>
/// Four bytes in IEEE 754 single format with no marker, used for the ratio, mana and increment
/// fields.
/// </summary>
public void Write(float val, BinaryWriter writer)
{
	writer.Write(val);
}

/// <summary>
/// Must be paired with a float write at the same position; if the stored bytes came from an int,
/// they are reinterpreted as a float.
/// </summary>
public void Read(out float val, BinaryReader reader)
{
	val = reader.ReadSingle();
}
	
/// <summary>
/// Writes one int, then two int-to-int maps back to back, each with its own count and pairs.
/// </summary>
public void Write(MonsterRemodelInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.remodelAbilityVal, writer);// | TYPE:int
		Write(val.monsterRemodelPrice.Count, writer);
	foreach(var f in val.monsterRemodelPrice)
	{
		Write(f.Key, writer);// | TYPE:int
		Write(f.Value, writer);// | TYPE:int
	}
		Write(val.monsterRemodelPoint.Count, writer);
	foreach(var f in val.monsterRemodelPoint)
	{
		Write(f.Key, writer);// | TYPE:int
		Write(f.Value, writer);// | TYPE:int
	}
}
	
/// <summary>
/// Reads remodelAbilityVal and then the price map and the point map, in that order.
/// </summary>
public void Read(out MonsterRemodelInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varremodelAbilityVal; Read(out varremodelAbilityVal, reader);
		var varmonsterRemodelPrice = new Dictionary<int, int>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			int tempmonsterRemodelPrice0;
			Read(out tempmonsterRemodelPrice0, reader);
			int tempmonsterRemodelPrice1;
			Read(out tempmonsterRemodelPrice1, reader);
			varmonsterRemodelPrice.Add(tempmonsterRemodelPrice0, tempmonsterRemodelPrice1);
		}
		var varmonsterRemodelPoint = new Dictionary<int, int>();
		int numArg1 = 0;
		Read(out numArg1, reader);
		for(int i=0; i<numArg1; ++i)
		{
			int tempmonsterRemodelPoint0;
			Read(out tempmonsterRemodelPoint0, reader);
			int tempmonsterRemodelPoint1;
			Read(out tempmonsterRemodelPoint1, reader);
			varmonsterRemodelPoint.Add(tempmonsterRemodelPoint0, tempmonsterRemodelPoint1);
		}
		val = new MonsterRemodelInfo{ remodelAbilityVal = varremodelAbilityVal, monsterRemodelPrice = varmonsterRemodelPrice, monsterRemodelPoint = varmonsterRemodelPoint};
	}
}
	
/// <summary>
/// Leads with a one-byte bool, then an int, an int list and two ints.
/// </summary>
public void Write(MonsterReshapeInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.activateReshapeFeature, writer);// | TYPE:bool
		Write(val.defaultMaxReshapePoint, writer);// | TYPE:int
		Write(val.incMaxReshapePointPerVipLevel.Count, writer);
	foreach(var f in val.incMaxReshapePointPerVipLevel)
	{
		Write(f, writer);// | TYPE:int
	}
		Write(val.priceGoldToReshape, writer);// | TYPE:int
		Write(val.resetTime, writer);// | TYPE:int
}
	
/// <summary>
/// The bool is read first, so this record's ints start one byte after the marker.
/// </summary>
public void Read(out MonsterReshapeInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		bool varactivateReshapeFeature; Read(out varactivateReshapeFeature, reader);
		int vardefaultMaxReshapePoint; Read(out vardefaultMaxReshapePoint, reader);
		var varincMaxReshapePointPerVipLevel = new List<int>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			int tempincMaxReshapePointPerVipLevel0;
			Read(out tempincMaxReshapePointPerVipLevel0, reader);
			varincMaxReshapePointPerVipLevel.Add(tempincMaxReshapePointPerVipLevel0);
		}
		int varpriceGoldToReshape; Read(out varpriceGoldToReshape, reader);
		int varresetTime; Read(out varresetTime, reader);
		val = new MonsterReshapeInfo{ activateReshapeFeature = varactivateReshapeFeature, defaultMaxReshapePoint = vardefaultMaxReshapePoint, incMaxReshapePointPerVipLevel = varincMaxReshapePointPerVipLevel, priceGoldToReshape = varpriceGoldToReshape, resetTime = varresetTime};
	}
}
	
/// <summary>
/// Writes three ints, a bool, two ints, then a condition list and a buff op list. Conditions are 12
/// bytes and ops 24 bytes each when present.
/// </summary>
public void Write(MonsterSetBuffInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.id, writer);// | TYPE:int
		Write(val.reqType, writer);// | TYPE:int
		Write(val.reqCount, writer);// | TYPE:int
		Write(val.wildMob, writer);// | TYPE:bool
		Write(val.groupType, writer);// | TYPE:int
		Write(val.attribute, writer);// | TYPE:int
		Write(val.conditions.Count, writer);
	foreach(var f in val.conditions)
	{
		Write(f, writer);// | TYPE:MonsterSetBuffCondition
	}
		Write(val.buffOp.Count, writer);
	foreach(var f in val.buffOp)
	{
		Write(f, writer);// | TYPE:MonsterSetBuffOp
	}
}
	
/// <summary>
/// Reads the set-buff fields, then conditions and ops as two separate lists.
/// </summary>
public void Read(out MonsterSetBuffInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varid; Read(out varid, reader);
		int varreqType; Read(out varreqType, reader);
		int varreqCount; Read(out varreqCount, reader);
		bool varwildMob; Read(out varwildMob, reader);
		int vargroupType; Read(out vargroupType, reader);
		int varattribute; Read(out varattribute, reader);
		var varconditions = new List<MonsterSetBuffCondition>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			MonsterSetBuffCondition tempconditions0;
			Read(out tempconditions0, reader);
			varconditions.Add(tempconditions0);
		}
		var varbuffOp = new List<MonsterSetBuffOp>();
		int numArg1 = 0;
		Read(out numArg1, reader);
		for(int i=0; i<numArg1; ++i)
		{
			MonsterSetBuffOp tempbuffOp0;
			Read(out tempbuffOp0, reader);
			varbuffOp.Add(tempbuffOp0);
		}
		val = new MonsterSetBuffInfo{ id = varid, reqType = varreqType, reqCount = varreqCount, wildMob = varwildMob, groupType = vargroupType, attribute = varattribute, conditions = varconditions, buffOp = varbuffOp};
	}
}
	
/// <summary>
/// Writes gold, a list of PromoteMaterial records (each with its own nested element list), then
/// four ints.
/// </summary>
public void Write(PromoteInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.gold, writer);// | TYPE:int
		Write(val.materials.Count, writer);
	foreach(var f in val.materials)
	{
		Write(f, writer);// | TYPE:PromoteMaterial
	}
		Write(val.ability, writer);// | TYPE:int
		Write(val.equip, writer);// | TYPE:int
		Write(val.remodel, writer);// | TYPE:int
		Write(val.skill, writer);// | TYPE:int
}
	
/// <summary>
/// The four trailing ints are read only after the whole material tree has been consumed.
/// </summary>
public void Read(out PromoteInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int vargold; Read(out vargold, reader);
		var varmaterials = new List<PromoteMaterial>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			PromoteMaterial tempmaterials0;
			Read(out tempmaterials0, reader);
			varmaterials.Add(tempmaterials0);
		}
		int varability; Read(out varability, reader);
		int varequip; Read(out varequip, reader);
		int varremodel; Read(out varremodel, reader);
		int varskill; Read(out varskill, reader);
		val = new PromoteInfo{ gold = vargold, materials = varmaterials, ability = varability, equip = varequip, remodel = varremodel, skill = varskill};
	}
}
	
/// <summary>
/// Three ints, 16 bytes when present.
/// </summary>
public void Write(MonsterSoulStoneInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.soulStoneType, writer);// | TYPE:int
		Write(val.soulStoneNum, writer);// | TYPE:int
		Write(val.raceType, writer);// | TYPE:int
}
	
public void Read(out MonsterSoulStoneInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varsoulStoneType; Read(out varsoulStoneType, reader);
		int varsoulStoneNum; Read(out varsoulStoneNum, reader);
		int varraceType; Read(out varraceType, reader);
		val = new MonsterSoulStoneInfo{ soulStoneType = varsoulStoneType, soulStoneNum = varsoulStoneNum, raceType = varraceType};
	}
}
	
/// <summary>
/// Writes type and header, then nineteen lists in fixed order: nine operation lists, the sub-header
/// list, and nine sub-operation lists that reuse the main lists' record types. An all-empty skill
/// with a null header writes 4 + 4 + 4 + 19 × 4 = 88 bytes.
/// </summary>
public void Write(SkillInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.type, writer);// | TYPE:int
		Write(val.header, writer);// | TYPE:SkillHeaderInfo
		Write(val.damageOp.Count, writer);
	foreach(var f in val.damageOp)
	{
		Write(f, writer);// | TYPE:SkillDamageOpInfo
	}
		Write(val.curseOp.Count, writer);
	foreach(var f in val.curseOp)
	{
		Write(f, writer);// | TYPE:SkillCurseOpInfo
	}
		Write(val.blessOp.Count, writer);
	foreach(var f in val.blessOp)
	{
		Write(f, writer);// | TYPE:SkillBlessOpInfo
	}
		Write(val.buffOp.Count, writer);
	foreach(var f in val.buffOp)
	{
		Write(f, writer);// | TYPE:SkillBuffOpInfo
	}
		Write(val.debuffOp.Count, writer);
	foreach(var f in val.debuffOp)
	{
		Write(f, writer);// | TYPE:SkillDebuffOpInfo
	}
		Write(val.healOp.Count, writer);
	foreach(var f in val.healOp)
	{
		Write(f, writer);// | TYPE:SkillHealOpInfo
	}
		Write(val.selfDamageOp.Count, writer);
	foreach(var f in val.selfDamageOp)
	{
		Write(f, writer);// | TYPE:SkillSelfDamageOpInfo
	}
		Write(val.warpOp.Count, writer);
	foreach(var f in val.warpOp)
	{
		Write(f, writer);// | TYPE:SkillWarpOpInfo
	}
		Write(val.summonOp.Count, writer);
	foreach(var f in val.summonOp)
	{
		Write(f, writer);// | TYPE:SkillSummonOpInfo
	}
		// The sub-header list separates the two groups. Because subDamageOp uses the same record
		// type as damageOp, confusing these positions would read without any marker error and
		// silently swap data.
		Write(val.subHeader.Count, writer);
	foreach(var f in val.subHeader)
	{
		Write(f, writer);// | TYPE:SkillSubHeaderInfo
	}
		Write(val.subDamageOp.Count, writer);
	foreach(var f in val.subDamageOp)
	{
		Write(f, writer);// | TYPE:SkillDamageOpInfo
	}
		Write(val.subCurseOp.Count, writer);
	foreach(var f in val.subCurseOp)
	{
		Write(f, writer);// | TYPE:SkillCurseOpInfo
	}
		Write(val.subBlessOp.Count, writer);
	foreach(var f in val.subBlessOp)
	{
		Write(f, writer);// | TYPE:SkillBlessOpInfo
	}
		Write(val.subBuffOp.Count, writer);
	foreach(var f in val.subBuffOp)
	{
		Write(f, writer);// | TYPE:SkillBuffOpInfo
	}
		Write(val.subDebuffOp.Count, writer);
	foreach(var f in val.subDebuffOp)
	{
		Write(f, writer);// | TYPE:SkillDebuffOpInfo
	}
		Write(val.subHealOp.Count, writer);
	foreach(var f in val.subHealOp)
	{
		Write(f, writer);// | TYPE:SkillHealOpInfo
	}
		Write(val.subSelfDamageOp.Count, writer);
	foreach(var f in val.subSelfDamageOp)
	{
		Write(f, writer);// | TYPE:SkillSelfDamageOpInfo
	}
		Write(val.subWarpOp.Count, writer);
	foreach(var f in val.subWarpOp)
	{
		Write(f, writer);// | TYPE:SkillWarpOpInfo
	}
		Write(val.subSummonOp.Count, writer);
	foreach(var f in val.subSummonOp)
	{
		Write(f, writer);// | TYPE:SkillSummonOpInfo
	}
}
	
/// <summary>
/// Reads the nineteen lists with numArg0 to numArg18 in Write's order; each list is non-null after
/// reading, even when empty.
/// </summary>
public void Read(out SkillInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int vartype; Read(out vartype, reader);
		SkillHeaderInfo varheader; Read(out varheader, reader);
		var vardamageOp = new List<SkillDamageOpInfo>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			SkillDamageOpInfo tempdamageOp0;
			Read(out tempdamageOp0, reader);
			vardamageOp.Add(tempdamageOp0);
		}
		var varcurseOp = new List<SkillCurseOpInfo>();
		int numArg1 = 0;
		Read(out numArg1, reader);
		for(int i=0; i<numArg1; ++i)
		{
			SkillCurseOpInfo tempcurseOp0;
			Read(out tempcurseOp0, reader);
			varcurseOp.Add(tempcurseOp0);
		}
		var varblessOp = new List<SkillBlessOpInfo>();
		int numArg2 = 0;
		Read(out numArg2, reader);
		for(int i=0; i<numArg2; ++i)
		{
			SkillBlessOpInfo tempblessOp0;
			Read(out tempblessOp0, reader);
			varblessOp.Add(tempblessOp0);
		}
		var varbuffOp = new List<SkillBuffOpInfo>();
		int numArg3 = 0;
		Read(out numArg3, reader);
		for(int i=0; i<numArg3; ++i)
		{
			SkillBuffOpInfo tempbuffOp0;
			Read(out tempbuffOp0, reader);
			varbuffOp.Add(tempbuffOp0);
		}
		var vardebuffOp = new List<SkillDebuffOpInfo>();
		int numArg4 = 0;
		Read(out numArg4, reader);
		for(int i=0; i<numArg4; ++i)
		{
			SkillDebuffOpInfo tempdebuffOp0;
			Read(out tempdebuffOp0, reader);
			vardebuffOp.Add(tempdebuffOp0);
		}
		var varhealOp = new List<SkillHealOpInfo>();
		int numArg5 = 0;
		Read(out numArg5, reader);
		for(int i=0; i<numArg5; ++i)
		{
			SkillHealOpInfo temphealOp0;
			Read(out temphealOp0, reader);
			varhealOp.Add(temphealOp0);
		}
		var varselfDamageOp = new List<SkillSelfDamageOpInfo>();
		int numArg6 = 0;
		Read(out numArg6, reader);
		for(int i=0; i<numArg6; ++i)
		{
			SkillSelfDamageOpInfo tempselfDamageOp0;
			Read(out tempselfDamageOp0, reader);
			varselfDamageOp.Add(tempselfDamageOp0);
		}
		var varwarpOp = new List<SkillWarpOpInfo>();
		int numArg7 = 0;
		Read(out numArg7, reader);
		for(int i=0; i<numArg7; ++i)
		{
			SkillWarpOpInfo tempwarpOp0;
			Read(out tempwarpOp0, reader);
			varwarpOp.Add(tempwarpOp0);
		}
		var varsummonOp = new List<SkillSummonOpInfo>();
		int numArg8 = 0;
		Read(out numArg8, reader);
		for(int i=0; i<numArg8; ++i)
		{
			SkillSummonOpInfo tempsummonOp0;
			Read(out tempsummonOp0, reader);
			varsummonOp.Add(tempsummonOp0);
		}
		var varsubHeader = new List<SkillSubHeaderInfo>();
		int numArg9 = 0;
		Read(out numArg9, reader);
		for(int i=0; i<numArg9; ++i)
		{
			SkillSubHeaderInfo tempsubHeader0;
			Read(out tempsubHeader0, reader);
			varsubHeader.Add(tempsubHeader0);
		}
		var varsubDamageOp = new List<SkillDamageOpInfo>();
		int numArg10 = 0;
		Read(out numArg10, reader);
		for(int i=0; i<numArg10; ++i)
		{
			SkillDamageOpInfo tempsubDamageOp0;
			Read(out tempsubDamageOp0, reader);
			varsubDamageOp.Add(tempsubDamageOp0);
		}
		var varsubCurseOp = new List<SkillCurseOpInfo>();
		int numArg11 = 0;
		Read(out numArg11, reader);
		for(int i=0; i<numArg11; ++i)
		{
			SkillCurseOpInfo tempsubCurseOp0;
			Read(out tempsubCurseOp0, reader);
			varsubCurseOp.Add(tempsubCurseOp0);
		}
		var varsubBlessOp = new List<SkillBlessOpInfo>();
		int numArg12 = 0;
		Read(out numArg12, reader);
		for(int i=0; i<numArg12; ++i)
		{
			SkillBlessOpInfo tempsubBlessOp0;
			Read(out tempsubBlessOp0, reader);
			varsubBlessOp.Add(tempsubBlessOp0);
		}
		var varsubBuffOp = new List<SkillBuffOpInfo>();
		int numArg13 = 0;
		Read(out numArg13, reader);
		for(int i=0; i<numArg13; ++i)
		{
			SkillBuffOpInfo tempsubBuffOp0;
			Read(out tempsubBuffOp0, reader);
			varsubBuffOp.Add(tempsubBuffOp0);
		}
		var varsubDebuffOp = new List<SkillDebuffOpInfo>();
		int numArg14 = 0;
		Read(out numArg14, reader);
		for(int i=0; i<numArg14; ++i)
		{
			SkillDebuffOpInfo tempsubDebuffOp0;
			Read(out tempsubDebuffOp0, reader);
			varsubDebuffOp.Add(tempsubDebuffOp0);
		}
		var varsubHealOp = new List<SkillHealOpInfo>();
		int numArg15 = 0;
		Read(out numArg15, reader);
		for(int i=0; i<numArg15; ++i)
		{
			SkillHealOpInfo tempsubHealOp0;
			Read(out tempsubHealOp0, reader);
			varsubHealOp.Add(tempsubHealOp0);
		}
		var varsubSelfDamageOp = new List<SkillSelfDamageOpInfo>();
		int numArg16 = 0;
		Read(out numArg16, reader);
		for(int i=0; i<numArg16; ++i)
		{
			SkillSelfDamageOpInfo tempsubSelfDamageOp0;
			Read(out tempsubSelfDamageOp0, reader);
			varsubSelfDamageOp.Add(tempsubSelfDamageOp0);
		}
		var varsubWarpOp = new List<SkillWarpOpInfo>();
		int numArg17 = 0;
		Read(out numArg17, reader);
		for(int i=0; i<numArg17; ++i)
		{
			SkillWarpOpInfo tempsubWarpOp0;
			Read(out tempsubWarpOp0, reader);
			varsubWarpOp.Add(tempsubWarpOp0);
		}
		var varsubSummonOp = new List<SkillSummonOpInfo>();
		int numArg18 = 0;
		Read(out numArg18, reader);
		for(int i=0; i<numArg18; ++i)
		{
			SkillSummonOpInfo tempsubSummonOp0;
			Read(out tempsubSummonOp0, reader);
			varsubSummonOp.Add(tempsubSummonOp0);
		}
		// Builds the skill from its type, header and all nineteen lists at once.
		val = new SkillInfo{ type = vartype, header = varheader, damageOp = vardamageOp, curseOp = varcurseOp, blessOp = varblessOp, buffOp = varbuffOp, debuffOp = vardebuffOp, healOp = varhealOp, selfDamageOp = varselfDamageOp, warpOp = varwarpOp, summonOp = varsummonOp, subHeader = varsubHeader, subDamageOp = varsubDamageOp, subCurseOp = varsubCurseOp, subBlessOp = varsubBlessOp, subBuffOp = varsubBuffOp, subDebuffOp = varsubDebuffOp, subHealOp = varsubHealOp, subSelfDamageOp = varsubSelfDamageOp, subWarpOp = varsubWarpOp, subSummonOp = varsubSummonOp};
	}
}
	
/// <summary>
/// A single Tuple2 list of required items.
/// </summary>
public void Write(SkillReqItemInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.reqItems.Count, writer);
	foreach(var f in val.reqItems)
	{
		Write(f, writer);// | TYPE:Tuple2
	}
}
	
/// <summary>
/// Rebuilds the required-item pairs as a list; a null pair in the stream comes back as a null
/// entry.
/// </summary>
public void Read(out SkillReqItemInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		var varreqItems = new List<Tuple2>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			Tuple2 tempreqItems0;
			Read(out tempreqItems0, reader);
			varreqItems.Add(tempreqItems0);
		}
		val = new SkillReqItemInfo{ reqItems = varreqItems};
	}
}
	
/// <summary>
/// Writes three ints, a list of LevelInfo records, then two unlock ints. Each LevelInfo nests waves
/// of spawn units, so most of a stage's bytes are in that list.
/// </summary>
public void Write(StageInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.mapType, writer);// | TYPE:int
		Write(val.stageId, writer);// | TYPE:int
		Write(val.bossRespawnDelay, writer);// | TYPE:int
		Write(val.levels.Count, writer);
	foreach(var f in val.levels)
	{
		Write(f, writer);// | TYPE:LevelInfo
	}
		Write(val.unlockRequireStageId, writer);// | TYPE:int
		Write(val.unlockRequireLevelIdx, writer);// | TYPE:int
}
	
/// <summary>
/// The two unlock ints come after the whole level list, so they cannot be read before every level
/// is consumed.
/// </summary>
public void Read(out StageInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varmapType; Read(out varmapType, reader);
		int varstageId; Read(out varstageId, reader);
		int varbossRespawnDelay; Read(out varbossRespawnDelay, reader);
		var varlevels = new List<LevelInfo>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			LevelInfo templevels0;
			Read(out templevels0, reader);
			varlevels.Add(templevels0);
		}
		int varunlockRequireStageId; Read(out varunlockRequireStageId, reader);
		int varunlockRequireLevelIdx; Read(out varunlockRequireLevelIdx, reader);
		val = new StageInfo{ mapType = varmapType, stageId = varstageId, bossRespawnDelay = varbossRespawnDelay, levels = varlevels, unlockRequireStageId = varunlockRequireStageId, unlockRequireLevelIdx = varunlockRequireLevelIdx};
	}
}
	
/// <summary>
/// Writes type, a shield list, the boss SpawnUnitInfo, spawn settings, minions, ten ints, then six
/// reward lists. The rank-range lists and the reward lists are stored separately, so each length is
/// kept independently in the stream.
/// </summary>
public void Write(RaidInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.type, writer);// | TYPE:int
		Write(val.shields.Count, writer);
	foreach(var f in val.shields)
	{
		Write(f, writer);// | TYPE:MonsterShield
	}
		Write(val.bossInfo, writer);// | TYPE:SpawnUnitInfo
		Write(val.minionSpawnTermTime, writer);// | TYPE:int
		// minionRandomSpawn is a one-byte bool between two int fields.
		Write(val.minionRandomSpawn, writer);// | TYPE:bool
		Write(val.minionInfos.Count, writer);
	foreach(var f in val.minionInfos)
	{
		Write(f, writer);// | TYPE:RaidMInionInfo
	}
		Write(val.maxNumHelperTeams, writer);// | TYPE:int
		Write(val.maxMemberChangeNum, writer);// | TYPE:int
		Write(val.maxNumTimeOut, writer);// | TYPE:int
		Write(val.timeoutCoolTime, writer);// | TYPE:int
		Write(val.helperSpawnKeepTIme, writer);// | TYPE:int
		Write(val.helperSpawnCoolTime, writer);// | TYPE:int
		Write(val.decEnergyAmount, writer);// | TYPE:int
		Write(val.battleLimitTime, writer);// | TYPE:int
		Write(val.battleLimitCount, writer);// | TYPE:int
		Write(val.bossRepulseDamage, writer);// | TYPE:int
		// Rank ranges are Tuple2 records; each present range costs 12 bytes.
		Write(val.memberRewardRankRange.Count, writer);
	foreach(var f in val.memberRewardRankRange)
	{
		Write(f, writer);// | TYPE:Tuple2
	}
		Write(val.memberRewards.Count, writer);
	foreach(var f in val.memberRewards)
	{
		Write(f, writer);// | TYPE:RewardPresetInfo
	}
		Write(val.guildRewardRankRange.Count, writer);
	foreach(var f in val.guildRewardRankRange)
	{
		Write(f, writer);// | TYPE:Tuple2
	}
		Write(val.guildRewardCoins.Count, writer);
	foreach(var f in val.guildRewardCoins)
	{
		Write(f, writer);// | TYPE:int
	}
		Write(val.guildScoreRewardRankRange.Count, writer);
	foreach(var f in val.guildScoreRewardRankRange)
	{
		Write(f, writer);// | TYPE:Tuple2
	}
		Write(val.guildScoreRewardScores.Count, writer);
	foreach(var f in val.guildScoreRewardScores)
	{
		Write(f, writer);// | TYPE:int
	}
}
	
/// <summary>
/// Reads the raid in Write's order; the boss is a single SpawnUnitInfo, and the minions are a list
/// of RaidMInionInfo, each with its own spawn list.
/// </summary>
public void Read(out RaidInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int vartype; Read(out vartype, reader);
		var varshields = new List<MonsterShield>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			MonsterShield tempshields0;
			Read(out tempshields0, reader);
			varshields.Add(tempshields0);
		}
		SpawnUnitInfo varbossInfo; Read(out varbossInfo, reader);
		int varminionSpawnTermTime; Read(out varminionSpawnTermTime, reader);
		bool varminionRandomSpawn; Read(out varminionRandomSpawn, reader);
		var varminionInfos = new List<RaidMInionInfo>();
		int numArg1 = 0;
		Read(out numArg1, reader);
		for(int i=0; i<numArg1; ++i)
		{
			RaidMInionInfo tempminionInfos0;
			Read(out tempminionInfos0, reader);
			varminionInfos.Add(tempminionInfos0);
		}
		int varmaxNumHelperTeams; Read(out varmaxNumHelperTeams, reader);
		int varmaxMemberChangeNum; Read(out varmaxMemberChangeNum, reader);
		int varmaxNumTimeOut; Read(out varmaxNumTimeOut, reader);
		int vartimeoutCoolTime; Read(out vartimeoutCoolTime, reader);
		int varhelperSpawnKeepTIme; Read(out varhelperSpawnKeepTIme, reader);
		int varhelperSpawnCoolTime; Read(out varhelperSpawnCoolTime, reader);
		int vardecEnergyAmount; Read(out vardecEnergyAmount, reader);
		int varbattleLimitTime; Read(out varbattleLimitTime, reader);
		int varbattleLimitCount; Read(out varbattleLimitCount, reader);
		int varbossRepulseDamage; Read(out varbossRepulseDamage, reader);
		var varmemberRewardRankRange = new List<Tuple2>();
		int numArg2 = 0;
		Read(out numArg2, reader);
		for(int i=0; i<numArg2; ++i)
		{
			Tuple2 tempmemberRewardRankRange0;
			Read(out tempmemberRewardRankRange0, reader);
			varmemberRewardRankRange.Add(tempmemberRewardRankRange0);
		}
		var varmemberRewards = new List<RewardPresetInfo>();
		int numArg3 = 0;
		Read(out numArg3, reader);
		for(int i=0; i<numArg3; ++i)
		{
			RewardPresetInfo tempmemberRewards0;
			Read(out tempmemberRewards0, reader);
			varmemberRewards.Add(tempmemberRewards0);
		}
		var varguildRewardRankRange = new List<Tuple2>();
		int numArg4 = 0;
		Read(out numArg4, reader);
		for(int i=0; i<numArg4; ++i)
		{
			Tuple2 tempguildRewardRankRange0;
			Read(out tempguildRewardRankRange0, reader);
			varguildRewardRankRange.Add(tempguildRewardRankRange0);
		}
		var varguildRewardCoins = new List<int>();
		int numArg5 = 0;
		Read(out numArg5, reader);
		for(int i=0; i<numArg5; ++i)
		{
			int tempguildRewardCoins0;
			Read(out tempguildRewardCoins0, reader);
			varguildRewardCoins.Add(tempguildRewardCoins0);
		}
		var varguildScoreRewardRankRange = new List<Tuple2>();
		int numArg6 = 0;
		Read(out numArg6, reader);
		for(int i=0; i<numArg6; ++i)
		{
			Tuple2 tempguildScoreRewardRankRange0;
			Read(out tempguildScoreRewardRankRange0, reader);
			varguildScoreRewardRankRange.Add(tempguildScoreRewardRankRange0);
		}
		var varguildScoreRewardScores = new List<int>();
		int numArg7 = 0;
		Read(out numArg7, reader);
		for(int i=0; i<numArg7; ++i)
		{
			int tempguildScoreRewardScores0;
			Read(out tempguildScoreRewardScores0, reader);
			varguildScoreRewardScores.Add(tempguildScoreRewardScores0);
		}
		val = new RaidInfo{ type = vartype, shields = varshields, bossInfo = varbossInfo, minionSpawnTermTime = varminionSpawnTermTime, minionRandomSpawn = varminionRandomSpawn, minionInfos = varminionInfos, maxNumHelperTeams = varmaxNumHelperTeams, maxMemberChangeNum = varmaxMemberChangeNum, maxNumTimeOut = varmaxNumTimeOut, timeoutCoolTime = vartimeoutCoolTime, helperSpawnKeepTIme = varhelperSpawnKeepTIme, helperSpawnCoolTime = varhelperSpawnCoolTime, decEnergyAmount = vardecEnergyAmount, battleLimitTime = varbattleLimitTime, battleLimitCount = varbattleLimitCount, bossRepulseDamage = varbossRepulseDamage, memberRewardRankRange = varmemberRewardRankRange, memberRewards = varmemberRewards, guildRewardRankRange = varguildRewardRankRange, guildRewardCoins = varguildRewardCoins, guildScoreRewardRankRange = varguildScoreRewardRankRange, guildScoreRewardScores = varguildScoreRewardScores};
	}
}
	
/// <summary>
/// Six ints and then an int list of raid types: 4 + 24 + 4 + 4n bytes, so 3 entries give 44.
/// </summary>
public void Write(RaidCommonnInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.waitingKeepTime, writer);// | TYPE:int
		Write(val.openKeepTime, writer);// | TYPE:int
		Write(val.completingKeepTime, writer);// | TYPE:int
		Write(val.resetBattleCountDelay, writer);// | TYPE:int
		Write(val.maxNumMonstersInTactics, writer);// | TYPE:int
		Write(val.minNumMonstersInTactics, writer);// | TYPE:int
		Write(val.raidTypeOrder.Count, writer);
	foreach(var f in val.raidTypeOrder)
	{
		Write(f, writer);// | TYPE:int
	}
}
	
/// <summary>
/// Reads the six timing and tactics ints, then the raid type order.
/// </summary>
public void Read(out RaidCommonnInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varwaitingKeepTime; Read(out varwaitingKeepTime, reader);
		int varopenKeepTime; Read(out varopenKeepTime, reader);
		int varcompletingKeepTime; Read(out varcompletingKeepTime, reader);
		int varresetBattleCountDelay; Read(out varresetBattleCountDelay, reader);
		int varmaxNumMonstersInTactics; Read(out varmaxNumMonstersInTactics, reader);
		int varminNumMonstersInTactics; Read(out varminNumMonstersInTactics, reader);
		var varraidTypeOrder = new List<int>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			int tempraidTypeOrder0;
			Read(out tempraidTypeOrder0, reader);
			varraidTypeOrder.Add(tempraidTypeOrder0);
		}
		val = new RaidCommonnInfo{ waitingKeepTime = varwaitingKeepTime, openKeepTime = varopenKeepTime, completingKeepTime = varcompletingKeepTime, resetBattleCountDelay = varresetBattleCountDelay, maxNumMonstersInTactics = varmaxNumMonstersInTactics, minNumMonstersInTactics = varminNumMonstersInTactics, raidTypeOrder = varraidTypeOrder};
	}
}
	
/// <summary>
/// Writes bossType, two ints, then the spawn units, rank ranges and rewards as three lists.
/// </summary>
public void Write(WorldBossInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.bossType, writer);// | TYPE:int
		Write(val.battleLimitCount, writer);// | TYPE:int
		Write(val.decEnergyAmount, writer);// | TYPE:int
		Write(val.spawnUnits.Count, writer);
	foreach(var f in val.spawnUnits)
	{
		Write(f, writer);// | TYPE:SpawnUnitInfo
	}
		Write(val.rewardRankRange.Count, writer);
	foreach(var f in val.rewardRankRange)
	{
		Write(f, writer);// | TYPE:Tuple2
	}
		Write(val.rewards.Count, writer);
	foreach(var f in val.rewards)
	{
		Write(f, writer);// | TYPE:RewardPresetInfo
	}
}
	
/// <summary>
/// Rebuilds the three lists in order spawn units, rank ranges, rewards.
/// </summary>
public void Read(out WorldBossInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varbossType; Read(out varbossType, reader);
		int varbattleLimitCount; Read(out varbattleLimitCount, reader);
		int vardecEnergyAmount; Read(out vardecEnergyAmount, reader);
		var varspawnUnits = new List<SpawnUnitInfo>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			SpawnUnitInfo tempspawnUnits0;
			Read(out tempspawnUnits0, reader);
			varspawnUnits.Add(tempspawnUnits0);
		}
		var varrewardRankRange = new List<Tuple2>();
		int numArg1 = 0;
		Read(out numArg1, reader);
		for(int i=0; i<numArg1; ++i)
		{
			Tuple2 temprewardRankRange0;
			Read(out temprewardRankRange0, reader);
			varrewardRankRange.Add(temprewardRankRange0);
		}
		var varrewards = new List<RewardPresetInfo>();
		int numArg2 = 0;
		Read(out numArg2, reader);
		for(int i=0; i<numArg2; ++i)
		{
			RewardPresetInfo temprewards0;
			Read(out temprewards0, reader);
			varrewards.Add(temprewards0);
		}
		val = new WorldBossInfo{ bossType = varbossType, battleLimitCount = varbattleLimitCount, decEnergyAmount = vardecEnergyAmount, spawnUnits = varspawnUnits, rewardRankRange = varrewardRankRange, rewards = varrewards};
	}
}
	
/// <summary>
/// Three ints and then the boss order list: 4 + 12 + 4 + 4n bytes.
/// </summary>
public void Write(WorldBossCommonInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.waitingKeepTime, writer);// | TYPE:int
		Write(val.emergingKeepTime, writer);// | TYPE:int
		Write(val.completingKeepTime, writer);// | TYPE:int
		Write(val.bossTypeOrder.Count, writer);
	foreach(var f in val.bossTypeOrder)
	{
		Write(f, writer);// | TYPE:int
	}
}
	
/// <summary>
/// Reads the three keep times, then bossTypeOrder.
/// </summary>
public void Read(out WorldBossCommonInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varwaitingKeepTime; Read(out varwaitingKeepTime, reader);
		int varemergingKeepTime; Read(out varemergingKeepTime, reader);
		int varcompletingKeepTime; Read(out varcompletingKeepTime, reader);
		var varbossTypeOrder = new List<int>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			int tempbossTypeOrder0;
			Read(out tempbossTypeOrder0, reader);
			varbossTypeOrder.Add(tempbossTypeOrder0);
		}
		val = new WorldBossCommonInfo{ waitingKeepTime = varwaitingKeepTime, emergingKeepTime = varemergingKeepTime, completingKeepTime = varcompletingKeepTime, bossTypeOrder = varbossTypeOrder};
	}
}
	
/// <summary>
/// Writes colosseumType, then rank ranges, rank rewards and grade rewards. Each reward is a 16-byte
/// ColosseumRewardInfo when present.
/// </summary>
public void Write(ColosseumInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.colosseumType, writer);// | TYPE:int
		Write(val.rankRewardRange.Count, writer);
	foreach(var f in val.rankRewardRange)
	{
		Write(f, writer);// | TYPE:Tuple2
	}
		Write(val.rankRewards.Count, writer);
	foreach(var f in val.rankRewards)
	{
		Write(f, writer);// | TYPE:ColosseumRewardInfo
	}
		Write(val.gradeRewards.Count, writer);
	foreach(var f in val.gradeRewards)
	{
		Write(f, writer);// | TYPE:ColosseumRewardInfo
	}
}
	
/// <summary>
/// Reads the type and the three lists in Write's order.
/// </summary>
public void Read(out ColosseumInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varcolosseumType; Read(out varcolosseumType, reader);
		var varrankRewardRange = new List<Tuple2>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			Tuple2 temprankRewardRange0;
			Read(out temprankRewardRange0, reader);
			varrankRewardRange.Add(temprankRewardRange0);
		}
		var varrankRewards = new List<ColosseumRewardInfo>();
		int numArg1 = 0;
		Read(out numArg1, reader);
		for(int i=0; i<numArg1; ++i)
		{
			ColosseumRewardInfo temprankRewards0;
			Read(out temprankRewards0, reader);
			varrankRewards.Add(temprankRewards0);
		}
		var vargradeRewards = new List<ColosseumRewardInfo>();
		int numArg2 = 0;
		Read(out numArg2, reader);
		for(int i=0; i<numArg2; ++i)
		{
			ColosseumRewardInfo tempgradeRewards0;
			Read(out tempgradeRewards0, reader);
			vargradeRewards.Add(tempgradeRewards0);
		}
		val = new ColosseumInfo{ colosseumType = varcolosseumType, rankRewardRange = varrankRewardRange, rankRewards = varrankRewards, gradeRewards = vargradeRewards};
	}
}
	
/// <summary>
/// Writes the attacker ints with their grade list, the same shape again for the defender, then the
/// grade table.
/// </summary>
public void Write(ColosseumCommonInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.battleCountPerDay, writer);// | TYPE:int
		Write(val.atkWinPoint, writer);// | TYPE:int
		Write(val.atkLosePoint, writer);// | TYPE:int
		Write(val.atkDecPointPerDeath, writer);// | TYPE:int
		Write(val.atkIncPointForGrades.Count, writer);
	foreach(var f in val.atkIncPointForGrades)
	{
		Write(f, writer);// | TYPE:int
	}
		Write(val.defWinPoint, writer);// | TYPE:int
		Write(val.defLosePoint, writer);// | TYPE:int
		Write(val.defDecPointPerDeath, writer);// | TYPE:int
		Write(val.defIncPointForGrades.Count, writer);
	foreach(var f in val.defIncPointForGrades)
	{
		Write(f, writer);// | TYPE:int
	}
		Write(val.gradeTable.Count, writer);
	foreach(var f in val.gradeTable)
	{
		Write(f, writer);// | TYPE:int
	}
}
	
/// <summary>
/// Attacker and defender blocks have the same shape, so a swap between them would read without
/// error; their order must match Write.
/// </summary>
public void Read(out ColosseumCommonInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varbattleCountPerDay; Read(out varbattleCountPerDay, reader);
		int varatkWinPoint; Read(out varatkWinPoint, reader);
		int varatkLosePoint; Read(out varatkLosePoint, reader);
		int varatkDecPointPerDeath; Read(out varatkDecPointPerDeath, reader);
		var varatkIncPointForGrades = new List<int>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			int tempatkIncPointForGrades0;
			Read(out tempatkIncPointForGrades0, reader);
			varatkIncPointForGrades.Add(tempatkIncPointForGrades0);
		}
		int vardefWinPoint; Read(out vardefWinPoint, reader);
		int vardefLosePoint; Read(out vardefLosePoint, reader);
		int vardefDecPointPerDeath; Read(out vardefDecPointPerDeath, reader);
		var vardefIncPointForGrades = new List<int>();
		int numArg1 = 0;
		Read(out numArg1, reader);
		for(int i=0; i<numArg1; ++i)
		{
			int tempdefIncPointForGrades0;
			Read(out tempdefIncPointForGrades0, reader);
			vardefIncPointForGrades.Add(tempdefIncPointForGrades0);
		}
		var vargradeTable = new List<int>();
		int numArg2 = 0;
		Read(out numArg2, reader);
		for(int i=0; i<numArg2; ++i)
		{
			int tempgradeTable0;
			Read(out tempgradeTable0, reader);
			vargradeTable.Add(tempgradeTable0);
		}
		val = new ColosseumCommonInfo{ battleCountPerDay = varbattleCountPerDay, atkWinPoint = varatkWinPoint, atkLosePoint = varatkLosePoint, atkDecPointPerDeath = varatkDecPointPerDeath, atkIncPointForGrades = varatkIncPointForGrades, defWinPoint = vardefWinPoint, defLosePoint = vardefLosePoint, defDecPointPerDeath = vardefDecPointPerDeath, defIncPointForGrades = vardefIncPointForGrades, gradeTable = vargradeTable};
	}
}
	
/// <summary>
/// A length prefix in 7-bit encoded form, then the encoded characters, with no marker.
/// BinaryWriter.Write throws ArgumentNullException for a null string.
/// </summary>
public void Write(string val, BinaryWriter writer)
{
	writer.Write(val);
}

/// <summary>
/// Expects the same prefix; a prefix reaching past the end of the stream throws
/// EndOfStreamException.
/// </summary>
public void Read(out string val, BinaryReader reader)
{
	val = reader.ReadString();
}
	
/// <summary>
/// Holds only a list of spawn units.
/// </summary>
public void Write(PresetTeamInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.spawnUnits.Count, writer);
	foreach(var f in val.spawnUnits)
	{
		Write(f, writer);// | TYPE:SpawnUnitInfo
	}
}
	
/// <summary>
/// Reads the spawn unit list; each unit carries its own marker.
/// </summary>
public void Read(out PresetTeamInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		var varspawnUnits = new List<SpawnUnitInfo>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			SpawnUnitInfo tempspawnUnits0;
			Read(out tempspawnUnits0, reader);
			varspawnUnits.Add(tempspawnUnits0);
		}
		val = new PresetTeamInfo{ spawnUnits = varspawnUnits};
	}
}
	
/// <summary>
/// Writes the spawn list, then a RewardPresetInfo.
/// </summary>
public void Write(ExplorerAIPreset val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.spawnUnits.Count, writer);
	foreach(var f in val.spawnUnits)
	{
		Write(f, writer);// | TYPE:SpawnUnitInfo
	}
		Write(val.reward, writer);// | TYPE:RewardPresetInfo
}
	
/// <summary>
/// The reward is read after all spawn units.
/// </summary>
public void Read(out ExplorerAIPreset val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		var varspawnUnits = new List<SpawnUnitInfo>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			SpawnUnitInfo tempspawnUnits0;
			Read(out tempspawnUnits0, reader);
			varspawnUnits.Add(tempspawnUnits0);
		}
		RewardPresetInfo varreward; Read(out varreward, reader);
		val = new ExplorerAIPreset{ spawnUnits = varspawnUnits, reward = varreward};
	}
}
	
/// <summary>
/// Writes three timing ints, the rank-range and reward lists, fourteen ints from maxRound to
/// maxMemberChangeNum, and the wave list.
/// </summary>
public void Write(SurvivalInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.waitingKeepTime, writer);// | TYPE:int
		Write(val.openKeepTime, writer);// | TYPE:int
		Write(val.completingKeepTime, writer);// | TYPE:int
		Write(val.rewardRankRange.Count, writer);
	foreach(var f in val.rewardRankRange)
	{
		Write(f, writer);// | TYPE:Tuple2
	}
		Write(val.rewards.Count, writer);
	foreach(var f in val.rewards)
	{
		Write(f, writer);// | TYPE:RewardPresetInfo
	}
		Write(val.maxRound, writer);// | TYPE:int
		Write(val.maxWave, writer);// | TYPE:int
		Write(val.battleLimitTime, writer);// | TYPE:int
		Write(val.spawnDelayTime, writer);// | TYPE:int
		Write(val.fastSpawnDelayTime, writer);// | TYPE:int
		Write(val.initialSpawnCount, writer);// | TYPE:int
		Write(val.maxSpawnCount, writer);// | TYPE:int
		Write(val.subRoleRatio, writer);// | TYPE:int
		Write(val.killBonusScoreInterval, writer);// | TYPE:int
		Write(val.killBonusScore, writer);// | TYPE:int
		Write(val.waveClearBonus, writer);// | TYPE:int
		Write(val.maxNumMonstersInTactics, writer);// | TYPE:int
		Write(val.minNumMonstersInTactics, writer);// | TYPE:int
		Write(val.maxMemberChangeNum, writer);// | TYPE:int
		Write(val.waves.Count, writer);
	foreach(var f in val.waves)
	{
		Write(f, writer);// | TYPE:SurvivalWaveInfo
	}
}
	
/// <summary>
/// Reads the survival settings in Write's order; the wave list comes last.
/// </summary>
public void Read(out SurvivalInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varwaitingKeepTime; Read(out varwaitingKeepTime, reader);
		int varopenKeepTime; Read(out varopenKeepTime, reader);
		int varcompletingKeepTime; Read(out varcompletingKeepTime, reader);
		var varrewardRankRange = new List<Tuple2>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			Tuple2 temprewardRankRange0;
			Read(out temprewardRankRange0, reader);
			varrewardRankRange.Add(temprewardRankRange0);
		}
		var varrewards = new List<RewardPresetInfo>();
		int numArg1 = 0;
		Read(out numArg1, reader);
		for(int i=0; i<numArg1; ++i)
		{
			RewardPresetInfo temprewards0;
			Read(out temprewards0, reader);
			varrewards.Add(temprewards0);
		}
		int varmaxRound; Read(out varmaxRound, reader);
		int varmaxWave; Read(out varmaxWave, reader);
		int varbattleLimitTime; Read(out varbattleLimitTime, reader);
		int varspawnDelayTime; Read(out varspawnDelayTime, reader);
		int varfastSpawnDelayTime; Read(out varfastSpawnDelayTime, reader);
		int varinitialSpawnCount; Read(out varinitialSpawnCount, reader);
		int varmaxSpawnCount; Read(out varmaxSpawnCount, reader);
		int varsubRoleRatio; Read(out varsubRoleRatio, reader);
		int varkillBonusScoreInterval; Read(out varkillBonusScoreInterval, reader);
		int varkillBonusScore; Read(out varkillBonusScore, reader);
		int varwaveClearBonus; Read(out varwaveClearBonus, reader);
		int varmaxNumMonstersInTactics; Read(out varmaxNumMonstersInTactics, reader);
		int varminNumMonstersInTactics; Read(out varminNumMonstersInTactics, reader);
		int varmaxMemberChangeNum; Read(out varmaxMemberChangeNum, reader);
		var varwaves = new List<SurvivalWaveInfo>();
		int numArg2 = 0;
		Read(out numArg2, reader);
		for(int i=0; i<numArg2; ++i)
		{
			SurvivalWaveInfo tempwaves0;
			Read(out tempwaves0, reader);
			varwaves.Add(tempwaves0);
		}
		val = new SurvivalInfo{ waitingKeepTime = varwaitingKeepTime, openKeepTime = varopenKeepTime, completingKeepTime = varcompletingKeepTime, rewardRankRange = varrewardRankRange, rewards = varrewards, maxRound = varmaxRound, maxWave = varmaxWave, battleLimitTime = varbattleLimitTime, spawnDelayTime = varspawnDelayTime, fastSpawnDelayTime = varfastSpawnDelayTime, initialSpawnCount = varinitialSpawnCount, maxSpawnCount = varmaxSpawnCount, subRoleRatio = varsubRoleRatio, killBonusScoreInterval = varkillBonusScoreInterval, killBonusScore = varkillBonusScore, waveClearBonus = varwaveClearBonus, maxNumMonstersInTactics = varmaxNumMonstersInTactics, minNumMonstersInTactics = varminNumMonstersInTactics, maxMemberChangeNum = varmaxMemberChangeNum, waves = varwaves};
	}
}
	
/// <summary>
/// An int list only: 3 entries take 4 + 4 + 12 = 20 bytes.
/// </summary>
public void Write(VipExpTableInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.exps.Count, writer);
	foreach(var f in val.exps)
	{
		Write(f, writer);// | TYPE:int
	}
}
	
/// <summary>
/// Rebuilds the exp list in written order.
/// </summary>
public void Read(out VipExpTableInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		var varexps = new List<int>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			int tempexps0;
			Read(out tempexps0, reader);
			varexps.Add(tempexps0);
		}
		val = new VipExpTableInfo{ exps = varexps};
	}
}
	
/// <summary>
/// Three ints, 16 bytes when present.
/// </summary>
public void Write(MaxTacticsMonstersLimit val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.stageId, writer);// | TYPE:int
		Write(val.levelIdx, writer);// | TYPE:int
		Write(val.maxNum, writer);// | TYPE:int
}
	
/// <summary>
/// Reads stageId, levelIdx and maxNum.
/// </summary>
public void Read(out MaxTacticsMonstersLimit val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varstageId; Read(out varstageId, reader);
		int varlevelIdx; Read(out varlevelIdx, reader);
		int varmaxNum; Read(out varmaxNum, reader);
		val = new MaxTacticsMonstersLimit{ stageId = varstageId, levelIdx = varlevelIdx, maxNum = varmaxNum};
	}
}
	
/// <summary>
/// Eight ints, 36 bytes when present. Its first six fields have the same layout as GuildSkillInfo,
/// but the two crystal fields at the end make the records different sizes.
/// </summary>
public void Write(TeamSkillInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.skillType, writer);// | TYPE:int
		Write(val.maxLevel, writer);// | TYPE:int
		Write(val.upgradeCostGoldBase, writer);// | TYPE:int
		Write(val.upgradeCostGoldInc, writer);// | TYPE:int
		Write(val.upgradeCostGoldInflect, writer);// | TYPE:int
		Write(val.upgradeCostGoldInflectLevel, writer);// | TYPE:int
		Write(val.upgradeCostCrystalBase, writer);// | TYPE:int
		Write(val.upgradeCostCrystalInc, writer);// | TYPE:int
}
	
/// <summary>
/// Reads the eight upgrade ints in order.
/// </summary>
public void Read(out TeamSkillInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varskillType; Read(out varskillType, reader);
		int varmaxLevel; Read(out varmaxLevel, reader);
		int varupgradeCostGoldBase; Read(out varupgradeCostGoldBase, reader);
		int varupgradeCostGoldInc; Read(out varupgradeCostGoldInc, reader);
		int varupgradeCostGoldInflect; Read(out varupgradeCostGoldInflect, reader);
		int varupgradeCostGoldInflectLevel; Read(out varupgradeCostGoldInflectLevel, reader);
		int varupgradeCostCrystalBase; Read(out varupgradeCostCrystalBase, reader);
		int varupgradeCostCrystalInc; Read(out varupgradeCostCrystalInc, reader);
		val = new TeamSkillInfo{ skillType = varskillType, maxLevel = varmaxLevel, upgradeCostGoldBase = varupgradeCostGoldBase, upgradeCostGoldInc = varupgradeCostGoldInc, upgradeCostGoldInflect = varupgradeCostGoldInflect, upgradeCostGoldInflectLevel = varupgradeCostGoldInflectLevel, upgradeCostCrystalBase = varupgradeCostCrystalBase, upgradeCostCrystalInc = varupgradeCostCrystalInc};
	}
}
	
/// <summary>
/// Six ints, 28 bytes when present; the TeamSkillInfo layout minus its two crystal fields.
/// </summary>
public void Write(GuildSkillInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.skillType, writer);// | TYPE:int
		Write(val.maxLevel, writer);// | TYPE:int
		Write(val.upgradeCostGoldBase, writer);// | TYPE:int
		Write(val.upgradeCostGoldInc, writer);// | TYPE:int
		Write(val.upgradeCostGoldInflect, writer);// | TYPE:int
		Write(val.upgradeCostGoldInflectLevel, writer);// | TYPE:int
}
	
/// <summary>
/// Reads the six ints that match GuildSkillInfo's Write.
/// </summary>
public void Read(out GuildSkillInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varskillType; Read(out varskillType, reader);
		int varmaxLevel; Read(out varmaxLevel, reader);
		int varupgradeCostGoldBase; Read(out varupgradeCostGoldBase, reader);
		int varupgradeCostGoldInc; Read(out varupgradeCostGoldInc, reader);
		int varupgradeCostGoldInflect; Read(out varupgradeCostGoldInflect, reader);
		int varupgradeCostGoldInflectLevel; Read(out varupgradeCostGoldInflectLevel, reader);
		val = new GuildSkillInfo{ skillType = varskillType, maxLevel = varmaxLevel, upgradeCostGoldBase = varupgradeCostGoldBase, upgradeCostGoldInc = varupgradeCostGoldInc, upgradeCostGoldInflect = varupgradeCostGoldInflect, upgradeCostGoldInflectLevel = varupgradeCostGoldInflectLevel};
	}
}
	
/// <summary>
/// Thirteen ints, then a mark map. Each present GuildMarkInfo value is 8 bytes, so one map entry
/// costs 12.
/// </summary>
public void Write(GuildInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.createReqTeamLevel, writer);// | TYPE:int
		Write(val.createReqGold, writer);// | TYPE:int
		Write(val.maxNumMembers, writer);// | TYPE:int
		Write(val.maxNumMemberRequesters, writer);// | TYPE:int
		Write(val.maxNoticeLength, writer);// | TYPE:int
		Write(val.maxNumGoldBoxRecords, writer);// | TYPE:int
		Write(val.minDespositGoldPerOnce, writer);// | TYPE:int
		Write(val.maxDespositGoldPerOnce, writer);// | TYPE:int
		Write(val.minGuildNameLength, writer);// | TYPE:int
		Write(val.maxGuildNameLength, writer);// | TYPE:int
		Write(val.maxNumSubMaster, writer);// | TYPE:int
		Write(val.maxNumCaptain, writer);// | TYPE:int
		Write(val.rejoinDelay, writer);// | TYPE:int
		Write(val.markInfos.Count, writer);
	foreach(var f in val.markInfos)
	{
		Write(f.Key, writer);// | TYPE:int
		Write(f.Value, writer);// | TYPE:GuildMarkInfo
	}
}
	
/// <summary>
/// Reads the thirteen guild ints and then the mark map; a repeated mark key throws from Add.
/// </summary>
public void Read(out GuildInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varcreateReqTeamLevel; Read(out varcreateReqTeamLevel, reader);
		int varcreateReqGold; Read(out varcreateReqGold, reader);
		int varmaxNumMembers; Read(out varmaxNumMembers, reader);
		int varmaxNumMemberRequesters; Read(out varmaxNumMemberRequesters, reader);
		int varmaxNoticeLength; Read(out varmaxNoticeLength, reader);
		int varmaxNumGoldBoxRecords; Read(out varmaxNumGoldBoxRecords, reader);
		int varminDespositGoldPerOnce; Read(out varminDespositGoldPerOnce, reader);
		int varmaxDespositGoldPerOnce; Read(out varmaxDespositGoldPerOnce, reader);
		int varminGuildNameLength; Read(out varminGuildNameLength, reader);
		int varmaxGuildNameLength; Read(out varmaxGuildNameLength, reader);
		int varmaxNumSubMaster; Read(out varmaxNumSubMaster, reader);
		int varmaxNumCaptain; Read(out varmaxNumCaptain, reader);
		int varrejoinDelay; Read(out varrejoinDelay, reader);
		var varmarkInfos = new Dictionary<int, GuildMarkInfo>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			int tempmarkInfos0;
			Read(out tempmarkInfos0, reader);
			GuildMarkInfo tempmarkInfos1;
			Read(out tempmarkInfos1, reader);
			varmarkInfos.Add(tempmarkInfos0, tempmarkInfos1);
		}
		val = new GuildInfo{ createReqTeamLevel = varcreateReqTeamLevel, createReqGold = varcreateReqGold, maxNumMembers = varmaxNumMembers, maxNumMemberRequesters = varmaxNumMemberRequesters, maxNoticeLength = varmaxNoticeLength, maxNumGoldBoxRecords = varmaxNumGoldBoxRecords, minDespositGoldPerOnce = varminDespositGoldPerOnce, maxDespositGoldPerOnce = varmaxDespositGoldPerOnce, minGuildNameLength = varminGuildNameLength, maxGuildNameLength = varmaxGuildNameLength, maxNumSubMaster = varmaxNumSubMaster, maxNumCaptain = varmaxNumCaptain, rejoinDelay = varrejoinDelay, markInfos = varmarkInfos};
	}
}
	
/// <summary>
/// Writes five ints, a list of grace periods, and a map of level-up rewards keyed by int.
/// </summary>
public void Write(MentorSystemInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.maxMenteeNum, writer);// | TYPE:int
		Write(val.menteeLevelLimit, writer);// | TYPE:int
		Write(val.minMentorLevel, writer);// | TYPE:int
		Write(val.menteeGraduateLevel, writer);// | TYPE:int
		Write(val.defaultDismissGracePeriod, writer);// | TYPE:int
		Write(val.dismissGracePeriods.Count, writer);
	foreach(var f in val.dismissGracePeriods)
	{
		Write(f, writer);// | TYPE:MenteeDismissGracePeriodInfo
	}
		Write(val.menteeLevelUpRewards.Count, writer);
	foreach(var f in val.menteeLevelUpRewards)
	{
		Write(f.Key, writer);// | TYPE:int
		Write(f.Value, writer);// | TYPE:MenteeLevelUpRewardInfo
	}
}
	
/// <summary>
/// Reads the mentor settings; the grace periods come back as a list and the rewards as a map.
/// </summary>
public void Read(out MentorSystemInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varmaxMenteeNum; Read(out varmaxMenteeNum, reader);
		int varmenteeLevelLimit; Read(out varmenteeLevelLimit, reader);
		int varminMentorLevel; Read(out varminMentorLevel, reader);
		int varmenteeGraduateLevel; Read(out varmenteeGraduateLevel, reader);
		int vardefaultDismissGracePeriod; Read(out vardefaultDismissGracePeriod, reader);
		var vardismissGracePeriods = new List<MenteeDismissGracePeriodInfo>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			MenteeDismissGracePeriodInfo tempdismissGracePeriods0;
			Read(out tempdismissGracePeriods0, reader);
			vardismissGracePeriods.Add(tempdismissGracePeriods0);
		}
		var varmenteeLevelUpRewards = new Dictionary<int, MenteeLevelUpRewardInfo>();
		int numArg1 = 0;
		Read(out numArg1, reader);
		for(int i=0; i<numArg1; ++i)
		{
			int tempmenteeLevelUpRewards0;
			Read(out tempmenteeLevelUpRewards0, reader);
			MenteeLevelUpRewardInfo tempmenteeLevelUpRewards1;
			Read(out tempmenteeLevelUpRewards1, reader);
			varmenteeLevelUpRewards.Add(tempmenteeLevelUpRewards0, tempmenteeLevelUpRewards1);
		}
		val = new MentorSystemInfo{ maxMenteeNum = varmaxMenteeNum, menteeLevelLimit = varmenteeLevelLimit, minMentorLevel = varminMentorLevel, menteeGraduateLevel = varmenteeGraduateLevel, defaultDismissGracePeriod = vardefaultDismissGracePeriod, dismissGracePeriods = vardismissGracePeriods, menteeLevelUpRewards = varmenteeLevelUpRewards};
	}
}
	
/// <summary>
/// Three ints, 16 bytes when present.
/// </summary>
public void Write(UnlockByStage val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.stage, writer);// | TYPE:int
		Write(val.level, writer);// | TYPE:int
		Write(val.unlockType, writer);// | TYPE:int
}
	
/// <summary>
/// Reads stage, level and unlockType.
/// </summary>
public void Read(out UnlockByStage val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varstage; Read(out varstage, reader);
		int varlevel; Read(out varlevel, reader);
		int varunlockType; Read(out varunlockType, reader);
		val = new UnlockByStage{ stage = varstage, level = varlevel, unlockType = varunlockType};
	}
}
	
/// <summary>
/// Two ints, 12 bytes when present.
/// </summary>
public void Write(UnlockByTeamLevel val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.level, writer);// | TYPE:int
		Write(val.unlockType, writer);// | TYPE:int
}
	
/// <summary>
/// Reads level and unlockType.
/// </summary>
public void Read(out UnlockByTeamLevel val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varlevel; Read(out varlevel, reader);
		int varunlockType; Read(out varunlockType, reader);
		val = new UnlockByTeamLevel{ level = varlevel, unlockType = varunlockType};
	}
}
	
/// <summary>
/// One byte: 1 for true, 0 for false, with no marker.
/// </summary>
public void Write(bool val, BinaryWriter writer)
{
	writer.Write(val);
}

/// <summary>
/// Any non-zero byte reads back as true.
/// </summary>
public void Read(out bool val, BinaryReader reader)
{
	val = reader.ReadBoolean();
}
	
/// <summary>
/// Writes five ints, a nested MonsterRouletteInfo, and an item reward list.
/// </summary>
public void Write(AchievementRewardInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.energy, writer);// | TYPE:int
		Write(val.gold, writer);// | TYPE:int
		Write(val.crystal, writer);// | TYPE:int
		Write(val.honorpoint, writer);// | TYPE:int
		Write(val.teamExp, writer);// | TYPE:int
		Write(val.monster, writer);// | TYPE:MonsterRouletteInfo
		Write(val.items.Count, writer);
	foreach(var f in val.items)
	{
		Write(f, writer);// | TYPE:ItemRewardInfo
	}
}
	
/// <summary>
/// Reads the five currency ints, then the monster roulette, then the items.
/// </summary>
public void Read(out AchievementRewardInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varenergy; Read(out varenergy, reader);
		int vargold; Read(out vargold, reader);
		int varcrystal; Read(out varcrystal, reader);
		int varhonorpoint; Read(out varhonorpoint, reader);
		int varteamExp; Read(out varteamExp, reader);
		MonsterRouletteInfo varmonster; Read(out varmonster, reader);
		var varitems = new List<ItemRewardInfo>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			ItemRewardInfo tempitems0;
			Read(out tempitems0, reader);
			varitems.Add(tempitems0);
		}
		val = new AchievementRewardInfo{ energy = varenergy, gold = vargold, crystal = varcrystal, honorpoint = varhonorpoint, teamExp = varteamExp, monster = varmonster, items = varitems};
	}
}
	
/// <summary>
/// Eight ints, 36 bytes when present.
/// </summary>
public void Write(DailyRewardPresetInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.energy, writer);// | TYPE:int
		Write(val.fastPlay, writer);// | TYPE:int
		Write(val.gold, writer);// | TYPE:int
		Write(val.crystal, writer);// | TYPE:int
		Write(val.honorPoint, writer);// | TYPE:int
		Write(val.itemType, writer);// | TYPE:int
		Write(val.itemNum, writer);// | TYPE:int
		Write(val.monsterGrade, writer);// | TYPE:int
}
	
/// <summary>
/// Reads the eight reward ints in Write's order.
/// </summary>
public void Read(out DailyRewardPresetInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varenergy; Read(out varenergy, reader);
		int varfastPlay; Read(out varfastPlay, reader);
		int vargold; Read(out vargold, reader);
		int varcrystal; Read(out varcrystal, reader);
		int varhonorPoint; Read(out varhonorPoint, reader);
		int varitemType; Read(out varitemType, reader);
		int varitemNum; Read(out varitemNum, reader);
		int varmonsterGrade; Read(out varmonsterGrade, reader);
		val = new DailyRewardPresetInfo{ energy = varenergy, fastPlay = varfastPlay, gold = vargold, crystal = varcrystal, honorPoint = varhonorPoint, itemType = varitemType, itemNum = varitemNum, monsterGrade = varmonsterGrade};
	}
}
	
/// <summary>
/// Four ints, 20 bytes when present.
/// </summary>
public void Write(DailyRouletteUnitInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.chance, writer);// | TYPE:int
		Write(val.type, writer);// | TYPE:int
		Write(val.x, writer);// | TYPE:int
		Write(val.y, writer);// | TYPE:int
}
	
/// <summary>
/// Reads chance, type, x and y.
/// </summary>
public void Read(out DailyRouletteUnitInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varchance; Read(out varchance, reader);
		int vartype; Read(out vartype, reader);
		int varx; Read(out varx, reader);
		int vary; Read(out vary, reader);
		val = new DailyRouletteUnitInfo{ chance = varchance, type = vartype, x = varx, y = vary};
	}
}
	
/// <summary>
/// Nine ints, 40 bytes when present.
/// </summary>
public void Write(ItemBuffOpInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.abilityType, writer);// | TYPE:int
		Write(val.amountType, writer);// | TYPE:int
		Write(val.amountBase, writer);// | TYPE:int
		Write(val.amountVar, writer);// | TYPE:int
		Write(val.incAmountPerDegree, writer);// | TYPE:int
		Write(val.incTerm, writer);// | TYPE:int
		Write(val.startDegree, writer);// | TYPE:int
		Write(val.limitRoleType, writer);// | TYPE:int
		Write(val.limitRaceType, writer);// | TYPE:int
}
	
/// <summary>
/// Reads the nine buff ints, ending with the two limit fields.
/// </summary>
public void Read(out ItemBuffOpInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varabilityType; Read(out varabilityType, reader);
		int varamountType; Read(out varamountType, reader);
		int varamountBase; Read(out varamountBase, reader);
		int varamountVar; Read(out varamountVar, reader);
		int varincAmountPerDegree; Read(out varincAmountPerDegree, reader);
		int varincTerm; Read(out varincTerm, reader);
		int varstartDegree; Read(out varstartDegree, reader);
		int varlimitRoleType; Read(out varlimitRoleType, reader);
		int varlimitRaceType; Read(out varlimitRaceType, reader);
		val = new ItemBuffOpInfo{ abilityType = varabilityType, amountType = varamountType, amountBase = varamountBase, amountVar = varamountVar, incAmountPerDegree = varincAmountPerDegree, incTerm = varincTerm, startDegree = varstartDegree, limitRoleType = varlimitRoleType, limitRaceType = varlimitRaceType};
	}
}
	
/// <summary>
/// Seven ints, 32 bytes when present; the same layout as ItemBuffOpInfo without the two limit
/// fields at the end.
/// </summary>
public void Write(ItemDebuffOpInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.abilityType, writer);// | TYPE:int
		Write(val.amountType, writer);// | TYPE:int
		Write(val.amountBase, writer);// | TYPE:int
		Write(val.amountVar, writer);// | TYPE:int
		Write(val.incAmountPerDegree, writer);// | TYPE:int
		Write(val.incTerm, writer);// | TYPE:int
		Write(val.startDegree, writer);// | TYPE:int
}
	
/// <summary>
/// Reads the seven debuff ints; no limit fields follow.
/// </summary>
public void Read(out ItemDebuffOpInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varabilityType; Read(out varabilityType, reader);
		int varamountType; Read(out varamountType, reader);
		int varamountBase; Read(out varamountBase, reader);
		int varamountVar; Read(out varamountVar, reader);
		int varincAmountPerDegree; Read(out varincAmountPerDegree, reader);
		int varincTerm; Read(out varincTerm, reader);
		int varstartDegree; Read(out varstartDegree, reader);
		val = new ItemDebuffOpInfo{ abilityType = varabilityType, amountType = varamountType, amountBase = varamountBase, amountVar = varamountVar, incAmountPerDegree = varincAmountPerDegree, incTerm = varincTerm, startDegree = varstartDegree};
	}
}
	
/// <summary>
/// Two ints, 12 bytes when present.
/// </summary>
public void Write(ItemGotcha.UnitInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.chance, writer);// | TYPE:int
		Write(val.itemType, writer);// | TYPE:int
}
	
/// <summary>
/// Reads chance, then itemType.
/// </summary>
public void Read(out ItemGotcha.UnitInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varchance; Read(out varchance, reader);
		int varitemType; Read(out varitemType, reader);
		val = new ItemGotcha.UnitInfo{ chance = varchance, itemType = varitemType};
	}
}
	
/// <summary>
/// Three ints, 16 bytes when present.
/// </summary>
public void Write(MonsterSkillInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.skillType, writer);// | TYPE:int
		Write(val.skillLevel, writer);// | TYPE:int
		Write(val.unlockGrade, writer);// | TYPE:int
}
	
/// <summary>
/// Reads skillType, skillLevel and unlockGrade.
/// </summary>
public void Read(out MonsterSkillInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varskillType; Read(out varskillType, reader);
		int varskillLevel; Read(out varskillLevel, reader);
		int varunlockGrade; Read(out varunlockGrade, reader);
		val = new MonsterSkillInfo{ skillType = varskillType, skillLevel = varskillLevel, unlockGrade = varunlockGrade};
	}
}
	
/// <summary>
/// An int-to-int table written as a count and pairs after the marker: 4 + 4 + 8n bytes.
/// </summary>
public void Write(AbilityStepMap val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.table.Count, writer);
	foreach(var f in val.table)
	{
		Write(f.Key, writer);// | TYPE:int
		Write(f.Value, writer);// | TYPE:int
	}
}
	
/// <summary>
/// Rebuilds the step table; a repeated key throws ArgumentException from Add.
/// </summary>
public void Read(out AbilityStepMap val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		var vartable = new Dictionary<int, int>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			int temptable0;
			Read(out temptable0, reader);
			int temptable1;
			Read(out temptable1, reader);
			vartable.Add(temptable0, temptable1);
		}
		val = new AbilityStepMap{ table = vartable};
	}
}
	
/// <summary>
/// Five ints and then an int list of race groups. Two groups make 4 + 20 + 4 + 8 = 36 bytes.
/// </summary>
public void Write(MonsterUnitInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.chance, writer);// | TYPE:int
		Write(val.grade, writer);// | TYPE:int
		Write(val.raceType, writer);// | TYPE:int
		Write(val.roleType, writer);// | TYPE:int
		Write(val.battleType, writer);// | TYPE:int
		Write(val.raceGroupTypes.Count, writer);
	foreach(var f in val.raceGroupTypes)
	{
		Write(f, writer);// | TYPE:int
	}
}
	
/// <summary>
/// Reads the five ints and then the group list.
/// </summary>
public void Read(out MonsterUnitInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varchance; Read(out varchance, reader);
		int vargrade; Read(out vargrade, reader);
		int varraceType; Read(out varraceType, reader);
		int varroleType; Read(out varroleType, reader);
		int varbattleType; Read(out varbattleType, reader);
		var varraceGroupTypes = new List<int>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			int tempraceGroupTypes0;
			Read(out tempraceGroupTypes0, reader);
			varraceGroupTypes.Add(tempraceGroupTypes0);
		}
		val = new MonsterUnitInfo{ chance = varchance, grade = vargrade, raceType = varraceType, roleType = varroleType, battleType = varbattleType, raceGroupTypes = varraceGroupTypes};
	}
}
	
/// <summary>
/// Three ints and then a Tuple2 list of cost items: 4 + 12 + 4 + 12n bytes when every pair is
/// present.
/// </summary>
public void Write(MonsterTranscendCostInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.maxLevel, writer);// | TYPE:int
		Write(val.costGold, writer);// | TYPE:int
		Write(val.costCrystal, writer);// | TYPE:int
		Write(val.costItems.Count, writer);
	foreach(var f in val.costItems)
	{
		Write(f, writer);// | TYPE:Tuple2
	}
}
	
/// <summary>
/// Reads maxLevel, costGold and costCrystal, then the items.
/// </summary>
public void Read(out MonsterTranscendCostInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varmaxLevel; Read(out varmaxLevel, reader);
		int varcostGold; Read(out varcostGold, reader);
		int varcostCrystal; Read(out varcostCrystal, reader);
		var varcostItems = new List<Tuple2>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			Tuple2 tempcostItems0;
			Read(out tempcostItems0, reader);
			varcostItems.Add(tempcostItems0);
		}
		val = new MonsterTranscendCostInfo{ maxLevel = varmaxLevel, costGold = varcostGold, costCrystal = varcostCrystal, costItems = varcostItems};
	}
}
	
/// <summary>
/// Two ints, 12 bytes when present.
/// </summary>
public void Write(MonsterEvolutionInfoPerGrade val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.price, writer);// | TYPE:int
		Write(val.requiredMonsterNum, writer);// | TYPE:int
}
	
/// <summary>
/// Reads price, then requiredMonsterNum.
/// </summary>
public void Read(out MonsterEvolutionInfoPerGrade val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varprice; Read(out varprice, reader);
		int varrequiredMonsterNum; Read(out varrequiredMonsterNum, reader);
		val = new MonsterEvolutionInfoPerGrade{ price = varprice, requiredMonsterNum = varrequiredMonsterNum};
	}
}
	
/// <summary>
/// Two ints, 12 bytes when present.
/// </summary>
public void Write(MonsterSetBuffCondition val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.raceType, writer);// | TYPE:int
		Write(val.roleType, writer);// | TYPE:int
}
	
/// <summary>
/// Reads raceType, then roleType.
/// </summary>
public void Read(out MonsterSetBuffCondition val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varraceType; Read(out varraceType, reader);
		int varroleType; Read(out varroleType, reader);
		val = new MonsterSetBuffCondition{ raceType = varraceType, roleType = varroleType};
	}
}
	
/// <summary>
/// Five ints, 24 bytes when present.
/// </summary>
public void Write(MonsterSetBuffOp val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.abilityType, writer);// | TYPE:int
		Write(val.amountType, writer);// | TYPE:int
		Write(val.amountBase, writer);// | TYPE:int
		Write(val.limitRoleType, writer);// | TYPE:int
		Write(val.limitRaceType, writer);// | TYPE:int
}
	
/// <summary>
/// Reads the five op ints in order.
/// </summary>
public void Read(out MonsterSetBuffOp val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varabilityType; Read(out varabilityType, reader);
		int varamountType; Read(out varamountType, reader);
		int varamountBase; Read(out varamountBase, reader);
		int varlimitRoleType; Read(out varlimitRoleType, reader);
		int varlimitRaceType; Read(out varlimitRaceType, reader);
		val = new MonsterSetBuffOp{ abilityType = varabilityType, amountType = varamountType, amountBase = varamountBase, limitRoleType = varlimitRoleType, limitRaceType = varlimitRaceType};
	}
}
	
/// <summary>
/// Writes two ints, then a list of PromotionMaterialElement records, each 13 bytes when present.
/// </summary>
public void Write(PromoteMaterial val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.reqType, writer);// | TYPE:int
		Write(val.reqValue, writer);// | TYPE:int
		Write(val.materials.Count, writer);
	foreach(var f in val.materials)
	{
		Write(f, writer);// | TYPE:PromotionMaterialElement
	}
}
	
/// <summary>
/// Reads reqType and reqValue, then the element list.
/// </summary>
public void Read(out PromoteMaterial val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varreqType; Read(out varreqType, reader);
		int varreqValue; Read(out varreqValue, reader);
		var varmaterials = new List<PromotionMaterialElement>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			PromotionMaterialElement tempmaterials0;
			Read(out tempmaterials0, reader);
			varmaterials.Add(tempmaterials0);
		}
		val = new PromoteMaterial{ reqType = varreqType, reqValue = varreqValue, materials = varmaterials};
	}
}
	
/// <summary>
/// Twenty-eight ints and four bools in a fixed interleaving: fourteen ints, two bools, eleven ints,
/// one bool, three ints, one bool. That is 4 + 112 + 4 = 120 bytes when present.
/// </summary>
public void Write(SkillHeaderInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.skillIconType, writer);// | TYPE:int
		Write(val.skillIconBGType, writer);// | TYPE:int
		Write(val.skillMarkType, writer);// | TYPE:int
		Write(val.useChance, writer);// | TYPE:int
		Write(val.tacticsLimitType, writer);// | TYPE:int
		Write(val.minDist, writer);// | TYPE:int
		Write(val.maxDist, writer);// | TYPE:int
		Write(val.applyTargetType, writer);// | TYPE:int
		Write(val.applyAreaWidth, writer);// | TYPE:int
		Write(val.applyAreaHeight, writer);// | TYPE:int
		Write(val.applyLimitMagicAttrType, writer);// | TYPE:int
		Write(val.applyLimitRoleType, writer);// | TYPE:int
		Write(val.applyLimitRaceType, writer);// | TYPE:int
		Write(val.maxNumTargets, writer);// | TYPE:int
		// applyToFriend and applyToEnemy are the first of the four one-byte bools.
		Write(val.applyToFriend, writer);// | TYPE:bool
		Write(val.applyToEnemy, writer);// | TYPE:bool
		Write(val.postMovePenaltyTime, writer);// | TYPE:int
		Write(val.preActionDelay, writer);// | TYPE:int
		Write(val.postActionDelay, writer);// | TYPE:int
		Write(val.reuseDelay, writer);// | TYPE:int
		Write(val.maxUseCount, writer);// | TYPE:int
		Write(val.maxUseCountResetDelay, writer);// | TYPE:int
		Write(val.triggerType, writer);// | TYPE:int
		Write(val.triggerSubInfo, writer);// | TYPE:int
		Write(val.reqRoleType, writer);// | TYPE:int
		Write(val.reqRaceType, writer);// | TYPE:int
		Write(val.reqGrade, writer);// | TYPE:int
		Write(val.canLearn, writer);// | TYPE:bool
		Write(val.baseLearnGold, writer);// | TYPE:int
		Write(val.incLearnGoldPerLevel, writer);// | TYPE:int
		Write(val.maxLevel, writer);// | TYPE:int
		Write(val.isLeaderSkill, writer);// | TYPE:bool
}
	
/// <summary>
/// Reads the skill header in Write's exact interleaving of ints and bools; a bool read where an int
/// was written would consume 1 byte instead of 4 and shift everything after it.
/// </summary>
public void Read(out SkillHeaderInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varskillIconType; Read(out varskillIconType, reader);
		int varskillIconBGType; Read(out varskillIconBGType, reader);
		int varskillMarkType; Read(out varskillMarkType, reader);
		int varuseChance; Read(out varuseChance, reader);
		int vartacticsLimitType; Read(out vartacticsLimitType, reader);
		int varminDist; Read(out varminDist, reader);
		int varmaxDist; Read(out varmaxDist, reader);
		int varapplyTargetType; Read(out varapplyTargetType, reader);
		int varapplyAreaWidth; Read(out varapplyAreaWidth, reader);
		int varapplyAreaHeight; Read(out varapplyAreaHeight, reader);
		int varapplyLimitMagicAttrType; Read(out varapplyLimitMagicAttrType, reader);
		int varapplyLimitRoleType; Read(out varapplyLimitRoleType, reader);
		int varapplyLimitRaceType; Read(out varapplyLimitRaceType, reader);
		int varmaxNumTargets; Read(out varmaxNumTargets, reader);
		bool varapplyToFriend; Read(out varapplyToFriend, reader);
		bool varapplyToEnemy; Read(out varapplyToEnemy, reader);
		int varpostMovePenaltyTime; Read(out varpostMovePenaltyTime, reader);
		int varpreActionDelay; Read(out varpreActionDelay, reader);
		int varpostActionDelay; Read(out varpostActionDelay, reader);
		int varreuseDelay; Read(out varreuseDelay, reader);
		int varmaxUseCount; Read(out varmaxUseCount, reader);
		int varmaxUseCountResetDelay; Read(out varmaxUseCountResetDelay, reader);
		int vartriggerType; Read(out vartriggerType, reader);
		int vartriggerSubInfo; Read(out vartriggerSubInfo, reader);
		int varreqRoleType; Read(out varreqRoleType, reader);
		int varreqRaceType; Read(out varreqRaceType, reader);
		int varreqGrade; Read(out varreqGrade, reader);
		bool varcanLearn; Read(out varcanLearn, reader);
		int varbaseLearnGold; Read(out varbaseLearnGold, reader);
		int varincLearnGoldPerLevel; Read(out varincLearnGoldPerLevel, reader);
		int varmaxLevel; Read(out varmaxLevel, reader);
		bool varisLeaderSkill; Read(out varisLeaderSkill, reader);
		val = new SkillHeaderInfo{ skillIconType = varskillIconType, skillIconBGType = varskillIconBGType, skillMarkType = varskillMarkType, useChance = varuseChance, tacticsLimitType = vartacticsLimitType, minDist = varminDist, maxDist = varmaxDist, applyTargetType = varapplyTargetType, applyAreaWidth = varapplyAreaWidth, applyAreaHeight = varapplyAreaHeight, applyLimitMagicAttrType = varapplyLimitMagicAttrType, applyLimitRoleType = varapplyLimitRoleType, applyLimitRaceType = varapplyLimitRaceType, maxNumTargets = varmaxNumTargets, applyToFriend = varapplyToFriend, applyToEnemy = varapplyToEnemy, postMovePenaltyTime = varpostMovePenaltyTime, preActionDelay = varpreActionDelay, postActionDelay = varpostActionDelay, reuseDelay = varreuseDelay, maxUseCount = varmaxUseCount, maxUseCountResetDelay = varmaxUseCountResetDelay, triggerType = vartriggerType, triggerSubInfo = vartriggerSubInfo, reqRoleType = varreqRoleType, reqRaceType = varreqRaceType, reqGrade = varreqGrade, canLearn = varcanLearn, baseLearnGold = varbaseLearnGold, incLearnGoldPerLevel = varincLearnGoldPerLevel, maxLevel = varmaxLevel, isLeaderSkill = varisLeaderSkill};
	}
}
	
/// <summary>
/// Writes damageType, a bool, a nested ParamCalcInfo, an int, a float and an int. With calcDamage
/// present this is 4 + 4 + 1 + 32 + 4 + 4 + 4 = 53 bytes, and 25 with it null.
/// </summary>
public void Write(SkillDamageOpInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.damageType, writer);// | TYPE:int
		Write(val.applyCritical, writer);// | TYPE:bool
		Write(val.calcDamage, writer);// | TYPE:ParamCalcInfo
		Write(val.damageAfterWeight, writer);// | TYPE:int
		// damageInc is a float in this record, 4 bytes via the float overload.
		Write(val.damageInc, writer);// | TYPE:float
		Write(val.bloodsuckingRate, writer);// | TYPE:int
}
	
/// <summary>
/// Reads the damage op; the nested calc record and the float must come at the same places as in
/// Write.
/// </summary>
public void Read(out SkillDamageOpInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int vardamageType; Read(out vardamageType, reader);
		bool varapplyCritical; Read(out varapplyCritical, reader);
		ParamCalcInfo varcalcDamage; Read(out varcalcDamage, reader);
		int vardamageAfterWeight; Read(out vardamageAfterWeight, reader);
		float vardamageInc; Read(out vardamageInc, reader);
		int varbloodsuckingRate; Read(out varbloodsuckingRate, reader);
		val = new SkillDamageOpInfo{ damageType = vardamageType, applyCritical = varapplyCritical, calcDamage = varcalcDamage, damageAfterWeight = vardamageAfterWeight, damageInc = vardamageInc, bloodsuckingRate = varbloodsuckingRate};
	}
}
	
/// <summary>
/// Five ints, 24 bytes when present.
/// </summary>
public void Write(SkillCurseOpInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.abnormalStateType, writer);// | TYPE:int
		Write(val.fixSuccessChance, writer);// | TYPE:int
		Write(val.keepTime, writer);// | TYPE:int
		Write(val.successChanceInc, writer);// | TYPE:int
		Write(val.keepTimeInc, writer);// | TYPE:int
}
	
/// <summary>
/// Reads the five curse ints.
/// </summary>
public void Read(out SkillCurseOpInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varabnormalStateType; Read(out varabnormalStateType, reader);
		int varfixSuccessChance; Read(out varfixSuccessChance, reader);
		int varkeepTime; Read(out varkeepTime, reader);
		int varsuccessChanceInc; Read(out varsuccessChanceInc, reader);
		int varkeepTimeInc; Read(out varkeepTimeInc, reader);
		val = new SkillCurseOpInfo{ abnormalStateType = varabnormalStateType, fixSuccessChance = varfixSuccessChance, keepTime = varkeepTime, successChanceInc = varsuccessChanceInc, keepTimeInc = varkeepTimeInc};
	}
}
	
/// <summary>
/// Three ints, 16 bytes when present; like SkillCurseOpInfo without keepTime and keepTimeInc.
/// </summary>
public void Write(SkillBlessOpInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.abnormalStateType, writer);// | TYPE:int
		Write(val.fixSuccessChance, writer);// | TYPE:int
		Write(val.successChanceInc, writer);// | TYPE:int
}
	
/// <summary>
/// Reads abnormalStateType, fixSuccessChance and successChanceInc.
/// </summary>
public void Read(out SkillBlessOpInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varabnormalStateType; Read(out varabnormalStateType, reader);
		int varfixSuccessChance; Read(out varfixSuccessChance, reader);
		int varsuccessChanceInc; Read(out varsuccessChanceInc, reader);
		val = new SkillBlessOpInfo{ abnormalStateType = varabnormalStateType, fixSuccessChance = varfixSuccessChance, successChanceInc = varsuccessChanceInc};
	}
}
	
/// <summary>
/// Five ints, a float and an int: 4 + 20 + 4 + 4 = 32 bytes when present.
/// </summary>
public void Write(SkillBuffOpInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.abilityType, writer);// | TYPE:int
		Write(val.amountType, writer);// | TYPE:int
		Write(val.fixAmount, writer);// | TYPE:int
		Write(val.keepTime, writer);// | TYPE:int
		Write(val.keepType, writer);// | TYPE:int
		Write(val.amountInc, writer);// | TYPE:float
		Write(val.keepTimeInc, writer);// | TYPE:int
}
	
/// <summary>
/// amountInc is read as a float between keepType and keepTimeInc.
/// </summary>
public void Read(out SkillBuffOpInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varabilityType; Read(out varabilityType, reader);
		int varamountType; Read(out varamountType, reader);
		int varfixAmount; Read(out varfixAmount, reader);
		int varkeepTime; Read(out varkeepTime, reader);
		int varkeepType; Read(out varkeepType, reader);
		float varamountInc; Read(out varamountInc, reader);
		int varkeepTimeInc; Read(out varkeepTimeInc, reader);
		val = new SkillBuffOpInfo{ abilityType = varabilityType, amountType = varamountType, fixAmount = varfixAmount, keepTime = varkeepTime, keepType = varkeepType, amountInc = varamountInc, keepTimeInc = varkeepTimeInc};
	}
}
	
/// <summary>
/// The same layout and size as SkillBuffOpInfo.
/// </summary>
public void Write(SkillDebuffOpInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.abilityType, writer);// | TYPE:int
		Write(val.amountType, writer);// | TYPE:int
		Write(val.fixAmount, writer);// | TYPE:int
		Write(val.keepTime, writer);// | TYPE:int
		Write(val.keepType, writer);// | TYPE:int
		Write(val.amountInc, writer);// | TYPE:float
		Write(val.keepTimeInc, writer);// | TYPE:int
}
	
/// <summary>
/// Reads in the same order as the buff op, with the float in the sixth position.
/// </summary>
public void Read(out SkillDebuffOpInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varabilityType; Read(out varabilityType, reader);
		int varamountType; Read(out varamountType, reader);
		int varfixAmount; Read(out varfixAmount, reader);
		int varkeepTime; Read(out varkeepTime, reader);
		int varkeepType; Read(out varkeepType, reader);
		float varamountInc; Read(out varamountInc, reader);
		int varkeepTimeInc; Read(out varkeepTimeInc, reader);
		val = new SkillDebuffOpInfo{ abilityType = varabilityType, amountType = varamountType, fixAmount = varfixAmount, keepTime = varkeepTime, keepType = varkeepType, amountInc = varamountInc, keepTimeInc = varkeepTimeInc};
	}
}
	
/// <summary>
/// Writes two ints, a nested ParamCalcInfo, an int and a float: 4 + 8 + 32 + 4 + 4 = 52 bytes with
/// the calc present.
/// </summary>
public void Write(SkillHealOpInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.amountType, writer);// | TYPE:int
		Write(val.fixAmount, writer);// | TYPE:int
		Write(val.calcAmount, writer);// | TYPE:ParamCalcInfo
		Write(val.amountAfterWeight, writer);// | TYPE:int
		Write(val.amountInc, writer);// | TYPE:float
}
	
/// <summary>
/// Reads the heal op with calcAmount nested third and the float last.
/// </summary>
public void Read(out SkillHealOpInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varamountType; Read(out varamountType, reader);
		int varfixAmount; Read(out varfixAmount, reader);
		ParamCalcInfo varcalcAmount; Read(out varcalcAmount, reader);
		int varamountAfterWeight; Read(out varamountAfterWeight, reader);
		float varamountInc; Read(out varamountInc, reader);
		val = new SkillHealOpInfo{ amountType = varamountType, fixAmount = varfixAmount, calcAmount = varcalcAmount, amountAfterWeight = varamountAfterWeight, amountInc = varamountInc};
	}
}
	
/// <summary>
/// Writes fixDamage, a nested ParamCalcInfo, and two ints. damageInc is an int here, unlike
/// SkillDamageOpInfo's float, so this record is 4 + 4 + 32 + 4 + 4 = 48 bytes.
/// </summary>
public void Write(SkillSelfDamageOpInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.fixDamage, writer);// | TYPE:int
		Write(val.calcDamage, writer);// | TYPE:ParamCalcInfo
		Write(val.damageAfterWeight, writer);// | TYPE:int
		Write(val.damageInc, writer);// | TYPE:int
}
	
/// <summary>
/// damageInc is read with ReadInt32 to match the int written for this record.
/// </summary>
public void Read(out SkillSelfDamageOpInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varfixDamage; Read(out varfixDamage, reader);
		ParamCalcInfo varcalcDamage; Read(out varcalcDamage, reader);
		int vardamageAfterWeight; Read(out vardamageAfterWeight, reader);
		int vardamageInc; Read(out vardamageInc, reader);
		val = new SkillSelfDamageOpInfo{ fixDamage = varfixDamage, calcDamage = varcalcDamage, damageAfterWeight = vardamageAfterWeight, damageInc = vardamageInc};
	}
}
	
/// <summary>
/// Four ints, 20 bytes when present.
/// </summary>
public void Write(SkillWarpOpInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.targetType, writer);// | TYPE:int
		Write(val.warpType, writer);// | TYPE:int
		Write(val.dist, writer);// | TYPE:int
		Write(val.movePenaltyDelay, writer);// | TYPE:int
}
	
/// <summary>
/// Reads targetType, warpType, dist and movePenaltyDelay.
/// </summary>
public void Read(out SkillWarpOpInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int vartargetType; Read(out vartargetType, reader);
		int varwarpType; Read(out varwarpType, reader);
		int vardist; Read(out vardist, reader);
		int varmovePenaltyDelay; Read(out varmovePenaltyDelay, reader);
		val = new SkillWarpOpInfo{ targetType = vartargetType, warpType = varwarpType, dist = vardist, movePenaltyDelay = varmovePenaltyDelay};
	}
}
	
/// <summary>
/// Five ints, 24 bytes when present.
/// </summary>
public void Write(SkillSummonOpInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.raceType, writer);// | TYPE:int
		Write(val.grade, writer);// | TYPE:int
		Write(val.level, writer);// | TYPE:int
		Write(val.keepTime, writer);// | TYPE:int
		Write(val.amount, writer);// | TYPE:int
}
	
/// <summary>
/// Reads raceType, grade, level, keepTime and amount.
/// </summary>
public void Read(out SkillSummonOpInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varraceType; Read(out varraceType, reader);
		int vargrade; Read(out vargrade, reader);
		int varlevel; Read(out varlevel, reader);
		int varkeepTime; Read(out varkeepTime, reader);
		int varamount; Read(out varamount, reader);
		val = new SkillSummonOpInfo{ raceType = varraceType, grade = vargrade, level = varlevel, keepTime = varkeepTime, amount = varamount};
	}
}
	
/// <summary>
/// Ten ints and then two bools: 4 + 40 + 2 = 46 bytes when present.
/// </summary>
public void Write(SkillSubHeaderInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.skillMarkType, writer);// | TYPE:int
		Write(val.minDist, writer);// | TYPE:int
		Write(val.maxDist, writer);// | TYPE:int
		Write(val.applyTargetType, writer);// | TYPE:int
		Write(val.applyAreaWidth, writer);// | TYPE:int
		Write(val.applyAreaHeight, writer);// | TYPE:int
		Write(val.applyLimitMagicAttrType, writer);// | TYPE:int
		Write(val.applyLimitRoleType, writer);// | TYPE:int
		Write(val.applyLimitRaceType, writer);// | TYPE:int
		Write(val.maxNumTargets, writer);// | TYPE:int
		Write(val.applyToFriend, writer);// | TYPE:bool
		Write(val.applyToEnemy, writer);// | TYPE:bool
}
	
/// <summary>
/// Reads the ten ints and then the two bools.
/// </summary>
public void Read(out SkillSubHeaderInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varskillMarkType; Read(out varskillMarkType, reader);
		int varminDist; Read(out varminDist, reader);
		int varmaxDist; Read(out varmaxDist, reader);
		int varapplyTargetType; Read(out varapplyTargetType, reader);
		int varapplyAreaWidth; Read(out varapplyAreaWidth, reader);
		int varapplyAreaHeight; Read(out varapplyAreaHeight, reader);
		int varapplyLimitMagicAttrType; Read(out varapplyLimitMagicAttrType, reader);
		int varapplyLimitRoleType; Read(out varapplyLimitRoleType, reader);
		int varapplyLimitRaceType; Read(out varapplyLimitRaceType, reader);
		int varmaxNumTargets; Read(out varmaxNumTargets, reader);
		bool varapplyToFriend; Read(out varapplyToFriend, reader);
		bool varapplyToEnemy; Read(out varapplyToEnemy, reader);
		val = new SkillSubHeaderInfo{ skillMarkType = varskillMarkType, minDist = varminDist, maxDist = varmaxDist, applyTargetType = varapplyTargetType, applyAreaWidth = varapplyAreaWidth, applyAreaHeight = varapplyAreaHeight, applyLimitMagicAttrType = varapplyLimitMagicAttrType, applyLimitRoleType = varapplyLimitRoleType, applyLimitRaceType = varapplyLimitRaceType, maxNumTargets = varmaxNumTargets, applyToFriend = varapplyToFriend, applyToEnemy = varapplyToEnemy};
	}
}
	
/// <summary>
/// Writes levelIdx, a wave list, a nested RewardPresetInfo and four ints.
/// </summary>
public void Write(LevelInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.levelIdx, writer);// | TYPE:int
		Write(val.waves.Count, writer);
	foreach(var f in val.waves)
	{
		Write(f, writer);// | TYPE:WaveInfo
	}
		Write(val.reward, writer);// | TYPE:RewardPresetInfo
		Write(val.decEnergyAmount, writer);// | TYPE:int
		Write(val.preDecEnergyAmount, writer);// | TYPE:int
		Write(val.coOpMode, writer);// | TYPE:int
		Write(val.maxMemberChangeNum, writer);// | TYPE:int
}
	
/// <summary>
/// The reward and the four ints are read only after every wave and its spawn units.
/// </summary>
public void Read(out LevelInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varlevelIdx; Read(out varlevelIdx, reader);
		var varwaves = new List<WaveInfo>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			WaveInfo tempwaves0;
			Read(out tempwaves0, reader);
			varwaves.Add(tempwaves0);
		}
		RewardPresetInfo varreward; Read(out varreward, reader);
		int vardecEnergyAmount; Read(out vardecEnergyAmount, reader);
		int varpreDecEnergyAmount; Read(out varpreDecEnergyAmount, reader);
		int varcoOpMode; Read(out varcoOpMode, reader);
		int varmaxMemberChangeNum; Read(out varmaxMemberChangeNum, reader);
		val = new LevelInfo{ levelIdx = varlevelIdx, waves = varwaves, reward = varreward, decEnergyAmount = vardecEnergyAmount, preDecEnergyAmount = varpreDecEnergyAmount, coOpMode = varcoOpMode, maxMemberChangeNum = varmaxMemberChangeNum};
	}
}
	
/// <summary>
/// Five ints, 24 bytes when present.
/// </summary>
public void Write(MonsterShield val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.weakDmgType, writer);// | TYPE:int
		Write(val.dmgDecRate, writer);// | TYPE:int
		Write(val.hp, writer);// | TYPE:int
		Write(val.regenDelay, writer);// | TYPE:int
		Write(val.index, writer);// | TYPE:int
}
	
/// <summary>
/// Reads the shield ints in order weakDmgType, dmgDecRate, hp, regenDelay, index.
/// </summary>
public void Read(out MonsterShield val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varweakDmgType; Read(out varweakDmgType, reader);
		int vardmgDecRate; Read(out vardmgDecRate, reader);
		int varhp; Read(out varhp, reader);
		int varregenDelay; Read(out varregenDelay, reader);
		int varindex; Read(out varindex, reader);
		val = new MonsterShield{ weakDmgType = varweakDmgType, dmgDecRate = vardmgDecRate, hp = varhp, regenDelay = varregenDelay, index = varindex};
	}
}
	
/// <summary>
/// Starts with the one-byte isBoss, then three ints, a Tuple2 skill list and four ints. With no
/// skills this is 4 + 1 + 12 + 4 + 16 = 37 bytes.
/// </summary>
public void Write(SpawnUnitInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.isBoss, writer);// | TYPE:bool
		Write(val.mobType, writer);// | TYPE:int
		Write(val.mobGrade, writer);// | TYPE:int
		Write(val.mobLevel, writer);// | TYPE:int
		Write(val.skills.Count, writer);
	foreach(var f in val.skills)
	{
		Write(f, writer);// | TYPE:Tuple2
	}
		Write(val.tacticsPosX, writer);// | TYPE:int
		Write(val.tacticsPosY, writer);// | TYPE:int
		Write(val.tacticsAggressionStep, writer);// | TYPE:int
		Write(val.tacticsAttackPriorityStep, writer);// | TYPE:int
}
	
/// <summary>
/// isBoss is read first as a single byte, so the ints after it follow one byte past the marker.
/// </summary>
public void Read(out SpawnUnitInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		bool varisBoss; Read(out varisBoss, reader);
		int varmobType; Read(out varmobType, reader);
		int varmobGrade; Read(out varmobGrade, reader);
		int varmobLevel; Read(out varmobLevel, reader);
		var varskills = new List<Tuple2>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			Tuple2 tempskills0;
			Read(out tempskills0, reader);
			varskills.Add(tempskills0);
		}
		int vartacticsPosX; Read(out vartacticsPosX, reader);
		int vartacticsPosY; Read(out vartacticsPosY, reader);
		int vartacticsAggressionStep; Read(out vartacticsAggressionStep, reader);
		int vartacticsAttackPriorityStep; Read(out vartacticsAttackPriorityStep, reader);
		val = new SpawnUnitInfo{ isBoss = varisBoss, mobType = varmobType, mobGrade = varmobGrade, mobLevel = varmobLevel, skills = varskills, tacticsPosX = vartacticsPosX, tacticsPosY = vartacticsPosY, tacticsAggressionStep = vartacticsAggressionStep, tacticsAttackPriorityStep = vartacticsAttackPriorityStep};
	}
}
	
/// <summary>
/// Holds only a list of spawn units.
/// </summary>
public void Write(RaidMInionInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.spawnUnits.Count, writer);
	foreach(var f in val.spawnUnits)
	{
		Write(f, writer);// | TYPE:SpawnUnitInfo
	}
}
	
/// <summary>
/// Rebuilds the minion spawn list.
/// </summary>
public void Read(out RaidMInionInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		var varspawnUnits = new List<SpawnUnitInfo>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			SpawnUnitInfo tempspawnUnits0;
			Read(out tempspawnUnits0, reader);
			varspawnUnits.Add(tempspawnUnits0);
		}
		val = new RaidMInionInfo{ spawnUnits = varspawnUnits};
	}
}
	
/// <summary>
/// Writes seven ints, an item list, two bools and a nested MonsterRouletteInfo. With no items and
/// no monsters this is 4 + 28 + 4 + 2 + 4 = 42 bytes.
/// </summary>
public void Write(RewardPresetInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.monsterExp, writer);// | TYPE:int
		Write(val.teamExp, writer);// | TYPE:int
		Write(val.gold, writer);// | TYPE:int
		Write(val.crystal, writer);// | TYPE:int
		Write(val.costume, writer);// | TYPE:int
		Write(val.energy, writer);// | TYPE:int
		Write(val.honorpoint, writer);// | TYPE:int
		Write(val.items.Count, writer);
	foreach(var f in val.items)
	{
		Write(f, writer);// | TYPE:ItemRewardInfo
	}
		Write(val.giveAllItems, writer);// | TYPE:bool
		Write(val.checkAllItemChances, writer);// | TYPE:bool
		Write(val.monsters, writer);// | TYPE:MonsterRouletteInfo
}
	
/// <summary>
/// Reads the seven ints, the items, the two bools and then the monster roulette.
/// </summary>
public void Read(out RewardPresetInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varmonsterExp; Read(out varmonsterExp, reader);
		int varteamExp; Read(out varteamExp, reader);
		int vargold; Read(out vargold, reader);
		int varcrystal; Read(out varcrystal, reader);
		int varcostume; Read(out varcostume, reader);
		int varenergy; Read(out varenergy, reader);
		int varhonorpoint; Read(out varhonorpoint, reader);
		var varitems = new List<ItemRewardInfo>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			ItemRewardInfo tempitems0;
			Read(out tempitems0, reader);
			varitems.Add(tempitems0);
		}
		bool vargiveAllItems; Read(out vargiveAllItems, reader);
		bool varcheckAllItemChances; Read(out varcheckAllItemChances, reader);
		MonsterRouletteInfo varmonsters; Read(out varmonsters, reader);
		val = new RewardPresetInfo{ monsterExp = varmonsterExp, teamExp = varteamExp, gold = vargold, crystal = varcrystal, costume = varcostume, energy = varenergy, honorpoint = varhonorpoint, items = varitems, giveAllItems = vargiveAllItems, checkAllItemChances = varcheckAllItemChances, monsters = varmonsters};
	}
}
	
/// <summary>
/// Three ints, 16 bytes when present.
/// </summary>
public void Write(ColosseumRewardInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.gold, writer);// | TYPE:int
		Write(val.crystal, writer);// | TYPE:int
		Write(val.coloCoin, writer);// | TYPE:int
}
	
/// <summary>
/// Reads gold, crystal and coloCoin.
/// </summary>
public void Read(out ColosseumRewardInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int vargold; Read(out vargold, reader);
		int varcrystal; Read(out varcrystal, reader);
		int varcoloCoin; Read(out varcoloCoin, reader);
		val = new ColosseumRewardInfo{ gold = vargold, crystal = varcrystal, coloCoin = varcoloCoin};
	}
}
	
/// <summary>
/// Two Tuple2 records and then an int list: 4 + 12 + 12 + 4 + 4n bytes when both pairs are present.
/// </summary>
public void Write(SurvivalWaveInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.mobLevel, writer);// | TYPE:Tuple2
		Write(val.mobGrade, writer);// | TYPE:Tuple2
		Write(val.mainUnitBattleTypes.Count, writer);
	foreach(var f in val.mainUnitBattleTypes)
	{
		Write(f, writer);// | TYPE:int
	}
}
	
/// <summary>
/// Reads mobLevel and mobGrade as pairs, then the battle type list.
/// </summary>
public void Read(out SurvivalWaveInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		Tuple2 varmobLevel; Read(out varmobLevel, reader);
		Tuple2 varmobGrade; Read(out varmobGrade, reader);
		var varmainUnitBattleTypes = new List<int>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			int tempmainUnitBattleTypes0;
			Read(out tempmainUnitBattleTypes0, reader);
			varmainUnitBattleTypes.Add(tempmainUnitBattleTypes0);
		}
		val = new SurvivalWaveInfo{ mobLevel = varmobLevel, mobGrade = varmobGrade, mainUnitBattleTypes = varmainUnitBattleTypes};
	}
}
	
/// <summary>
/// One int, 8 bytes when present.
/// </summary>
public void Write(GuildMarkInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.priceCrystal, writer);// | TYPE:int
}
	
/// <summary>
/// Reads priceCrystal only.
/// </summary>
public void Read(out GuildMarkInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varpriceCrystal; Read(out varpriceCrystal, reader);
		val = new GuildMarkInfo{ priceCrystal = varpriceCrystal};
	}
}
	
/// <summary>
/// Two ints, 12 bytes when present.
/// </summary>
public void Write(MenteeDismissGracePeriodInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.maxLevel, writer);// | TYPE:int
		Write(val.gracePeriod, writer);// | TYPE:int
}
	
/// <summary>
/// Reads maxLevel, then gracePeriod.
/// </summary>
public void Read(out MenteeDismissGracePeriodInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varmaxLevel; Read(out varmaxLevel, reader);
		int vargracePeriod; Read(out vargracePeriod, reader);
		val = new MenteeDismissGracePeriodInfo{ maxLevel = varmaxLevel, gracePeriod = vargracePeriod};
	}
}
	
/// <summary>
/// Two nested 48-byte presets, the mentor's and then the mentee's, so a full record is 4 + 48 + 48
/// = 100 bytes.
/// </summary>
public void Write(MenteeLevelUpRewardInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.mentorReward, writer);// | TYPE:MenteeLevelUpRewardPresetInfo
		Write(val.menteeReward, writer);// | TYPE:MenteeLevelUpRewardPresetInfo
}
	
/// <summary>
/// Reads the mentor reward before the mentee reward; both have the same type, so their order is
/// fixed only by position.
/// </summary>
public void Read(out MenteeLevelUpRewardInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		MenteeLevelUpRewardPresetInfo varmentorReward; Read(out varmentorReward, reader);
		MenteeLevelUpRewardPresetInfo varmenteeReward; Read(out varmenteeReward, reader);
		val = new MenteeLevelUpRewardInfo{ mentorReward = varmentorReward, menteeReward = varmenteeReward};
	}
}
	
/// <summary>
/// Writes itemType, a nested Tuple2 and then chance: 4 + 4 + 12 + 4 = 24 bytes when present.
/// </summary>
public void Write(ItemRewardInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.itemType, writer);// | TYPE:int
		Write(val.numItems, writer);// | TYPE:Tuple2
		Write(val.chance, writer);// | TYPE:int
}
	
/// <summary>
/// Reads itemType, the numItems pair and chance.
/// </summary>
public void Read(out ItemRewardInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varitemType; Read(out varitemType, reader);
		Tuple2 varnumItems; Read(out varnumItems, reader);
		int varchance; Read(out varchance, reader);
		val = new ItemRewardInfo{ itemType = varitemType, numItems = varnumItems, chance = varchance};
	}
}
	
/// <summary>
/// One bool and two ints: 4 + 1 + 4 + 4 = 13 bytes when present.
/// </summary>
public void Write(PromotionMaterialElement val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.monster, writer);// | TYPE:bool
		Write(val.type, writer);// | TYPE:int
		Write(val.num, writer);// | TYPE:int
}
	
/// <summary>
/// Reads the monster flag, then type and num.
/// </summary>
public void Read(out PromotionMaterialElement val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		bool varmonster; Read(out varmonster, reader);
		int vartype; Read(out vartype, reader);
		int varnum; Read(out varnum, reader);
		val = new PromotionMaterialElement{ monster = varmonster, type = vartype, num = varnum};
	}
}
	
/// <summary>
/// Holds only a list of spawn units.
/// </summary>
public void Write(WaveInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.spawnUnits.Count, writer);
	foreach(var f in val.spawnUnits)
	{
		Write(f, writer);// | TYPE:SpawnUnitInfo
	}
}
	
/// <summary>
/// Rebuilds the wave's spawn list; each unit has its own marker.
/// </summary>
public void Read(out WaveInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		var varspawnUnits = new List<SpawnUnitInfo>();
		int numArg0 = 0;
		Read(out numArg0, reader);
		for(int i=0; i<numArg0; ++i)
		{
			SpawnUnitInfo tempspawnUnits0;
			Read(out tempspawnUnits0, reader);
			varspawnUnits.Add(tempspawnUnits0);
		}
		val = new WaveInfo{ spawnUnits = varspawnUnits};
	}
}
	
/// <summary>
/// Eleven ints, 48 bytes when present.
/// </summary>
public void Write(MenteeLevelUpRewardPresetInfo val, BinaryWriter writer)
{
	if( val == null ) {
		writer.Write((int)0);
		return;
	}
	writer.Write((int)0x270f);
		Write(val.energy, writer);// | TYPE:int
		Write(val.gold, writer);// | TYPE:int
		Write(val.crystal, writer);// | TYPE:int
		Write(val.honorPoint, writer);// | TYPE:int
		Write(val.itemType, writer);// | TYPE:int
		Write(val.itemNum, writer);// | TYPE:int
		Write(val.monsterRaceType, writer);// | TYPE:int
		Write(val.monsterRoleType, writer);// | TYPE:int
		Write(val.monsterGrade, writer);// | TYPE:int
		Write(val.monsterGotchaMinGrade, writer);// | TYPE:int
		Write(val.monsterGotchaMaxGrade, writer);// | TYPE:int
}
	
/// <summary>
/// Reads the eleven reward ints in Write's order, ending with the two gotcha grade bounds.
/// </summary>
public void Read(out MenteeLevelUpRewardPresetInfo val, BinaryReader reader)
{
	int valId;
	Read(out valId, reader);
	if( valId == 0 ) {
		val = null;
		return ;
	}
	if(valId != 0x270f) {
		throw new Exception();
	}
	{
		int varenergy; Read(out varenergy, reader);
		int vargold; Read(out vargold, reader);
		int varcrystal; Read(out varcrystal, reader);
		int varhonorPoint; Read(out varhonorPoint, reader);
		int varitemType; Read(out varitemType, reader);
		int varitemNum; Read(out varitemNum, reader);
		int varmonsterRaceType; Read(out varmonsterRaceType, reader);
		int varmonsterRoleType; Read(out varmonsterRoleType, reader);
		int varmonsterGrade; Read(out varmonsterGrade, reader);
		int varmonsterGotchaMinGrade; Read(out varmonsterGotchaMinGrade, reader);
		int varmonsterGotchaMaxGrade; Read(out varmonsterGotchaMaxGrade, reader);
		val = new MenteeLevelUpRewardPresetInfo{ energy = varenergy, gold = vargold, crystal = varcrystal, honorPoint = varhonorPoint, itemType = varitemType, itemNum = varitemNum, monsterRaceType = varmonsterRaceType, monsterRoleType = varmonsterRoleType, monsterGrade = varmonsterGrade, monsterGotchaMinGrade = varmonsterGotchaMinGrade, monsterGotchaMaxGrade = varmonsterGotchaMaxGrade};
	}
}
}
