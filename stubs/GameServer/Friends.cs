// Stand-in for the game server's helper and friend requests: the teams that can help in a battle (the other teams the
// server keeps, friends first), a helper's monster or team for the battle, a friend request, which reaches the
// other team as a friend invite mail, the friend list, a friend removed (from both sides), teams found by name, and
// the recommender code (an account's id) through which a team names the team that recommended the game to it.
using System.Collections.Generic;
using Core;
using LitJson;

namespace GameServer
{
    class Friends
    {
        const int MaxHelpers = 10;
        const int RecommendPageSize = 4;     // RecommendListWidget.VisibleCount

        readonly Server server;

        public Friends(Server server)
        {
            this.server = server;
            server.Handle(RequestType.GetHelperList, GetHelperList);
            server.Handle(RequestType.GetMonsterInfoForBattle, GetMonsterInfoForBattle);
            server.Handle(RequestType.GetTeamInfoForBattle, GetTeamInfoForBattle);
            server.Handle(RequestType.RequestFriend, RequestFriend);
            server.Handle(RequestType.FindFriendInfo, FindFriendInfo);
            server.Handle(RequestType.FindFriendsInfo, FindFriendsInfo);
            server.Handle(RequestType.GetFriendInfoList, GetFriendInfoList);
            server.Handle(RequestType.RemoveFriend, RemoveFriend);
            server.Handle(RequestType.GetTeamInfoByRecommendCode, GetTeamInfoByRecommendCode);
            server.Handle(RequestType.RecommendFriend, RecommendFriend);
            server.Handle(RequestType.GetRecommendInfo, GetRecommendInfo);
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

        // A friend invite (MailType.RequestFriend) in the other team's mailbox; refused to the team itself, to a friend
        // already and while an earlier invite waits there.
        JsonData RequestFriend(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            MonsterTeamScheme friend = state.teams.Find(t => t._id == call.Get("friendTeamName"));
            if (friend == null)
                throw new ServerError("NoSuchTeam", call.Get("friendTeamName"));
            if (friend == team)
                throw new ServerError("FriendIsSelf", friend._id);
            if (team.findFriend(friend._id) != null)
                throw new ServerError("AlreadyFriend", friend._id);
            if (friend.mailList.Exists(m => m.sender == team._id && m.mailType == (int)MailType.RequestFriend))
                throw new ServerError("AlreadyRequestedFriend", friend._id);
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

        // The body: the named teams that exist (friendTeamNames), as friends' cards.
        JsonData FindFriendsInfo(Call call)
        {
            state.Team(call);
            List<FriendSchema> found = new List<FriendSchema>();
            foreach (string name in Serialize.deserializeListFromJson<string>(call.Body.OptArray("friendTeamNames", new JsonData(JsonType.Array))))
            {
                MonsterTeamScheme team = state.teams.Find(t => t._id == name);
                if (team != null)
                    found.Add(Card(team));
            }
            return found.toJson();
        }

        // friendInfoList: the team's friends, each card as that team is now (the time it last helped kept).
        JsonData GetFriendInfoList(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            List<FriendSchema> friends = new List<FriendSchema>();
            foreach (FriendSchema friend in team.friendList)
            {
                MonsterTeamScheme other = state.teams.Find(t => t._id == friend.name);
                FriendSchema card = other != null ? Card(other) : friend;
                card.lastHelpTime = friend.lastHelpTime;
                friends.Add(card);
            }
            JsonData res = new JsonData();
            res["friendInfoList"] = friends.toJson();
            return res;
        }

        // Both teams leave each other's friend list.
        JsonData RemoveFriend(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            string name = call.Get("friendTeamName");
            if (!team.removeFriend(name))
                throw new ServerError("NotFriend", name);
            MonsterTeamScheme other = state.teams.Find(t => t._id == name);
            if (other != null)
                other.removeFriend(team._id);
            return new JsonData();
        }

        // teamName: the first team of the account whose id is the code.
        JsonData GetTeamInfoByRecommendCode(Call call)
        {
            state.Team(call);
            Account account = state.accounts.Find(a => a.userId == call.Get("recommendCode"));
            if (account == null || account.teamNames.Count == 0)
                throw new ServerError("NoSuchRecommendCode", call.Get("recommendCode"));
            JsonData res = new JsonData();
            res["teamName"] = account.teamNames[0];
            return res;
        }

        // The team names its recommender once; the recommender counts it among its recommenders (as many as
        // TeamParameter.maxBeRecommendedNum).
        JsonData RecommendFriend(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            MonsterTeamScheme recommender = state.teams.Find(t => t._id == call.Get("friendTeamName"));
            if (recommender == null || recommender == team)
                throw new ServerError("NoSuchTeam", call.Get("friendTeamName"));
            if (!string.IsNullOrEmpty(team.recommendee))
                throw new ServerError("AlreadyRecommended", team.recommendee);
            server.Balance.Use();
            if (recommender.recommenderList.Count >= BalanceManager.getTeamParameter().maxBeRecommendedNum)
                throw new ServerError("RecommendersFull", recommender._id);
            team.recommendee = recommender._id;
            recommender.recommenderList.Add(new RecommenderDBSchema { name = team._id, level = team.level });
            JsonData res = new JsonData();
            res["updatedAchievements"] = new JsonData(JsonType.Array);
            return res;
        }

        // recommenderList: the teams that named this one (their levels now); recommenderInfoList: the page's cards (four a page).
        JsonData GetRecommendInfo(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            List<RecommenderSchema> page = new List<RecommenderSchema>();
            for (int i = 0; i < team.recommenderList.Count; i++)
            {
                MonsterTeamScheme other = state.teams.Find(t => t._id == team.recommenderList[i].name);
                if (other == null)
                    continue;
                team.recommenderList[i].level = other.level;
                if (i / RecommendPageSize == call.Body.OptInt("page"))
                    page.Add(new RecommenderSchema { name = other._id, level = other.level, avatar = other.avatar });
            }
            JsonData res = new JsonData();
            res["recommenderList"] = JsonMapper.ToObject(Serialize.serializeToJson(team.recommenderList));
            res["recommenderInfoList"] = JsonMapper.ToObject(Serialize.serializeToJson(page));
            return res;
        }

        // A team as a friend's card (the battle power its main tactics had when the client last reckoned it).
        public static FriendSchema Card(MonsterTeamScheme team)
        {
            return new FriendSchema { name = team._id, level = team.level, exp = team.exp, avatar = team.avatar, isHandShake = true,
                teamBattlePower = team.getMainTactics().teamBattlePower, introduceMsg = team.introduceMsg, totalGraduates = team.totalGraduates };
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
