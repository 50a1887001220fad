/*
 * Builds MonsterTeamInfo objects in four ways: a starter team from a configured race list, a test
 * team of six gacha draws, a team read from JSON with one monster appended, and an AI team that
 * mirrors a source lineup. Each method seeds a fresh MonsterGenerator from the class's single
 * MersenneTwister, so results depend on the constructor seed and on the order of calls. Each
 * monster gets a new uid, and its MonsterTacticsInfo links to it by that uid. On the AI path, the
 * nested Adjust class steps each copy's stats toward the source's battle power plus an offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core
{

public class TeamGenerator
{
    private MersenneTwister _random;

    public TeamGenerator(int seed)
    {
        _random = new MersenneTwister(seed);
    }
    
    public MonsterTeamInfo generateInitialTeam(int type)
    {
        // gridの初期位置を制定
        GridPos[] gridPoses = new GridPos[9];
        // This slot table is indexed by team order and has nine slots. The starter team's first
        // slot is (3, 3), while the other builders start at (5, 4).
        gridPoses[0] = new GridPos(3, 3);
        gridPoses[1] = new GridPos(5, 3);
        gridPoses[2] = new GridPos(5, 2);
        gridPoses[3] = new GridPos(5, 1);
        gridPoses[4] = new GridPos(4, 1);
        gridPoses[5] = new GridPos(4, 2);
        gridPoses[6] = new GridPos(4, 3);
        gridPoses[7] = new GridPos(4, 4);
        gridPoses[8] = new GridPos(3, 4);

        // 初期チームを生成
        List<int> initialTeamRaces = BalanceManager.getTeamParameter().getInitialMonsterRaces(type);
        if (initialTeamRaces == null) {
            return null;
        }
        // A race list of nine or more entries is rejected, so at most eight monsters are placed.
        if (initialTeamRaces.Count < 0 ||
            initialTeamRaces.Count >= gridPoses.Length) {
            return null;
        }

        MonsterTeamInfo team = new MonsterTeamInfo();
        MonsterGenerator generator = new MonsterGenerator(_random.Next());
        for (int i = 0; i < initialTeamRaces.Count; ++i) {
            int raceType = initialTeamRaces[i];

            // A grade and role of -1 make generateMonster use the race's own defaults.
            MonsterInfo info = generator.generateMonster(raceType, -1, -1);
            info._id = Uid.gen().ToString();
            team.monsters.Add(info);
            
            MonsterRaceInfo raceInfo = BalanceManager.getMonsterParameter().findRaceInfo(raceType);
            if (raceInfo == null) {
                return null;
            }
            
            MonsterTacticsInfo tacticsInfo = new MonsterTacticsInfo();
            tacticsInfo.monsterUid = info._id;
            tacticsInfo.posx = gridPoses[i].x;
            tacticsInfo.posy = gridPoses[i].y;
            // Aggression and attack priority come from the race table here, whereas
            // generateTestTeam reads them from the generated monster.
            tacticsInfo.aggressionStep = raceInfo.aggressionStep;
            tacticsInfo.attackPriorityStep = raceInfo.attackPriorityStep;
            // The first race in the configured list becomes the leader; no other builder in this
            // class sets isLeader.
            if (i == 0) {
                tacticsInfo.isLeader = true;
            }
            team.tactics.personal.Add(tacticsInfo);
        }

        team.applyAndCalcAll(false, true, true);
        team.tactics.teamBattlePower = BalanceManager.getBattleParameter().calcTeamBattlePower(team, team.tactics);
        
        return team;
    }

    public MonsterTeamInfo generateTestTeam(string teamName)
    {
        // gridの初期位置を制定
        GridPos[] gridPoses = new GridPos[9];
        gridPoses[0] = new GridPos(5, 4);
        gridPoses[1] = new GridPos(5, 3);
        gridPoses[2] = new GridPos(5, 2);
        gridPoses[3] = new GridPos(5, 1);
        gridPoses[4] = new GridPos(4, 1);
        gridPoses[5] = new GridPos(4, 2);
        gridPoses[6] = new GridPos(4, 3);
        gridPoses[7] = new GridPos(4, 4);
        gridPoses[8] = new GridPos(3, 4);
        
        MonsterTeamInfo team = new MonsterTeamInfo();
        MonsterGenerator generator = new MonsterGenerator(_random.Next());
        // Six draws from crystalRangeRouletteInfo with no chance bonus fill grid slots 0 to 5.
        // teamName is stamped on each monster and reused as the team id.
        for (int i = 0; i < 6; ++i) {
            MonsterInfo info = generator.gotchaMonster(BalanceManager.getMonsterParameter().crystalRangeRouletteInfo, 0);
            info.teamName = teamName;
            info._id = Uid.gen().ToString();
            team.monsters.Add(info);

            MonsterTacticsInfo tacticsInfo = new MonsterTacticsInfo();
            tacticsInfo.monsterUid = info._id;
            tacticsInfo.posx = gridPoses[i].x;;
            tacticsInfo.posy = gridPoses[i].y;;
            tacticsInfo.aggressionStep = info.aggressionStep;
            tacticsInfo.attackPriorityStep = info.attackPriorityStep;
            team.tactics.personal.Add(tacticsInfo);
        }

        team._id = teamName;
        team.applyAndCalcAll(false, true, true);
        team.tactics.teamBattlePower = BalanceManager.getBattleParameter().calcTeamBattlePower(team, team.tactics);
        
        return team;
    }

    //ファイルから新規に戦うモンスター情報を解析して、出来合いのパーティに突っ込む
    public MonsterTeamInfo generateTeamWithAddMonster(string teamName, string jsonMobInfo, string jsonTeamInfo)
    {
        // Both inputs are JSON. The added monster always gets a fresh uid and goes to the end of
        // the monster list.
        MonsterTeamInfo team = Serialize.deserializeFromJson<MonsterTeamInfo>(jsonTeamInfo);
        MonsterInfo info = Serialize.deserializeFromJson<MonsterInfo>(jsonMobInfo);

        GridPos[] gridPoses = new GridPos[9];
        gridPoses[0] = new GridPos(5, 4);
        gridPoses[1] = new GridPos(5, 3);
        gridPoses[2] = new GridPos(5, 2);
        gridPoses[3] = new GridPos(5, 1);
        gridPoses[4] = new GridPos(4, 1);
        gridPoses[5] = new GridPos(4, 2);
        gridPoses[6] = new GridPos(4, 3);
        gridPoses[7] = new GridPos(4, 4);
        gridPoses[8] = new GridPos(3, 4);

        info._id = Uid.gen().ToString();
        team.monsters.Add(info);

        // Existing tactics are re-paired with monsters by position, not by their old uid, so entry
        // i is pointed at monster i. Entries beyond the monster count are dropped, and only the
        // personal list carries over into the new TeamTacticsInfo.
        if (team.tactics.personal.Count > 0) {
            int nums = Math.Min(team.tactics.personal.Count, team.monsters.Count);
            TeamTacticsInfo tacticsInfo = new TeamTacticsInfo();
            for (int i = 0; i < nums; ++i) {
                MonsterTacticsInfo newTacticsInfo = team.tactics.personal[i];
                newTacticsInfo.monsterUid = team.monsters[i]._id;
                tacticsInfo.personal.Add(newTacticsInfo);
            }
            team.tactics = tacticsInfo;
        }
        // Monsters without a tactics entry get one at the default slot for their index, with
        // aggressionStep 2, but only up to index 5; a seventh or later monster gets none. Example:
        // three tactics and four monsters give one new entry at slot 3, which is (5, 1).
        for (int i = team.tactics.personal.Count; i < team.monsters.Count; ++i) {
            if (i < 6) {
                MonsterTacticsInfo tacticsInfo = new MonsterTacticsInfo();
                tacticsInfo.monsterUid = team.monsters[i]._id;
                tacticsInfo.posx = gridPoses[i].x;
                tacticsInfo.posy = gridPoses[i].y;
                tacticsInfo.aggressionStep = 2;
                team.tactics.personal.Add(tacticsInfo);                    
            }
        }
        

        team._id = teamName;
        team.applyAndCalcAll(false, true, true);
        team.tactics.teamBattlePower = BalanceManager.getBattleParameter().calcTeamBattlePower(team, team.tactics);
        
        return team;
    }
    
    // 自動生成チーム
    public MonsterTeamInfo generateAITeam(string teamName, MonsterTeamInfo srcTeam, int adjustment = 0)
    {
        MonsterGenerator generator = new MonsterGenerator(_random.Next());

        int monsterAdjustment = 0;
        if (srcTeam.tactics.personal.Count > 0) {
            // The extra battle power is split evenly across the source's tactics entries with
            // integer division, so 1000 over three monsters gives 333 each.
            monsterAdjustment = adjustment / srcTeam.tactics.personal.Count;
        }

        MonsterTeamInfo team = new MonsterTeamInfo();
        team._id = teamName;
        // Monsters are built in tactics order. When no substitute can be made, that slot is
        // skipped along with its tactics entry.
        foreach (MonsterTacticsInfo srcTactics in srcTeam.tactics.personal) {
            MonsterInfo srcMonster = srcTeam.findMonster(srcTactics.monsterUid);
            MonsterInfo monster = createSimilarMonster(srcMonster, monsterAdjustment);
            if (monster == null) {
                continue;
            }

            monster.teamName = team._id;

            // The clone, not srcTactics, is relinked to the new monster's uid.
            MonsterTacticsInfo tactics = srcTactics.Clone() as MonsterTacticsInfo;
            tactics.monsterUid = monster._id;

            team.monsters.Add(monster);
            team.tactics.personal.Add(tactics);

        }

        // The assembled tactics are also stored in tacticsList before FormationPreset.makeTeam
        // runs. Unlike the other builders, this method does not itself call applyAndCalcAll or
        // calcTeamBattlePower.
        team.tacticsList.Add(team.tactics);

        FormationPreset.makeTeam(team);

        return team;
    }
    
    private MonsterInfo createSimilarMonster(MonsterInfo srcMonster, int adjustment)
    {
        // 戦闘タイプが同じでgradeが src以下のキャラクターをリストアップ
        List<MonsterRaceInfo> candidates = new List<MonsterRaceInfo>();
        int battleType = srcMonster.getBattleType();
        int grade = srcMonster.grade;
        int level = srcMonster.level;
        int promotionGrade = srcMonster.promotionGrade;
        int remodelLevel = srcMonster.remodelLevel;
        foreach (var pair in BalanceManager.getMonsterParameter().raceInfoMap) {
            MonsterRaceInfo race = pair.Value;
            // Candidates share the source's battle type, have a race grade no higher than the
            // source's, and are neither wild mobs nor offerings. If none qualify, the method
            // returns null.
            if (battleType != race.battleType || grade < race.grade ||
                MonsterRaceTypeUtil.IsWildMob(race.type) ||
                race.isOffering) {
                continue;
            }
            candidates.Add(race);
        }
        if (candidates.Count == 0) {
            return null;
        }
        
        // ランダムに決める
        MonsterGenerator generator = new MonsterGenerator(_random.Next());
        MonsterRaceInfo selRace = candidates[_random.Next(candidates.Count - 1)];
        // The substitute keeps the source's grade and level rather than the candidate race's own
        // grade.
        MonsterInfo monster = generator.generateMonster(selRace.type, grade, -1, level, -1);
        monster._id = Uid.gen().ToString();
        
        // With no adjustment, the substitute is returned as generated, without the source's
        // equipment or skills.
        if (adjustment == 0) {
            return monster;
        }
        
        List<SkillSlotInfo> skills = srcMonster.exSkills;
        // The substitute takes clones of the source's equipment and extra skills, and these clones
        // are what the adjust steps below change.
        monster.equipWeapon = srcMonster.equipWeapon.Clone() as ItemSchema;
        monster.equipArmor = srcMonster.equipArmor.Clone() as ItemSchema;
        monster.equipAcc = srcMonster.equipAcc.Clone() as ItemSchema;
        monster.exSkills = srcMonster.exSkills.Clone();
        
        // 戦力調整
        srcMonster.applyAndCalcAll(null, true, true, true, true, true);
        Adjust adjust = new Adjust(monster, srcMonster.getBattlePower() + adjustment);
        
        // Stats are tuned in a fixed order: level, promotion, remodel, weapon, armor, accessory,
        // then each skill. Each loop steps one unit at a time until it hits a bound or reaches the
        // target, so earlier stats absorb most of the gap.
        while (adjust.adjustLevel()) {}
        while (adjust.adjustPromotionGrade()) {}
        while (adjust.adjustRemodelLevel()) {}
        while (adjust.adjustItem(monster.equipWeapon)) {}
        while (adjust.adjustItem(monster.equipArmor)) {}
        while (adjust.adjustItem(monster.equipAcc)) {}
        foreach (var skill in monster.exSkills) {
            while (adjust.adjustSkill(skill)) {}
        }
        
        return monster;
    }

    /// <summary>
    /// Adjust runs a one-way search. up is fixed at construction from whether the target exceeds
    /// the starting power, and every step moves one stat by one in that direction.
    /// </summary>
    private class Adjust
    {
        public int src;
        public int dest;
        public int cur;
        public bool up;
        
        private MonsterInfo monster;
        
        public Adjust(MonsterInfo monster, int targetBattlePower)
        {
            src = monster.getBattlePower();
            dest = targetBattlePower;
            up = (dest > src);
            cur = src;
            
            this.monster = monster;
        }
        
        public bool adjustLevel()
        {
            int bef = monster.level;
            monster.level += up ? 1 : -1;
            
            // A level outside 1 to maxLevel reverts the step. So does a step that reaches or
            // crosses the target, which leaves the level just short of it.
            if (monster.level <= 0 || monster.level > monster.maxLevel) {
                monster.level = bef;
                return false;
            }
            
            if (!needMore()) {
                monster.level = bef;
                return false;
            }
            
            return true;
        }
        
        public bool adjustPromotionGrade()
        {
            int bef = monster.promotionGrade;
            monster.promotionGrade += up ? 1 : -1;
            
            // A promotion grade counts as valid as long as a PromoteInfo exists for it.
            PromoteInfo info = BalanceManager.getMonsterParameter().getPromotionInfo(monster.promotionGrade);
            if (info == null) {
                monster.promotionGrade = bef;
                return false;
            }
            
            if (!needMore()) {
                monster.promotionGrade = bef;
                return false;
            }
            
            return true;
        }
        
        public bool adjustRemodelLevel()
        {
            int bef = monster.remodelLevel;
            monster.remodelLevel += up ? 1 : -1;
            
            PromoteInfo info = BalanceManager.getMonsterParameter().getPromotionInfo(monster.promotionGrade);
            // The remodel level is bounded below by 0 and above by the remodel cap of the current
            // promotion grade.
            if (monster.remodelLevel > info.remodel || monster.remodelLevel < 0) {
                monster.remodelLevel = bef;
                return false;
            }
            
            if (!needMore()) {
                monster.remodelLevel = bef;
                return false;
            }
            
            return true;
        }
        
        public bool adjustItem(ItemSchema item)
        {
            if (item == null) {
                return false;
            }
            
            int bef = item.itemLevel;
            item.itemLevel += up ? 1 : -1;
            
            CraftInfo info = BalanceManager.getItemTable().findCraft(item.itemType, item.itemLevel);
            if (info == null) {
                item.itemLevel = bef;
                return false;
            }
            
            // Unlike level, promotion and remodel steps, item and skill steps are kept even when
            // they reach or pass the target; the false result only stops the loop.
            return needMore();
        }
        
        public bool adjustSkill(SkillSlotInfo skill)
        {
            int bef = skill.level;
            skill.level += up ? 1 : -1;
            
            PromoteInfo info = BalanceManager.getMonsterParameter().getPromotionInfo(monster.promotionGrade);
            // The skill level stays between 1 and the skill cap of the current promotion grade.
            if (skill.level > info.skill || skill.level <= 0) {
                skill.level = bef;
                return false;
            }
            
            return needMore();
        }
        
        public bool needMore()
        {
            // Every step recomputes the whole monster so the comparison uses the new power. cur
            // keeps that value even after the caller reverts the step.
            monster.applyAndCalcAll(null, true, true, true, true, true);
            cur = monster.getBattlePower();
            
            // Example when raising toward dest 1000: a step that lands on 990 returns true and the
            // loop continues, while a step to 1010 returns false.
            return up ? (cur < dest) : (cur > dest);
        }
    }
    
    /// <summary>
    /// Bundles the same three values that generateAITeam takes: the team name, the source team and
    /// the battle-power adjustment.
    /// </summary>
    public struct AITeamSetting
    {
        public string teamName;
        public MonsterTeamInfo srcTeam;
        public int addBattlePower;
    }
}

}
