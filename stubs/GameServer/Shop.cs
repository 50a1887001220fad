// Stand-in for the game server's store requests: the cash store's products (CashStore.json beside the server), the
// events (ServiceEventScheduleSchema) that the store shows as banners and purchase bonuses, and energy and gold bought
// with crystal from the info bar (the balance data's GoldAndEnergy and Vip tables: price by the day's count).
using System;
using System.Collections.Generic;
using System.IO;
using JsonFx.Json;
using LitJson;
using UnityEngine;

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
            server.Handle(RequestType.RechargeEnergy, RechargeEnergy);
            server.Handle(RequestType.RechargeGold, RechargeGold);
        }

        // The answer is the list of CashStoreItemSchema.
        JsonData GetCashStoreItemList(Call call)
        {
            server.State.Team(call);
            return JsonMapper.ToObject(File.ReadAllText(Server.DataFile("CashStore.json")));
        }

        // The answer is the list of events not yet over (the client picks the image events), their images' paths made
        // URLs of this server.
        JsonData GetEventImageUrlList(Call call)
        {
            server.State.Account(call);
            List<ServiceEventScheduleSchema> events = Events.Running();
            foreach (ServiceEventScheduleSchema e in events)
            {
                if (!string.IsNullOrEmpty(e.data.eventImageUrl) && !e.data.eventImageUrl.StartsWith("http"))
                    e.data.eventImageUrl = server.BaseUrl + e.data.eventImageUrl;
            }
            return events.toJson();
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

        JsonData RechargeEnergy(Call call)
        {
            MonsterTeamScheme team = server.State.Team(call);
            GoldAndEnergy prices = BalanceFile<GoldAndEnergy>("GoldAndEnergy_Zenvalor");
            long now = TimeUtil.GetCurrentTick();
            int times = Pay(team, team.lastBuyEnergyTime, team.buyEnergyTimes, prices.buyEnergyMaxTimes + Vip(team).energyBuyTimes,
                prices.energyCostCrystal, now);
            Teams.UpdateEnergy(team, now);
            team.curEnergy += prices.energyAdded;
            team.buyEnergyTimes = times;
            team.lastBuyEnergyTime = now;

            JsonData res = new JsonData();
            res["newCrystal"] = team.crystal;
            res["newEnergy"] = team.curEnergy;
            res["newLastUseEnergyTime"] = team.lastUseEnergyTime;
            res["lastBuyEnergyTime"] = team.lastBuyEnergyTime;
            res["buyEnergyTimes"] = team.buyEnergyTimes;
            return res;
        }

        JsonData RechargeGold(Call call)
        {
            MonsterTeamScheme team = server.State.Team(call);
            GoldAndEnergy prices = BalanceFile<GoldAndEnergy>("GoldAndEnergy_Zenvalor");
            long now = TimeUtil.GetCurrentTick();
            int times = Pay(team, team.lastBuyGoldTime, team.buyGoldTimes, prices.buyGoldMaxTimes + Vip(team).goldBuyTimes,
                prices.goldCostCrystal, now);
            team.gold += prices.goldAdded;
            team.buyGoldTimes = times;
            team.lastBuyGoldTime = now;

            JsonData res = new JsonData();
            res["newCrystal"] = team.crystal;
            res["newGold"] = team.gold;
            res["lastBuyGoldTime"] = team.lastBuyGoldTime;
            res["buyGoldTimes"] = team.buyGoldTimes;
            return res;
        }

        // The day's purchases (counted again on a new day) up to the most, each at the next price of the list; answers
        // the count with this one.
        static int Pay(MonsterTeamScheme team, long lastTime, int times, int max, int[] prices, long now)
        {
            if (TimeUtil.ConvertToDateTime(lastTime).Date != TimeUtil.ConvertToDateTime(now).Date)
                times = 0;
            if (times >= max)
                throw new ServerError("OverMaxBuyCount", times.ToString());
            int price = prices[Math.Min(times, prices.Length - 1)];
            if (team.crystal < price)
                throw new ServerError("NotEnoughCrystal", price.ToString());
            team.crystal -= price;
            return times + 1;
        }

        static VipRow Vip(MonsterTeamScheme team)
        {
            return BalanceFile<VipTable>("Vip_Zenvalor").vipInfo.Find(v => v.vipLevel == team.vipLevel) ?? new VipRow();
        }

        internal static T BalanceFile<T>(string name)
        {
            return JsonReader.Deserialize<T>(File.ReadAllText(Path.Combine(EngineHost.ResourcesRoot, "Resources", "Text", "BalanceData", name + ".json")));
        }
    }

    class GoldAndEnergy
    {
        public int buyEnergyMaxTimes;
        public int energyAdded;
        public int[] energyCostCrystal;
        public int buyGoldMaxTimes;
        public int goldAdded;
        public int[] goldCostCrystal;
    }

    class VipTable
    {
        public List<VipRow> vipInfo;
    }

    class VipRow
    {
        public int vipLevel;
        public int energyBuyTimes;
        public int goldBuyTimes;
        public VipReward vipRewardList;
    }

    class VipReward
    {
        public int gold;
        public int crystal;
        public int clearCard;
        public int energy;
    }
}
