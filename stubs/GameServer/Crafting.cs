// Stand-in for the game server's crafting: monster combination (a MixedMonsters recipe's material monsters make its
// monster, by the game's Sandbox generator, for mixInfo's gold of the materials' grade; the combination achievements),
// skills (SkillTable's gold and required items for the next level, its success chance; an ex skill deleted), the
// blacksmith (ItemTable's craft info: its materials and gold make the item the monster equips; a salvage gives back
// what salvageCraftedItem reckons) and runes (worn from the bag, put back in it; five runes of one type make one of the
// next grade). What the client checks is refused: not enough gold or items, a maximum reached, a rune not in the bag.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core;
using LitJson;
using UnityEngine;

namespace GameServer
{
    class Crafting
    {
        readonly Server server;
        readonly System.Random random = new System.Random();
        readonly JsonData recipes;

        public Crafting(Server server)
        {
            this.server = server;
            recipes = JsonMapper.ToObject(File.ReadAllText(Path.Combine(EngineHost.ResourcesRoot, "Resources", "Text", "BalanceData",
                "MixedMonsters.json")))["mixedMonster"];
            server.Handle(RequestType.MixedMonster, MixedMonster);
            server.Handle(RequestType.LearnSkill, LearnSkill);
            server.Handle(RequestType.DeleteSkill, DeleteSkill);
            server.Handle(RequestType.CraftAndEquipItem, CraftAndEquipItem);
            server.Handle(RequestType.SalvageCraftedItem, SalvageCraftedItem);
            server.Handle(RequestType.EquipRune, EquipRune);
            server.Handle(RequestType.UnequipRune, UnequipRune);
            server.Handle(RequestType.CraftRune, CraftRune);
        }

        State state { get { return server.State; } }

        static MonsterInfo Monster(MonsterTeamScheme team, string uid)
        {
            MonsterInfo monster = team.findMonster(uid);
            if (monster == null)
                throw new ServerError("NoSuchMonster", uid);
            return monster;
        }

        static void Need(MonsterTeamScheme team, List<Tuple2> items)
        {
            foreach (Tuple2 item in items)
                if (team.countItem(item.x) < item.y)
                    throw new ServerError("NotEnoughItem", item.x.ToString());
        }

        // The items (type, count) taken from the bag, each stack as removedItems answers it.
        static JsonData TakeItems(MonsterTeamScheme team, List<Tuple2> items)
        {
            Need(team, items);
            JsonData removed = new JsonData(JsonType.Array);
            foreach (Tuple2 item in items)
                removed.Add(Bag.Take(team, team.inventory.Find(i => i.itemType == item.x), item.y));
            return removed;
        }

        // The upgrade achievements of that task type (AchievementTaskType's name) answered as rewardInfo.
        void Upgraded(MonsterTeamScheme team, string taskType, JsonData res)
        {
            Reward.RewardInfo reward = new Reward.RewardInfo();
            new AchievementUpdater_Upgrade(taskType).Update(team, ref reward);
            Rewards.Apply(state, team, reward, 0, res);
        }

        // The recipe's material monsters, one of each race at its grade, make its monster.
        JsonData MixedMonster(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            int id = call.Body.OptInt("mixedMonster");
            JsonData recipe = null;
            for (int i = 0; i < recipes.Count; i++)
                if ((int)recipes[i]["monsterGain"] == id)
                    recipe = recipes[i];
            JsonData uids = call.Body.OptArray("monsterUids");
            if (recipe == null || uids == null || uids.Count != recipe["monster"].Count)
                throw new ServerError("BadRequest", id.ToString());
            List<MonsterInfo> materials = new List<MonsterInfo>();
            for (int i = 0; i < uids.Count; i++)
            {
                MonsterInfo monster = Monster(team, (string)uids[i]);
                JsonData need = recipe["monster"][i];
                if (monster.raceType != (int)need["raceType"] || monster.grade != (int)need["grade"] || materials.Contains(monster))
                    throw new ServerError("BadRequest", monster._id);
                if (monster.isLocked)
                    throw new ServerError("LockedMonster", monster._id);
                if (monster._id == team.avatar.monsterUid)
                    throw new ServerError("AvatarMonster", monster._id);
                if (team.isInTactics(monster._id))
                    throw new ServerError("MonsterInTactics", monster._id);
                materials.Add(monster);
            }
            server.Balance.Use();
            int gold;
            BalanceManager.getMonsterParameter().mixInfo.goldPricePerGrade.TryGetValue(materials[0].grade, out gold);
            Pub.PayGold(team, gold);
            foreach (MonsterInfo material in materials)
                team.removeMonster(material._id);
            MonsterInfo made = Sandbox.generateMonster(random.Next(), id, -1);
            state.AddMonster(team, made);
            AchievementHelper.CombineWithNewAchievement(team, team.level);
            List<AchievementSchema> updated = new List<AchievementSchema>();
            new AchievementUpdater_Monster("MixedMonster", team).Update(team.achievement, ref updated);
            JsonData res = new JsonData();
            res["updateAchievement"] = updated.toJson();
            res["newMonster"] = made.toJson();
            res["newGold"] = team.gold;
            res["incGold"] = 0;
            return res;
        }

        // The skill's next level (a new one learns level 1) for SkillTable's gold and the level's required items; it
        // succeeds by the level's chance, the cost paid either way.
        JsonData LearnSkill(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            MonsterInfo monster = Monster(team, call.Get("monsterUid"));
            int skillType = call.Body.OptInt("skillType");
            server.Balance.Use();
            SkillTable table = BalanceManager.getSkillTable();
            SkillInfo info = table.getInfo(skillType);
            SkillSlotInfo slot = monster.getSkill(skillType);
            int level = slot == null ? 1 : slot.level + 1;
            if (info == null || !info.header.canLearn || (slot == null
                && !table.canLearnSkill(monster.raceType, monster.roleType, monster.grade, skillType, -1)))
                throw new ServerError("BadRequest", skillType.ToString());
            if (level > info.header.maxLevel || level > BalanceManager.getMonsterParameter().getMaxSkillLevel(monster.promotionGrade))
                throw new ServerError("MaxSkillLevel", skillType.ToString());
            SkillReqItemInfo reqItems = table.getReqItemInfo(level);
            List<Tuple2> items = reqItems == null ? new List<Tuple2>() : reqItems.reqItems;
            Need(team, items);
            int gold = table.calcLearnGold(skillType, level);
            if (team.gold < gold)
                throw new ServerError("NotEnoughGold", gold.ToString());
            JsonData res = new JsonData();
            res["removedItems"] = TakeItems(team, items);
            Pub.PayGold(team, gold);
            bool success = random.Next(100) < table.getLearnSkillSuccessChance(skillType, level);
            if (success)
            {
                if (slot == null || !monster.exSkills.Contains(slot))
                    monster.exSkills.Add(slot = new SkillSlotInfo { skillType = skillType, level = level });
                slot.level = level;
                Upgraded(team, "LearnSkill", res);
            }
            res["newGold"] = team.gold;
            res["isSuccess"] = success;
            return res;
        }

        JsonData DeleteSkill(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            MonsterInfo monster = Monster(team, call.Get("monsterUid"));
            int skillType = call.Body.OptInt("skillType");
            server.Balance.Use();
            if (!monster.deleteExSkill(skillType))
                throw new ServerError("BadRequest", skillType.ToString());
            return new JsonData();
        }

        // The craft info's materials and gold make the item the monster equips in its kind's slot.
        JsonData CraftAndEquipItem(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            MonsterInfo monster = Monster(team, call.Get("monsterUid"));
            int itemType = call.Body.OptInt("resultItemType");
            int itemLevel = call.Body.OptInt("resultItemLevel");
            server.Balance.Use();
            ItemTable table = BalanceManager.getItemTable();
            CraftInfo craft = table.findCraft(itemType, itemLevel);
            ItemInfo info = table.findItem(itemType);
            ItemSchema equip = info == null ? null : monster.getEquipItem((ItemKindType)info.kindType);
            if (craft == null || equip == null || !table.canCraftFromEquipment(monster.grade, itemType, itemLevel, equip.itemType, equip.itemLevel))
                throw new ServerError("BadRequest", itemType.ToString());
            if (team.getTeamSkillLevel(craft.reqTeamSkill.x) < craft.reqTeamSkill.y)
                throw new ServerError("NotEnoughTeamUpgradeSkill", craft.reqTeamSkill.x.ToString());
            if (team.gold < craft.costGold)
                throw new ServerError("NotEnoughGold", craft.costGold.ToString());
            JsonData res = new JsonData();
            res["removedItems"] = TakeItems(team, craft.costItems);
            Pub.PayGold(team, craft.costGold);
            equip.itemUid = "i" + (++state.lastItemUid);
            equip.itemType = itemType;
            equip.itemLevel = itemLevel;
            equip.randSeed = random.Next();
            equip.numItems = 1;
            Upgraded(team, "UpgradeEquipment", res);
            res["newGold"] = team.gold;
            res["equipItem"] = equip.toJson();
            return res;
        }

        // The monster's crafted item is taken apart: its crafts' materials and salvageCostReturnRate of their gold back.
        JsonData SalvageCraftedItem(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            MonsterInfo monster = Monster(team, call.Get("monsterUid"));
            server.Balance.Use();
            ItemSchema equip = new[] { ItemKindType.Weapon, ItemKindType.Armor, ItemKindType.Accessory }
                .Select(k => monster.getEquipItem(k)).FirstOrDefault(e => e.itemUid != null && e.itemUid == call.Get("itemUid"));
            CraftInfo salvage = equip == null ? null : BalanceManager.getItemTable().salvageCraftedItem(equip.itemType, equip.itemLevel);
            if (salvage == null)
                throw new ServerError("NotEnoughItem", call.Get("itemUid"));
            List<ItemSchema> added = new List<ItemSchema>();
            foreach (Tuple2 item in salvage.costItems)
                added.Add(Rewards.AddItem(state, team, item.x, item.y, -1));
            team.gold += salvage.costGold;
            equip.clear();
            JsonData res = new JsonData();
            res["newGold"] = team.gold;
            res["addedItems"] = added.toJson();
            return res;
        }

        // The bag's rune goes to the monster's slot of its kind; the rune worn there goes back to the bag.
        JsonData EquipRune(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            MonsterInfo monster = Monster(team, call.Get("monsterUid"));
            ItemSchema rune = team.inventory.Find(i => i.itemUid == call.Get("itemUid") && ItemTypeUtil.isRune(i.itemType));
            if (rune == null)
                throw new ServerError("NotEnoughItem", call.Get("itemUid"));
            server.Balance.Use();
            ItemKindType kind = (ItemKindType)BalanceManager.getItemTable().findItem(rune.itemType).kindType;
            ItemSchema worn = monster.getRuneWithItemKindType(kind);
            if (worn != null)
                team.inventory.Add(worn);
            team.inventory.Remove(rune);
            monster.setRuneWithItemKindType(kind, rune);
            return new JsonData();
        }

        JsonData UnequipRune(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            MonsterInfo monster = Monster(team, call.Get("monsterUid"));
            int itemType = call.Body.OptInt("itemType");
            server.Balance.Use();
            ItemInfo info = BalanceManager.getItemTable().findItem(itemType);
            ItemSchema worn = info == null ? null : monster.getRuneWithItemKindType((ItemKindType)info.kindType);
            if (worn == null || worn.itemType != itemType)
                throw new ServerError("NotEnoughItem", itemType.ToString());
            team.inventory.Add(worn);
            monster.setRuneWithItemKindType((ItemKindType)info.kindType, null);
            return new JsonData();
        }

        // Five runes of one type below the fourth grade from the bag make a rune of the next type (the client's
        // GetCraftedRuneType), its options from a new seed.
        JsonData CraftRune(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            JsonData uids = call.Body.OptArray("itemUids");
            List<ItemSchema> runes = new List<ItemSchema>();
            for (int i = 0; uids != null && i < uids.Count; i++)
            {
                ItemSchema rune = team.inventory.Find(r => r.itemUid == (string)uids[i] && ItemTypeUtil.isRune(r.itemType));
                if (rune == null || runes.Contains(rune))
                    throw new ServerError("NotEnoughItem", (string)uids[i]);
                runes.Add(rune);
            }
            server.Balance.Use();
            ItemTable table = BalanceManager.getItemTable();
            if (runes.Count != 5 || runes.Exists(r => r.itemType != runes[0].itemType) || table.findItem(runes[0].itemType).grade >= 4
                || table.findItem(runes[0].itemType + 1) == null)
                throw new ServerError("BadRequest", call.Get("targetItemUid"));
            foreach (ItemSchema rune in runes)
                team.inventory.Remove(rune);
            JsonData res = new JsonData();
            res["addedItem"] = Rewards.AddItem(state, team, runes[0].itemType + 1, 1, random.Next()).toJson();
            return res;
        }
    }
}
