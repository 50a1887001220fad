/*
 * Builds a battle lineup of up to six monsters and assigns each a role (tanking, dealing or
 * healing), a grid position and at most one leader. The instance path ranks the team once in
 * TeamData, fills a preset's role slots from those rankings, swaps members out until the total
 * cost fits a budget, then places the members and picks a leader. The static path instead derives
 * roles from each monster's battle type and writes positions and the leader flag back into the
 * team's personal tactic entries. Both paths share getPresetPosition and SetLeader.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core
{
    public class FormationPreset
    {
        /// <summary>
        /// Role values are used directly as array indices into the rank lists, the rating-function
        /// table and the horizontal position table, and Max is the count that bounds the per-role
        /// loops.
        /// </summary>
        public enum Role
        {
            Tanking = 0,
            Dealing,
            Healing,
            Max
        }

        /// <summary>
        /// Offensive, Neutral and Defensive cast to 0, 1 and 2, which are the indices of the
        /// presets built in the constructor.
        /// </summary>
        public enum PresetType
        {
            None = -1,
            Offensive,
            Neutral,
            Defensive,
        }

        public enum SpecificPresetType
        {
            None = -1,
            Physical,
            Magical
        }


        /// <summary>
        /// An ordered list of role slots; applyPreset fills them in sequence, so earlier slots get
        /// first pick of the best-ranked monsters.
        /// </summary>
        private class Preset
        {
            public List<Role> entities = new List<Role>();

            public void Add(Role role)
            {
                this.entities.Add(role);
            }
        }

        Preset[] presets;
        TeamData teamData;

        /// <summary>
        /// Ranking happens once here, so later makeTeam calls on the same instance reuse these
        /// rankings rather than re-reading the team.
        /// </summary>
        public FormationPreset(MonsterTeamInfo teamInfo)
        {
            this.teamData = new TeamData(teamInfo);

            // Every preset has six slots: offensive is one healer, one tank and four dealers;
            // normal is one healer, two tanks and three dealers; defensive is two healers, two
            // tanks and two dealers.
            Preset offensive = new Preset();
            offensive.Add(Role.Healing);
            offensive.Add(Role.Tanking);
            offensive.Add(Role.Dealing);
            offensive.Add(Role.Dealing);
            offensive.Add(Role.Dealing);
            offensive.Add(Role.Dealing);

            Preset normal = new Preset();
            normal.Add(Role.Healing);
            normal.Add(Role.Tanking);
            normal.Add(Role.Tanking);
            normal.Add(Role.Dealing);
            normal.Add(Role.Dealing);
            normal.Add(Role.Dealing);

            Preset deffensive = new Preset();
            deffensive.Add(Role.Healing);
            deffensive.Add(Role.Healing);
            deffensive.Add(Role.Tanking);
            deffensive.Add(Role.Tanking);
            deffensive.Add(Role.Dealing);
            deffensive.Add(Role.Dealing);

            this.presets = new Preset[] { offensive, normal, deffensive };
        }

        Preset getPreset(PresetType presetType)
        {
            return this.presets[(int)presetType];
        }

        /// <summary>
        /// One chosen member; toBeRemoved marks a member dropped during cost trimming but still
        /// kept in the list until trimming ends.
        /// </summary>
        public class Result
        {
            public MonsterInfo monster;
            public Role role;
            public int posx;
            public int posy;
            public bool leader;
            public bool toBeRemoved;
        }

        /// <summary>
        /// Each slot takes the highest-ranked monster for its role that is not already in results;
        /// if the role has none left, it falls back to the best unused tank, and if that fails the
        /// slot stays empty, so the result can hold fewer than six members.
        /// </summary>
        List<Result> applyPreset(Preset preset, TeamData teamData, SpecificPresetType attackType, SpecificPresetType defenseType)
        {
            List<Result> results = new List<Result>();

            foreach (Role role in preset.entities)
            {
                Role currentRole = role;
                // Tanks are ranked by the defense-side type, healers and dealers by the
                // attack-side type.
                SpecificPresetType specificType = currentRole == Role.Tanking ? defenseType : attackType;

                MonsterInfo monster = teamData.Pop(currentRole, specificType, results);
                if (monster == null)
                {
                    currentRole = Role.Tanking;
                    specificType = currentRole == Role.Tanking ? defenseType : attackType;

                    monster = teamData.Pop(currentRole, specificType, results);
                }

                if (monster == null)
                    continue;

                results.Add(new Result { monster = monster, role = currentRole });
            }

            return results;
        }

        /// <summary>
        /// Sort key for trimming: cost plus a role band, sorted descending so dealers go first
        /// (melee before ranged), then tanks, then healers. Example: a melee dealer costing 30
        /// scores 5030, a tank costing 50 scores 3050, so the dealer is dropped first.
        /// </summary>
        int orderCostAndRole(Result result)
        {
            int valueToCompare = result.monster.getCost();

            // Battle types 5, 6 and 7 get the higher dealing band.
            bool melee = result.monster.getBattleType() == 5 || result.monster.getBattleType() == 6 || result.monster.getBattleType() == 7;

            if (result.role == Role.Dealing)
            {
                if (melee)
                {
                    valueToCompare += 5000;
                } else
                {
                    valueToCompare += 4000;
                }

            }
            else if (result.role == Role.Tanking)
            {

                valueToCompare += 3000;
            }
            else
            {
                valueToCompare += 2000;
            }

            return valueToCompare;
        }

        /// <summary>
        /// Starts from the preset fill and, while the summed cost of kept members exceeds maxCost,
        /// drops one member per round and tries to add a replacement, for at most 100 rounds.
        /// </summary>
        public List<Result> makeTeam(FormationPreset.PresetType presetType, SpecificPresetType attackType, SpecificPresetType defenseType, int maxCost)
        {
            Preset preset = getPreset(presetType);
            List<Result> postSetResults = this.applyPreset(preset, this.teamData, attackType, defenseType);

            for (int i = 0; i < 100; i++)
            {
                // Members flagged toBeRemoved count as zero, so the total reflects only the
                // members still kept.
                int totalCost = postSetResults.Sum(c => c.toBeRemoved ? 0 : c.monster.getCost());

                if (totalCost <= maxCost)
                    break;

                // Sort by role order.
                postSetResults.Sort((l, r) => { return orderCostAndRole(r).CompareTo(orderCostAndRole(l)); });

                // Try remove 1 cost memeber.
                Result remove = postSetResults.Find(c => !c.toBeRemoved);
                if (remove == null)
                    break;

                // The member is only flagged, not removed, so Pop still sees it in postSetResults
                // and will not pick it again as its own replacement.
                remove.toBeRemoved = true;

                // Pop alter.
                SpecificPresetType specificType = remove.role == Role.Tanking ? defenseType : attackType;

                Role alterRole = remove.role;
                // The replacement is the best-ranked unused monster, not the cheapest, so the
                // total can stay above the budget and the loop runs again.
                MonsterInfo alterMonster = this.teamData.Pop(remove.role, specificType, postSetResults);

                if (alterMonster == null)
                {
                    // Fallback order for a replacement is the same role first, then the best tank,
                    // then the best dealer; if all three fail, the team simply shrinks by one.
                    alterMonster = teamData.Pop(Role.Tanking, defenseType, postSetResults);
                    alterRole = Role.Tanking;
                }

                if (alterMonster == null)
                {
                    alterMonster = teamData.Pop(Role.Dealing, attackType, postSetResults);
                    alterRole = Role.Dealing;
                }

                if (alterMonster != null)
                    postSetResults.Add(new Result { monster = alterMonster, role = alterRole });
            }

            // Dropped members are discarded only here so that, during the loop, they stay visible
            // to Pop as already used.
            postSetResults.RemoveAll(c => c.toBeRemoved);

            // Positions are numbered within each role, so the members of one role are spread along
            // that role's column.
            for (Role role = Role.Tanking; role < Role.Max; role++)
            {
                int total = postSetResults.Count(c => c.role == role);
                int totalIdx = 0;

                foreach (Result result in postSetResults)
                {
                    if (result.role != role)
                        continue;

                    Tuple2 v = getPresetPosition(role, totalIdx++, total);
                    result.posx = v.x;
                    result.posy = v.y;
                }
            }

            // The leader is picked only from the trimmed final team.
            SetLeader(postSetResults, presetType, attackType);
            return postSetResults;
        }

        /// <summary>
        /// Fits the team's existing personal tactic entries rather than choosing members: roles
        /// come from battle types, and the computed positions and leader flag are stored on each
        /// matching tactic entry.
        /// </summary>
        public static void makeTeam(MonsterTeamInfo teamInfo)
        {
            PresetType presetType = PresetType.Neutral;

            List<Result> results = new List<Result>();

            int magicCount = 0;
            int physicalCount = 0;

            foreach (var tacticInfo in teamInfo.tactics.personal)
            {
                MonsterInfo child = teamInfo.findMonster(tacticInfo.monsterUid);
                if (child == null)
                    continue;

                Role assignRole;
                MonsterBattleType type = (MonsterBattleType)child.getBattleType();

                if (type == MonsterBattleType.Tanker_Magic || type == MonsterBattleType.Tanker_Melee)
                    assignRole = Role.Tanking;
                else if (type == MonsterBattleType.Supporter_Magic)
                    assignRole = Role.Healing;
                else
                    assignRole = Role.Dealing;

                if (type == MonsterBattleType.Dealer_Magic)
                    magicCount++;

                if (type == MonsterBattleType.Dealer_Physical_Melee || type == MonsterBattleType.Dealer_Physical_Range)
                    physicalCount++;


                results.Add(new Result() { monster = child, role = assignRole });
            }

            // More than three dealers, magical and physical combined, switches the leader priority
            // to an offensive skill.
            if (magicCount + physicalCount > 3)
                presetType = PresetType.Offensive;

            SpecificPresetType specifcType = SpecificPresetType.None;

            // A tie, including zero dealers of both kinds, resolves to Physical.
            if (magicCount > physicalCount)
                specifcType = SpecificPresetType.Magical;
            else
                specifcType = SpecificPresetType.Physical;

            SetLeader(results, presetType, specifcType);

            for (Role role = Role.Tanking; role < Role.Max; role++)
            {
                int total = results.Count(c => c.role == role);
                int totalIdx = 0;

                foreach (Result result in results)
                {
                    if (result.role != role)
                        continue;

                    Tuple2 v = getPresetPosition(role, totalIdx++, total);
                    // Results were built from these tactic entries, so a matching entry is found
                    // for each result.
                    var tacticInfo = teamInfo.tactics.personal.Find(t => t.monsterUid == result.monster._id);
                    tacticInfo.posx = v.x;
                    tacticInfo.posy = v.y;
                    tacticInfo.isLeader = result.leader;
                }

                if (role == Role.Tanking)
                {
                    if (total >= 2)
                        presetType = PresetType.Defensive;
                }
            }
        }

        /// <summary>
        /// Only one result gets leader set. A leader skill whose type matches the priority scores
        /// its level plus 10000, so for example a level-3 priority skill (10003) beats a level-9
        /// skill of another type.
        /// </summary>
        private static void SetLeader(List<Result> results, PresetType presetType, SpecificPresetType attackType)
        {
            var priorityLeaderSkillType = MonsterSkillType.None;

            // Defensive with SpecificPresetType.None matches no branch and leaves the priority at
            // None.
            if (presetType == PresetType.Offensive && attackType == SpecificPresetType.Magical)
                priorityLeaderSkillType = MonsterSkillType.Leader_IncAllMagicDamRate;
            else if (presetType == PresetType.Offensive && attackType == SpecificPresetType.Physical)
                priorityLeaderSkillType = MonsterSkillType.Leader_IncAllPhysicalDamRate;
            else if (presetType == PresetType.Defensive && attackType == SpecificPresetType.Physical)
                priorityLeaderSkillType = MonsterSkillType.Leader_IncAllPhysicalDefRate;
            else if (presetType == PresetType.Defensive && attackType == SpecificPresetType.Magical)
                priorityLeaderSkillType = MonsterSkillType.Leader_IncAllMagicResRate;
            else if (presetType == PresetType.Neutral)
            {
                priorityLeaderSkillType = MonsterSkillType.Leader_IncAllPhysicalDamRate;
            }


            // Starting at 0 with a strict comparison means a skill scoring 0 is never chosen, and
            // on equal scores the earlier result keeps the leader role.
            int maxLeaderSkillLevel = 0;
            Result maxLeaderSkillResult = null;

            results.ForEach((result) =>
            {
                var leaderSkill = result.monster.findLeaderSkill();
                if (leaderSkill == null)
                    return;

                int effectiveSkillLevel = leaderSkill.level;

                if (leaderSkill.skillType == (int)priorityLeaderSkillType)
                    effectiveSkillLevel += 10000;

                if (effectiveSkillLevel > maxLeaderSkillLevel)
                {
                    maxLeaderSkillLevel = effectiveSkillLevel;
                    maxLeaderSkillResult = result;
                }
            });

            if (maxLeaderSkillResult != null)
                maxLeaderSkillResult.leader = true;
        }

        /// <summary>
        /// Returns a column chosen by role and a row chosen by the member's index within that
        /// role's count. Example: two tanks get (5,2) and (5,4); three dealers get (3,1), (3,3) and
        /// (3,5).
        /// </summary>
        static Tuple2 getPresetPosition(Role role, int index, int total)
        {
            // More than six members of one role, or an index past the count, yields (0,0) instead
            // of reading outside the row table.
            if (total > 6 || index >= total)
                return new Tuple2(0, 0);

            int verticalOffset = ((int)role) * 2 + 1;

            // Indexed by Role: tanks in column 5, dealers in column 3, healers in column 1.
            int[] horizontalTable = { 5, 3, 1 };
            int[][] verticalTable = { new int[] { 3 },
                        new int[] { 2, 4 },
                        new int[] { 1, 3, 5 },
                        new int[] { 1, 2, 4, 5 },
                        new int[] { 1, 2, 3, 4, 5 },
                        new int[] { 0, 1, 2, 4, 5, 6 } };

            return new Tuple2(horizontalTable[(int)role], verticalTable[total - 1][index]);
        }

        /// <summary>
        /// Holds, for each role, monsters ranked best first, with separate rankings for physical
        /// and magical play.
        /// </summary>
        class TeamData
        {
            List<MonsterInfo>[] physicalList = new List<MonsterInfo>[(int)Role.Max];
            List<MonsterInfo>[] magicalList = new List<MonsterInfo>[(int)Role.Max];

            public TeamData(MonsterTeamInfo teamInfo)
            {
                // This runs before any Order call, so the ability values read by the rating
                // functions come after it.
                teamInfo.monsters.ForEach((m) => m.applyAndCalcAll(null, true, true, true, true, true));

                this.physicalList[(int)Role.Tanking] = Order(Role.Tanking, SpecificPresetType.Physical, teamInfo.monsters);
                this.physicalList[(int)Role.Dealing] = Order(Role.Dealing, SpecificPresetType.Physical, teamInfo.monsters);
                this.physicalList[(int)Role.Healing] = Order(Role.Healing, SpecificPresetType.Physical, teamInfo.monsters);

                this.magicalList[(int)Role.Tanking] = Order(Role.Tanking, SpecificPresetType.Magical, teamInfo.monsters);
                this.magicalList[(int)Role.Dealing] = Order(Role.Dealing, SpecificPresetType.Magical, teamInfo.monsters);
                // getHealing ignores the physical/magical type, so the magical healing ranking
                // reuses the same list instance as the physical one.
                this.magicalList[(int)Role.Healing] = this.physicalList[(int)Role.Healing];
            }

            /// <summary>
            /// A negative rating excludes a monster from the ranking.
            /// </summary>
            float getTanking(MonsterInfo monster, SpecificPresetType specific)
            {
                if (monster.isOffering())
                    return -1.0f;

                int healAbility = monster.getAbility(MonsterAbilityType.Heal);
                // Healers return 0 rather than a negative value, so they stay in the tank ranking
                // but sit below any monster with a positive rating.
                if (healAbility > 0)
                    return 0.0f;

                int rateValue = 0;
                if (specific == SpecificPresetType.Physical)
                    rateValue = monster.getAbility(MonsterAbilityType.Defense);
                else
                    rateValue = monster.getAbility(MonsterAbilityType.Intelligence);

                // The 10000 bonus puts tanker battle types ahead of other monsters whose defense
                // or intelligence is below it.
                if (monster.getBattleType() == (int)MonsterBattleType.Tanker_Melee || monster.getBattleType() == (int)MonsterBattleType.Tanker_Magic)
                    rateValue += 10000;

                return rateValue;
            }

            /// <summary>
            /// Rates a dealer by the attack power the battle parameters compute for the monster,
            /// magical or physical; offering monsters are excluded.
            /// </summary>
            float getDealing(MonsterInfo monster, SpecificPresetType specific)
            {
                if (monster.isOffering())
                    return -1.0f;

                return BalanceManager.getBattleParameter().calcMonsterAttackPower(monster, specific == SpecificPresetType.Magical);
            }

            /// <summary>
            /// Only monsters with a positive heal ability get a non-negative rating, so every other
            /// monster is left out of the healing ranking.
            /// </summary>
            float getHealing(MonsterInfo monster, SpecificPresetType specific)
            {
                if (monster.isOffering())
                    return -1.0f;

                int healAbility = monster.getAbility(MonsterAbilityType.Heal);
                if (healAbility <= 0)
                    return -1.0f;

                return healAbility;
            }


            /// <summary>
            /// Picks the rating function by the role's index, copies the list so the team's own
            /// list is left unchanged, drops negative ratings and sorts in descending order.
            /// </summary>
            List<MonsterInfo> Order(Role role, SpecificPresetType specific, List<MonsterInfo> list)
            {
                Func<MonsterInfo, SpecificPresetType, float>[] rateFuncTable = { getTanking, getDealing, getHealing };
                Func<MonsterInfo, SpecificPresetType, float> rateFunc = rateFuncTable[(int)role];
                Comparison<MonsterInfo> comparison = (MonsterInfo lhs, MonsterInfo rhs) =>
                {
                    return rateFunc(rhs, specific).CompareTo(rateFunc(lhs, specific));
                };

                var orderedList = new List<MonsterInfo>(list);
                orderedList.RemoveAll((m) => rateFunc(m, specific) < 0);
                // List.Sort is not stable, so monsters with equal ratings can end up in any order.
                orderedList.Sort(comparison);

                return orderedList;
            }

            /// <summary>
            /// Returns the first monster in the ranked list whose id is not in results; nothing is
            /// taken out of the list, because the exclusion comes only from results.
            /// </summary>
            public MonsterInfo Pop(Role order, SpecificPresetType specificType, List<Result> results)
            {
                // Any type other than Physical, including None, reads the magical ranking.
                List<MonsterInfo> monsters = specificType == SpecificPresetType.Physical ? this.physicalList[(int)order] : this.magicalList[(int)order];
                if (monsters.Count == 0)
                    return null;

                foreach (var monster in monsters)
                {
                    if (results.Exists((c) => c.monster._id == monster._id))
                        continue;

                    return monster;
                }

                return null;
            }
        }
    }
}
