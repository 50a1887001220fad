// Stand-in for the game server's storage: accounts, teams (as the client's MonsterTeamScheme), notices and events,
// kept in memory and written to one JSON file when the server stops.
using System.Collections.Generic;
using System.IO;
using JsonFx.Json;

namespace GameServer
{
    class State
    {
        public int lastAccountNo;
        public int lastMonsterUid;
        public List<Account> accounts = new List<Account>();
        public List<MonsterTeamScheme> teams = new List<MonsterTeamScheme>();
        public List<ServiceEventScheduleSchema> notices = new List<ServiceEventScheduleSchema>();
        public List<ServiceEventScheduleSchema> stageEvents = new List<ServiceEventScheduleSchema>();
        public List<DungeonScheduleSchema> dungeonSchedules = new List<DungeonScheduleSchema>();

        public static State Load(string file)
        {
            return File.Exists(file) ? JsonReader.Deserialize<State>(File.ReadAllText(file)) : new State();
        }

        public void Save(string file)
        {
            File.WriteAllText(file, JsonWriter.Serialize(this));
        }

        // The account of a request's path.
        public Account Account(Call call)
        {
            Account account = accounts.Find(a => a.userId == call.UserId);
            if (account == null)
                throw new ServerError("WrongId", call.UserId);
            return account;
        }

        // The request's team ("teamName"), which must be one of the account's.
        public MonsterTeamScheme Team(Call call)
        {
            Account account = Account(call);
            string teamName = call.Get("teamName");
            if (!account.teamNames.Contains(teamName))
                throw new ServerError("NoSuchTeam", teamName);
            return teams.Find(t => t._id == teamName);
        }
    }

    class Account
    {
        public string userId;
        public string password;
        public string deviceId;
        public string uniUserId;        // the platform (SDK) account bound to it
        public List<string> teamNames = new List<string>();
        public string enteredTeam;
        public string scene;
    }
}
