// Stand-in for the game server's event requests: the service events of its data (ServiceEvents.json beside it: stage
// events, event areas, banners, purchase bonuses, login gifts), the dungeon schedules that the server keeps in its
// state (none is a valid answer), the login gift's daily mail, and the game events (GameEventInfo) a team has finished.
using System;
using System.Collections.Generic;
using System.IO;
using Core;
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

        // The service events not yet over (the client picks those running and of its type).
        internal static List<ServiceEventScheduleSchema> Running()
        {
            long now = TimeUtil.GetCurrentTick();
            string text = File.ReadAllText(Server.DataFile("ServiceEvents.json"));
            return Serialize.deserializeListFromJson<ServiceEventScheduleSchema>(text).FindAll(e => e.endDate > now);
        }

        // curTick: the server's time (ms); events: the service events not yet over; dungeonSchedules: the week days and
        // hours each dungeon area opens.
        JsonData GetStageEventList(Call call)
        {
            State state = server.State;
            state.Account(call);
            JsonData res = new JsonData();
            res["curTick"] = TimeUtil.GetCurrentTick();
            res["events"] = Running().toJson();
            res["dungeonSchedules"] = state.dungeonSchedules.toJson();
            return res;
        }

        // The event is finished for the team (its data gives no reward): newCrystal is the team's crystal.
        JsonData CompleteGameEvent(Call call)
        {
            MonsterTeamScheme team = server.State.Team(call);
            team.findGameEvent(call.Body.OptInt("gameEventId")).completed = true;
            JsonData res = new JsonData();
            res["newCrystal"] = team.crystal;
            return res;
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
                ServiceEventDataSchema data = gift.data;
                MailSchema mail = new MailSchema
                {
                    mailUid = server.State.NewMailUid(), sender = "GM", mailType = (int)MailType.Gift, eventType = gift.eventType,
                    title = data.eventTitle, message = data.eventMessage, gold = data.giftGold, crystal = data.giftCrystal,
                    honorPoint = data.giftHonorPoint, energy = data.giftEnergy, clearCard = data.giftClearCard, fastPlay = data.giftFastPlay,
                    itemType = data.giftItemType, itemNum = data.giftItemNum, monsterGrade = data.giftMonsterGrade,
                    monsterRaceType = data.giftMonsterRaceType, monsterRoleType = data.giftMonsterRoleType,
                };
                team.mailList.Add(mail);
                sent.Add(mail);
            }
            res["curTick"] = now;
            res["sentMails"] = sent.toJson();
            return res;
        }
    }
}
