// Stand-in for the game server's special and colosseum stores (SpecialStoreWindow.Mode as storeType): each store's
// balance and products in Stores.json beside the server. A store shows slotNum of its products picked at random (the
// revision's seed), again at each hour of its refreshTimeTable or when the team pays its refresh price; a slot is bought
// once a revision. The limited store's sales are the running monster and item gotcha events (ServiceEvents.json): a
// draw for the event's crystal price gives one unit of its roulette picked by chance, or (gotchaEventType 1) all of
// them, as often as its gotchaLimitPerTeam allows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core;
using JsonFx.Json;
using LitJson;

namespace GameServer
{
    class Stores
    {
        readonly Server server;

        public Stores(Server server)
        {
            this.server = server;
            server.Handle(RequestType.GetStoreInfos, GetStoreInfos);
            server.Handle(RequestType.RefreshStore, RefreshStore);
            server.Handle(RequestType.BuyStoreProduct, BuyStoreProduct);
            server.Handle(RequestType.GetSpecialSalesList, GetSpecialSalesList);
            server.Handle(RequestType.GotchaEventMonster, GotchaEventMonster);
            server.Handle(RequestType.GotchaEventItem, GotchaEventItem);
        }

        static StoreData Data(Call call)
        {
            int type = call.Body.OptInt("storeType");
            StoreData data = JsonReader.Deserialize<List<StoreData>>(File.ReadAllText(Server.DataFile("Stores.json"))).Find(s => s.storeType == type);
            if (data == null)
                throw new ServerError("NoSuchStore", type.ToString());
            return data;
        }

        // The first of the store's refresh hours after the time.
        static long NextRefreshTime(StoreData data, long time)
        {
            DateTime after = TimeUtil.ConvertToDateTime(time);
            for (DateTime day = after.Date; ; day = day.AddDays(1))
                foreach (int hour in data.refreshTimeTable)
                    if (day.AddHours(hour) > after)
                        return TimeUtil.ConvertDateTimeToTick(day.AddHours(hour));
        }

        // The team's store, its products picked anew when it has none or its refresh hour has come.
        StoreStateSchema Store(MonsterTeamScheme team, StoreData data)
        {
            string key = team._id + "/" + data.storeType;
            StoreStateSchema store;
            long now = TimeUtil.GetCurrentTick();
            if (!server.State.stores.TryGetValue(key, out store) || NextRefreshTime(data, store.lastRefreshTime) <= now)
                server.State.stores[key] = store = Refresh(store, data, now);
            return store;
        }

        StoreStateSchema Refresh(StoreStateSchema old, StoreData data, long now)
        {
            List<StoreSlotSchema> products = new List<StoreSlotSchema>(data.products);
            StoreStateSchema store = new StoreStateSchema { lastRefreshTime = now, revisionId = old == null ? 1 : old.revisionId + 1 };
            Random random = new Random(store.revisionId);
            while (store.slots.Count < data.slotNum && products.Count > 0)
            {
                int pick = random.Next(products.Count);
                store.slots.Add(products[pick]);
                products.RemoveAt(pick);
            }
            store.slots.Sort((a, b) => a.idx - b.idx);
            return store;
        }

        JsonData Answer(MonsterTeamScheme team, StoreData data, StoreStateSchema store)
        {
            JsonData res = Balances(team);
            res["storeInfo"] = store.toJson();
            res["balance"] = new StoreBalanceSchema { refreshPriceType = data.refreshPriceType, refreshPrice = data.refreshPrice,
                slotNum = data.slotNum, refreshTimeTable = data.refreshTimeTable }.toJson();
            res["nextRefreshTime"] = NextRefreshTime(data, store.lastRefreshTime);
            return res;
        }

        // The team's currencies and energy, which the client takes into its copy (SpecialStoreWindow.ApplyResponse).
        static JsonData Balances(MonsterTeamScheme team)
        {
            JsonData res = new JsonData();
            res["gold"] = team.gold;
            res["crystal"] = team.crystal;
            res["honorPoint"] = team.honorPoint;
            res["coloCoin"] = team.coloCoin;
            res["survCoin"] = team.survCoin;
            res["guildCoin"] = team.guildCoin;
            res["curEnergy"] = team.curEnergy;
            res["lastUseEnergyTime"] = team.lastUseEnergyTime;
            return res;
        }

        JsonData GetStoreInfos(Call call)
        {
            MonsterTeamScheme team = server.State.Team(call);
            StoreData data = Data(call);
            return Answer(team, data, Store(team, data));
        }

        // New products for the store's refresh price.
        JsonData RefreshStore(Call call)
        {
            MonsterTeamScheme team = server.State.Team(call);
            StoreData data = Data(call);
            StoreStateSchema store = Store(team, data);
            Pay(team, data.refreshPriceType, data.refreshPrice);
            store = server.State.stores[team._id + "/" + data.storeType] = Refresh(store, data, TimeUtil.GetCurrentTick());
            return Answer(team, data, store);
        }

        // storeRevisionId: the products the client shows; slotIdx: the slot's idx, bought once.
        JsonData BuyStoreProduct(Call call)
        {
            MonsterTeamScheme team = server.State.Team(call);
            StoreStateSchema store = Store(team, Data(call));
            int idx = call.Body.OptInt("slotIdx");
            StoreSlotSchema slot = store.slots.Find(s => s.idx == idx);
            if (store.revisionId != call.Body.OptInt("storeRevisionId") || slot == null)
                throw new ServerError("StoreRefreshed", store.revisionId.ToString());
            if (store.purchasedList.Contains(idx))
                throw new ServerError("AlreadyPurchased", idx.ToString());
            Pay(team, slot.priceType, slot.price);
            store.purchasedList.Add(idx);

            ItemSchema added = null;
            switch (slot.contentType)
            {
                case "gold": team.gold += slot.contentValue1; break;
                case "energy":
                    Teams.UpdateEnergy(team, TimeUtil.GetCurrentTick());
                    team.curEnergy += slot.contentValue1;
                    break;
                case "item": added = Rewards.AddItem(server.State, team, slot.contentValue1, slot.contentValue2, -1); break;
            }
            JsonData res = Balances(team);
            if (added != null)
                res["addedItem"] = added.toJson();     // the stack as it now stands
            return res;
        }

        // curTick: the server's time (ms); events: the events not yet over (the client picks the gotcha events).
        JsonData GetSpecialSalesList(Call call)
        {
            server.State.Account(call);
            JsonData res = new JsonData();
            res["curTick"] = TimeUtil.GetCurrentTick();
            res["events"] = Events.Running().toJson();
            return res;
        }

        // The event's units the team draws, its price paid and the draw counted.
        List<UnitInfo> Draw(MonsterTeamScheme team, Call call, ServiceEventType type)
        {
            ServiceEventScheduleSchema sale = Events.Running().Find(e => e._id == call.Get("eventId") && e.eventType == (int)type);
            if (sale == null)
                throw new ServerError("EventIsOver", call.Get("eventId"));
            string key = team._id + "/" + sale._id;
            int drawn;
            server.State.eventCounts.TryGetValue(key, out drawn);
            if (sale.data.gotchaLimitPerTeam > 0 && drawn >= sale.data.gotchaLimitPerTeam)
                throw new ServerError("OverGotchaEventLimit", drawn.ToString());
            Pay(team, "crystal", sale.data.gotchaRouletteInfo.price);
            server.State.eventCounts[key] = drawn + 1;
            List<UnitInfo> units = sale.data.gotchaRouletteInfo.units;
            if (sale.data.gotchaEventType == 1)
                return units;
            int roll = new Random().Next(units.ConvertAll(u => u.chance).Sum());
            return new List<UnitInfo> { units.Find(u => (roll -= u.chance) < 0) };
        }

        // newCrystal; monsters: the drawn monsters, made by the game's MonsterGenerator.
        JsonData GotchaEventMonster(Call call)
        {
            MonsterTeamScheme team = server.State.Team(call);
            server.Balance.Use();
            JsonData monsters = new JsonData(JsonType.Array);
            foreach (UnitInfo unit in Draw(team, call, ServiceEventType.MonsterGotchaEvent))
            {
                MonsterInfo monster = new MonsterGenerator(new Random().Next()).generateMonster(unit.raceType, unit.grade, unit.roleType);
                server.State.AddMonster(team, monster);
                monsters.Add(monster.toJson());
            }
            JsonData res = new JsonData();
            res["newCrystal"] = team.crystal;
            res["monsters"] = monsters;
            return res;
        }

        // newCrystal; addedItems: the stacks the drawn items went to.
        JsonData GotchaEventItem(Call call)
        {
            MonsterTeamScheme team = server.State.Team(call);
            List<ItemSchema> added = Draw(team, call, ServiceEventType.ItemGotchaEvent).ConvertAll(u => Rewards.AddItem(server.State, team, u.itemType, 1, -1));
            JsonData res = new JsonData();
            res["newCrystal"] = team.crystal;
            res["addedItems"] = added.toJson();
            return res;
        }

        // The price in one of the team's currencies ("NotEnoughGold", "NotEnoughColoCoin"... when short).
        static void Pay(MonsterTeamScheme team, string currency, int price)
        {
            int have = currency == "gold" ? team.gold : currency == "crystal" ? team.crystal : currency == "honorPoint" ? team.honorPoint
                : currency == "coloCoin" ? team.coloCoin : currency == "survCoin" ? team.survCoin : team.guildCoin;
            if (have < price)
                throw new ServerError("NotEnough" + char.ToUpper(currency[0]) + currency.Substring(1), price.ToString());
            switch (currency)
            {
                case "gold": team.gold -= price; break;
                case "crystal": team.crystal -= price; break;
                case "honorPoint": team.honorPoint -= price; break;
                case "coloCoin": team.coloCoin -= price; break;
                case "survCoin": team.survCoin -= price; break;
                default: team.guildCoin -= price; break;
            }
        }
    }

    class StoreData
    {
        public int storeType;
        public string refreshPriceType;
        public int refreshPrice;
        public int slotNum;
        public List<int> refreshTimeTable;
        public List<StoreSlotSchema> products;
    }
}
