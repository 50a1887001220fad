// Stand-in for the game server's mail requests: the lobby's mail badge, the mailbox, and the coupons, whose mails
// (Coupons.json beside the server) go to a team's mailbox once.
using System;
using System.Collections.Generic;
using System.IO;
using JsonFx.Json;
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
            server.Handle(RequestType.GetMailList, GetMailList);
            server.Handle(RequestType.UseCoupon, UseCoupon);
        }

        // mailCount: the mails waiting in the team's mailbox.
        JsonData GetMailCount(Call call)
        {
            JsonData res = new JsonData();
            res["mailCount"] = server.State.Team(call).mailList.Count;
            return res;
        }

        // curTick: the server's time (ms); mailList: the team's mails.
        JsonData GetMailList(Call call)
        {
            JsonData res = new JsonData();
            res["curTick"] = TimeUtil.GetCurrentTick();
            res["mailList"] = JsonMapper.ToObject(Serialize.serializeToJson(server.State.Team(call).mailList));
            return res;
        }

        // The coupon's mails, new in the team's mailbox: the answer is their list.
        JsonData UseCoupon(Call call)
        {
            MonsterTeamScheme team = server.State.Team(call);
            string code = call.Get("code");
            Coupon[] coupons = JsonReader.Deserialize<Coupon[]>(File.ReadAllText(Server.DataFile("Coupons.json")));
            Coupon coupon = Array.Find(coupons, c => c.code == code);
            if (coupon == null)
                throw new ServerError("InvalidCoupon", code);
            List<string> used;
            if (!server.State.usedCoupons.TryGetValue(team._id, out used))
                server.State.usedCoupons[team._id] = used = new List<string>();
            if (used.Contains(code))
                throw new ServerError("AlreadyUsedCoupon", code);
            used.Add(code);

            foreach (MailSchema mail in coupon.mails)
            {
                mail.mailUid = server.State.NewMailUid();
                team.mailList.Add(mail);
            }
            return JsonMapper.ToObject(Serialize.serializeToJson(coupon.mails));
        }
    }

    class Coupon
    {
        public string code;
        public List<MailSchema> mails;
    }
}
