// Stand-in for the game server's pub requests: a monster drawn with the roulettes of the balance data
// (MonsterParameter: honor, crystal, 3-5 star, the free ones whose price is the wait between two free draws), made by
// the game's own MonsterGenerator from the server's seed (a crystal draw counted by AchievementUpdater_Store); the ten
// draws, their guaranteed last roulette and their ten hires so counted; the treasure box's gold draws (free ones a day,
// a wait between two), whose prizes Pub.json beside the server lists.
using System;
using System.Collections.Generic;
using System.IO;
using Core;
using JsonFx.Json;
using LitJson;

namespace GameServer
{
    class Pub
    {
        readonly Server server;
        readonly Random random = new Random();

        public Pub(Server server)
        {
            this.server = server;
            server.Handle(RequestType.GotchaMonster, GotchaMonster);
            server.Handle(RequestType.GetGotcha10Info, GetGotcha10Info);
            server.Handle(RequestType.Gotcha10, Gotcha10);
            server.Handle(RequestType.GetGoldGotchaInfo, GetGoldGotchaInfo);
            server.Handle(RequestType.GoldGotcha, GoldGotcha);
            server.Handle(RequestType.GoldGotcha10, GoldGotcha10);
        }

        State state { get { return server.State; } }

        static PubData Data()
        {
            return JsonReader.Deserialize<PubData>(File.ReadAllText(Server.DataFile("Pub.json")));
        }

        // lastRouletteInfo: the roulette of the ten draws' last one, which guarantees its grade; its price is the ten's.
        JsonData GetGotcha10Info(Call call)
        {
            JsonData res = new JsonData();
            res["lastRouletteInfo"] = Data().gotcha10.toJson();
            return res;
        }

        // Nine draws of the crystal roulette and the last of the ten's own, for the ten's price.
        JsonData Gotcha10(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            MonsterRouletteInfo last = Data().gotcha10;
            if (team.crystal < last.price)
                throw new ServerError("NotEnoughCrystal", last.price.ToString());
            team.crystal -= last.price;
            Reward.RewardInfo reward = new Reward.RewardInfo();     // ten monsters hired by crystal
            new AchievementUpdater_Store(AchievementTaskType.HireMonsterByCrystal, 10).Update(team, ref reward);
            JsonData monsters = new JsonData(JsonType.Array);
            for (int i = 0; i < 10; i++)
                monsters.Add(state.AddMonster(team, new MonsterGenerator(random.Next())
                    .gotchaMonster(i < 9 ? BalanceManager.getMonsterParameter().crystalRangeRouletteInfo : last, 0)).toJson());
            JsonData res = new JsonData();
            Rewards.Apply(state, team, reward, 0, res);
            res["newCrystal"] = team.crystal;
            res["monsters"] = monsters;
            return res;
        }

        // gotchaType: GotchaType. A free draw waits its roulette's price (ms) after the last one; the others cost it.
        JsonData GotchaMonster(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            MonsterParameter parameter = BalanceManager.getMonsterParameter();
            GotchaType type = (GotchaType)call.Body.OptInt("gotchaType");
            MonsterRouletteInfo roulette;
            Reward.RewardInfo reward = new Reward.RewardInfo();     // a crystal draw's count in the achievements and daily quests
            long now = TimeUtil.GetCurrentTick();
            switch (type)
            {
                case GotchaType.GotchaByFreeHonor:
                    roulette = parameter.freeHonorRouletteInfo;
                    if (now - team.lastFreeHonorGotchaTime < roulette.price)
                        throw new ServerError("NotYetFreeGotcha", team.lastFreeHonorGotchaTime.ToString());
                    team.lastFreeHonorGotchaTime = now;
                    break;
                case GotchaType.GotchaByFreeCrystal:
                    roulette = parameter.freeCrystalRouletteInfo;
                    if (now - team.lastFreeCrystalGotchaTime < roulette.price)
                        throw new ServerError("NotYetFreeGotcha", team.lastFreeCrystalGotchaTime.ToString());
                    team.lastFreeCrystalGotchaTime = now;
                    break;
                case GotchaType.GotchaByHonorPoint:
                    roulette = parameter.honorPointRangeRouletteInfo;
                    if (team.honorPoint < roulette.price)
                        throw new ServerError("NotEnoughHonorPoint", roulette.price.ToString());
                    team.honorPoint -= roulette.price;
                    break;
                default:
                    roulette = type == GotchaType.GotchaByCrystal3 ? parameter.crystal3StarRouletteInfo
                        : type == GotchaType.GotchaByCrystal4 ? parameter.crystal4StarRouletteInfo
                        : type == GotchaType.GotchaByCrystal5 ? parameter.crystal5StarRouletteInfo : parameter.crystalRangeRouletteInfo;
                    if (team.crystal < roulette.price)
                        throw new ServerError("NotEnoughCrystal", roulette.price.ToString());
                    team.crystal -= roulette.price;
                    new AchievementUpdater_Store(AchievementTaskType.HireMonsterByCrystal, 1).Update(team, ref reward);
                    break;
            }
            MonsterInfo monster = state.AddMonster(team, new MonsterGenerator(random.Next()).gotchaMonster(roulette, 0));

            JsonData res = new JsonData();
            Rewards.Apply(state, team, reward, 0, res);
            res["newCrystal"] = team.crystal;
            res["newHonorPoint"] = team.honorPoint;
            res["newLastFreeHonorGotchaTime"] = team.lastFreeHonorGotchaTime;
            res["newLastFreeCrystalGotchaTime"] = team.lastFreeCrystalGotchaTime;
            res["monster"] = monster.toJson();
            return res;
        }
    
        // The day's free draws: the count resets at midnight; a free draw waits freeWait after the last one.
        GoldGotchaRecord GoldRecord(MonsterTeamScheme team, GoldGotchaData data, long now)
        {
            GoldGotchaRecord record;
            if (!state.goldGotchas.TryGetValue(team._id, out record))
                state.goldGotchas[team._id] = record = new GoldGotchaRecord();
            string day = TimeUtil.ConvertToDateTime(now).ToString("yyyy-MM-dd");
            if (record.day != day)
            {
                record.day = day;
                record.remained = data.freePerDay;
            }
            return record;
        }

        JsonData GoldGotchaAnswer(GoldGotchaRecord record)
        {
            JsonData res = new JsonData();
            res["remainedGoldGotcha"] = record.remained;
            res["nextGoldGotchaTime"] = record.nextTime;
            return res;
        }

        JsonData GetGoldGotchaInfo(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            GoldGotchaData data = Data().goldGotcha;
            long now = TimeUtil.GetCurrentTick();
            JsonData res = GoldGotchaAnswer(GoldRecord(team, data, now));
            res["curTick"] = now;
            res["nextGoldGotchaResetTime"] = TimeUtil.ConvertDateTimeToTick(TimeUtil.ConvertToDateTime(now).Date.AddDays(1));
            res["freeGoldGotchaNumPerDay"] = data.freePerDay;
            res["goldGotchaPrice"] = data.price;
            res["goldGotcha10Price"] = data.price10;
            return res;
        }

        // useFree: one of the day's free draws, refused before its time; else the price in gold.
        JsonData GoldGotcha(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            GoldGotchaData data = Data().goldGotcha;
            long now = TimeUtil.GetCurrentTick();
            GoldGotchaRecord record = GoldRecord(team, data, now);
            if (call.Body.OptBool("useFree"))
            {
                if (record.remained <= 0 || now < record.nextTime)
                    throw new ServerError("NotYetFreeGotcha", record.nextTime.ToString());
                record.remained--;
                record.nextTime = now + data.freeWait;
            }
            else
                PayGold(team, data.price);
            return GoldPrizes(team, data, record, 1);
        }

        JsonData GoldGotcha10(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            GoldGotchaData data = Data().goldGotcha;
            GoldGotchaRecord record = GoldRecord(team, data, TimeUtil.GetCurrentTick());
            PayGold(team, data.price10);
            return GoldPrizes(team, data, record, 10);
        }

        public static void PayGold(MonsterTeamScheme team, int price)
        {
            if (team.gold < price)
                throw new ServerError("NotEnoughGold", price.ToString());
            team.gold -= price;
        }

        // Each draw one prize by its chance: items to the bag, a monster of that race made by the game's generator.
        JsonData GoldPrizes(MonsterTeamScheme team, GoldGotchaData data, GoldGotchaRecord record, int draws)
        {
            server.Balance.Use();
            JsonData items = new JsonData(JsonType.Array), monsters = new JsonData(JsonType.Array), rewards = new JsonData(JsonType.Array);
            int total = 0;
            foreach (GoldPrize prize in data.prizes)
                total += prize.chance;
            for (int i = 0; i < draws; i++)
            {
                int roll = random.Next(total);
                GoldPrize prize = data.prizes.Find(p => (roll -= p.chance) < 0);
                if (prize.type == "monster")
                    monsters.Add(state.AddMonster(team, Sandbox.generateMonster(random.Next(), prize.value, -1)).toJson());
                else
                    items.Add(Rewards.AddItem(state, team, prize.value, prize.count, random.Next()).toJson());
                JsonData reward = new JsonData();
                reward["type"] = prize.type;
                reward["value"] = prize.value;
                reward["count"] = prize.count;
                rewards.Add(reward);
            }
            JsonData res = GoldGotchaAnswer(record);
            res["newGold"] = team.gold;
            res["addedItems"] = items;
            res["addedMonsters"] = monsters;
            res["rewards"] = rewards;
            return res;
        }
    }

    // What the server keeps of a team's treasure box.
    class GoldGotchaRecord
    {
        public string day;
        public int remained;
        public long nextTime;
    }

    class PubData
    {
        public MonsterRouletteInfo gotcha10;
        public GoldGotchaData goldGotcha;
    }

    class GoldGotchaData
    {
        public int freePerDay;
        public int freeWait;
        public int price;
        public int price10;
        public List<GoldPrize> prizes;
    }

    class GoldPrize
    {
        public string type;
        public int value;
        public int count;
        public int chance;
    }
}
