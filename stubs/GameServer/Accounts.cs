// Stand-in for the game server's sign-in requests: server status, balance data, platform (SDK) accounts, game
// accounts and the notices shown on the entry screen.
using System;
using System.Security.Cryptography;
using Core;
using LitJson;

namespace GameServer
{
    class Accounts
    {
        const int MaxAccountsPerDevice = 5;

        readonly Server server;

        public Accounts(Server server)
        {
            this.server = server;
            server.Handle(RequestType.GetServerStatus, GetServerStatus);
            server.Handle(RequestType.GetBalanceData, GetBalanceData);
            server.Handle(RequestType.GetAccountInfoWithUniAccount, GetAccountInfoWithUniAccount);
            server.Handle(RequestType.CheckCreateAccountLimit, CheckCreateAccountLimit);
            server.Handle(RequestType.CreateAccount, CreateAccount);
            server.Handle(RequestType.LoginAccount, LoginAccount);
            server.Handle(RequestType.BindUniAccount, BindUniAccount);
            server.Handle(RequestType.GetNoticeMessageList, GetNoticeMessageList);
            server.Handle(RequestType.CheckCreateAccountLimitInGame, CheckCreateAccountLimit);
            server.Handle(RequestType.ChangeAccountPassword, ChangeAccountPassword);
            server.Handle(RequestType.DeleteAccount, DeleteAccount);
            server.Handle(RequestType.SetPushActive, SetPushActive);
        }

        State state { get { return server.State; } }

        // Packets go as plain JSON; the server speaks the client's version and serves its balance data's version.
        JsonData GetServerStatus(Call call)
        {
            JsonData res = new JsonData();
            res["serverVersion"] = CoreVersion.version;
            res["balanceDataVersion"] = server.Balance.Version;
            res["skipPacketEncodeDecode"] = true;
            return res;
        }

        object GetBalanceData(Call call)
        {
            return server.Balance.Zip;
        }

        // The game account bound to the signed-in platform account, if any.
        JsonData GetAccountInfoWithUniAccount(Call call)
        {
            JsonData res = UniAccount(call);
            Account account = state.accounts.Find(a => a.uniUserId == call.Get("uni_uid"));
            if (account != null)
            {
                res["userId"] = account.userId;
                res["password"] = account.password;
            }
            return res;
        }

        JsonData CheckCreateAccountLimit(Call call)
        {
            string deviceId = call.Get("deviceId");
            if (state.accounts.FindAll(a => a.deviceId == deviceId).Count >= MaxAccountsPerDevice)
                throw new ServerError("CreateAccountLimit", deviceId);
            return new JsonData();
        }

        // A new account; without an id and password the server makes them (idPrefix + a number of 16 digits, which is
        // the team's recommender code: RecommendListWidget.accountcodeLength; a random password of 32 characters, which
        // the client asks the player to replace: SetupAccountWindow.ShouldSetupAccount).
        JsonData CreateAccount(Call call)
        {
            CheckCreateAccountLimit(call);
            string id = call.Get("id");
            if (id != null && state.accounts.Exists(a => a.userId == id))
                throw new ServerError("DuplicatedId", id);
            Account account = new Account
            {
                userId = id ?? call.Get("idPrefix") + (++state.lastAccountNo).ToString("D16"),
                password = call.Get("password") ?? Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant(),
                deviceId = call.Get("deviceId"),
            };
            state.accounts.Add(account);

            JsonData res = new JsonData();
            res["userId"] = account.userId;
            res["password"] = account.password;
            return res;
        }

        // externalId: the platform account bound to this one (empty: the client binds the signed-in one).
        JsonData LoginAccount(Call call)
        {
            Account account = state.Account(call);
            if (account.password != call.Get("password"))
                throw new ServerError("WrongPw", account.userId);
            account.enteredTeam = null;

            JsonData res = new JsonData();
            res["serverPublicKey"] = Convert.ToBase64String(RandomNumberGenerator.GetBytes(16));
            JsonData teamNames = new JsonData(JsonType.Array);
            foreach (string teamName in account.teamNames)
                teamNames.Add(teamName);
            res["teamNames"] = teamNames;
            res["externalId"] = account.uniUserId ?? string.Empty;
            return res;
        }

        // A wrong old password is answered with the bare code, as the window tells it apart.
        JsonData ChangeAccountPassword(Call call)
        {
            Account account = state.Account(call);
            if (account.password != call.Get("oldPassword"))
                throw new ServerError("WrongPw", null);
            account.password = call.Get("newPassword");
            return new JsonData();
        }

        // The account and its teams are gone.
        JsonData DeleteAccount(Call call)
        {
            Account account = state.Account(call);
            if (account.password != call.Get("password"))
                throw new ServerError("WrongPw", account.userId);
            state.teams.RemoveAll(t => account.teamNames.Contains(t._id));
            state.accounts.Remove(account);
            return new JsonData();
        }

        // The push notices' switch and the device's registration id.
        JsonData SetPushActive(Call call)
        {
            Account account = state.Account(call);
            account.pushActive = call.Body.OptBool("isActive");
            account.pushRegId = call.Get("regId");
            return new JsonData();
        }

        // Binds the signed-in platform account to this game account (and to no other).
        JsonData BindUniAccount(Call call)
        {
            Account account = state.Account(call);
            JsonData res = UniAccount(call);
            foreach (Account other in state.accounts)
            {
                if (other.uniUserId == call.Get("uni_uid"))
                    other.uniUserId = null;
            }
            account.uniUserId = call.Get("uni_uid");
            return res;
        }

        // The notices (ServiceEventScheduleSchema) whose time has come and not passed.
        JsonData GetNoticeMessageList(Call call)
        {
            long now = TimeUtil.GetCurrentTick();
            JsonData res = new JsonData(JsonType.Array);
            foreach (ServiceEventScheduleSchema notice in state.notices)
            {
                if (notice.startDate <= now && now < notice.endDate)
                    res.Add(JsonMapper.ToObject(Serialize.serializeToJson(notice)));
            }
            return res;
        }

        // The platform account that the request's SDK fields name; without one the request is not authorized.
        static JsonData UniAccount(Call call)
        {
            string uid = call.Get("uni_uid");
            if (string.IsNullOrEmpty(uid))
                throw new ServerError("NotAuthorized", "no platform account signed in");
            JsonData res = new JsonData();
            res["uniUserId"] = uid;
            res["accessToken"] = call.Get("uni_session") ?? string.Empty;
            res["uniUsername"] = call.Get("uni_username") ?? uid;
            return res;
        }
    }
}
