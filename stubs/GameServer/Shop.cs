// Stand-in for the game server's store requests: the cash store's products (CashStore.json beside the server), the
// events (ServiceEventScheduleSchema) that the store shows as banners and purchase bonuses, and energy and gold bought
// with crystal from the info bar (the balance data's GoldAndEnergy and Vip tables: price by the day's count); the
// store's products bought: crystal and the month card with real money (an order the billing service found paid), gold
// with crystal; a purchase event's gift (an IAP event of ServiceEvents.json for the product), as often as it allows.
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
            server.Handle(RequestType.HasAlreadyPurchasedMonthCard, HasAlreadyPurchasedMonthCard);
            server.Handle(RequestType.GenerateOrderNumber, GenerateOrderNumber);
            server.Handle(RequestType.BuyCrystalWithUniCash, BuyWithUniCash);
            server.Handle(RequestType.BuyMonthCardWithUniCash, BuyWithUniCash);
            server.Handle(RequestType.BuyGoldWithCrystal, BuyGoldWithCrystal);
            server.Handle(RequestType.CheckIapEventLimit, CheckIapEventLimit);
        }

        // How often the team has taken the event's gift.
        int Participated(MonsterTeamScheme team, ServiceEventScheduleSchema e)
        {
            int count;
            server.State.eventCounts.TryGetValue(team._id + "/" + e._id, out count);
            return count;
        }

        // Status only: refused when the team has taken the purchase event's gift as often as it allows.
        JsonData CheckIapEventLimit(Call call)
        {
            MonsterTeamScheme team = server.State.Team(call);
            ServiceEventScheduleSchema e = Events.Running().Find(x => x._id == call.Get("eventId") && x.data.iapEventProductId == call.Get("productId"));
            if (e == null || Participated(team, e) >= e.data.iapEventLimitPerTeam)
                throw new ServerError("OverIapEventLimit", call.Get("eventId"));
            return new JsonData();
        }

        static CashStoreItemSchema Product(Call call)
        {
            List<CashStoreItemSchema> products = JsonReader.Deserialize<List<CashStoreItemSchema>>(File.ReadAllText(Server.DataFile("CashStore.json")));
            CashStoreItemSchema product = products.Find(p => p.productId == call.Get("productId"));
            if (product == null)
                throw new ServerError("NoSuchProduct", call.Get("productId"));
            return product;
        }

        // Status only: refused while the team's month card runs.
        JsonData HasAlreadyPurchasedMonthCard(Call call)
        {
            MonsterTeamScheme team = server.State.Team(call);
            long end;
            if (server.State.monthCards.TryGetValue(team._id, out end) && end > TimeUtil.GetCurrentTick())
                throw new ServerError("AlreadyPurchasedMonthCard", end.ToString());
            return new JsonData();
        }

        // orderNumber: a new order of the team for the product, which the billing service is asked about.
        JsonData GenerateOrderNumber(Call call)
        {
            MonsterTeamScheme team = server.State.Team(call);
            Product(call);
            Order order = new Order { orderNumber = (++server.State.lastOrderNo).ToString("D8"), teamName = team._id, productId = call.Get("productId") };
            server.State.orders.Add(order);
            JsonData res = new JsonData();
            res["orderNumber"] = order.orderNumber;
            return res;
        }

        // The team's order of the product, once, when the billing service found it paid (the SDK stand-in's record of paid
        // orders): the product's crystal with its bonus, as much VIP exp as its crystal (the game's Reward.addVipExp); a
        // month card's bonus is the crystal of each of its days, the first one's in a gift mail; a purchase event's gift in
        // another.
        JsonData BuyWithUniCash(Call call)
        {
            MonsterTeamScheme team = server.State.Team(call);
            CashStoreItemSchema product = Product(call);
            Order order = server.State.orders.Find(o => o.orderNumber == call.Get("orderNumber") && o.teamName == team._id && o.productId == product.productId);
            if (order == null || order.paid)
                throw new ServerError("InvalidOrder", call.Get("orderNumber"));
            if (!BrivoRix.Unity3d.SdkU3d.PaidOrdersForTests.Contains(order.orderNumber))
                throw new ServerError("UnpaidOrder", order.orderNumber);
            order.paid = true;
            team.crystal += product.amount + (product.productType == "monthcard" ? 0 : product.bonus);
            server.Balance.Use();
            Core.Reward.VipExpInfo vip = Core.Reward.addVipExp(product.amount, team.vipLevel, team.vipExp);
            team.vipLevel = vip.newVipLevel;
            team.vipExp = vip.newVipExp;

            List<MailSchema> mails = new List<MailSchema>();
            ServiceEventScheduleSchema bonus = Events.Running().Find(e => e.eventType == (int)ServiceEventType.IapEvent && e.data.iapEventProductId == product.productId);
            if (bonus != null && Participated(team, bonus) < bonus.data.iapEventLimitPerTeam)
            {
                server.State.eventCounts[team._id + "/" + bonus._id] = Participated(team, bonus) + 1;
                mails.Add(Events.GiftMail(server.State, bonus));
            }
            if (product.productType == "monthcard")
            {
                server.State.monthCards[team._id] = TimeUtil.GetCurrentTick() + product.duration * TimeUtil.kDayToMillisec;
                mails.Add(new MailSchema { mailUid = server.State.NewMailUid(), sender = "GM", mailType = (int)MailType.Gift,
                    title = "$MonthCardReward", message = "0", crystal = product.bonus });
            }
            team.mailList.AddRange(mails);
            JsonData res = new JsonData();
            res["newVipLevel"] = team.vipLevel;
            res["newVipExp"] = team.vipExp;
            res["newCrystal"] = team.crystal;
            res["giftMails"] = mails.toJson();
            res["productId"] = product.productId;
            return res;
        }

        // The product's gold with its bonus for its crystal.
        JsonData BuyGoldWithCrystal(Call call)
        {
            MonsterTeamScheme team = server.State.Team(call);
            CashStoreItemSchema product = Product(call);
            if (team.crystal < product.priceCrystal)
                throw new ServerError("NotEnoughCrystal", product.priceCrystal.ToString());
            team.crystal -= product.priceCrystal;
            team.gold += product.amount + product.bonus;
            JsonData res = new JsonData();
            res["newGold"] = team.gold;
            res["newCrystal"] = team.crystal;
            return res;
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

        // curTick: the server's time (ms); events: the events not yet over (the client picks the purchase events), with
        // how often the team has taken each.
        JsonData GetIapEventList(Call call)
        {
            MonsterTeamScheme team = server.State.Team(call);
            List<ServiceEventScheduleSchema> events = Events.Running();
            foreach (ServiceEventScheduleSchema e in events)
                e.data.iapEventParticipatedNum = Participated(team, e);
            JsonData res = new JsonData();
            res["curTick"] = TimeUtil.GetCurrentTick();
            res["events"] = events.toJson();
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

    class Order
    {
        public string orderNumber;
        public string teamName;
        public string productId;
        public bool paid;
    }

    class VipReward
    {
        public int gold;
        public int crystal;
        public int clearCard;
        public int energy;
    }
}
