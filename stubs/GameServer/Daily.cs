// Stand-in for the game server's daily requests: the daily roulette of the balance data (BalanceDailyRoulette): one
// chance a day, the picked item sent by mail.
using System;
using System.Collections.Generic;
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
