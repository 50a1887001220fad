// Stand-in for the game server's mail requests: the lobby's mail badge, the mailbox, the coupons, whose mails
// (Coupons.json beside the server) go to a team's mailbox once, a mail accepted or refused (a gift's reward, a friend
// or mentor invite answered, a guild invite joins its guild) and a message to another team.
using System;
using System.Collections.Generic;
using System.IO;
using Core;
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
            server.Handle(RequestType.ConfirmMail, ConfirmMail);
            server.Handle(RequestType.SendMessage, SendMessage);
        }

        // The mail leaves the mailbox. Accepted: a gift's reward (the new amounts, an item or a monster), a friend
        // invite makes the two teams friends, a mentor invite makes its sender the team's mentee, a guild invite joins its guild.
        JsonData ConfirmMail(Call call)
        {
            State state = server.State;
            MonsterTeamScheme team = state.Team(call);
            MailSchema mail = team.mailList.Find(m => m.mailUid == call.Get("mailUid"));
            if (mail == null)
                throw new ServerError("NoSuchMail", call.Get("mailUid"));
            team.mailList.Remove(mail);
            JsonData res = new JsonData();
            res["curTick"] = TimeUtil.GetCurrentTick();
            MonsterTeamScheme sender = state.teams.Find(t => t._id == mail.sender);
            if (!call.Body.OptBool("accept"))
            {
                // A refused mentor invite frees its sender, whose mentor RequestMentoring had set to this team.
                if (mail.mailType == (int)MailType.RequestMentor && sender != null && sender.mentor == team._id)
                    sender.mentor = null;
                return res;
            }
            switch ((MailType)mail.mailType)
            {
                case MailType.Gift:
                    Teams.UpdateEnergy(team, TimeUtil.GetCurrentTick());
                    team.gold += mail.gold;
                    team.crystal += mail.crystal;
                    team.honorPoint += mail.honorPoint;
                    team.curEnergy += mail.energy;
                    team.clearCard += mail.clearCard;
                    team.coloCoin += mail.coloCoin;
                    team.survCoin += mail.survCoin;
                    team.guildCoin += mail.guildCoin;
                    res["newGold"] = team.gold;
                    res["newCrystal"] = team.crystal;
                    res["newHonorPoint"] = team.honorPoint;
                    res["newEnergy"] = team.curEnergy;
                    res["newLastUseEnergyTime"] = team.lastUseEnergyTime;
                    res["newClearCard"] = team.clearCard;
                    res["newColoCoin"] = team.coloCoin;
                    res["newSurvCoin"] = team.survCoin;
                    res["newGuildCoin"] = team.guildCoin;
                    server.Balance.Use();
                    if (mail.itemType != -1)
                        res["addedItem"] = Rewards.AddItem(state, team, mail.itemType, Math.Max(1, mail.itemNum), -1).toJson();
                    else if (mail.monsterRaceType != -1)
                    {
                        MonsterInfo monster = Sandbox.generateMonster(new Random().Next(), mail.monsterRaceType, mail.monsterRoleType);
                        state.AddMonster(team, monster);
                        res["addedMonster"] = monster.toJson();
                    }
                    break;
                case MailType.RequestFriend:
                    if (sender == null)
                        throw new ServerError("NoSuchTeam", mail.sender);
                    sender.addFriend(Friends.Card(team));
                    FriendSchema friend = Friends.Card(sender);
                    team.addFriend(friend);
                    res["newFriend"] = JsonMapper.ToObject(Serialize.serializeToJson(friend));
                    break;
                case MailType.RequestMentor:
                    team.addMentee(mail.sender);
                    if (sender != null)
                        sender.mentor = team._id;
                    break;
                case MailType.InviteToGuild:
                    GuildRecord guild = state.guilds.Find(g => g.info._id == mail.guildName);
                    if (guild == null)
                        throw new ServerError("NotExistGuild", mail.guildName);
                    server.Balance.Use();
                    Guilds.Join(state, guild, team, GuildRoleType.Normal);
                    break;
            }
            return res;
        }

        // A message (MailType.Message) in the other team's mailbox; an unknown team refused (BadRequest, as the window reads it).
        JsonData SendMessage(Call call)
        {
            MonsterTeamScheme team = server.State.Team(call);
            MonsterTeamScheme target = server.State.teams.Find(t => t._id == call.Get("tarTeamName"));
            if (target == null)
                throw new ServerError("BadRequest", call.Get("tarTeamName"));
            target.mailList.Add(new MailSchema
            {
                mailUid = server.State.NewMailUid(), sender = team._id, mailType = (int)MailType.Message, title = team._id, message = call.Get("msg"),
            });
            return new JsonData();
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
