// Stand-in for the game server's bag requests: selling some of a stack (ItemTable's price, a soul stone's by
// MonsterParameter) and summoning a monster from soul stones (the count its race's grade asks, the monster made by
// the game's own generator).
using Core;
using LitJson;

namespace GameServer
{
    class Bag
    {
        readonly Server server;
        readonly System.Random random = new System.Random();

        public Bag(Server server)
        {
            this.server = server;
            server.Handle(RequestType.SellItem, SellItem);
            server.Handle(RequestType.UseSoulStone, UseSoulStone);
        }

        State state { get { return server.State; } }

        // The stack less count items (gone from the bag at zero), as removedItem answers it.
        public static JsonData Take(MonsterTeamScheme team, ItemSchema item, int count)
        {
            item.numItems -= count;
            if (item.numItems == 0)
                team.inventory.Remove(item);
            return item.toJson();
        }

        JsonData SellItem(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            ItemSchema item = team.inventory.Find(i => i.itemUid == call.Get("itemUid"));
            int count = call.Body.OptInt("itemNum");
            if (item == null || count < 1 || count > item.numItems)
                throw new ServerError("NotEnoughItem", count.ToString());
            server.Balance.Use();
            team.gold += count * (ItemTypeUtil.isSoulStone(item.itemType) ? BalanceManager.getMonsterParameter().getSoulStoneSellPrice(item.itemType)
                : BalanceManager.getItemTable().createItemInfo(-1, item.itemType, 1).sellPrice);
            JsonData res = new JsonData();
            res["removedItem"] = Take(team, item, count);
            res["newGold"] = team.gold;
            return res;
        }

        JsonData UseSoulStone(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            ItemSchema item = team.inventory.Find(i => i.itemUid == call.Get("itemUid"));
            int raceType = call.Body.OptInt("raceType");
            server.Balance.Use();
            MonsterSoulStoneInfo info = item == null ? null
                : BalanceManager.getMonsterParameter().getSoulStoneInfos(item.itemType).Find(s => s.raceType == raceType);
            if (info == null)
                throw new ServerError("NotEnoughSoulStone", raceType.ToString());
            if (item.numItems < info.soulStoneNum)
                throw new ServerError("NotEnoughSoulStone", info.soulStoneNum.ToString());
            MonsterInfo monster = Sandbox.generateMonster(random.Next(), raceType, -1);
            state.AddMonster(team, monster);
            JsonData res = new JsonData();
            res["removedItem"] = Take(team, item, info.soulStoneNum);
            res["addedMonster"] = monster.toJson();
            return res;
        }
    }
}
