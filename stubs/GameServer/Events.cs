// Stand-in for the game server's event requests: the service events of its data (ServiceEvents.json beside it: stage
// events, event areas, banners, purchase bonuses, login gifts), the dungeon schedules (DungeonSchedules.json) and the
// event areas they open, the login gift's daily mail, and the game events (GameEventInfo) a team has finished, with
// their crystal (GameEventRewards.json).
using System;
using System.Collections.Generic;
using System.IO;
using Core;
using JsonFx.Json;
using LitJson;

namespace GameServer
{
    class Events
    {
        readonly Server server;

        public Events(Server server)
        {
            this.server = server;
            server.Handle(RequestType.GetStageEventList, GetStageEventList);
            server.Handle(RequestType.CompleteGameEvent, CompleteGameEvent);
            server.Handle(RequestType.ParticipateLoginGiftEvent, ParticipateLoginGiftEvent);
        }

        // The service events not yet over (the client picks those running and of its type), with the event area that
        // a dungeon's schedule opens this hour.
        internal static List<ServiceEventScheduleSchema> Running()
        {
            long now = TimeUtil.GetCurrentTick();
            string text = File.ReadAllText(Server.DataFile("ServiceEvents.json"));
            List<ServiceEventScheduleSchema> events = Serialize.deserializeListFromJson<ServiceEventScheduleSchema>(text);
            DateTime today = DateTime.Today;
            foreach (DungeonScheduleSchema schedule in DungeonSchedules())
            {
                if (!ServiceEventWeekDayUtil.hasWeekDay(schedule.weekDay, 1 << (int)today.DayOfWeek))
                    continue;
                for (int n = 0; n + 1 < schedule.hourlyPlans.Count; n += 2)
                {
                    ServiceEventScheduleSchema open = new ServiceEventScheduleSchema
                    {
                        _id = "dungeon-" + schedule.areaId + "-" + today.ToString("yyyyMMdd") + "-" + schedule.hourlyPlans[n],
                        eventType = (int)ServiceEventType.EventArea,
                        startDate = TimeUtil.ConvertDateTimeToTick(today.AddHours(schedule.hourlyPlans[n])),
                        endDate = TimeUtil.ConvertDateTimeToTick(today.AddHours(schedule.hourlyPlans[n + 1])),
                        data = new ServiceEventDataSchema { eventAreaMaxBattleCount = -1 },
                    };
                    open.data.eventAreaIdList.Add(schedule.areaId);
                    if (open.startDate <= now && now < open.endDate)
                        events.Add(open);
                }
            }
            return events.FindAll(e => e.endDate > now);
        }

        // The week days (ServiceEventWeekDayUtil) and hours (from, to, ...) each dungeon area opens.
        static List<DungeonScheduleSchema> DungeonSchedules()
        {
            return Serialize.deserializeListFromJson<DungeonScheduleSchema>(File.ReadAllText(Server.DataFile("DungeonSchedules.json")));
        }

        // curTick: the server's time (ms); events: the service events not yet over; dungeonSchedules: the week days and
        // hours each dungeon area opens.
        JsonData GetStageEventList(Call call)
        {
            server.State.Account(call);
            JsonData res = new JsonData();
            res["curTick"] = TimeUtil.GetCurrentTick();
            res["events"] = Running().toJson();
            res["dungeonSchedules"] = DungeonSchedules().toJson();
            return res;
        }

        // The event is finished for the team; the first time it pays its crystal (GameEventRewards.json beside the server):
        // newCrystal.
        JsonData CompleteGameEvent(Call call)
        {
            MonsterTeamScheme team = server.State.Team(call);
            int id = call.Body.OptInt("gameEventId");
            GameEventSchema done = team.findGameEvent(id);
            EventReward reward = JsonReader.Deserialize<List<EventReward>>(File.ReadAllText(Server.DataFile("GameEventRewards.json"))).Find(r => r.id == id);
            if (!done.completed && reward != null)
                team.crystal += reward.crystal;
            done.completed = true;
            JsonData res = new JsonData();
            res["newCrystal"] = team.crystal;
            return res;
        }

        // The event's gift as a mail.
        internal static MailSchema GiftMail(State state, ServiceEventScheduleSchema gift)
        {
            ServiceEventDataSchema data = gift.data;
            return new MailSchema
            {
                mailUid = state.NewMailUid(), sender = "GM", mailType = (int)MailType.Gift, eventType = gift.eventType,
                title = data.eventTitle, message = data.eventMessage, gold = data.giftGold, crystal = data.giftCrystal,
                honorPoint = data.giftHonorPoint, energy = data.giftEnergy, clearCard = data.giftClearCard, fastPlay = data.giftFastPlay,
                itemType = data.giftItemType, itemNum = data.giftItemNum, monsterGrade = data.giftMonsterGrade,
                monsterRaceType = data.giftMonsterRaceType, monsterRoleType = data.giftMonsterRoleType,
            };
        }

        // Each running login gift event sends its gift as a mail, once a day a team: sentMails; noEvent when none runs.
        JsonData ParticipateLoginGiftEvent(Call call)
        {
            MonsterTeamScheme team = server.State.Team(call);
            long now = TimeUtil.GetCurrentTick();
            List<ServiceEventScheduleSchema> gifts = Running().FindAll(e => e.eventType == (int)ServiceEventType.LoginGiftEvent && e.startDate <= now);
            JsonData res = new JsonData();
            if (gifts.Count == 0)
            {
                res["noEvent"] = true;
                return res;
            }
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            List<MailSchema> sent = new List<MailSchema>();
            foreach (ServiceEventScheduleSchema gift in gifts)
            {
                string key = team._id + "/" + gift._id;
                string last;
                if (server.State.loginGiftDays.TryGetValue(key, out last) && last == today)
                    continue;
                server.State.loginGiftDays[key] = today;
                MailSchema mail = GiftMail(server.State, gift);
                team.mailList.Add(mail);
                sent.Add(mail);
            }
            res["curTick"] = now;
            res["sentMails"] = sent.toJson();
            return res;
        }
    }

    class EventReward
    {
        public int id;
        public int crystal;
    }
}
