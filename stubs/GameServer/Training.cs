// Stand-in for the game server's training center: strengthen with an exp potion or with monsters (the exp of
// Reward.createStrengthen; the offered monsters' exp and gold by StrengthenInfos_Zenvalor, as MercSelectListWidget
// reckons them), evolve (MonsterParameter's evolution table), mix and reborn (the game's MonsterGenerator),
// remodel (remodel points recharged as Session.UpdateRemodelPoint does), transcend, reshape (a seed kept until
// confirmed or cancelled; reshape points back after reshapeInfo.resetTime) and promote (PromoteInfo's materials).
// What the client checks is refused: not enough gold, crystal, points or materials, a maximum reached.
using System.Collections.Generic;
using System.IO;
using Core;
using LitJson;
using UnityEngine;

namespace GameServer
{
    class Training
    {
        readonly Server server;
        readonly System.Random random = new System.Random();
        readonly JsonData strengthenInfos;

        public Training(Server server)
        {
            this.server = server;
            strengthenInfos = JsonMapper.ToObject(File.ReadAllText(Path.Combine(EngineHost.ResourcesRoot, "Resources", "Text", "BalanceData",
                "StrengthenInfos_Zenvalor.json")))["strengthenInfos"];
            server.Handle(RequestType.StrengthenMonster, StrengthenMonster);
            server.Handle(RequestType.StrengthenMonsterWithMonster, StrengthenMonsterWithMonster);
            server.Handle(RequestType.EvolutionMonster, EvolutionMonster);
            server.Handle(RequestType.MixMonster, MixMonster);
            server.Handle(RequestType.RebornMonster, RebornMonster);
            server.Handle(RequestType.RemodelMonster, RemodelMonster);
            server.Handle(RequestType.TranscendMonster, TranscendMonster);
            server.Handle(RequestType.ReshapeMonster, ReshapeMonster);
            server.Handle(RequestType.ConfirmReshapeMonster, ConfirmReshapeMonster);
            server.Handle(RequestType.CancelReshapeMonster, CancelReshapeMonster);
            server.Handle(RequestType.UpdateReshapePoint, UpdateReshapePoint);
            server.Handle(RequestType.PromoteMonster, PromoteMonster);
        }

        State state { get { return server.State; } }

        MonsterInfo Monster(MonsterTeamScheme team, string uid)
        {
            MonsterInfo monster = team.findMonster(uid);
            if (monster == null)
                throw new ServerError("NoSuchMonster", uid);
            return monster;
        }

        // The monsters offered up: the team's own, never the trained one, the avatar or a locked one.
        List<MonsterInfo> Offerings(MonsterTeamScheme team, MonsterInfo main, JsonData uids)
        {
            List<MonsterInfo> offerings = new List<MonsterInfo>();
            for (int i = 0; uids != null && i < uids.Count; i++)
            {
                MonsterInfo monster = Monster(team, (string)uids[i]);
                if (monster == main || monster._id == team.avatar.monsterUid || monster.isLocked || offerings.Contains(monster))
                    throw new ServerError("BadRequest", monster._id);
                offerings.Add(monster);
            }
            return offerings;
        }

        static void Pay(MonsterTeamScheme team, int gold, int crystal)
        {
            if (team.gold < gold)
                throw new ServerError("NotEnoughGold", gold.ToString());
            if (team.crystal < crystal)
                throw new ServerError("NotEnoughCrystal", crystal.ToString());
            team.gold -= gold;
            team.crystal -= crystal;
        }

        // The upgrade achievements of that task type (AchievementTaskType's name) a training moves on.
        static Reward.RewardInfo Upgraded(MonsterTeamScheme team, string taskType)
        {
            Reward.RewardInfo reward = new Reward.RewardInfo();
            new AchievementUpdater_Upgrade(taskType).Update(team, ref reward);
            return reward;
        }

        // The exp gained (Reward.createStrengthen*) applied to the kept monster; the answer's level and exp keys.
        JsonData Strengthened(MonsterTeamScheme team, MonsterInfo monster, int gainExp, bool withMonsters)
        {
            if (monster.level >= monster.maxLevel)
                throw new ServerError("MaxLevel", monster._id);
            Reward.RewardInfo reward = new Reward.RewardInfo();
            if (withMonsters)
                Reward.createStrengthenExtResultInfo(team, monster._id, monster.grade, monster.level, monster.maxLevel, monster.exp, gainExp, 0, ref reward);
            else
                Reward.createStrengthenResultInfo(team, monster._id, monster.grade, monster.level, monster.maxLevel, monster.exp, gainExp, 0, ref reward);
            JsonData res = new JsonData();
            Rewards.Apply(state, team, reward, 0, res);
            res["newLevel"] = monster.level;
            res["newExp"] = monster.exp;
            res["incExp"] = reward.monsterExps[0].gainExp;
            return res;
        }

        JsonData StrengthenMonster(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            MonsterInfo monster = Monster(team, call.Get("monsterUid"));
            ItemSchema item = team.inventory.Find(i => i.itemUid == call.Get("itemUid"));
            server.Balance.Use();
            ItemInfo info = item == null ? null : BalanceManager.getItemTable().findItem(item.itemType);
            if (info == null || info.kindType != (int)ItemKindType.ExpPotion)
                throw new ServerError("NotEnoughItem", call.Get("itemUid"));
            JsonData res = Strengthened(team, monster, info.expAmount, false);
            res["removedItem"] = Bag.Take(team, item, 1);
            return res;
        }

        // Each offered monster's exp and gold by its grade's row (a strengthen mob's exp doubled, another offering
        // mob's none), as MercSelectListWidget.calcStrengthenGainExp and calcStrengthenCost reckon them.
        JsonData StrengthenMonsterWithMonster(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            MonsterInfo monster = Monster(team, call.Get("monsterUid"));
            List<MonsterInfo> offerings = Offerings(team, monster, call.Body.OptArray("offeringMonsterUids"));
            int exp = 0, gold = 0;
            foreach (MonsterInfo offering in offerings)
            {
                if (team.isInTactics(offering._id))
                    throw new ServerError("MonsterInTactics", offering._id);
                JsonData row = offering.grade < strengthenInfos.Count ? strengthenInfos[offering.grade] : null;
                if (row == null)
                    continue;
                int value = (int)row["basicValue"] + (offering.level - 1) * (int)row["lvParameter"];
                if (!MonsterRaceTypeUtil.IsOfferingMob(offering.raceType))
                    exp += value;
                else if (MonsterRaceTypeUtil.IsStrengthenMob(offering.raceType))
                    exp += 2 * value;
                gold += (int)row["needGold"];
            }
            Pay(team, gold, 0);
            JsonData res = Strengthened(team, monster, exp, true);
            foreach (MonsterInfo offering in offerings)
                team.removeMonster(offering._id);
            res["newGold"] = team.gold;
            return res;
        }

        // Each cost monster of the same grade is one evolution exp; the grade's required number of them evolves it.
        JsonData EvolutionMonster(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            MonsterInfo monster = Monster(team, call.Get("orgMonsterUid"));
            List<MonsterInfo> costs = Offerings(team, monster, call.Body.OptArray("costMonsterUids"));
            server.Balance.Use();
            MonsterParameter parameter = BalanceManager.getMonsterParameter();
            if (monster.grade >= 5)
                throw new ServerError("MaxGrade", monster._id);
            if (monster.level < monster.maxLevel)
                throw new ServerError("NotMaxLevel", monster._id);
            if (costs.Count == 0 || costs.Exists(c => c.grade != monster.grade))
                throw new ServerError("BadRequest", monster._id);
            Pay(team, parameter.getEvolutionCost(monster.grade) * costs.Count, 0);
            foreach (MonsterInfo cost in costs)
                team.removeMonster(cost._id);
            monster.evolutionExp += costs.Count;
            Reward.RewardInfo reward = new Reward.RewardInfo();
            if (monster.evolutionExp >= parameter.getEvolutionRequiredMonsterNum(monster.grade))
            {
                monster.grade++;
                monster.level = 1;
                monster.exp = 0;
                monster.strengthenLevel = 0;
                monster.strengthenFailExp = 0;
                monster.evolutionExp = 0;
                monster.maxLevel = parameter.getMaxMonsterLevel(monster.grade);
                reward = Upgraded(team, "EvolutionMonster");
            }
            JsonData res = new JsonData();
            Rewards.Apply(state, team, reward, 0, res);
            res["newGold"] = team.gold;
            res["newGrade"] = monster.grade;
            res["newExp"] = monster.evolutionExp;
            res["newMaxLevel"] = monster.maxLevel;
            res["incGold"] = 0;
            return res;
        }

        // Two monsters of one grade, each at mixInfo's level, make a monster of the next grade (MonsterGenerator.mixMonster).
        JsonData MixMonster(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            MonsterInfo first = Monster(team, call.Get("firstMonsterUid"));
            MonsterInfo second = Monster(team, call.Get("secondMonsterUid"));
            server.Balance.Use();
            MonsterMixInfo mix = BalanceManager.getMonsterParameter().mixInfo;
            if (first == second || first._id == team.avatar.monsterUid || second._id == team.avatar.monsterUid || first.grade != second.grade
                || MonsterRaceTypeUtil.IsWildMob(second.raceType)
                || first.level < mix.reqLevel || second.level < mix.reqLevel)
                throw new ServerError("BadRequest", first._id);
            MonsterInfo mixed = new MonsterGenerator(random.Next()).mixMonster(first.grade + 1);
            Pay(team, mix.getGoldPrice(first.grade + 1), 0);
            team.removeMonster(first._id);
            team.removeMonster(second._id);
            JsonData res = new JsonData();
            res["newGold"] = team.gold;
            res["newMonster"] = state.AddMonster(team, mixed).toJson();
            return res;
        }

        // A monster of rebornInfo's grade is born again as another race of its grade (MonsterGenerator.rebornMonster).
        JsonData RebornMonster(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            MonsterInfo monster = Monster(team, call.Get("monsterUid"));
            server.Balance.Use();
            MonsterRebornInfo reborn = BalanceManager.getMonsterParameter().rebornInfo;
            if (monster._id == team.avatar.monsterUid || MonsterRaceTypeUtil.IsWildMob(monster.raceType) || monster.grade < reborn.reqGrade
                || monster.strengthenLevel < reborn.reqStrengthenLevel)
                throw new ServerError("BadRequest", monster._id);
            MonsterInfo born = new MonsterGenerator(random.Next()).rebornMonster(monster.raceType, monster.grade);
            Pay(team, 0, reborn.crystalPrice);
            team.removeMonster(monster._id);
            JsonData res = new JsonData();
            res["newCrystal"] = team.crystal;
            res["newMonster"] = state.AddMonster(team, born).toJson();
            return res;
        }

        // One remodel level up to the promotion grade's limit, for remodel points and gold by the current level.
        JsonData RemodelMonster(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            MonsterInfo monster = Monster(team, call.Get("monsterUid"));
            server.Balance.Use();
            MonsterParameter parameter = BalanceManager.getMonsterParameter();
            long now = TimeUtil.GetCurrentTick();
            int max = team.getMaxRemodelPoint();
            long interval = BalanceManager.getTeamParameter().rechargeRemodelPointTime;
            if (team.curRemodelPoint < max && interval > 0)
            {
                long gains = (now - team.lastUseRemodelPointTime) / interval;
                team.curRemodelPoint = (int)System.Math.Min(max, team.curRemodelPoint + gains);
                team.lastUseRemodelPointTime += gains * interval;
            }
            if (monster.remodelLevel >= parameter.getMaxRemodelLevel(monster.promotionGrade))
                throw new ServerError("MaxRemodelLevel", monster._id);
            int points = parameter.calcRemodelPoint(monster.remodelLevel);
            if (team.curRemodelPoint < points)
                throw new ServerError("NotEnoughRemodelPoint", points.ToString());
            Pay(team, parameter.calcRemodelGoldPrice(monster.remodelLevel), 0);
            if (team.curRemodelPoint >= max)
                team.lastUseRemodelPointTime = now;
            team.curRemodelPoint -= points;
            monster.remodelLevel++;
            monster.randSeed = -1;
            JsonData res = new JsonData();
            Rewards.Apply(state, team, Upgraded(team, "RemodelMonster"), 0, res);
            res["newGold"] = team.gold;
            res["newRemodelPoint"] = team.curRemodelPoint;
            res["newLastUseRemodelPointTime"] = team.lastUseRemodelPointTime;
            return res;
        }

        // The next row of the transcend table above the monster's max level, for its gold, crystal and items.
        JsonData TranscendMonster(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            MonsterInfo monster = Monster(team, call.Get("monsterUid"));
            server.Balance.Use();
            MonsterParameter parameter = BalanceManager.getMonsterParameter();
            MonsterTranscendCostInfo cost = parameter.getTranscendCostInfo(monster.maxLevel);
            if (cost == null)
                throw new ServerError("MaxTranscend", monster._id);
            if (monster.grade < parameter.transcendInfo.reqGrade)
                throw new ServerError("BadRequest", monster._id);
            List<ItemSchema> stacks = new List<ItemSchema>();
            foreach (Tuple2 item in cost.costItems)
            {
                ItemSchema stack = team.inventory.Find(i => i.itemType == item.x);
                if (stack == null || stack.numItems < item.y)
                    throw new ServerError("NotEnoughItem", item.x.ToString());
                stacks.Add(stack);
            }
            Pay(team, cost.costGold, cost.costCrystal);
            JsonData removed = new JsonData(JsonType.Array);
            for (int i = 0; i < stacks.Count; i++)
                removed.Add(Bag.Take(team, stacks[i], cost.costItems[i].y));
            monster.maxLevel = cost.maxLevel;
            JsonData res = new JsonData();
            res["newGold"] = team.gold;
            res["newCrystal"] = team.crystal;
            res["removedItems"] = removed;
            res["newMaxLevel"] = monster.maxLevel;
            return res;
        }

        // A reshape costs a reshape point (the first one fills them to the VIP level's maximum) or gold; its seed waits.
        JsonData ReshapeMonster(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            MonsterInfo monster = Monster(team, call.Get("monsterUid"));
            server.Balance.Use();
            MonsterReshapeInfo reshape = BalanceManager.getMonsterParameter().reshapeInfo;
            if (team.lastReshapePointTime == 0)
            {
                team.reshapePoint = BalanceManager.getMonsterParameter().calcMaxReshapePoint(team.vipLevel);
                team.lastReshapePointTime = TimeUtil.GetCurrentTick();
            }
            if (call.Body.OptBool("usePoint") && team.reshapePoint > 0)
                team.reshapePoint--;
            else
                Pay(team, reshape.priceGoldToReshape, 0);
            int seed = random.Next(1, int.MaxValue);
            state.reshapeSeeds[team._id + "/" + monster._id] = seed;
            JsonData res = new JsonData();
            res["curTick"] = TimeUtil.GetCurrentTick();
            res["reshapeRandSeed"] = seed;
            res["newReshapePoint"] = team.reshapePoint;
            res["newLastReshapePointTime"] = team.lastReshapePointTime;
            res["newGold"] = team.gold;
            return res;
        }

        JsonData ConfirmReshapeMonster(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            MonsterInfo monster = Monster(team, call.Get("monsterUid"));
            int seed;
            if (!state.reshapeSeeds.TryGetValue(team._id + "/" + monster._id, out seed) || seed != call.Body.OptInt("randSeed"))
                throw new ServerError("BadRequest", monster._id);
            monster.randSeed = seed;
            state.reshapeSeeds.Remove(team._id + "/" + monster._id);
            return new JsonData();
        }

        JsonData CancelReshapeMonster(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            state.reshapeSeeds.Remove(team._id + "/" + Monster(team, call.Get("monsterUid"))._id);
            return new JsonData();
        }

        JsonData UpdateReshapePoint(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            long now = TimeUtil.GetCurrentTick();
            if (team.lastReshapePointTime != 0 && now >= team.lastReshapePointTime + BalanceManager.getMonsterParameter().reshapeInfo.resetTime)
            {
                team.reshapePoint = BalanceManager.getMonsterParameter().calcMaxReshapePoint(team.vipLevel);
                team.lastReshapePointTime = now;
            }
            JsonData res = new JsonData();
            res["curTick"] = now;
            res["newReshapePoint"] = team.reshapePoint;
            res["newLastReshapePointTime"] = team.lastReshapePointTime;
            return res;
        }

        // The next promotion grade, for its gold and the materials of each of its rows that the monster meets: monsters
        // of the race asked (offered) and items (from the bag).
        JsonData PromoteMonster(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            MonsterInfo monster = Monster(team, call.Get("monsterUid"));
            List<MonsterInfo> offerings = Offerings(team, monster, call.Body.OptArray("offeringMonsterUids"));
            server.Balance.Use();
            PromoteInfo promotion = BalanceManager.getMonsterParameter().getPromotionInfo(monster.promotionGrade + 1);
            if (promotion == null || call.Body.OptInt("targetPromotionGrade") != monster.promotionGrade + 1)
                throw new ServerError("MaxPromotion", monster._id);
            Dictionary<int, int> races = new Dictionary<int, int>();
            List<KeyValuePair<ItemSchema, int>> items = new List<KeyValuePair<ItemSchema, int>>();
            foreach (PromoteMaterial material in promotion.materials)
            {
                if (!material.check(monster))
                    continue;
                foreach (PromotionMaterialElement element in material.materials)
                {
                    if (element.monster)
                    {
                        int race = element.getMonster(monster);
                        races[race] = (races.ContainsKey(race) ? races[race] : 0) + element.num;
                        continue;
                    }
                    ItemSchema stack = team.inventory.Find(i => i.itemType == element.type);
                    if (stack == null || stack.numItems < element.num)
                        throw new ServerError("NotEnoughItem", element.type.ToString());
                    items.Add(new KeyValuePair<ItemSchema, int>(stack, element.num));
                }
            }
            foreach (KeyValuePair<int, int> race in races)
                if (offerings.FindAll(o => o.raceType == race.Key).Count != race.Value)
                    throw new ServerError("NotEnoughMaterial", race.Key.ToString());
            if (offerings.Exists(o => !races.ContainsKey(o.raceType)))
                throw new ServerError("BadRequest", monster._id);
            Pay(team, promotion.gold, 0);
            JsonData removedMonsters = new JsonData(JsonType.Array);
            foreach (MonsterInfo offering in offerings)
            {
                team.removeMonster(offering._id);
                removedMonsters.Add(offering.toJson());
            }
            JsonData removedItems = new JsonData(JsonType.Array);
            foreach (KeyValuePair<ItemSchema, int> item in items)
                removedItems.Add(Bag.Take(team, item.Key, item.Value));
            monster.promotionGrade++;
            JsonData res = new JsonData();
            Rewards.Apply(state, team, Upgraded(team, "PromoteMonster"), 0, res);
            res["removedItems"] = removedItems;
            res["removedMonsters"] = removedMonsters;
            res["newPromotionGrade"] = monster.promotionGrade;
            res["newGold"] = team.gold;
            return res;
        }
    }
}
