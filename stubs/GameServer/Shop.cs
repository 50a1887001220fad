// Stand-in for the game server's cash store requests: the products of its list (CashStore.json beside the server),
// and the events (ServiceEventScheduleSchema) that the store shows as banners and purchase bonuses.
using System.IO;
using LitJson;

namespace GameServer
{
    class Shop
    {
        readonly Server server;

        public Shop(Server server)
        {
            this.server = server;
            server.Handle(RequestType.GetCashStoreItemList, GetCashStoreItemList);
            server.Handle(RequestType.GetEventImageUrlList, GetEventImageUrlList);
            server.Handle(RequestType.GetIapEventList, GetIapEventList);
        }

        // The answer is the list of CashStoreItemSchema.
        JsonData GetCashStoreItemList(Call call)
        {
            server.State.Team(call);
            return JsonMapper.ToObject(File.ReadAllText(Server.DataFile("CashStore.json")));
        }

        // The answer is the list of events not yet over (the client picks the image events).
        JsonData GetEventImageUrlList(Call call)
        {
            server.State.Account(call);
            return Events.Running().toJson();
        }

        // curTick: the server's time (ms); events: the events not yet over (the client picks the purchase events).
        JsonData GetIapEventList(Call call)
        {
            server.State.Team(call);
            JsonData res = new JsonData();
            res["curTick"] = TimeUtil.GetCurrentTick();
            res["events"] = Events.Running().toJson();
            return res;
        }
    }
}
