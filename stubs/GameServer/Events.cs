// Stand-in for the game server's event requests: the stage events (bonus stages, event areas) and the dungeon
// schedules that the server keeps in its state (none is a valid answer), and the game events (GameEventInfo) a team
// has finished.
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
        }

        // curTick: the server's time (ms); events: the stage events not yet over (the client picks those running);
        // dungeonSchedules: the week days and hours each dungeon area opens.
        JsonData GetStageEventList(Call call)
        {
            State state = server.State;
            state.Account(call);
            JsonData res = new JsonData();
            res["curTick"] = TimeUtil.GetCurrentTick();
            res["events"] = state.RunningEvents();
            res["dungeonSchedules"] = new JsonData(JsonType.Array);
            foreach (DungeonScheduleSchema schedule in state.dungeonSchedules)
                res["dungeonSchedules"].Add(JsonMapper.ToObject(Serialize.serializeToJson(schedule)));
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
    }
}
