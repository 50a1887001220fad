// Stand-in for the game server's mail requests (for now the lobby's mail badge).
using LitJson;

namespace GameServer
{
    class Mail
    {
        readonly Server server;

        public Mail(Server server)
        {
            this.server = server;
            server.Handle(RequestType.GetMailCount, GetMailCount);
        }

        // mailCount: the mails waiting in the team's mailbox.
        JsonData GetMailCount(Call call)
        {
            JsonData res = new JsonData();
            res["mailCount"] = server.State.Team(call).mailList.Count;
            return res;
        }
    }
}
