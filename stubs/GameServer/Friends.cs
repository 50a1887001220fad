// Stand-in for the game server's helper and friend requests: the teams that can help in a battle (the other teams the
// server keeps, friends first), a helper's monster or team for the battle, and a friend request, which reaches the
// other team as a friend invite mail.
using System.Collections.Generic;
using Core;
using LitJson;

namespace GameServer
{
    class Friends
    {
        const int MaxHelpers = 10;

        readonly Server server;

        public Friends(Server server)
        {
            this.server = server;
            server.Handle(RequestType.GetHelperList, GetHelperList);
            server.Handle(RequestType.GetMonsterInfoForBattle, GetMonsterInfoForBattle);
            server.Handle(RequestType.GetTeamInfoForBattle, GetTeamInfoForBattle);
            server.Handle(RequestType.RequestFriend, RequestFriend);
            server.Handle(RequestType.FindFriendInfo, FindFriendInfo);
        }

        State state { get { return server.State; } }

        // helperInfoList: a HelperInfo a team, its avatar the monster that helps.
        JsonData GetHelperList(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            List<MonsterTeamScheme> others = state.teams.FindAll(t => t._id != team._id);
            others.Sort((a, b) => (team.findFriend(b._id) != null).CompareTo(team.findFriend(a._id) != null));
            List<HelperInfo> helpers = new List<HelperInfo>();
            foreach (MonsterTeamScheme other in others.GetRange(0, System.Math.Min(MaxHelpers, others.Count)))
            {
                other.refresh();        // the monsters' stats, from which their battle power comes
                MonsterInfo avatar = other.findMonster(other.avatar.monsterUid);
                FriendSchema friend = team.findFriend(other._id);
                helpers.Add(new HelperInfo
                {
                    teamName = other._id, teamLevel = other.level, teamBattlePower = other.getBattlePower(other.getMainTactics()),
                    avatar = other.avatar, avatarLevel = avatar.level, avatarBattlePower = avatar.getBattlePower(),
                    isHandShake = friend != null && friend.isHandShake, lastHelpTime = friend != null ? friend.lastHelpTime : 0,
                });
            }
            JsonData res = new JsonData();
            res["helperInfoList"] = helpers.toJson();
            return res;
        }

        JsonData GetMonsterInfoForBattle(Call call)
        {
            state.Team(call);
            MonsterTeamScheme target = Target(call);
            MonsterInfo monster = target.findMonster(call.Get("tarMonsterUid"));
            if (monster == null)
                throw new ServerError("NoSuchMonster", call.Get("tarMonsterUid"));
            monster.teamName = target._id;
            JsonData res = new JsonData();
            res["monsterInfo"] = monster.toJson();
            return res;
        }

        // teamInfo: the target team with its main tactics (its defense tactics for a colosseum battle).
        JsonData GetTeamInfoForBattle(Call call)
        {
            state.Team(call);
            MonsterTeamScheme target = Target(call);
            JsonData res = new JsonData();
            bool colosseum = call.Body.OptInt("tacticsType") == (int)TeamInfoTacticsType.Colosseum;
            res["teamInfo"] = (colosseum ? target.makeForBattle(TeamTacticsInfo.ColosseumDefUid, true) : target.makeMainTeam(true)).toJson();
            return res;
        }

        // A friend invite (MailType.RequestFriend) in the other team's mailbox; refused to a friend already.
        JsonData RequestFriend(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            MonsterTeamScheme friend = state.teams.Find(t => t._id == call.Get("friendTeamName"));
            if (friend == null)
                throw new ServerError("NoSuchTeam", call.Get("friendTeamName"));
            if (team.findFriend(friend._id) != null)
                throw new ServerError("AlreadyFriend", friend._id);
            friend.mailList.Add(new MailSchema
            {
                mailUid = state.NewMailUid(), sender = team._id, mailType = (int)MailType.RequestFriend, title = team._id,
            });
            return new JsonData();
        }

        // friendInfo: the named team as a friend's card; an unknown team refused (BadRequest, as the callers read it).
        JsonData FindFriendInfo(Call call)
        {
            state.Team(call);
            MonsterTeamScheme found = state.teams.Find(t => t._id == call.Get("friendTeamName"));
            if (found == null)
                throw new ServerError("BadRequest", call.Get("friendTeamName"));
            JsonData res = new JsonData();
            res["friendInfo"] = Card(found).toJson();
            return res;
        }

        // A team as a friend's card.
        public static FriendSchema Card(MonsterTeamScheme team)
        {
            return new FriendSchema { name = team._id, level = team.level, exp = team.exp, avatar = team.avatar, isHandShake = true };
        }

        MonsterTeamScheme Target(Call call)
        {
            MonsterTeamScheme target = state.teams.Find(t => t._id == call.Get("tarTeamName"));
            if (target == null)
                throw new ServerError("NoSuchTeam", call.Get("tarTeamName"));
            return target;
        }
    }
}
