// Stand-in for the game server's storage: accounts, teams (as the client's MonsterTeamScheme), guilds, notices and what
// teams have taken (coupons, login gifts), kept in memory and written to one JSON file when the server stops.
using System.Collections.Generic;
using System.IO;
using JsonFx.Json;

namespace GameServer
{
    class State
    {
        public int lastAccountNo;
        public int lastMonsterUid;
        public int lastMailNo;
        public int lastItemUid;
        public int lastOrderNo;
        public List<Account> accounts = new List<Account>();
        public List<MonsterTeamScheme> teams = new List<MonsterTeamScheme>();
        public List<ServiceEventScheduleSchema> notices = new List<ServiceEventScheduleSchema>();
        public Dictionary<string, List<string>> usedCoupons = new Dictionary<string, List<string>>();   // by team
        public Dictionary<string, Dictionary<string, int>> battlePowers = new Dictionary<string, Dictionary<string, int>>();  // by team, tacticsUid
        public Dictionary<string, string> rouletteDays = new Dictionary<string, string>();   // by team: the day its chances came
        public Dictionary<string, Record> activities = new Dictionary<string, Record>();   // by team
        public Dictionary<string, long> dailyQuestExpirations = new Dictionary<string, long>();   // by team: when its quests expire
        public Dictionary<string, long> battleCountResets = new Dictionary<string, long>();   // by team/stage: the next reset
        public Dictionary<string, GoldGotchaRecord> goldGotchas = new Dictionary<string, GoldGotchaRecord>();   // by team
        public Dictionary<string, string> loginGiftDays = new Dictionary<string, string>();   // by team/event: the last day sent
        public Dictionary<string, int> reshapeSeeds = new Dictionary<string, int>();   // by team/monster: the reshape not yet confirmed
        public Dictionary<string, ColosseumRecord> colosseum = new Dictionary<string, ColosseumRecord>();   // by team
        public List<Order> orders = new List<Order>();   // the cash store's orders
        public Dictionary<string, StoreStateSchema> stores = new Dictionary<string, StoreStateSchema>();   // by team/storeType
        public Dictionary<string, int> eventCounts = new Dictionary<string, int>();   // by team/event: the draws or purchases
        public Dictionary<string, long> monthCards = new Dictionary<string, long>();   // by team: when its month card ends
        public List<GuildRecord> guilds = new List<GuildRecord>();
        public RaidRecord raid;   // the running guild raid
        public SurvivalSeason survival;     // the running survival season
        public WorldBossRound worldBoss;    // the running world boss
        static readonly System.Random seeds = new System.Random();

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

        // A new monster's uid: 24 hex digits, as the real server's ObjectIds (MonsterInfo's comment), so that it is never one
        // of the numbers the game's Core.Uid.gen() gives the monsters of a battle.
        // A battle's start: a new seed for it, kept so that GetBattleRandSeed answers it again for its replay.
        public int NewBattleSeed(Call call)
        {
            return Account(call).battleSeed = seeds.Next(1, int.MaxValue);
        }

        public string NewMonsterUid()
        {
            return (++lastMonsterUid).ToString("x24");
        }

        // The monster, given a new uid, joins the team.
        public Core.MonsterInfo AddMonster(MonsterTeamScheme team, Core.MonsterInfo monster)
        {
            monster._id = NewMonsterUid();
            team.addMonster(monster);
            return monster;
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

        // A mail's uid: its time (seconds, 8 hex digits, as the client reads it) and a number, so that uids sort by time.
        public string NewMailUid()
        {
            return (TimeUtil.GetCurrentTick() / 1000).ToString("x8") + (++lastMailNo).ToString("x8");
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
        public bool pushActive;
        public string pushRegId;
        public int battleSeed;          // the seed of the team's last started battle, its replay's
    }
}
