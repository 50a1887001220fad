/*
 * Creates MonsterInfo objects for gacha draws, mixing, gifts and rebirth. Each path settles race,
 * grade and role, then funnels into generateMonster. When no race is fixed, getRandRaceType
 * filters the race table by grade and by any requested role, battle type and race groups, then
 * picks one by its configured weight. Both random sources are built from one seed and live as long
 * as the generator, so a given seed and call sequence reproduce the same monsters. Every weighted
 * draw, and every generateMonster call through randSeed, advances _random.
 */
using System;
using System.Collections.Generic;

namespace Core
{
//! モンスター生成
public class MonsterGenerator
{
    //! コンストラクタ
    public MonsterGenerator(int seed)
    {
        // Both random sources get the same seed; the normal-distribution one is used only by the
        // roulette selector.
        _random = new MersenneTwister(seed);
        _distRandom = new NormalDistRandom(seed);
    }

    private MersenneTwister _random;
    private NormalDistRandom _distRandom;

    // ガチャを回して生成する モンスター特定
    public bool gotchaMonster(MonsterRouletteInfo rouletteInfo,
                              int chanceBonus,
                              ref int outRaceType,
                              ref int outGrade,
                              ref int outRoleType,
                              ref int outBattleType)
    {
        // An empty roulette returns false, and the ref outputs keep whatever values the caller
        // passed in.
        if (rouletteInfo.units.Count == 0) {
            return false;
        }

        // chanceBonus goes to the pooled selector; this method does no weight scaling itself.
        RandomSelector selector = RandomSelectorPool.getSelector(rouletteInfo, chanceBonus);

        // ガチャ選出
        MonsterUnitInfo info = selector.select(_random, _distRandom);

        // A unit with both raceType and grade at -1 is a blank, and the outputs are left unwritten
        // in that case.
        if (info.raceType == -1 && info.grade == -1) {
            return false; // ハズレ
        }

        outRaceType = info.raceType;
        outGrade = info.grade;
        outRoleType = info.roleType;
        outBattleType = info.battleType;

        // モンスター個体決定
        if (outRaceType == -1) {
            outRaceType = getRandRaceType(info.grade, false, outRoleType, outBattleType, info.raceGroupTypes, -1);
        }

        return true;
    }


    // ガチャを回して生成する モンスター特定
    public bool gotchaMonsterOld(MonsterRouletteInfo rouletteInfo,
                                 int chanceBonus,
                                 ref int outRaceType,
                                 ref int outGrade,
                                 ref int outRoleType,
                                 ref int outBattleType)
    {
        if (rouletteInfo.units.Count == 0) {
            return false;
        }

        // 火力が高いガチャユニットと運が良い人がよく出る
        //
        // 各ユニットの振り分けられた確率には差違があるが、どれがいいのかを明確化しないためにシャッフルする
        // このシャッフル方法は1要素のみ決して隣接位置には隣接しないように要素を納める
        // 高確率の技と低い確率の技が隣接して、低確率になりにくくなることと高確率なのに低確率の技が出る確率の両方を軽減する
        List<MonsterUnitInfo> shuffledUnits = rouletteInfo.units;
        // shuffledUnits is the same List object as rouletteInfo.units, so this sort and the
        // rotation below also reorder the caller's roulette data. After the ascending sort by
        // chance, the lowest-chance unit moves to the end.
        shuffledUnits.Sort((MonsterUnitInfo a, MonsterUnitInfo b) => { return a.chance < b.chance ? -1 : 1; }); //5 2 4 2 3 1
        MonsterUnitInfo first = shuffledUnits[0]; //先頭保存 5 2 4 2 1
        shuffledUnits.RemoveAt(0); //先頭削除
        shuffledUnits.Add(first); //最後尾へ挿入
        //1 2 4 2 1 5
        //配列の長さが奇数の場合はもとに戻す処理が必要になる

        int totalChance = 0;
        shuffledUnits.ForEach((MonsterUnitInfo unit) => {
                totalChance += unit.chance;
            });

        int chanceSoFar = 0;
        List<int> chanceList = new List<int>();
        foreach (MonsterUnitInfo unit in shuffledUnits) {
            int chance = unit.chance;

            if (unit.raceType == -1 && unit.grade == -1) {
                // ハズレなら 確率操作しない
            } else if (chanceBonus > 100) {
                // 星が9の場合などは確率操作する
                chance = chance * chanceBonus / 100;
            }

            // totalChance is the unscaled sum, and a boosted chance that would push the running
            // sum past it falls back to the unit's base chance. Example: with units 20, 70 and a
            // blank 10 in that order after rotation, and a bonus of 150, the 20 becomes 30. The 70
            // would reach 135 so it stays 70, and the blank stays 10, giving weights 30, 70, 10.
            if (chanceSoFar + chance > totalChance) {
                chance = unit.chance;
            }

            chanceSoFar += chance;
            chanceList.Add(chance);
        }

        int selectIndex = 0;

        // With a single unit there is nothing to choose, so the random source is not advanced.
        if (chanceList.Count > 1) {
            selectIndex = SelectByChanceList.select(chanceList, _random);
        }

        if (shuffledUnits[selectIndex].raceType == -1 && shuffledUnits[selectIndex].grade == -1) {
            return false; // ハズレ
        }

        outRaceType = shuffledUnits[selectIndex].raceType;
        outGrade = shuffledUnits[selectIndex].grade;
        outRoleType = shuffledUnits[selectIndex].roleType;
        outBattleType = shuffledUnits[selectIndex].battleType;

        // モンスター個体決定
        if (outRaceType == -1) {
            outRaceType = getRandRaceType(shuffledUnits[selectIndex].grade, false, outRoleType, outBattleType, shuffledUnits[selectIndex].raceGroupTypes, -1);
        }

        return true;
    }

    // ガチャを回して生成する モンスター生成
    public MonsterInfo gotchaMonster(MonsterRouletteInfo rouletteInfo,
                                     int chanceBonus)
    {
        int raceType = -1;
        int grade = -1;
        int roleType = -1;
        int battleType = -1;

        // This returns null for a blank or an empty roulette. battleType only steers the race draw
        // and is not passed on to generateMonster.
        if (!gotchaMonster(rouletteInfo,
                           chanceBonus,
                           ref raceType,
                           ref grade,
                           ref roleType,
                           ref battleType)) {
            return null; // ハズレ
        }

        // モンスター生成
        return generateMonster(raceType, grade, roleType);
    }


    // 種族/属性合成で生成する
    public MonsterInfo mixMonster(int grade)
    {
        // モンスター個体決定
        int raceType = getRandRaceType(grade, true, -1, -1, null, -1);
        //!< 達成値固定による合成で等級が一致するもののみしか選出されない 合成は種族で行う。

        // モンスター生成
        return generateMonster(raceType, grade, -1);
    }

    // 授かり物
    public MonsterInfo giftMonster(int raceType,
                                   int grade,
                                   int roleType,
                                   int battleType)
    {
        // モンスター個体決定
        if (raceType == -1) {
            // A race is drawn only when none is given; battleType is used for that draw and
            // otherwise dropped.
            raceType = getRandRaceType(grade, false, roleType, battleType, null, -1);
        }

        // モンスター生成
        return generateMonster(raceType, grade, roleType);
    }

    // 転生
    public MonsterInfo rebornMonster(int raceType, int grade)
    {
        // Draws a different race of the same grade by gacha weights, with no role or battle
        // filter. The role then comes from the new race.
        int newRaceType = getRandRaceType(grade, false, -1, -1, null, raceType);

        return generateMonster(newRaceType, grade, -1);
    }

    // モンスターを生成
    public MonsterInfo generateMonster(int raceType, int grade, int roleType = -1, int level = -1, int strengthenLevel = -1)
    {
        // Returns null when the race is unknown. It also returns null when the grade, after
        // defaulting to the race's own, is outside 0 to 8, or when neither the caller nor the race
        // supplies a role.
        MonsterRaceInfo raceInfo = BalanceManager.getMonsterParameter().findRaceInfo(raceType);
        if (raceInfo == null) {
            return null;
        }

        if (grade == -1) {
            grade = raceInfo.grade;
        }
        if (grade < 0 || grade >= 9) {
            return null;
        }

        if (roleType == -1) {
            roleType = raceInfo.roleType;
        }
        if (roleType == -1) {
            return null;
        }

        MonsterInfo info = new MonsterInfo();
        info.grade              = grade;
        info.raceType           = raceType;
        info.roleType           = roleType;
        info.maxLevel           = BalanceManager.getMonsterParameter().getMaxMonsterLevel(grade);
        // A value of -1 means the default: level 1, and strengthen level 0.
        info.level              = (level != -1) ? (level) : 1;
        info.strengthenLevel    = (strengthenLevel != -1) ? (strengthenLevel) : 0;
        // This consumes one value from _random, so generating a monster shifts every later draw
        // from this generator.
        info.randSeed           = _random.Next();

        info.applyAndCalcAll(null, true, true, true, true, true);

        return info;
    }

    // 生成するモンスターを種族から決定
    private int getRandRaceType(int grade, bool forMix, int fixRoleType = -1, int fixBattleType = -1, List<int> fixRaceGroupTypes = null, int excludeRaceType = -1)
    {
        List<Tuple2> tuples = new List<Tuple2>(); //(レースID, 設定確率)のリスト
        foreach (var kvp in BalanceManager.getMonsterParameter().raceInfoMap) {
            // The filters run in order: offering races, the excluded race, then every listed race
            // group, all of which must match (an empty list filters nothing). After that come
            // battle type and role type when they are not -1, then an exact grade match and a
            // positive weight for the chosen mode.
            if (kvp.Value.isOffering) { //除外リスト
                continue;
            }
            if (excludeRaceType != -1 && excludeRaceType == kvp.Key) { //転生した結果が元のキャラクターと同じレースにならないように排除する
                continue;
            }

            bool raceGroupResult = true;
            if (fixRaceGroupTypes != null) {
                for (int i = 0; i < fixRaceGroupTypes.Count; ++i) {
                    if (!MonsterRaceTypeUtil.checkIsInGroup(kvp.Key, fixRaceGroupTypes[i])) {
                        raceGroupResult = false;
                        break;
                    }
                }
            }
            if (!raceGroupResult) {
                continue;
            }

            if (fixBattleType != -1 && fixBattleType != kvp.Value.battleType) {
                continue;
            }

            if (fixRoleType != -1 && fixRoleType != kvp.Value.roleType) {
                continue;
            }

            if (kvp.Value.grade == grade) {
                int raceType = kvp.Key;
                int chance = 0;

                // Mixing and gacha read separate weight columns, so a race can be mixable but
                // never drawn, or the reverse.
                if (forMix) {
                    chance = kvp.Value.raceChanceForMix;
                } else {
                    chance = kvp.Value.raceChanceForGotcha;
                }
                if (chance <= 0) { //設定確率が0のモンスターは除外する
                    continue;
                }

                tuples.Add(new Tuple2(raceType, chance));
            }
        }

        // The weights stay in the same order as tuples, so the index returned by
        // SelectByChanceList.select maps straight back to a race. At least one race must pass the
        // filters for that index to exist.
        List<int> chanceList = new List<int>();
        for (int i = 0; i < tuples.Count; ++i) {
            chanceList.Add(tuples[i].y);
        }

        int selectIndex = SelectByChanceList.select(chanceList, _random);
        return tuples[selectIndex].x;

    }

}
}
