// Stand-in for the game server's colosseum requests: the week's season (its uid the date of its Monday, over at the
// next Monday), a team's score, wins and losses in it and its battles left of the day (StageTable's battleCountPerDay,
// back at midnight); the opponents (the other teams with a defense tactics in the team's colosseum grade, the nearest
// scores first, an empty name where none is left, for which the client makes an AI team); a battle's start and end
// (both sides' scores as the client's StageTable.calcColosseumScore gave them, StageTable's honor point and the coin of
// Colosseum.json beside the server), the battle records of both teams, and the season's ranking.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core;
using JsonFx.Json;
using LitJson;

namespace GameServer
{
    class Colosseum
    {
        readonly Server server;

        public Colosseum(Server server)
        {
            this.server = server;
            server.Handle(RequestType.GetColosseumInfo, GetColosseumInfo);
            server.Handle(RequestType.FindColosseumOpponents, FindColosseumOpponents);
            server.Handle(RequestType.StartColosseumBattle, StartColosseumBattle);
            server.Handle(RequestType.EndColosseumBattle, EndColosseumBattle);
            server.Handle(RequestType.GetTopColosseumRankList, GetTopColosseumRankList);
            server.Handle(RequestType.GetColosseumBattleRecord, GetColosseumBattleRecord);
        }

        State state { get { return server.State; } }

        static ColosseumData Data()
        {
            return JsonReader.Deserialize<ColosseumData>(File.ReadAllText(Server.DataFile("Colosseum.json")));
        }

        internal static DateTime Monday(long now)
        {
            DateTime day = TimeUtil.ConvertToDateTime(now).Date;
            return day.AddDays(-(((int)day.DayOfWeek + 6) % 7));
        }

        static string Season(long now)
        {
            return Monday(now).ToString("yyyyMMdd");
        }

        // The team's record of this season (a new season starts from no score), its battles of the day counted again
        // after midnight.
        ColosseumRecord Record(string teamName, long now)
        {
            ColosseumRecord record;
            if (!state.colosseum.TryGetValue(teamName, out record))
                state.colosseum[teamName] = record = new ColosseumRecord();
            if (record.season != Season(now))
            {
                record.season = Season(now);
                record.score = record.win = record.lose = 0;
            }
            if (now >= record.nextBattleCountResetTime)
            {
                record.remainBattleCount = BalanceManager.getStageTable().colosseumCommonInfo.battleCountPerDay;
                record.nextBattleCountResetTime = TimeUtil.ConvertDateTimeToTick(TimeUtil.ConvertToDateTime(now).Date.AddDays(1));
            }
            return record;
        }

        // A team's score of this season (none before its first).
        int Score(string teamName, long now)
        {
            ColosseumRecord record;
            return state.colosseum.TryGetValue(teamName, out record) && record.season == Season(now) ? record.score : 0;
        }

        // The season's teams that have fought (attacking or attacked), the highest score first.
        List<string> Ranking(long now)
        {
            return state.colosseum.Where(r => r.Value.season == Season(now) && r.Value.win + r.Value.lose > 0)
                .OrderByDescending(r => r.Value.score).Select(r => r.Key).ToList();
        }

        static TeamTacticsInfo Defense(MonsterTeamScheme team)
        {
            return team.tacticsList.Find(t => t.tacticsUid == TeamTacticsInfo.ColosseumDefUid && t.personal.Count > 0);
        }

        static int Power(MonsterTeamScheme team)
        {
            team.refresh();     // the monsters' stats, from which their battle power comes
            return team.getBattlePower(Defense(team) ?? team.getMainTactics());
        }

        static int Grade(int score)
        {
            return BalanceManager.getStageTable().getColosseumGrade(score);
        }

        JsonData GetColosseumInfo(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            long now = TimeUtil.GetCurrentTick();
            ColosseumRecord record = Record(team._id, now);
            List<string> ranking = Ranking(now);
            JsonData res = new JsonData();
            res["curTick"] = now;
            res["curColosseumUid"] = record.season;
            res["nextColosseumResetTime"] = TimeUtil.ConvertDateTimeToTick(Monday(now).AddDays(7));
            res["nextBattleCountResetTime"] = record.nextBattleCountResetTime;
            res["remainBattleCount"] = record.remainBattleCount;
            res["nextBattleTime"] = 0;
            res["rank"] = ranking.IndexOf(team._id) + 1;
            res["score"] = record.score;
            res["totalUser"] = ranking.Count;
            return res;
        }

        // The body: an opponent each of Colosseum.json's places.
        JsonData FindColosseumOpponents(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            long now = TimeUtil.GetCurrentTick();
            int score = Record(team._id, now).score, count = Data().opponents;
            List<ColosseumOpponentInfo> opponents = state.teams
                .Where(t => t._id != team._id && Defense(t) != null && Grade(Score(t._id, now)) == Grade(score))
                .OrderBy(t => Math.Abs(Score(t._id, now) - score)).Take(count)
                .Select(t => new ColosseumOpponentInfo
                    { avatar = t.avatar, name = t._id, grade = Grade(Score(t._id, now)), level = t.level, power = Power(t) })
                .ToList();
            while (opponents.Count < count)
                opponents.Add(new ColosseumOpponentInfo { name = string.Empty });
            return opponents.toJson();
        }

        // A battle of the day's, in this season, against a team with a defense tactics (or the client's AI team).
        JsonData StartColosseumBattle(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            long now = TimeUtil.GetCurrentTick();
            ColosseumRecord record = Record(team._id, now);
            if (call.Get("colosseumUid") != record.season)
                throw new ServerError("Colosseum_SeasonIsOver", call.Get("colosseumUid"));
            if (record.remainBattleCount <= 0)
                throw new ServerError("Colosseum_NoBattleLeft", record.nextBattleCountResetTime.ToString());
            string opponent = call.Get("opponentTeamName");
            if (opponent != "AI" && !state.teams.Exists(t => t._id == opponent && Defense(t) != null))
                throw new ServerError("NoSuchTeam", opponent);
            record.remainBattleCount--;
            JsonData res = new JsonData();
            res["randSeed"] = state.NewBattleSeed(call);
            res["curTick"] = now;
            return res;
        }

        // Both sides' scores and records; the attacker's honor point and coin, its rank and new score.
        JsonData EndColosseumBattle(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            long now = TimeUtil.GetCurrentTick();
            bool isWin = call.Body.OptBool("isWin");
            string opponent = call.Get("opponentTeamName");
            ColosseumRecord record = Record(team._id, now);
            Count(record, isWin, call.Body.OptInt("addScore"), team._id, opponent);
            if (state.teams.Exists(t => t._id == opponent))
                Count(Record(opponent, now), !isWin, call.Body.OptInt("opponentAddScore"), team._id, opponent);
            int honorPoint = BalanceManager.getStageTable().colosseumHonorPoint, coin = isWin ? Data().winColoCoin : Data().loseColoCoin;
            team.honorPoint += honorPoint;
            team.coloCoin += coin;

            List<string> ranking = Ranking(now);
            int rank = ranking.IndexOf(team._id) + 1;
            JsonData res = new JsonData();
            res["incHonorPoint"] = honorPoint;
            res["newHonorPoint"] = team.honorPoint;
            res["incColoCoin"] = coin;
            res["newColoCoin"] = team.coloCoin;
            res["rank"] = rank;
            res["rankPercentile"] = (double)rank / ranking.Count;
            res["totalScore"] = record.score;
            return res;
        }

        // A battle in a side's record: its score and win or loss (isWin: this side's).
        static void Count(ColosseumRecord record, bool isWin, int addScore, string attacker, string defender)
        {
            record.score += addScore;
            if (isWin)
                record.win++;
            else
                record.lose++;
            record.battles.Insert(0, new ColosseumBattleRecordSchema
            {
                battleTime = TimeUtil.GetCurrentTick(), attackTeamName = attacker, defendTeamName = defender, isWin = isWin, battleScore = addScore,
            });
        }

        // rankList: a page of the season's ranking.
        JsonData GetTopColosseumRankList(Call call)
        {
            state.Team(call);
            server.Balance.Use();
            long now = TimeUtil.GetCurrentTick();
            int limit = call.Body.OptInt("limitCount");
            List<ColosseumRankInfo> list = new List<ColosseumRankInfo>();
            foreach (string name in Ranking(now).Skip((call.Body.OptInt("pageNo") - 1) * limit).Take(limit))
            {
                MonsterTeamScheme ranked = state.teams.Find(t => t._id == name);
                ColosseumRecord record = state.colosseum[name];
                list.Add(new ColosseumRankInfo
                {
                    name = name, level = ranked.level, power = Power(ranked), score = record.score, grade = Grade(record.score),
                    win = record.win, lose = record.lose,
                });
            }
            JsonData res = new JsonData();
            res["rankList"] = list.toJson();
            return res;
        }

        // colosseumBattleRecord: the team's battles, attacked or attacking, the last first.
        JsonData GetColosseumBattleRecord(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            JsonData res = new JsonData();
            res["colosseumBattleRecord"] = Record(team._id, TimeUtil.GetCurrentTick()).battles.toJson();
            return res;
        }
    }

    // What the server keeps of a team in the colosseum.
    class ColosseumRecord
    {
        public string season;
        public int score;
        public int win;
        public int lose;
        public int remainBattleCount;
        public long nextBattleCountResetTime;
        public List<ColosseumBattleRecordSchema> battles = new List<ColosseumBattleRecordSchema>();
    }

    class ColosseumData
    {
        public int opponents;
        public int winColoCoin;
        public int loseColoCoin;
    }
}
