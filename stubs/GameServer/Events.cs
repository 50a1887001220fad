// Stand-in for the game server's event requests: the stage events (bonus stages, event areas) and the dungeon
// schedules that the server keeps in its state (none is a valid answer).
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
        }

        // curTick: the server's time (ms); events: the stage events not yet over (the client picks those running);
        // dungeonSchedules: the week days and hours each dungeon area opens.
        JsonData GetStageEventList(Call call)
        {
            State state = server.State;
            state.Account(call);
            long now = TimeUtil.GetCurrentTick();
            JsonData res = new JsonData();
            res["curTick"] = now;
            res["events"] = new JsonData(JsonType.Array);
            foreach (ServiceEventScheduleSchema schedule in state.stageEvents)
            {
                if (schedule.endDate > now)
                    res["events"].Add(JsonMapper.ToObject(Serialize.serializeToJson(schedule)));
            }
            res["dungeonSchedules"] = new JsonData(JsonType.Array);
            foreach (DungeonScheduleSchema schedule in state.dungeonSchedules)
                res["dungeonSchedules"].Add(JsonMapper.ToObject(Serialize.serializeToJson(schedule)));
            return res;
        }
    }
}
