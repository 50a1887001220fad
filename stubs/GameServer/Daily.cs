// Stand-in for the game server's daily requests: the daily roulette of the balance data (BalanceDailyRoulette): one
// chance a day, the picked item sent by mail; the player rankings over the server's teams (battle power, monster
// collection, stage stars); a VIP level's reward (the Vip table's vipRewardList), by mail, once; the daily login
// reward of DailyRewardTable (gold and crystal at once, the rest by mail).
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using LitJson;

namespace GameServer
{
    class Daily
    {
        const int RouletteChancesADay = 1;

        readonly Server server;
        readonly Random random = new Random();

        public Daily(Server server)
        {
            this.server = server;
            server.Handle(RequestType.GetDailyRouletteInfo, GetDailyRouletteInfo);
            server.Handle(RequestType.PickDailyRouletteItem, PickDailyRouletteItem);
            server.Handle(RequestType.GetRankingList, GetRankingList);
            server.Handle(RequestType.ReceiveVipLevelReward, ReceiveVipLevelReward);
            server.Handle(RequestType.GetDailyReward, GetDailyReward);
        }

        State state { get { return server.State; } }

        // items: the roulette's units; expiration: the day's end (ms); remainChances.
        JsonData GetDailyRouletteInfo(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            JsonData items = new JsonData(JsonType.Array);
            foreach (DailyRouletteUnitInfo unit in BalanceManager.getDailyRoulette().dailyRoulette.units)
                items.Add(new DailyRouletteItemSchema { type = unit.type, x = unit.x, y = unit.y, chance = unit.chance }.toJson());
            JsonData res = new JsonData();
            res["items"] = items;
            res["expiration"] = TimeUtil.ConvertDateTimeToTick(DateTime.Today.AddDays(1));
            res["remainChances"] = Chances(team);
            return res;
        }

        // selected: the index of the unit picked by its chance; its reward goes to the team's mail.
        JsonData PickDailyRouletteItem(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            if (Chances(team) <= 0)
                throw new ServerError("NoRouletteChance", team._id);
            List<DailyRouletteUnitInfo> units = BalanceManager.getDailyRoulette().dailyRoulette.units;
            int selected = units.ConvertAll(u => u.chance).select(new MersenneTwister(random.Next()));
            team.dailyRouletteChances--;
            team.mailList.Add(RouletteMail(units[selected], state.NewMailUid()));

            JsonData res = new JsonData();
            res["selected"] = selected;
            res["remainChances"] = team.dailyRouletteChances;
            return res;
        }

        // datas: the teams by the ranking's measure (reqType: battlePowerType, collectionType, stageType), the best first;
        // rank and num: the team's place (1 the first) and measure.
        JsonData GetRankingList(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            string type = call.Get("reqType");
            Func<MonsterTeamScheme, int> measure;
            if (type == "collectionType")
                measure = t => t.monsterCollectionList.Count;
            else if (type == "stageType")
                measure = t => t.stageList.Sum(s => s.ranks.Sum());
            else
                measure = t => t.getBattlePower(t.getMainTactics());
            state.teams.ForEach(t => t.refresh());     // the monsters' stats, from which their battle power comes
            List<MonsterTeamScheme> teams = state.teams.OrderByDescending(measure).ToList();

            JsonData datas = new JsonData(JsonType.Array);
            for (int i = 0; i < teams.Count; i++)
            {
                MonsterTeamScheme t = teams[i];
                JsonData row = new JsonData();
                row["_id"] = i + 1;
                row["teamName"] = t._id;
                row["level"] = t.level;
                row["avatarRaceType"] = t.avatar.raceType;
                row[type == "collectionType" ? "collectMonsterNum" : type == "stageType" ? "stageMax" : "battlePowerMax"] = measure(t);
                row["monsterList"] = t.getMainTactics().personal.ConvertAll(p => t.findMonster(p.monsterUid)).ConvertAll(m => new MonsterInfoForRankSchema
                {
                    monsterUid = m._id, battlePower = m.getBattlePower(), grade = m.grade, level = m.level, raceType = m.raceType, roleType = m.roleType,
                }).toJson();
                datas.Add(row);
            }
            JsonData res = new JsonData();
            res["reqType"] = type;
            res["timestamp"] = TimeUtil.GetCurrentTick();
            res["isNeedRefresh"] = true;
            res["datas"] = datas;
            res["rank"] = teams.IndexOf(team) + 1;
            res["num"] = measure(team);
            return res;
        }

        // The reward of a VIP level the team has reached, once.
        JsonData ReceiveVipLevelReward(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            int level = call.Body.OptInt("vipLevel");
            if (team.vipLevel < level)
                throw new ServerError("NotReachedVipLevel", level.ToString());
            if (team.GetVipRewardState(level))
                throw new ServerError("AlreadyReceived", level.ToString());
            VipReward reward = Shop.BalanceFile<VipTable>("Vip_Zenvalor").vipInfo.Find(v => v.vipLevel == level).vipRewardList;
            team.UpdateVipRewardState(level, true);
            team.mailList.Add(new MailSchema
            {
                mailUid = state.NewMailUid(), sender = "GM", mailType = (int)MailType.Gift, title = "VIP " + level,
                gold = reward.gold, crystal = reward.crystal, clearCard = reward.clearCard, energy = reward.energy,
            });
            return new JsonData();
        }

        // The next day's reward of the table (the first again after the last, or after a day missed), once a day.
        JsonData GetDailyReward(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            long now = TimeUtil.GetCurrentTick();
            long days = team.dailyRewardCounter == 0 ? 2 : (now - team.lastDailyRewardDate) / TimeUtil.kDayToMillisec;
            if (days == 0)
                throw new ServerError("AlreadyReceived", "daily reward");
            int day = days == 1 && team.dailyRewardCounter < BalanceManager.getDailyRewardTable().getMaxDailyReward() ? team.dailyRewardCounter + 1 : 1;
            DailyRewardPresetInfo reward = BalanceManager.getDailyRewardTable().find(day).reward;
            team.dailyRewardCounter = day;
            team.lastDailyRewardDate = now;
            team.gold += reward.gold;
            team.crystal += reward.crystal;

            JsonData body = new JsonData();
            body["newLastDailyRewardDate"] = team.lastDailyRewardDate;
            body["newDailyRewardCounter"] = team.dailyRewardCounter;
            body["newGold"] = team.gold;
            body["newCrystal"] = team.crystal;
            JsonData res = new JsonData();
            res["curTick"] = now;
            res["dailyReward"] = body;
            if (reward.energy > 0 || reward.honorPoint > 0 || reward.fastPlay > 0 || reward.itemType != -1 || reward.monsterGrade != -1)
            {
                MailSchema mail = new MailSchema
                {
                    mailUid = state.NewMailUid(), sender = "GM", mailType = (int)MailType.Gift, title = "Daily reward",
                    energy = reward.energy, honorPoint = reward.honorPoint, fastPlay = reward.fastPlay, itemType = reward.itemType,
                    itemNum = reward.itemNum, monsterGrade = reward.monsterGrade,
                };
                team.mailList.Add(mail);
                res["newMails"] = new List<MailSchema> { mail }.toJson();
            }
            return res;
        }

        // The day's chances, given again on a new day.
        int Chances(MonsterTeamScheme team)
        {
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            string last;
            if (!state.rouletteDays.TryGetValue(team._id, out last) || last != today)
            {
                state.rouletteDays[team._id] = today;
                team.dailyRouletteChances = RouletteChancesADay;
            }
            return team.dailyRouletteChances;
        }

        // A gift mail with the unit's reward (DailyRouletteItemType: y the amount, x the material or the grade).
        static MailSchema RouletteMail(DailyRouletteUnitInfo unit, string mailUid)
        {
            MailSchema mail = new MailSchema { mailUid = mailUid, sender = "GM", mailType = (int)MailType.Gift, title = "Daily roulette" };
            switch ((DailyRouletteItemType)unit.type)
            {
                case DailyRouletteItemType.Gold: mail.gold = unit.y; break;
                case DailyRouletteItemType.Crystal: mail.crystal = unit.y; break;
                case DailyRouletteItemType.Energy: mail.energy = unit.y; break;
                case DailyRouletteItemType.ClearCard: mail.clearCard = unit.y; break;
                case DailyRouletteItemType.Material: mail.itemType = unit.x; mail.itemNum = unit.y; break;
                case DailyRouletteItemType.GotchaByGrade: mail.monsterGotchaGradeMin = mail.monsterGotchaGradeMax = unit.x; break;
                case DailyRouletteItemType.GotchaByRole: mail.monsterRoleType = unit.x; break;
                case DailyRouletteItemType.GotchaByRaceType: mail.monsterRaceType = unit.x; break;
            }
            return mail;
        }
    }
}
