// Stand-in for the game server's activity requests (the Camp's activity panel), from the balance data's
// Activity_Zenvalor.json: the month's sign-in (a reward a day signed, a second one for VIP levels at the day's "vip"),
// the rewards of the days the team has logged in, and the limit-time activities ("continueLogin": days logged in).
// Gold and crystal are given at once, the rest by mail; a limit-time activity's rewards all by mail, as its panel says.
using System;
using System.Collections.Generic;
using System.IO;
using JsonFx.Json;
using LitJson;
using UnityEngine;

namespace GameServer
{
    class Activities
    {
        readonly Server server;

        public Activities(Server server)
        {
            this.server = server;
            server.Handle(RequestType.GetAllActivityEntry, GetAllActivityEntry);
            server.Handle(RequestType.GetActivityDetailInfo, GetActivityDetailInfo);
            server.Handle(RequestType.ReceiveSignInReward, ReceiveSignInReward);
            server.Handle(RequestType.ReceiveLoginReward, ReceiveLoginReward);
            server.Handle(RequestType.ReceiveLimitTimeActivity, ReceiveLimitTimeActivity);
        }

        State state { get { return server.State; } }

        JsonData GetAllActivityEntry(Call call)
        {
            state.Team(call);
            JsonData res = new JsonData();
            res["activityList"] = new List<string> { "signInReward", "loginReward", "limitTimeActivity" }.toJson();
            return res;
        }

        JsonData GetActivityDetailInfo(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            Record record = Of(team);
            JsonData res = new JsonData();
            switch (call.Get("type"))
            {
                case "signInReward":
                    SignIn(res, record);
                    break;
                case "loginReward":
                    res["loginDay"] = record.loginDays.Count;
                    res["receivedRewardDay"] = record.receivedLoginDays.toJson();
                    break;
                case "limitTimeActivity":
                    List<LimitTimeActivityElemSchema> datas = new List<LimitTimeActivityElemSchema>();
                    foreach (Activity a in Data().limitTimeActivity)
                        datas.Add(new LimitTimeActivityElemSchema { id = a.activityId, type = a.type, state = LimitState(record, a) });
                    res["datas"] = datas.toJson();
                    break;
            }
            return res;
        }

        // Today's sign-in: the month's next reward, a second time for a team of the day's VIP level.
        JsonData ReceiveSignInReward(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            Record record = Of(team);
            bool vipDay;
            ActivityReward reward = TodaysSignIn(record, out vipDay);
            if (record.signedToday && (record.vipSignedToday || !vipDay || team.vipLevel < reward.vip))
                throw new ServerError("AlreadyReceived", "sign-in");
            if (record.signedToday)
                record.vipSignedToday = true;
            else
            {
                record.signedToday = true;
                record.signInDays++;
            }
            JsonData res = new JsonData();
            Give(team, reward, "Sign-in");
            SignIn(res, record);
            res["gold"] = team.gold;
            res["crystal"] = team.crystal;
            return res;
        }

        // The reward of a login day the team has reached, once.
        JsonData ReceiveLoginReward(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            Record record = Of(team);
            int day = call.Body.OptInt("receiveDay");
            Activity login = Data().loginReward.Find(l => l.loginDay == day);
            if (login == null || record.loginDays.Count < day)
                throw new ServerError("NotReachedLoginDay", day.ToString());
            if (record.receivedLoginDays.Contains(day))
                throw new ServerError("AlreadyReceived", day.ToString());
            record.receivedLoginDays.Add(day);
            login.reward.ForEach(r => Give(team, r, "Login reward"));
            JsonData res = new JsonData();
            res["receiveDay"] = day;
            res["gold"] = team.gold;
            res["crystal"] = team.crystal;
            return res;
        }

        // state: -1 received, -2 to receive, else the progress.
        JsonData ReceiveLimitTimeActivity(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            Record record = Of(team);
            Activity activity = Data().limitTimeActivity.Find(a => a.activityId == call.Body.OptInt("activityId"));
            if (activity == null || LimitState(record, activity) != -2)
                throw new ServerError("NotReachedActivity", call.Get("activityId"));
            record.receivedActivities.Add(activity.activityId);
            activity.reward.ForEach(r => Give(team, r, "Activity reward", true));
            JsonData res = new JsonData();
            res["activityId"] = activity.activityId;
            res["state"] = -1;
            return res;
        }

        // The team's record, with today counted as a day logged in and a new month's sign-in started.
        Record Of(MonsterTeamScheme team)
        {
            Record record;
            if (!state.activities.TryGetValue(team._id, out record))
                state.activities[team._id] = record = new Record();
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            if (!record.loginDays.Contains(today))
                record.loginDays.Add(today);
            if (record.signInMonth != DateTime.Today.Month)
            {
                record.signInMonth = DateTime.Today.Month;
                record.signInDays = 0;
            }
            if (record.lastDay != today)
            {
                record.lastDay = today;
                record.signedToday = record.vipSignedToday = false;
            }
            return record;
        }

        static void SignIn(JsonData res, Record record)
        {
            res["loginTimes"] = record.signInDays;
            res["month"] = record.signInMonth;
            res["isReceivedSignInReward"] = record.signedToday;
            res["isVipReceivedSignInReward"] = record.vipSignedToday;
        }

        ActivityReward TodaysSignIn(Record record, out bool vipDay)
        {
            List<ActivityReward> month = Data().signInReward.Find(m => m.month == record.signInMonth).reward;
            ActivityReward reward = month[Math.Min(record.signedToday ? record.signInDays - 1 : record.signInDays, month.Count - 1)];
            vipDay = reward.vip > 0;
            return reward;
        }

        static int LimitState(Record record, Activity activity)
        {
            if (record.receivedActivities.Contains(activity.activityId))
                return -1;
            int progress = activity.type == "continueLogin" ? record.loginDays.Count : 0;
            return progress >= activity.condition ? -2 : progress;
        }

        void Give(MonsterTeamScheme team, ActivityReward reward, string title, bool byMail = false)
        {
            if (reward.rewardType == "gold" && !byMail)
                team.gold += reward.rewardNum;
            else if (reward.rewardType == "crystal" && !byMail)
                team.crystal += reward.rewardNum;
            else
            {
                MailSchema mail = new MailSchema { mailUid = state.NewMailUid(), sender = "GM", mailType = (int)MailType.Gift, title = title };
                if (reward.rewardType == "gold") mail.gold = reward.rewardNum;
                else if (reward.rewardType == "crystal") mail.crystal = reward.rewardNum;
                else if (reward.rewardType == "energy") mail.energy = reward.rewardNum;
                else if (reward.rewardType == "honorPoint") mail.honorPoint = reward.rewardNum;
                else if (reward.rewardType == "item") { mail.itemType = reward.rewardId; mail.itemNum = reward.rewardNum; }
                else if (reward.rewardType == "monster") mail.monsterGrade = reward.rewardNum;
                team.mailList.Add(mail);
            }
        }

        static ActivityData Data()
        {
            return JsonReader.Deserialize<ActivityData>(File.ReadAllText(Path.Combine(EngineHost.ResourcesRoot, "Resources", "Text", "BalanceData",
                "Activity_Zenvalor.json")));
        }
    }

    // What the server keeps of a team's activities.
    class Record
    {
        public List<string> loginDays = new List<string>();
        public List<int> receivedLoginDays = new List<int>();
        public List<int> receivedActivities = new List<int>();
        public int signInMonth;
        public int signInDays;
        public string lastDay;
        public bool signedToday;
        public bool vipSignedToday;
    }

    class ActivityData
    {
        public List<Month> signInReward;
        public List<Activity> loginReward;
        public List<Activity> limitTimeActivity;
    }

    class Month
    {
        public int month;
        public List<ActivityReward> reward;
    }

    class Activity
    {
        public int loginDay;
        public int activityId;
        public string type;
        public int condition;
        public List<ActivityReward> reward;
    }

    class ActivityReward
    {
        public int day;
        public string rewardType;
        public int rewardId;
        public int rewardNum;
        public int vip;
    }
}
