/*
 * Defines the saved state of a player's team and the records returned after battles.
 * TeamTacticsInfo is one placement set: a list of per-monster entries keyed by monster uid
 * strings. MonsterTeamInfo owns the monsters and a list of such sets ordered by tacticsUid. It
 * also keeps a separate cloned copy of the main set, plus achievements, stage progress and numeric
 * stats, with the stats held in Obscured types. Almost every lookup is a linear scan over a list,
 * and getTactics and findStage add an entry when none is found. Balance data is read through
 * BalanceManager, and the remaining classes are plain result and report containers for the battle
 * modes.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Core;

namespace Core
{
/// <summary>
/// Holds one tactics set: a uid, a stored team power, a set-buff id and the per-monster entries in
/// personal, each keyed by a monster uid string. Entries are linked to owned monsters only through
/// MonsterTeamInfo.findMonster, so an entry can name a uid that the team no longer owns.
/// </summary>
public class TeamTacticsInfo : System.ICloneable
{
    /// <summary>
    /// Fixed tacticsUid values. MonsterTeamInfo.getTactics creates an empty set on demand only for
    /// the survival, raid and two colosseum uids; the two main uids must already be in the team's
    /// list.
    /// </summary>
    public const int Main1Uid = 1;
    public const int Main2Uid = 2;
    public const int SurvivalUid = 50;
    public const int RaidUid = 60;
    public const int ColosseumAtkUid = 98;
    public const int ColosseumDefUid = 99;

    /// <summary>
    /// Identifies this set within MonsterTeamInfo.tacticsList. setTactics replaces a set by
    /// matching this value and keeps the list sorted by it.
    /// </summary>
    public int tacticsUid;
    /// <summary>
    /// Stored as given; getBattlePower below computes a sum but does not write it here.
    /// </summary>
    public int teamBattlePower;
    /// <summary>
    /// Zero means no set buff, and getSetBuff then returns null without consulting the balance
    /// table.
    /// </summary>
    public int setBuffId;
    /// <summary>
    /// 個人戦術情報
    /// </summary>
    public List<MonsterTacticsInfo> personal;

    /// <summary>
    /// Starts with uid 0 and an empty, non-null personal list, so every method that iterates
    /// personal works on a fresh instance.
    /// </summary>
    public TeamTacticsInfo()
    {
        this.tacticsUid = 0;
        this.teamBattlePower = 0;
        this.personal = new List<MonsterTacticsInfo>();
        this.setBuffId = 0;
    }

    /// <summary>
    /// Builds a new personal list and fills it with each entry's own Clone result, so adding or
    /// removing entries on the copy leaves this instance's list as it was.
    /// </summary>
    public object Clone()
    {
        TeamTacticsInfo ret = new TeamTacticsInfo();

        ret.tacticsUid = this.tacticsUid;
        ret.teamBattlePower = this.teamBattlePower;
        ret.setBuffId = this.setBuffId;
        this.personal.ForEach(val => {
            ret.personal.Add(val.Clone() as MonsterTacticsInfo);
        });
        return ret;
    }
    /// <summary>
    /// スロット内のモンスターを探す
    /// </summary>
    /// <param name="monsterUid">探すモンスターのuid</param>
    public MonsterTacticsInfo findMonsterTactics(string monsterUid)
    {
        // Same search as find(string) but without its null check on personal; returns the first
        // entry whose monsterUid is equal, or null.
        for (int i = 0; i < this.personal.Count; i++)
        {
            if (this.personal[i].monsterUid == monsterUid)
            {
                return this.personal[i];
            }
        }
        return null;
    }
    /// <summary>
    /// X位置を指定して戦術情報を取得する
    /// </summary>
    /// <param name="x">取得する戦術情報のX位置</param>
    /// <returns>戦術情報（見つからなければnull）</returns>
    public MonsterTacticsInfo findMonsterTacticsByPos(int x, int y)
    {
        // Returns the first entry at exactly (x, y), the same match that find(int, int) makes.
        for (int i = 0; i < this.personal.Count; i++)
        {
            if (this.personal[i].posx == x && this.personal[i].posy == y)
            {
                return this.personal[i];
            }
        }
        return null;
    }

    /// <summary>
    /// この戦術情報で使用しているモンスターの戦力合計を求める
    /// </summary>
    /// <param name="teamInfo">参照する所持モンスター</param>
    /// <returns>戦術情報で使用しているモンスターの戦力合計</returns>
    public int getBattlePower(MonsterTeamInfo teamInfo)
    {
        // Sums getBattlePower of each placed monster as found in teamInfo. Entries whose uid is
        // not among teamInfo's monsters add nothing: placed powers of 100 and 250 plus one unowned
        // uid give 350.
        if (this.personal == null)
        {
            return 0;
        }

        int accum = 0;
        foreach (MonsterTacticsInfo tactics in this.personal)
        {
            MonsterInfo info = teamInfo.findMonster(tactics.monsterUid);

            if (info != null)
            {
                accum += info.getBattlePower();
            }
        }
        return accum;
    }

    /// <summary>
    /// リーダーをリセットする（戦術情報内が対象になる）
    /// </summary>
    public void resetLeader()
    {
        // Clears the flag on every entry. Setting a new leader is up to the caller, for example
        // through change with leader true on a new entry.
        foreach (MonsterTacticsInfo tactics in this.personal)
        {
            tactics.isLeader = false;
        }
    }

    /// <summary>
    /// 指定したモンスターはリーダーか判定する
    /// </summary>
    /// <param name="monsterInfo">判定対象のモンスター情報</param>
    /// <returns>リーダー：true 非リーダー：false</returns>
    public bool isLeader(MonsterInfo monsterInfo)
    {
        // True only when an entry has isLeader set and a uid that CompareTo finds equal to
        // monsterInfo._id. A monster that is placed but not the leader gives false.
        foreach (MonsterTacticsInfo tactics in this.personal)
        {
            if (tactics.isLeader &&
                tactics.monsterUid.CompareTo(monsterInfo._id) == 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 指定したモンスターを検索する
    /// </summary>
    /// <param name="monsterUid">検索対象のモンスター</param>
    /// <returns>戦術データ（見つからなかったらnullが返る）</returns>
    public MonsterTacticsInfo find(string monsterUid)
    {
        // Null-safe lookup used by change, remove and MonsterTeamInfo; returns the first entry
        // whose uid is equal.
        if (this.personal == null)
        {
            return null;
        }

        foreach (MonsterTacticsInfo monster in this.personal)
        {
            if (monster.monsterUid == monsterUid)
            {
                return monster;
            }
        }
        return null;
    }

    /// <summary>
    /// 指定したモンスターが戦術で指定した位置を変更する
    /// </summary>
    /// <param name="monsterInfo">設定対象のモンスター</param>
    /// <param name="x">位置情報</param>
    /// <param name="leader">リーダーか</param>
    public void change(MonsterInfo monsterInfo, int x, int y, bool leader = false)
    {
        // If the monster is already placed, only its position moves. Its leader flag and step
        // values stay, and the leader argument has no effect in that case.
        MonsterTacticsInfo tactics = this.find(monsterInfo._id);
        if (tactics != null)
        {
            tactics.posx = x;
            tactics.posy = y;
        }
        else
        {
            // A new entry takes its aggression and attack-priority steps from the monster's race
            // data in the balance table.
            MonsterRaceInfo monsterRaceInfo = BalanceManager.getMonsterParameter().findRaceInfo(monsterInfo.raceType);
            MonsterTacticsInfo newTactics = new MonsterTacticsInfo()
            {
                monsterUid = monsterInfo._id,
                posx = x,
                posy = y,
                aggressionStep = monsterRaceInfo.aggressionStep,
                attackPriorityStep = monsterRaceInfo.attackPriorityStep,
                isLeader = leader
            };
            this.personal.Add(newTactics);
        }
    }
    /// <summary>
    /// この戦術情報から指定したモンスター情報の戦術を上書きする
    /// </summary>
    /// <param name="tactics">上書きするモンスター戦術情報</param>
    public void change(MonsterTacticsInfo tactics)
    {
        // Any earlier entry for the same uid is removed first. The given object therefore ends up
        // at the end of personal, and the set gains no second entry for that monster.
        MonsterTacticsInfo existTactics = this.find(tactics.monsterUid);
        if (existTactics != null)
        {
            // 念のため
            this.remove(tactics.monsterUid);
        }

        // The caller's object itself is stored, not a clone, so later edits to it change this set.
        this.personal.Add(tactics);
    }

    /// <summary>
    /// この戦術情報から戦術を解除する
    /// </summary>
    /// <param name="monsterUid">解除するモンスターのuid</param>
    /// <returns>解除成功：true 失敗：モンスターが見つからなかった</returns>
    public bool remove(string monsterUid)
    {
        // Removes only the entry that find returns. Returns false and changes nothing when the uid
        // is absent.
        MonsterTacticsInfo monsterTacticsInfo = this.find(monsterUid);
        if (monsterTacticsInfo == null)
        {
            return false;
        }
        this.personal.Remove(monsterTacticsInfo);
        return true;
    }
    /// <summary>
    /// この戦術情報から、指定した位置のモンスター戦術を返す
    /// </summary>
    /// <param name="x">モンスター配置情報</param>
    /// <returns>配置しているモンスター情報（見つからなかったらnull）</returns>
    public MonsterTacticsInfo find(int x, int y)
    {
        // Exact-coordinate lookup that returns the first match, so if two entries share a cell the
        // earlier one wins.
        foreach (MonsterTacticsInfo monster in this.personal)
        {
            if (monster.posx == x && monster.posy == y)
            {
                return monster;
            }
        }
        return null;
    }
    /// <summary>
    /// 戦術情報に登録されているトップを返す
    /// </summary>
    /// <returns>トップのモンスター（登録されていなかったらnull）</returns>
    public MonsterInfo findLeader(MonsterTeamInfo teamInfo)
    {
        // Uses the first entry flagged as leader. Returns null when no entry is flagged or when
        // that uid is not among teamInfo's monsters.
        foreach (MonsterTacticsInfo monster in this.personal)
        {
            if (monster.isLeader)
            {
                return teamInfo.findMonster(monster.monsterUid);
            }
        }
        return null;
    }
    /// <summary>
    /// 登録されている配置済みモンスター数を取得する
    /// </summary>
    /// <returns></returns>
    public int getCombatantNo()
    {
        // Counts every entry in personal, giving the same value as personal.Count.
        int num = 0;
        foreach (MonsterTacticsInfo monster in this.personal)
        {
            num++;
        }
        return num;
    }

    /// <summary>
    /// 中のデータを削除して初期状態に戻す
    /// </summary>
    public void clear()
    {
        // Empties only personal; tacticsUid, teamBattlePower and setBuffId keep their values.
        this.personal.Clear();
    }

    /// <summary>
    /// 戦術情報でのコストを取得する
    /// </summary>
    public int getCost(MonsterTeamInfo teamInfo)
    {
        // Sums getCost over placed monsters found in teamInfo and skips unowned uids.
        // MonsterTeamInfo.getCost, by contrast, sums every owned monster.
        if (this.personal == null)
        {
            return 0;
        }

        int cost = 0;
        foreach (MonsterTacticsInfo tactics in this.personal)
        {
            MonsterInfo info = teamInfo.findMonster(tactics.monsterUid);

            if (info != null)
            {
                cost += info.getCost();
            }
        }
        return cost;
    }

    /// <summary>
    /// セットバフ情報を取得する
    /// </summary>
    public MonsterSetBuffInfo getSetBuff()
    {
        if (this.setBuffId == 0)
        {
            return null;
        }
        return BalanceManager.getMonsterParameter().findSetBuff(this.setBuffId);
    }
}

/// <summary>
/// Name and level pair kept in MonsterTeamInfo.recommenderList; Clone copies both properties into a
/// new instance.
/// </summary>
public class RecommenderDBSchema : System.ICloneable
{
    public string name { get; set; }
    public int level { get; set; }

    public RecommenderDBSchema()
    {
    }

    public object Clone()
    {
        RecommenderDBSchema ret = new RecommenderDBSchema();
        ret.name = this.name;
        ret.level = this.level;
        return ret;
    }
}

/// <summary>
/// Progress record for one entry of MonsterTeamInfo.achievement or dailyQuest. result holds either
/// a running count or one of the two negative values tested below.
/// </summary>
public class AchievementSchema : System.ICloneable
{
    // 達成して報酬待ち / 報酬受取済み
    public const int RESULT_COMPLETE = AchievementResultType.WaitForComplete;
    public const int RESULT_GOT_REWARD = AchievementResultType.Completed;
    public int achievementId;
    public int result;

    public AchievementSchema()
    {
    }
    public object Clone()
    {
        AchievementSchema ret = new AchievementSchema();

        ret.achievementId = this.achievementId;
        ret.result = this.result;

        return ret;
    }
    public bool IsWaitForComplete()
    {
        // Looks the id up in the achievement table first. An id that is missing, hidden everywhere
        // or deprecated always reads false, whatever result holds; otherwise the method is true
        // only when result is -98.
        AchievementInfo info = BalanceManager.getAchievementTable().find(this.achievementId);
        if (info == null || info.hiddenInAll || info.deprecated)
        {
            return false;
        }
        return result == -98;
    }
    public bool IsCompleted()
    {
        // Applies the same table filter as IsWaitForComplete, then is true only when result is
        // -99.
        AchievementInfo info = BalanceManager.getAchievementTable().find(this.achievementId);
        if (info == null || info.hiddenInAll || info.deprecated)
        {
            return false;
        }
        return result == -99;
    }
    public float getProgress()
    {
        // Either negative value counts as full progress before any table lookup, so such a record
        // reads 1.0 even if the achievement is hidden or deprecated. A missing table entry
        // otherwise gives 0.
        if (result == -99 ||
            result == -98)
        {
            return 1.0f;
        }
        
        AchievementInfo info = BalanceManager.getAchievementTable().find(this.achievementId);
        if (info == null)
        {
            return 0.0f;
        }

        // Task types not listed in the switch keep this 0.
        float progress = 0.0f;

        switch ((AchievementTaskType)info.taskType)
        {
            case AchievementTaskType.StrengthenMonster:             // モンスターを強化する
            case AchievementTaskType.EvolutionMonster:              // モンスターを進化させる
            case AchievementTaskType.RemodelMonster:                // モンスターを改造する
            case AchievementTaskType.LearnSkill:                    // スキルを習得する
            case AchievementTaskType.LearnLeaderSkill:              // リーダースキルを習得する
            case AchievementTaskType.UpgradeEquipment:              // 装備品をレベルアップさせる
            case AchievementTaskType.UpgradeWeapon:                 // 武器をレベルアップさせる
            case AchievementTaskType.UpgradeArmor:                  // 防具をレベルアップさせる
            case AchievementTaskType.UpgradeAccessory:              // アクセサリーをレベルアップさせる
            case AchievementTaskType.StrengthenExtMonster:          // ＥＸモンスターを強化する
            case AchievementTaskType.KillMonster:                   // モンスターを討伐する
            case AchievementTaskType.Recommending:                  // リクルート候補者を紹介する
            case AchievementTaskType.BeRecommended:                 // 候補者としてリクルートを受ける
            case AchievementTaskType.Invite:                        // ＳＮＳ招待を行う
            case AchievementTaskType.CallFriendHelper:              // フレンド助っ人を呼ぶ
            case AchievementTaskType.CallAdventurerHelper:          // 冒険者助っ人を呼ぶ
            case AchievementTaskType.FinishColosseum:               // コロシアムを終える
            case AchievementTaskType.FinishSurvival:                // サバイバルを終える
            case AchievementTaskType.FinishAdventure:               // 冒険クエストを終える
            case AchievementTaskType.FinishDungeon:                 // ダンジョンクエストを終える
            case AchievementTaskType.HireMonsterByHonorPoint:       // 武勲でモンスターを雇用する
            case AchievementTaskType.HireMonsterByCrystal:          // ルーンストーンでモンスターを雇用する
            case AchievementTaskType.BuyEnergy:                     // 活力を購入する
            case AchievementTaskType.BuyMaterial:                   // 素材を購入する
            case AchievementTaskType.KillAnyMonster:                // どのモンスターでも良いので指定の数を撃破する
            case AchievementTaskType.KillBossMonster:               // ボス系モンスターを撃破する
            case AchievementTaskType.CollectAnyItem:                // どんなアイテムでも良いので指定の数を収集する
            case AchievementTaskType.RecommenderGotLevel:           // レベルに応じて紹介者が貰えるボーナス
            case AchievementTaskType.RecommenderGotVip:             // VIPに応じて紹介者が貰えるボーナス
            case AchievementTaskType.CompleteDailyQuestAll:         // デイリークエスト／週間クエストをまとめて完了する
                // result is treated as a count and divided by the y of the first condition: a
                // result of 3 against a y of 10 gives 0.3. Nothing clamps the ratio, so a count
                // above the target gives more than 1.
                float current = this.result;
                float target = info.condition[0].y;
                progress = current / target;
                break;
        }
        return progress;
    }
}

/// <summary>
/// One invitation record, a social id and a request time, kept in MonsterTeamInfo.inviteList.
/// </summary>
[Serializable]
public class InviteSchema : System.ICloneable
{
    public string socialId;
    public long reqDate;

    public InviteSchema()
    {
    }

    public object Clone()
    {
        // MemberwiseClone copies both fields; they are a string and a long, so nothing in the copy
        // can be changed in place through the original.
        return (InviteSchema)base.MemberwiseClone();
    }
}

/// <summary>
/// Per-stage progress kept in MonsterTeamInfo.stageList. The three counters are stored as
/// ObscuredInt and exposed as int through implicit conversion. ranks holds one rating per level
/// index and is padded by MonsterTeamInfo.setLevelRank.
/// </summary>
[Serializable]
public class StageSchema
{
    /// <summary>
    /// 指定されたステージのクリア情報を格納する
    /// </summary>
    public int stageId
    {
        get { return this._stageId; }
        set { this._stageId = value; }
    }
    ObscuredInt _stageId;
    /// <summary>
    /// 最後にクリアしたレベルのIDX
    /// </summary>
    public int lastClearedLevelIdx
    {
        get { return this._lastClearedLevelIdx; }
        set { this._lastClearedLevelIdx = value; }
    }
    ObscuredInt _lastClearedLevelIdx;
    /// <summary>
    /// 精鋭戦の残り挑戦回数
    /// </summary>
    public int remainBattleCount
    {
        get { return this._remainBattleCount; }
        set { this._remainBattleCount = value; }
    }
    /// <summary>
    /// -1 means no count has been stored yet, and MonsterTeamInfo.getRemainBattleCount then falls
    /// back to the configured maximum.
    /// </summary>
    ObscuredInt _remainBattleCount;
    /// <summary>
    /// 各レベルの評価
    /// </summary>
    public List<int> ranks;
    
    /// <summary>
    /// lastClearedLevelIdx starts at 0 here, but MonsterTeamInfo.findStage creates its entries with
    /// -1 so that no level reads as cleared.
    /// </summary>
    public StageSchema()
    {
        this.stageId = 0;
        this._lastClearedLevelIdx = 0;
        this._remainBattleCount = -1;
        this.ranks = new List<int>();
    }

    /// <summary>
    /// Integer average over the number of levels in the stage table, not over ranks.Count, so
    /// unrated levels count as 0. Ranks 3 and 2 on a three-level stage give 5 / 3 = 1. Returns 0
    /// for a stage absent from the table or one with no levels.
    /// </summary>
    public int getAverageRank()
    {
        int accum = 0;

        StageInfo stageInfo = BalanceManager.getStageTable().findStage(this.stageId);
        if (stageInfo == null)
        {
            return 0;
        }

        foreach (int rank in this.ranks)
        {
            accum += rank;
        }

        if (stageInfo.levels.Count > 0)
        {
            return accum / stageInfo.levels.Count;
        }
        else
        {
            return 0;
        }
    }
}

/// <summary>
/// Holds the player's whole team state: owned monsters, the saved tactics sets, a separate copy of
/// the main set, achievements and quests, recruiting and invite records, unlocked contents, stage
/// progress and numeric stats. The numeric stats sit in Obscured fields behind int and float
/// properties. Several lookups add an entry when none is found.
/// </summary>
public class MonsterTeamInfo : System.ICloneable
{
    public List<MonsterInfo> monsters;
    /// <summary>
    /// Copy of the set whose uid is mainTacticsUid, refreshed through Clone by setTactics and
    /// setMainTacticsUid. Edits to it do not reach tacticsList, and getLeader reads the leader from
    /// it.
    /// </summary>
    public TeamTacticsInfo tactics;
    /// <summary>
    /// 実績情報
    /// </summary>
    public List<AchievementSchema> achievement;
    /// <summary>
    /// デイリー・週間クエスト情報
    /// </summary>
    public List<AchievementSchema> dailyQuest;
    /// <summary>
    /// リクルート元のプレイヤーID
    /// </summary>
    public string recommendee;
    /// <summary>
    /// リクルートしたプレイヤーのソーシャルID
    /// </summary>
    public List<RecommenderDBSchema> recommenderList;
    /// <summary>
    /// リクルート招待したプレイヤーのソーシャルID
    /// </summary>
    public List<InviteSchema> inviteList;
    /// <summary>
    /// 戦術情報リスト
    /// </summary>
    public List<TeamTacticsInfo> tacticsList;
    /// <summary>
    /// 戦術情報（tacticsUid 引き）
    /// </summary>
    [JsonFx.Json.JsonIgnore]
    public Dictionary<int, TeamTacticsInfo> tacticsMap
    {
        // Builds a new dictionary on every read, so changes to the dictionary do not reach
        // tacticsList. If two sets share a uid, the later one in the list wins. The attribute
        // keeps it out of JSON.
        get
        {
            var map = new Dictionary<int, TeamTacticsInfo>();
            foreach (TeamTacticsInfo tactics in this.tacticsList)
            {
                map[tactics.tacticsUid] = tactics;
            }
            return map;
        }
    }
    /// <summary>
    /// コンテンツ開放情報
    /// </summary>
    public List<int> unlock;
    /// <summary>
    /// Player id held as an ObscuredString; the property converts to and from string.
    /// </summary>
    ObscuredString __id;
    public string _id
    {
        get
        {
            return __id;
        }
        set
        {
            __id = value;
        }
    }
    /// <summary>
    /// Team level; getMaxExp and getMaxCost both derive their values from it.
    /// </summary>
    ObscuredInt _level;
    public int level
    {
        get
        {
            return _level;
        }
        set
        {
            _level = value;
        }
    }
    /// <summary>
    /// 現在の経験値
    /// </summary>
    ObscuredInt _exp;
    public int exp
    {
        get
        {
            return _exp;
        }
        set
        {
            _exp = value;
        }
    }
    /// <summary>
    /// ＶＩＰレベル
    /// </summary>
    ObscuredInt _vipLevel;
    public int vipLevel
    {
        get
        {
            return _vipLevel;
        }
        set
        {
            _vipLevel = value;
        }
    }
    /// <summary>
    /// ＶＩＰ経験値
    /// </summary>
    ObscuredInt _vipExp;
    public int vipExp
    {
        get
        {
            return _vipExp;
        }
        set
        {
            _vipExp = value;
        }
    }
    /// <summary>
    /// 使用している(されていた、されている)戦術のUid
    /// </summary>
    ObscuredInt _mainTacticsUid;
    /// <summary>
    /// The constructor sets -1, meaning no main set is chosen yet; getMainTactics then returns null
    /// unless a set with uid -1 exists.
    /// </summary>
    public int mainTacticsUid
    {
        get
        {
            return _mainTacticsUid;
        }
        set
        {
            _mainTacticsUid = value;
        }
    }
    ObscuredInt _gold;
    public int gold
    {
        get
        {
            return _gold;
        }
        set
        {
            _gold = value;
        }
    }
    ObscuredInt _crystal;
    public int crystal
    {
        get
        {
            return _crystal;
        }
        set
        {
            _crystal = value;
        }
    }
    /// <summary>
    /// マナ
    /// </summary>
    ObscuredFloat _mana;
    /// <summary>
    /// Kept in an ObscuredFloat. getMaxMana supplies a cap from team parameters, but the setter
    /// does not clamp to it.
    /// </summary>
    public float mana
    {
        get
        {
            return _mana;
        }
        set
        {
            _mana = value;
        }
    }
    /// <summary>
    /// ステージクリア情報
    /// </summary>
    public List<StageSchema> stageList;

    /// <summary>
    /// Every list starts empty and non-null and tactics starts as an empty set, so lookups work on
    /// a new team before any data is loaded.
    /// </summary>
    public MonsterTeamInfo()
    {
        this.monsters = new List<MonsterInfo>();
        this.tactics = new TeamTacticsInfo();
        this.achievement = new List<AchievementSchema>();
        this.dailyQuest = new List<AchievementSchema>();
        this.recommendee = string.Empty;
        this.recommenderList = new List<RecommenderDBSchema>();
        this.inviteList = new List<InviteSchema>();
        this.tacticsList = new List<TeamTacticsInfo>();
        this.unlock = new List<int>();
        this.stageList = new List<StageSchema>();
        
	    this.level = 0;
	    this.exp   = 0;
        this.vipLevel = 0;
        this.vipExp = 0;
        this.gold = 0;
        this.crystal = 0;
        this.mainTacticsUid = -1;
        this.mana = 0.0f;
    }
    /// <summary>
    /// コピーコンストラクタ
    /// 戦術設定リストも個別に詰め直す
    /// </summary>
    /// <param name="src"></param>
    public MonsterTeamInfo(MonsterTeamInfo src)
    {
        // Each list is copied with a Clone call and the main set with TeamTacticsInfo.Clone.
        // Scalar fields are read through their properties and written back into this copy's own
        // Obscured fields.
        this.monsters = src.monsters.Clone();
        this.tactics = (TeamTacticsInfo)src.tactics.Clone();
        this.achievement = src.achievement.Clone();
        this.dailyQuest = src.dailyQuest.Clone();
        this.recommendee = src.recommendee;
        this.recommenderList = src.recommenderList.Clone();
        this.inviteList = src.inviteList.Clone();
        this.tacticsList = src.tacticsList.Clone();
        this.stageList = src.stageList.Clone();
        this.unlock = src.unlock.Clone();
        
        this._id = src._id;
        this.level = src.level;
        this.exp = src.exp;
        this.vipLevel = src.vipLevel;
        this.vipExp = src.vipExp;
        this.gold = src.gold;
        this.crystal = src.crystal;
        this.mainTacticsUid = src.mainTacticsUid;
        this.mana = src.mana;
    }
    /// <summary>
    /// 各状態の更新を実行する
    /// </summary>
    public void applyAndCalcAll(bool doApplyCondition = true, bool doApplyEquipItem = true, bool doApplyPassiveSkill = true)
    {
        // Passes this team to each monster's own applyAndCalcAll in list order, along with the
        // three flags and two further true arguments.
        for (int i = 0; i < this.monsters.Count; i++)
        {
            this.monsters[i].applyAndCalcAll(this, doApplyCondition, doApplyEquipItem, doApplyPassiveSkill, true, true);
        }
    }
    /// <summary>
    /// 指定したIDのモンスターを探す
    /// </summary>
    /// <param name="uid">モンスターID</param>
    /// <returns>存在している場合は所持している参照情報、存在しない場合はnull</returns>
    public MonsterInfo findMonster(string uid)
    {
        // Compares _id by string equality and returns the first match. The owned instance itself
        // is returned, so changes to it affect the team.
        for (int i = 0; i < this.monsters.Count; i++)
        {
            if (this.monsters[i]._id == uid)
            {
                return this.monsters[i];
            }
        }
        return null;
    }
    /// <summary>
    /// リーダーを探す
    /// </summary>
    /// <returns>存在している場合はモンスター情報　そうでなければnull</returns>
    public MonsterInfo getLeader()
    {
        // Reads the leader from the main copy in tactics, not from tacticsList. Returns null if no
        // entry is flagged or the flagged uid is no longer owned.
        for (int i = 0; i < this.tactics.personal.Count; i++)
        {
            if (this.tactics.personal[i].isLeader)
            {
                return this.findMonster(this.tactics.personal[i].monsterUid);
            }
        }
        return null;
    }
    
    /// <summary>
    /// 指定した種族IDを持つモンスターを探す
    /// </summary>
    /// <param name="raceType">モンスター種族ＩＤ</param>
    /// <param name="except">除外するモンスター</param>
    /// <returns>指定した種族IDを持つモンスター情報</returns>
    public List<MonsterInfo> findMonstersByRaceType(int raceType, MonsterInfo except = null)
    {
        // except is matched by _id, so a different instance carrying the same id is also left out.
        List<MonsterInfo> list = new List<MonsterInfo>();
        for (int i = 0; i < this.monsters.Count; i++)
        {
            if (except != null && except._id == this.monsters[i]._id)
            {
                continue;
            }
            if (this.monsters[i].raceType == raceType)
            {
                list.Add(this.monsters[i]);
            }
        }
        return list;
    }

    /// <summary>
    /// 指定した種族ＩＤを持つモンスターを指定した等級以上で探す
    /// </summary>
    /// <param name="raceType">モンスター種族ＩＤ</param>
    /// <param name="grade">モンスター等級</param>
    /// <param name="except">除外するモンスター</param>
    /// <returns></returns>
    public List<MonsterInfo> findMonstersByRaceTypeAndGrade(int raceType, int grade, MonsterInfo except = null)
    {
        // Same as findMonstersByRaceType with an inclusive lower bound on grade: grade 3 keeps
        // monsters of grade 3 and above.
        List<MonsterInfo> list = new List<MonsterInfo>();
        for (int i = 0; i < this.monsters.Count; i++)
        {
            if (except != null && except._id == this.monsters[i]._id)
            {
                continue;
            }
            if (this.monsters[i].raceType == raceType && this.monsters[i].grade >= grade)
            {
                list.Add(this.monsters[i]);
            }
        }
        return list;
    }
    /// <summary>
    /// 指定したモンスターを削除する
    /// </summary>
    /// <param name="id">指定するモンスターid</param>
    /// <returns>削除成功：true 失敗：見つからない</returns>
    public bool removeMonster(string id)
    {
        for (int i = 0; i < this.monsters.Count; i++)
        {
            // Only the first monster with this id is removed, since the method returns inside the
            // loop once it is found.
            if (this.monsters[i]._id != id)
            {
                continue;
            }

            this.monsters.RemoveAt(i);
            this.monsters.TrimExcess();  // 不要なサイズを解放

            // デフォルト戦術から取り除く
            if (this.tactics != null)
            {
                // Removing the uid from the main copy and from every saved set keeps tactics
                // entries from pointing at a monster the team no longer owns.
                this.tactics.remove(id);
            }

            // 戦術設定一覧からも取り除く
            foreach (var t in this.tacticsList)
            {
                t.remove(id);
            }

            return true;
        }
        return false;
    }
    /// <summary>
    /// 指定した戦術ＩＤの戦術情報を取得する
    /// </summary>
    /// <param name="uid">戦術ＩＤ</param>
    /// <returns>戦術情報</returns>
    public TeamTacticsInfo getTactics(int uid)
    {
        // Returns the stored instance, so edits to the result change tacticsList directly.
        foreach (var tactics in this.tacticsList)
        {
            if (tactics.tacticsUid == uid)
            {
                return tactics;
            }
        }

        // 特定戦術は（初期値が）無い場合がある
        if (uid == TeamTacticsInfo.SurvivalUid || uid == TeamTacticsInfo.RaidUid ||
            uid == TeamTacticsInfo.ColosseumAtkUid || uid == TeamTacticsInfo.ColosseumDefUid)
        {
            // For these four uids a missing set is created empty and appended, so this lookup can
            // grow tacticsList. The new set goes at the end without the sort that setTactics
            // applies.
            TeamTacticsInfo info = new TeamTacticsInfo();

            info.tacticsUid = uid;
            this.tacticsList.Add(info);

            return info;
        }

        // 見つからなかった場合はnullを返す
        return null;
    }
    /// <summary>
    /// モンスターが戦術にいるか
    /// </summary>
    /// <param name="monsterInfo">対象モンスター</param>
    /// <param name="tacticsUid">戦術ＩＤ</param>
    /// <returns>いる:true　いない:false</returns>
    public bool isMonsterInTactics(MonsterInfo monsterInfo, int tacticsUid)
    {
        // Unlike getTactics, this never creates a set: an unknown uid simply gives false.
        TeamTacticsInfo tacticsInfo = null;

        foreach (var tactics in this.tacticsList)
        {
            if (tactics.tacticsUid == tacticsUid)
            {
                tacticsInfo = tactics;
                break;
            }
        }
        if (tacticsInfo == null)
        {
            // 存在しない戦術ＩＤ
            return false;
        }
        
        return tacticsInfo.find(monsterInfo._id) != null;
    }
    /// <summary>
    /// 使用されている戦術を取得する
    /// </summary>
    /// <returns>戦術情報</returns>
    public TeamTacticsInfo getMainTactics()
    {
        // Goes through getTactics, so a main uid of 50, 60, 98 or 99 with no saved set creates an
        // empty one.
        return this.getTactics(this._mainTacticsUid);
    }
    /// <summary>
    /// 所属するモンスターの能力から合計戦力値を算出する
    /// </summary>
    /// <returns>合計戦力値</returns>
    public int getBattlePower(TeamTacticsInfo tactics)
    {
        // Delegates to the battle parameters with this team and the given set.
        return BalanceManager.getBattleParameter().calcTeamBattlePower(this, tactics);
    }
    /// <summary>
    /// レベルに応じた最大経験値を取得する
    /// </summary>
    /// <returns></returns>
    public int getMaxExp()
    {
        // The cap for the current level comes from team parameters; getExpRatio divides by it.
        return BalanceManager.getTeamParameter().calcMaxExp(this.level);
    }
    /// <summary>
    /// 最大士気を取得する
    /// </summary>
    /// <returns></returns>
    public float getMaxMana()
    {
        // The mana values come from global team parameters, and none of them depend on this team's
        // state.
        return BalanceManager.getTeamParameter().maxMana;
    }
    /// <summary>
    /// 戦闘中1秒ごとの増加量を返す
    /// </summary>
    /// <returns></returns>
    public float getManaPerTick()
    {
        return BalanceManager.getTeamParameter().manaPerTick;
    }
    /// <summary>
    /// 味方モンスターが敵を一体倒した時の増加量を返す
    /// </summary>
    /// <returns></returns>
    public float getManaPerKill()
    {
        return BalanceManager.getTeamParameter().manaPerKill;
    }
    /// <summary>
    /// 味方モンスターが撃破された時の増加量を返す
    /// </summary>
    /// <returns></returns>
    public float getManaPerDeath()
    {
        return BalanceManager.getTeamParameter().manaPerDeath;
    }
    /// <summary>
    /// 魔法陣１の移せんの必要マナ量を取得する
    /// </summary>
    /// <returns></returns>
    public float getManaToUseNewType()
    {
        return BalanceManager.getTeamParameter().manaToUseNewType;
    }
    /// <summary>
    /// 現在の経験値を実際の経験値で割って比率を返す
    /// </summary>
    /// <returns></returns>
    public float getExpRatio()
    {
        // Float ratio of current exp to the level's maximum: 150 of 300 gives 0.5.
        float ratio = (float)this.exp / (float)this.getMaxExp();
        return ratio;
    }
    /// <summary>
    /// モンスターが戦術に含まれるかどうか
    /// </summary>
    /// <param name="monsterUid"></param>
    /// <returns></returns>
    public bool isInTactics(string monsterUid)
    {
        // Checks only tacticsList, not the main copy in tactics; true if any saved set holds the
        // uid.
        foreach (var tactics in this.tacticsList)
        {
            if (tactics.find(monsterUid) != null)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// コロシアム戦術内にモンスターが含まれるかどうか
    /// </summary>
    /// <param name="monsterUid">対象モンスター</param>
    public bool isInColosseumTactics(string monsterUid)
    {
        // 99 is ColosseumDefUid. Going through getTactics means a missing defence set is first
        // created empty, and the find on it then returns false.
        TeamTacticsInfo tactics = this.getTactics(99);
        return tactics != null && tactics.find(monsterUid) != null;
    }
    /// <summary>
    /// 戦術情報を設定する
    /// 指定したtacticsUidが存在するときだけ設定できる
    /// </summary>
    /// <param name="newTactics">新しい戦術情報</param>
    public bool setTactics(TeamTacticsInfo newTactics)
    {
        // Only replaces an existing set with the same uid; an unknown uid gives false and changes
        // nothing. The caller's object is stored as is, not cloned.
        foreach (TeamTacticsInfo exist in this.tacticsList)
        {
            if (newTactics.tacticsUid != exist.tacticsUid)
            {
                continue;
            }

            // The list is changed inside the foreach. This works only because the method returns
            // right after, before the enumerator moves on.
            this.tacticsList.Remove(exist);
            this.tacticsList.Add(newTactics);
            // The replacement was appended at the end, so the list is re-sorted by tacticsUid
            // through the static TeamTacticsInfo overload of comparison.
            this.tacticsList.Sort(comparison);
            
            if (this.mainTacticsUid == newTactics.tacticsUid)
            {
                // Keeps the main copy in step when the replaced set is the main one. It is a
                // clone, so later edits to newTactics do not reach it.
                this.tactics = (TeamTacticsInfo)newTactics.Clone();
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// デフォルト戦術として使用する戦術設定を変更する
    /// </summary>
    /// <param name="uid">使用する戦術設定情報のＩＤ</param>
    public void setMainTacticsUid(int uid)
    {
        // The uid is stored even when no saved set has it; tactics then keeps holding its previous
        // copy.
        this.mainTacticsUid = uid;

        foreach (var info in this.tacticsList)
        {
            if (this.mainTacticsUid == info.tacticsUid)
            {
                tactics = (TeamTacticsInfo)info.Clone();
                break;
            }
        }
    }

    /// <summary>
    /// 実績 比較関数
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static int comparison(AchievementSchema a, AchievementSchema b)
    {
        // Orders by progress descending, then by achievementId ascending: progress 0.8 sorts
        // before 0.3, and two entries at 1.0 sort by id.
        if (a.getProgress() < b.getProgress())
        {
            return 1;
        }
        else if (a.getProgress() > b.getProgress())
        {
            return -1;
        }
        else if (a.achievementId < b.achievementId)
        {
            return -1;
        }
        else if (a.achievementId > b.achievementId)
        {
            return 1;
        }

        return 0;
    }
    public static int comparison(TeamTacticsInfo a, TeamTacticsInfo b)
    {
        // Ascending by tacticsUid; setTactics uses it to keep tacticsList ordered.
        return a.tacticsUid.CompareTo(b.tacticsUid);
    }

    /// <summary>
    /// モンスターのリストを戦術にいるか・戦力値でソート
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public int comparison(MonsterInfo a, MonsterInfo b)
    {
        // Instance method because it reads this team's tacticsList. Monsters in any saved set come
        // first, then those flagged new, then those with higher battle power. Ties end on ordinal
        // _id, so equal monsters still get a fixed order.
        bool in_a = this.isInTactics(a._id);
        bool in_b = this.isInTactics(b._id);

        if (in_a && !in_b)
        {
            return -1;
        }
        else if (!in_a && in_b)
        {
            return 1;
        }

        if (a.isNew && !b.isNew)
        {
            return -1;
        }
        else if (!a.isNew && b.isNew)
        {
            return 1;
        }

        int power_a = a.getBattlePower();
        int power_b = b.getBattlePower();

        if (power_a > power_b)
        {
            return -1;
        }
        else if (power_a < power_b)
        {
            return 1;
        }

        return String.Compare(a._id, b._id, StringComparison.Ordinal);
    }
    /// <summary>
    /// 総コストを返す
    /// </summary>
    /// <returns></returns>
    public int getCost()
    {
        // Sums the cost of every owned monster, whether placed in a set or not.
        int total = 0;
        for (int i = 0; i < this.monsters.Count; i++)
        {
            total += this.monsters[i].getCost();
        }
        return total;
    }
    /// <summary>
    /// 上限コストを返す
    /// </summary>
    /// <returns></returns>
    public int getMaxCost()
    {
        // The cost cap is derived from the team level by team parameters.
        return BalanceManager.getTeamParameter().calcMaxCost(this.level);
    }
    /// <summary>
    /// クローン
    /// </summary>
    /// <returns></returns>
    public object Clone()
    {
        // Goes through the copy constructor, so it copies exactly what that constructor copies.
        MonsterTeamInfo ret = new MonsterTeamInfo(this);
        return ret;
    }
    /// <summary>
    /// クエストで開放されているコンテンツを取得する
    /// </summary>
    public bool isUnlocked(UnlockType unlockType)
    {
        // A null unlock list reads as nothing unlocked.
        if (this.unlock != null && this.unlock.Contains((int)unlockType))
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// ステージのクリア情報を取得する
    /// </summary>
    /// <param name="stageId"></param>
    /// <returns></returns>
    public StageSchema findStage(int stageId)
    {
        // Never returns null. A missing stage is created with lastClearedLevelIdx -1 and appended,
        // so read-only callers such as getLevelRank and isClearedLevel also grow stageList.
        foreach (var stageData in this.stageList)
        {
            if (stageData.stageId == stageId)
            {
                return stageData;
            }
        }
        // 見つからなかったら追加
        var newStage = new StageSchema() { stageId = stageId, lastClearedLevelIdx = -1 };
        this.stageList.Add(newStage);
        return newStage;
    }
    /// <summary>
    /// レベルの評価を取得する
    /// </summary>
    /// <param name="stageId"></param>
    /// <param name="levelIdx"></param>
    /// <returns></returns>
    public int getLevelRank(int stageId, int levelIdx)
    {
        StageSchema stageData = this.findStage(stageId);
        if (stageData == null)
        {
            return 0;
        }

        // Indexes beyond what ranks holds, or below zero, read as 0.
        if (levelIdx < 0 || levelIdx >= stageData.ranks.Count)
        {
            return 0;
        }

        return stageData.ranks[levelIdx];
    }
    /// <summary>
    /// レベルの評価を変更する
    /// </summary>
    /// <param name="stageId"></param>
    /// <param name="levelIdx"></param>
    /// <param name="rank"></param>
    public void setLevelRank(int stageId, int levelIdx, int rank)
    {
        StageSchema stageData = this.findStage(stageId);
        if (stageData == null)
        {
            return;
        }

        // Pads ranks with zeros up to levelIdx: with two ranks and levelIdx 4, shortage is 4 - 2 +
        // 1 = 3, giving five entries before index 4 is set. levelIdx must not be negative, or the
        // indexer below throws.
        int shortage = levelIdx - stageData.ranks.Count + 1;
        if (shortage > 0)
        {
            for (int i = 0; i < shortage; i++)
            {
                stageData.ranks.Add(0);
            }
        }

        stageData.ranks[levelIdx] = rank;
    }
    /// <summary>
    /// ステージをクリア済みかどうか判断する
    /// </summary>
    /// <param name="stageId"></param>
    /// <returns></returns>
    public bool isClearedStage(int stageId)
    {
        StageInfo info = BalanceManager.getStageTable().findStage(stageId);
        if (info == null)
        {
            return false;
        }

        StageSchema stageData = this.findStage(stageId);
        if (stageData == null)
        {
            return false;
        }

        // A stage counts as cleared when lastClearedLevelIdx reaches the levelIdx of the final
        // level listed in the stage table, so that table entry needs at least one level. A freshly
        // created record with -1 reads as not cleared.
        return stageData.lastClearedLevelIdx >= info.levels[info.levels.Count - 1].levelIdx;
    }
    /// <summary>
    /// レベルをクリア済みかどうか判断する
    /// </summary>
    /// <param name="stageId"></param>
    /// <param name="levelIdx"></param>
    /// <returns></returns>
    public bool isClearedLevel(int stageId, int levelIdx)
    {
        var stageData = this.findStage(stageId);
        // Every level index up to and including lastClearedLevelIdx counts as cleared; with -1, no
        // level at or above 0 does.
        return levelIdx <= stageData.lastClearedLevelIdx;
    }
    /// <summary>
    /// 精鋭クエストの残り挑戦可能回数を取得する
    /// </summary>
    /// <param name="stageId"></param>
    /// <returns></returns>
    public int getRemainBattleCount(int stageId)
    {
        // Non-elite stages give -1. For elite stages, a stored -1 falls back to getMaxBattleCount.
        int remain = -1;
        if (StageID.IsEliteStage(stageId))
        {
            StageSchema stageData = this.findStage(stageId);
            if (stageData != null && stageData.remainBattleCount != -1)
            {
                remain = stageData.remainBattleCount;
            }
            else
            {
                remain = this.getMaxBattleCount(stageId);
            }
        }
        return remain;
    }
    /// <summary>
    /// 精鋭クエストの最大チャレンジ回数を取得する
    /// </summary>
    /// <param name="stageId"></param>
    /// <returns></returns>
    public int getMaxBattleCount(int stageId)
    {
        // -1 for non-elite stages, otherwise the one elite count shared by all elite stages in the
        // stage table.
        int maxNo = -1;
        if (StageID.IsEliteStage(stageId))
        {
            maxNo = BalanceManager.getStageTable().eliteStageBattleCount;
        }
        return maxNo;
    }
    /// <summary>
    /// 戦術内のモンスター数の上限を返す
    /// </summary>
    /// <param name="tacticsUid">戦術ＩＤ</param>
    /// <returns></returns>
    public int getMaxNumMonstersInTactics(int tacticsUid)
    {
        switch (tacticsUid)
        {
            // 50 and 60 are SurvivalUid and RaidUid, whose limits come from the stage table.
            case 50:
                return BalanceManager.getStageTable().survivalInfo.maxNumMonstersInTactics;

            case 60:
                return BalanceManager.getStageTable().raidCommonInfo.maxNumMonstersInTactics;
        }

        int defMaxNum = 0;
        // 上記以外は解放ルール参照
        foreach (MaxTacticsMonstersLimit limit in BalanceManager.getTeamParameter().maxTacticsMonstersLimits)
        {
            // Limits are taken in table order and the first one that applies wins. An entry with
            // stageId 0 applies unconditionally; others need their level cleared. The check goes
            // through isClearedLevel, which adds stage records for stages not seen before. If
            // nothing applies, the limit is 0.
            if (limit.stageId == 0)
            {
                defMaxNum = limit.maxNum;
                break;
            }
            if (this.isClearedLevel(limit.stageId, limit.levelIdx))
            {
                defMaxNum = limit.maxNum;
                break;
            }
        }

        return defMaxNum;
    }

    public int getMinNumMonstersInTactics(int tacticsUid)
    {
        switch (tacticsUid)
        {
            // Uses the same special uids as the maximum; every other uid shares one team-wide
            // minimum.
            case 50:
                return BalanceManager.getStageTable().survivalInfo.minNumMonstersInTactics;

            case 60:
                return BalanceManager.getStageTable().raidCommonInfo.minNumMonstersInTactics;

            default:
                return BalanceManager.getTeamParameter().minNumMonstersInTactics;
        }
    }

    public static MonsterTeamInfo CreateMonsterTeamInfo(IDictionary<string, object> table)
    {
        // Reads only "level" and "monsters"; other keys are skipped and their fields keep the
        // constructor defaults.
        MonsterTeamInfo info = new MonsterTeamInfo();
        foreach (KeyValuePair<string, object> kv in table)
        {
            string key = kv.Key;
            switch (key)
            {
                case "level":
                    {
                        // The unboxing cast needs a boxed int; a value boxed as any other numeric
                        // type throws InvalidCastException.
                        info.level = (int)kv.Value;
                    }
                    break;
                case "monsters":
                    {
                        List<MonsterInfo> monsters = new List<MonsterInfo>();
                        // Each element is cast to a string-keyed dictionary and built into a
                        // MonsterInfo that carries only its _id.
                        System.Collections.IList monsters_table = kv.Value as System.Collections.IList;
                        foreach (object monstersObj in monsters_table)
                        {
                            MonsterInfo value = CreateMonsterInfo(monstersObj as IDictionary<string, object>);
                            monsters.Add(value);
                        }
                        info.monsters = monsters;
                    }
                    break;
            }
        }
        return info;
    }
    public static MonsterInfo CreateMonsterInfo(IDictionary<string, object> table)
    {
        // Only "_id" is read, and the as cast gives null when the value is not a string.
        MonsterInfo info = new MonsterInfo();
        foreach (KeyValuePair<string, object> kv in table)
        {
            string key = kv.Key;
            switch (key)
            {
                case "_id":
                    {
                        info._id = kv.Value as string;
                    }
                    break;
            }
        }
        return info;
    }

    public void Set(string key, object val)
    {
    }
}

/// <summary>
/// Static counter shared by all callers; each gen call increments it and returns the new value, so
/// the first call gives 1.
/// </summary>
public static class Uid
{
    private static int _seed;

    public static int gen()
    {
        _seed++;
        return _seed;
    }
}

public  class WorldInfo
{
    public int seed;
    public int cellSize;
    public int gridWidth;
    public int gridHeight;

    public WorldInfo()
    {

    }
}

/// <summary>
/// Values used to start a raid, with the five shield values kept as separate fields.
/// </summary>
public class RaidStartInfo
{
    public int raidType;
    public int totalPoint;
    public int shield1;
    public int shield2;
    public int shield3;
    public int shield4;
    public int shield5;

	public RaidStartInfo()
    {
	}
}

public class RaidResultInfo
{
    public int winTeamFlag;
    public int accumTick;
    public int addPoint;
    public int addDamage;
    public int decShield1;
    public int decShield2;
    public int decShield3;
    public int decShield4;
    public int decShield5;

    public RaidResultInfo()
    {
        // -1 marks that no winning team has been recorded.
        this.winTeamFlag = -1;
    }
}
    
public class AdventureResultInfo
{
    public int winTeamFlag;
    public int accumTick;

    public AdventureResultInfo()
    {
    }
}
    
public class ColosseumResultInfo
{
    public int atkScore;
    public int defScore;
    public int accumTick;
    public int winTeamFlag;

    public ColosseumResultInfo()
    {
    }
}

public class SurvivalResultInfo
{
    public int score;
    public int accumTick;
    public int winTeamFlag;
    
    public SurvivalResultInfo()
    {
    }
}

public class WorldBossResultInfo
{
    public int score;
    public int accumTick;
    public int winTeamFlag;
    
    public WorldBossResultInfo()
    {
    }
}

public class ExplorerResultInfo
{
    public int winTeamFlag;
    public int accumTick;
    
    public ExplorerResultInfo()
    {
    }
};

public class PersonalRecordInfo
{
    public string teamName;
    public int teamFlag;
    public string monsterUid;
    public int raceType;
    public int roleType;
    public int level;
    public int strengthenLevel;
    public int grade;
    public bool dead;
    public int hp;
    public BattleHistory.PersonalRecord record;

    public PersonalRecordInfo()
    {
        // The record is created up front so callers can fill it without a null check.
        this.record = new BattleHistory.PersonalRecord();
    }
};
    
public class HistoryInfo
{
    /// <summary>
    /// readonly fixes only the list reference; records can still be added and removed.
    /// </summary>
    public readonly List<PersonalRecordInfo> personalRecords;
    public BattleHistory.MatchRecord matchRecord;

    public HistoryInfo()
    {
        this.personalRecords = new List<PersonalRecordInfo>();
        this.matchRecord = new BattleHistory.MatchRecord();
    }

    public PersonalRecordInfo findPersonalRecord(string uid)
    {
        // Returns the first record with a matching monster uid, or null.
        foreach (var r in this.personalRecords)
        {
            if (r.monsterUid == uid)
            {
                return r;
            }
        }
        return null;
    }

    public int getPersonalRecordCount(int teamFlag)
    {
        // Counts the records that belong to one teamFlag value.
        int count = 0;
        foreach (var r in this.personalRecords)
        {
            if (r.teamFlag == teamFlag)
            {
                ++count;
            }
        }
        return count;
    }
};

public class AdventureBattleReport
{
    public AdventureResultInfo resultInfo;
    public HistoryInfo historyInfo;
    public Reward.RewardInfo rewardInfo;
    /// <summary>
    /// 当該クエストの歴代最高ランク
    /// </summary>
    public int rank;

    public AdventureBattleReport()
    {
        // Creates all three parts, unlike the raid, world boss, colosseum and survival reports,
        // whose constructors leave rewardInfo null until it is assigned.
        this.resultInfo = new AdventureResultInfo();
        this.historyInfo = new HistoryInfo();
        this.rewardInfo = new Reward.RewardInfo();
    }
};

public class RaidBattleReport
{
    public RaidResultInfo resultInfo;
    public HistoryInfo historyInfo;
    public Reward.RewardInfo rewardInfo;
    public int raidType;
    public int totalDamage;
    // メンバー
    public int memberRank;
    public float memberRankPercentile;
    public int memberPoint;

    // ギルド
    public int guildRank;
    public float guildRankPercentile;
    public int guildTotalPoint;

    // シールド
    public int shield1;
    public int shield2;
    public int shield3;
    public int shield4;
    public int shield5;

    public RaidBattleReport()
    {
        this.resultInfo = new RaidResultInfo();
        this.historyInfo = new HistoryInfo();
    }

    public int GetShield(int idx)
    {
        // Maps index 0 to 4 onto shield1 to shield5; any other index, negative ones included,
        // gives 0.
        if (idx == 0)
        {
            return this.shield1;
        }
        else if (idx == 1)
        {
            return this.shield2;
        }
        else if (idx == 2)
        {
            return this.shield3;
        }
        else if (idx == 3)
        {
            return this.shield4;
        }
        else if (idx == 4)
        {
            return this.shield5;
        }
        else
        {
            return 0;
        }
    }
};
    
public class WorldBossBattleReport
{
    public WorldBossResultInfo resultInfo;
    public HistoryInfo historyInfo;
    public Reward.RewardInfo rewardInfo;

    public WorldBossBattleReport()
    {
        this.resultInfo = new WorldBossResultInfo();
        this.historyInfo = new HistoryInfo();
    }
};

public class ColosseumBattleReport
{
    public ColosseumResultInfo resultInfo;
    public HistoryInfo historyInfo;
    public Reward.RewardInfo rewardInfo;

    public int rank;
    public float rankPercentile;

    public int totalScore;
    public int incColoCoin;

    public ColosseumBattleReport()
    {
        this.resultInfo = new ColosseumResultInfo();
        this.historyInfo = new HistoryInfo();
    }
};

public class SurvivalBattleReport
{
    public SurvivalResultInfo resultInfo;
    public HistoryInfo historyInfo;
    public Reward.RewardInfo rewardInfo;

    public int rank;
    public float rankPercentile;

    public int totalScore;

    public SurvivalBattleReport()
    {
        this.resultInfo = new SurvivalResultInfo();
        this.historyInfo = new HistoryInfo();
    }
};
    
public class ExplorerBattleReport
{
    public ExplorerResultInfo resultInfo;
    public HistoryInfo historyInfo;
    public Reward.RewardInfo rewardInfo;

    public ExplorerBattleReport()
    {
        this.resultInfo = new ExplorerResultInfo();
        this.historyInfo = new HistoryInfo();
        this.rewardInfo = new Reward.RewardInfo();
    }
};
    
public class UseClearCardReport
{
    public MonsterTeamInfo teamInfo;
    public Reward.RewardInfo rewardInfo;

    public UseClearCardReport()
    {
        // Only rewardInfo is created; teamInfo stays null until assigned.
        this.rewardInfo = new Reward.RewardInfo();
    }
};
}
