// Stand-in for the game server's mentoring requests: a team's mentor, mentees and graduates, the mentors it may ask
// (teams that take mentees and are listed), a mentor asked (a mentor invite mail, which the mentor accepts from the
// mailbox), a mentee dismissed, and the team's mentoring settings. TeamParameter.mentorSystemInfo gives the levels.
using System.Collections.Generic;
using Core;
using LitJson;

namespace GameServer
{
    class Mentoring
    {
        readonly Server server;

        public Mentoring(Server server)
        {
            this.server = server;
            server.Handle(RequestType.GetMentorSystemInfo, GetMentorSystemInfo);
            server.Handle(RequestType.GetRecommendMentorList, GetRecommendMentorList);
            server.Handle(RequestType.RequestMentoring, RequestMentoring);
            server.Handle(RequestType.DismissMentee, DismissMentee);
            server.Handle(RequestType.SetIntroduceMsg, SetIntroduceMsg);
            server.Handle(RequestType.SetAcceptMentee, SetAcceptMentee);
            server.Handle(RequestType.SetRegisterRecommendMentorList, SetRegisterRecommendMentorList);
            server.Handle(RequestType.SetTacticsOpenLevel, SetTacticsOpenLevel);
        }

        State state { get { return server.State; } }

        MentorSystemInfo Rules
        {
            get
            {
                server.Balance.Use();
                return BalanceManager.getTeamParameter().mentorSystemInfo;
            }
        }

        JsonData GetMentorSystemInfo(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            JsonData res = new JsonData();
            res["menteeList"] = JsonMapper.ToObject(Serialize.serializeToJson(team.menteeList));
            res["mentor"] = team.mentor ?? string.Empty;
            res["supervisor"] = team.supervisor ?? string.Empty;
            res["monthlyGraduates"] = team.monthlyGraduates;
            res["totalGraduates"] = team.totalGraduates;
            return res;
        }

        // mentorInfoList: the other teams that may take the team as a mentee and are listed, as friends' cards.
        JsonData GetRecommendMentorList(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            List<FriendSchema> mentors = new List<FriendSchema>();
            foreach (MonsterTeamScheme other in state.teams)
            {
                if (other != team && other.registerRecommendMentorList && CanMentor(other))
                    mentors.Add(Friends.Card(other));
            }
            JsonData res = new JsonData();
            res["mentorInfoList"] = mentors.toJson();
            return res;
        }

        // The team takes the named team as its mentor, who finds a mentor invite in its mailbox. Refused to a team that
        // has a mentor or is past menteeLevelLimit, and with a mentor that takes no mentees (below minMentorLevel, not
        // taking them, or with maxMenteeNum).
        JsonData RequestMentoring(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            MonsterTeamScheme mentor = state.teams.Find(t => t._id == call.Get("mentorTeamName"));
            if (mentor == null || mentor == team)
                throw new ServerError("NoSuchTeam", call.Get("mentorTeamName"));
            if (!string.IsNullOrEmpty(team.mentor) || team.level > Rules.menteeLevelLimit)
                throw new ServerError("CannotBeMentee", team._id);
            if (!CanMentor(mentor))
                throw new ServerError("CannotBeMentor", mentor._id);
            team.mentor = mentor._id;
            mentor.mailList.Add(new MailSchema
            {
                mailUid = state.NewMailUid(), sender = team._id, mailType = (int)MailType.RequestMentor, title = team._id,
            });
            return new JsonData();
        }

        bool CanMentor(MonsterTeamScheme team)
        {
            return team.acceptMentee && team.level >= Rules.minMentorLevel && team.menteeList.Count < Rules.maxMenteeNum;
        }

        // The mentee leaves the team's mentees, and has no mentor.
        JsonData DismissMentee(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            string name = call.Get("menteeTeamName");
            if (!team.removeMentee(name))
                throw new ServerError("NoSuchMentee", name);
            MonsterTeamScheme mentee = state.teams.Find(t => t._id == name);
            if (mentee != null && mentee.mentor == team._id)
                mentee.mentor = string.Empty;
            return new JsonData();
        }

        JsonData SetIntroduceMsg(Call call)
        {
            state.Team(call).introduceMsg = call.Get("msg");
            return new JsonData();
        }

        JsonData SetAcceptMentee(Call call)
        {
            state.Team(call).acceptMentee = call.Body.OptBool("accept");
            return new JsonData();
        }

        JsonData SetRegisterRecommendMentorList(Call call)
        {
            state.Team(call).registerRecommendMentorList = call.Body.OptBool("value");
            return new JsonData();
        }

        JsonData SetTacticsOpenLevel(Call call)
        {
            state.Team(call).tacticsOpenLevel = call.Body.OptInt("level");
            return new JsonData();
        }
    }
}
