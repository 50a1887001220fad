// The Player: plays the role of the Unity player for the game's scripts. It starts the game server stand-in,
// builds each Unity scene as its scene file would, runs the frames on the simulated clock and takes commands
// (wait, until, call, set, key, load, dump, quit) between frames. Tests drive it in-process.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading;
using BrivoRix.Unity3d;
using UnityEngine;

namespace Player
{
    public class Player
    {
        const float FrameTime = 1f / 30f;
        static readonly Assembly[] Assemblies = { typeof(CompanyScene).Assembly, typeof(GameObject).Assembly };

        GameServer.Server server;
        GameServer.ChatServer chat;
        string screen = "";
        string workingFolder;
        readonly Stopwatch clock = Stopwatch.StartNew();

        // Where the Player's own lines go (scene changes); Debug.Log goes to standard output.
        public TextWriter Out = Console.Out;
        public string DataPath { get; private set; }
        public bool Quit { get { return EngineHost.QuitRequested; } }

        // Starts the servers and loads the launch scene; dataDir keeps persistentDataPath from an earlier run.
        public void Start(string dataDir)
        {
            HttpWatch.Install();
            Statics.Reset();
            EngineHost.NeverOnBlanks.Add(typeof(GlobalPrefab));     // the pool adds it to its own objects
            EngineHost.Reset();
            DataPath = Path.GetFullPath(dataDir ?? Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N")));
            Directory.CreateDirectory(DataPath);
            // The player's working folder, where the battle test scene keeps its teams' files.
            workingFolder = workingFolder ?? Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(DataPath);
            EngineHost.PersistentDataPath = DataPath;
            EngineHost.TemporaryCachePath = Path.Combine(DataPath, "Cache");
            screen = "";

            string configFile = Directory.GetFiles(Path.Combine(EngineHost.ResourcesRoot, "Resources", "Text"), "ServerConfig_Live*")[0];
            JsonElement entry = JsonDocument.Parse(File.ReadAllText(configFile)).RootElement.GetProperty("gameServerList")[0];
            server = new GameServer.Server(entry.GetProperty("serverInfo")[0].GetProperty("serverPort").GetInt32());
            server.Start();
            chat = new GameServer.ChatServer(entry.GetProperty("chatServerInfo")[0].GetProperty("serverPort").GetInt32());
            chat.Start();
            // The balance tables that the game's project holds under Resources/Text/BalanceData, in the binary form that
            // BalanceDataTool.loadAllLocalData reads: the server's, from the same JSON files.
            foreach (KeyValuePair<string, byte[]> table in server.BalanceTables) EngineHost.Asset("Text/BalanceData/" + table.Key, table.Value);

            PreparePrefabs();
            EngineHost.LoadLevel = BuildScene;
            Application.LoadLevel("Company");
            Frame();
        }

        public void Stop()
        {
            if (chat != null) chat.Stop();
            if (server != null) server.Stop();
            chat = null;
            server = null;
            EngineHost.Reset();
            EngineHost.LoadLevel = null;
            if (workingFolder != null) Directory.SetCurrentDirectory(workingFolder);
            workingFolder = null;
        }

        // Runs one command; answers its result (null for a blank line or a comment).
        public string Run(string command)
        {
            string[] words = command.Trim().Split((char[])null, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return null;
            try
            {
                switch (words[0])
                {
                    case "wait":
                        float seconds = Number(words[1]);
                        RunUntil(() => false, seconds);
                        return "waited " + seconds + " s";
                    case "until":
                        float limit = words.Length > 2 ? Number(words[2]) : 120f;
                        float spent = RunUntil(() => Shown(words[1]), limit);
                        return Shown(words[1]) ? words[1] + " after " + spent.ToString("0.0", CultureInfo.InvariantCulture) + " s"
                            : "timeout: no " + words[1] + " after " + limit + " s";
                    case "call":
                        return Call(words[1], words.Length > 2 ? words[2] : null);
                    case "set":
                        return Set(words[1], words.Length > 2 ? words[2] : "");
                    case "drag":
                        return Drag(words[1], words[2]);
                    case "key":
                        return Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                    case "load":
                        Application.LoadLevel(words[1]);
                        Frame();
                        return "loaded " + words[1];
                    case "dump":
                        return Dump();
                    case "quit":
                        EngineHost.QuitRequested = true;
                        return "quit";
                }
                return "unknown command: " + words[0];
            }
            catch (Exception e)
            {
                return "failed: " + (e is TargetInvocationException ? e.InnerException : e).Message;
            }
        }

        static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        // Runs frames until done() or the limit (simulated seconds) or the game quits; answers the time spent.
        float RunUntil(Func<bool> done, float limit)
        {
            float spent = 0f;
            while (!done() && spent < limit && !Quit)
            {
                Frame();
                spent += FrameTime;
            }
            return spent;
        }

        // One frame. The server and the game's own threads (balance data) work in real time: while an HTTP request
        // is out the clock waits for it, and a frame never takes less than a millisecond (at most 33 times real time).
        void Frame()
        {
            HttpWatch.WaitIdle();
            if (clock.ElapsedTicks < Stopwatch.Frequency / 1000) Thread.Sleep(1);
            clock.Restart();
            EngineHost.RunFrame();
            string now = Application.loadedLevelName + ": " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<UnifiedSceneBase>()
                .Select(s => s.GetType().Name).Distinct().OrderBy(n => n));
            if (now != screen) Out.WriteLine("== scene " + now);
            screen = now;
        }

        // A key pressed in one frame and released in the next (the device's back key is Escape).
        string Key(KeyCode key)
        {
            EngineHost.SetKey(key, true);
            Frame();
            EngineHost.SetKey(key, false);
            Frame();
            return "pressed " + key;
        }

        // What a finger does: it touches the object, slides to where the target object (by name) sits and lifts there.
        string Drag(string what, string target)
        {
            Component c = Active(what);
            if (c == null) throw new InvalidOperationException("no active " + what);
            GameObject to = UnityEngine.Object.FindObjectsOfType<GameObject>().First(g => g.name == target);
            Camera camera = UICamera.mainCamera;
            Vector3 from = camera.WorldToScreenPoint(c.transform.position), at = camera.WorldToScreenPoint(to.transform.position);
            EngineHost.SetPointer(new Vector3(from.x, from.y, 0f));
            c.gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            Frame();
            EngineHost.SetPointer(new Vector3(at.x, at.y, 0f));
            Frame();
            Frame();
            c.gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            Frame();
            return "dragged " + what + " to " + target;
        }

        void BuildScene(string name)
        {
            EngineHost.CreateBlank("Main Camera", typeof(Camera)).tag = "MainCamera";
            // The UI camera looks straight at a screen two units high, as NGUI's UI Root has it.
            GameObject uiCamera = EngineHost.CreateBlank("Camera", typeof(Camera), typeof(UICamera));
            uiCamera.transform.parent = EngineHost.CreateBlank("UI Root").transform;
            uiCamera.GetComponent<Camera>().orthographic = true;
            uiCamera.GetComponent<Camera>().orthographicSize = 1f;
            SceneType unified;
            if (name == "Company")
            {
                EngineHost.CreateBlank("CompanyScene", typeof(CompanyScene));
                new GameObject("SdkU3dCallback").AddComponent<SdkU3dCallbackMessage>();
            }
            else if (name == "WorldBoss")
            {
                // The world boss's ranking: a key (the rank) and a content (team, score, battles) a row.
                WorldBossRankListWidget ranks = EngineHost.CreateBlank("WorldBossScene", typeof(WorldBossScene)).GetComponent<WorldBossScene>()
                    .mainWidget.rankListWidget;
                AddNamedChildren(ranks.keyPrefab, new[] { "Label_Rank:UILabel" });
                AddNamedChildren(ranks.contentPrefab, new[] { "Label_TeamName:UILabel", "Label_Score:UILabel", "Label_BattleCount:UILabel", "MyRecord:UISprite" });
            }
            else if (name == "MonitoringTool")
                EngineHost.CreateBlank("MonitoringTool", typeof(MonitoringTool));
            else if (Enum.TryParse(name, out unified) && unified == SceneType.BattleTest)
                BuildBattleTest();
            else if (name == "SkillTest")
                BuildSkillTest();
            else if (Enum.TryParse(name, out unified))
                BuildUnified(unified);
            else
                Out.WriteLine("no scene file " + name);
        }

        // The battle test scene: its BattleTestScene with the two teams' panels (TestTeamManager, named ATeam and BTeam as
        // its code reads them) and the stage and level panel, each with its input fields and result area.
        static void BuildBattleTest()
        {
            BattleTestScene scene = EngineHost.CreateBlank("BattleTest", typeof(BattleTestScene)).GetComponent<BattleTestScene>();
            scene.m_aTeam.gameObject.name = "ATeam";
            scene.m_bTeam.gameObject.name = "BTeam";
        }

        // The skill test scene: its SkillTestScene (a caster and a target whose races have data), the camera that looks
        // at them and the root of the speech balloon.
        static void BuildSkillTest()
        {
            Camera.main.transform.position = new Vector3(0f, 1f, -10f);
            SkillTestScene scene = EngineHost.CreateBlank("SkillTest", typeof(SkillTestScene)).GetComponent<SkillTestScene>();
            scene.m_raceType1 = Core.MonsterRaceType.RedImp;
            scene.m_raceType2 = Core.MonsterRaceType.RedOgre;
            AddChild(UICamera.mainCamera, "HUD", typeof(HUDRoot));
        }

        // The Login scene (and a scene of the unified scenes that SceneLoader loads as a Unity scene, the Camp on the way
        // back from the world boss): a UnifiedSceneManager whose Scenes hold one prefab per UnifiedSceneBase subclass,
        // and the back key's handler.
        void BuildUnified(SceneType baseScene)
        {
            new GameObject("BackButtonHandler").AddComponent<BackButtonHandler>();
            GameObject prefabs = new GameObject("Scene prefabs");
            prefabs.SetActive(false);
            List<UnifiedSceneManager.Scene> scenes = new List<UnifiedSceneManager.Scene>();
            foreach (Type t in typeof(UnifiedSceneBase).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(UnifiedSceneBase)) && !t.IsAbstract).OrderBy(t => t.Name))
            {
                GameObject prefab = EngineHost.CreateBlank(t.Name);
                prefab.transform.parent = prefabs.transform;
                UnifiedSceneBase scene = (UnifiedSceneBase)prefab.AddComponent(t);
                scenes.Add(new UnifiedSceneManager.Scene { Type = scene.SceneType, Prefab = scene });
            }
            // What the scene file holds beyond blank content: the team name on the entry screen, the starter sets to
            // choose from, the Camp's team panel, option button, info bar (with the cash store's button) and chat widget,
            // the battle's interface, the floating texts' root.
            LoginScene login = prefabs.GetComponentsInChildren<LoginScene>(true)[0];
            login.labelTeamName.transform.parent = login.loginSuccessUI.transform;
            IntroScene intro = prefabs.GetComponentsInChildren<IntroScene>(true)[0];
            SelectStartMemberWidget select = intro.SelectStartMemberWidget;
            select.gameObject.SetActive(false);
            intro.CreateTeamWidget.gameObject.SetActive(false);
            Fill(select, "MemberWidget", 1);
            foreach (StartMemberWidget member in select.MemberWidget) Fill(member, "MemberInfos", 3);
            MainScene camp = prefabs.GetComponentsInChildren<MainScene>(true)[0];
            AddChild(camp, "TeamInfo", typeof(TeamInfoWidget)).GetComponent<TeamInfoWidget>().showPlayerTeamInfo = true;
            AddChild(camp, "OptionButton", typeof(OptionButton));
            AddChild(AddChild(camp, "InfoBar", typeof(InfoBar)).GetComponent<InfoBar>(), "CashStoreWindowShow", typeof(CashStoreWindowShow));
            AddChild(camp, "ChatWidget", typeof(ChatWidget));
            // The Camp's menus, one MoveScene button a scene, named after it: the battle modes in the battle-mode window,
            // the team's preparation in the combat-select menu (closed until opened), the rest on the Camp itself.
            AddMoveScenes(camp.battleModeSelectWindow, SceneType.WorldMap, SceneType.Explorer, SceneType.Colosseum, SceneType.Survival,
                SceneType.Raid, SceneType.WorldBoss);
            AddMoveScenes(camp.combatSelectMenu, SceneType.Tactics, SceneType.TeamInfo, SceneType.TrainingCenter, SceneType.SkillLearn,
                SceneType.BlackSmith, SceneType.MonsterCombination);
            camp.combatSelectMenu.gameObject.SetActive(false);
            camp.combatSelectMenu.closeButton.SetActive(false);
            AddChild(camp, "SpecialStore", typeof(SpecialStoreWindowShow)).GetComponent<SpecialStoreWindowShow>().mode = SpecialStoreWindow.Mode.Special;
            AddMoveScenes(camp, SceneType.MonsterList, SceneType.MonsterCollection, SceneType.Pub, SceneType.TreasureBox, SceneType.Bag,
                SceneType.Friend, SceneType.Mail, SceneType.Achievement, SceneType.DailyQuest, SceneType.Guild);
            // The world map's areas (AreaId, type), whose prefabs Scene/_Areas/Area_{id} hold the points of their stages.
            WorldMapScene map = prefabs.GetComponentsInChildren<WorldMapScene>(true)[0];
            map.areas = new[] { WorldMapWidget.AreaType.Normal, WorldMapWidget.AreaType.Elite, WorldMapWidget.AreaType.Dungeon }.Select((type, i) =>
            {
                WorldMapWidget area = AddChild(map, "Area_" + (i + 1), typeof(WorldMapWidget)).GetComponent<WorldMapWidget>();
                area.AreaId = i + 1;
                area.Type = type;
                area.IsEventArea = type == WorldMapWidget.AreaType.Dungeon;     // opened by its schedule
                return area;
            }).ToArray();
            // The bag's category menus and pages: materials and equipment, soul stones, runes; an item tap selects it.
            BagScene bag = prefabs.GetComponentsInChildren<BagScene>(true)[0];
            Fill(bag, "menus", (int)BagScene.Category.Max);
            BagListWidget materials = AddChild(bag, "Materials", typeof(BagListWidget)).GetComponent<BagListWidget>();
            materials.itemKindTypeList = new[] { Core.ItemKindType.Weapon, Core.ItemKindType.Armor, Core.ItemKindType.Accessory, Core.ItemKindType.Material,
                Core.ItemKindType.Treasure, Core.ItemKindType.Box, Core.ItemKindType.ExpPotion };
            AddChild(bag, "SoulStones", typeof(SoulStoneListWidget));
            AddChild(bag, "Runes", typeof(BagListWidget)).GetComponent<BagListWidget>().itemKindTypeList =
                new[] { Core.ItemKindType.RuneA, Core.ItemKindType.RuneB, Core.ItemKindType.RuneC };
            foreach (PageControl list in bag.GetComponentsInChildren<PageControl>(true))
            {
                list.FunctionName = "Select";
                list.MessageTarget = list.gameObject;
            }
            // The training center's menus in TrainingCenterMenuType's order (the old strengthen with monsters first), each
            // with its checkbox, hidden until chosen.
            TrainingCenterScene training = prefabs.GetComponentsInChildren<TrainingCenterScene>(true)[0];
            training.MenuContext = new[] { typeof(MonsterStrengthenWidget2), typeof(MonsterStrengthenWidget), typeof(MonsterRemodelWidget),
                typeof(MonsterEvolutionWidget), typeof(MonsterPromotionWidget), typeof(MonsterReshapeWidget), typeof(MonsterTranscendWidget),
                typeof(MonsterRebornWidget), typeof(MonsterMixWidget) }.Select(t => (TrainingCenterMenuContextBase)AddChild(training, t.Name, t)
                .GetComponent(t)).ToArray();
            foreach (TrainingCenterMenuContextBase menu in training.MenuContext) menu.gameObject.SetActive(false);
            // The strengthen menu lists the exp potions, a tap telling the menu.
            MonsterStrengthenWidget strengthen = (MonsterStrengthenWidget)training.MenuContext[(int)TrainingCenterMenuType.Strengthen];
            strengthen.ItemListWidget.itemKindTypeList = new[] { Core.ItemKindType.ExpPotion };
            strengthen.ItemListWidget.itemNumPerPage = 8;
            strengthen.ItemListWidget.onSelected = new ItemListWidget.OnSelectedEvent();
            strengthen.ItemListWidget.onSelected.AddPersistentListener(strengthen.OnItemSelected);
            // The evolution menu's list picks as many monsters as the evolution asks, a tap telling the list.
            MonsterListWidget evolution = ((MonsterEvolutionWidget)training.MenuContext[(int)TrainingCenterMenuType.Evolution]).ListWidget;
            evolution.MultiSelect = true;
            evolution.FunctionName = "OnSelectedItem";
            evolution.MessageTarget = evolution.gameObject;
            Fill(training, "Menu", training.MenuContext.Length);
            // The combination scene's recipes and a recipe's materials tell their lists of a tap.
            MonsterCombinationScene combination = prefabs.GetComponentsInChildren<MonsterCombinationScene>(true)[0];
            foreach (PageControl list in new PageControl[] { combination.List, combination.MaterialList })
            {
                list.FunctionName = "Select";
                list.MessageTarget = list.gameObject;
            }
            // The rune page: its equip and combine checkboxes (equip first), the combination's three shapes of five slots
            // (named by their index) for the three rune kinds.
            RuneSystemWidget runes = training.RuneSystemWidget;
            Core.ItemKindType[] runeKinds = { Core.ItemKindType.RuneA, Core.ItemKindType.RuneB, Core.ItemKindType.RuneC };
            runes.chkEquip.startsChecked = true;
            runes.chkEquip.radioButtonRoot = runes.chkCombine.radioButtonRoot = runes.transform;
            string[] shapes = { "slotsCombineRect", "slotsCombineTri", "slotsCombineCircle" };
            GameObject[] shapeRoots = { runes.rootCombineRect, runes.rootCombineTri, runes.rootCombineCircle };
            for (int i = 0; i < 3; i++)
            {
                Fill(runes, shapes[i], 5);
                RuneSlotWidget[] shape = (RuneSlotWidget[])typeof(RuneSystemWidget).GetField(shapes[i]).GetValue(runes);
                for (int j = 0; j < 5; j++)
                {
                    shape[j].name = j.ToString();
                    shape[j].kindType = runeKinds[i];
                    shape[j].transform.parent = shapeRoots[i].transform;
                }
            }
            // The sweep's reward panel stands beside the level select, which hides while it shows.
            map.GetComponentsInChildren<LevelSelectWidget>(true)[0].useClearCardRewardWidget.transform.parent = map.transform;
            BattlePlayer battleUI = AddChild(prefabs.GetComponentsInChildren<BattleScene>(true)[0], "BattleUI", typeof(BattlePlayer)).GetComponent<BattlePlayer>();
            Fill(battleUI, "LabelBattlePower", 2);
            battleUI.NewTypeController.gameObject.SetActive(false);
            AddChild(prefabs.GetComponentsInChildren<BattleScene>(true)[0], "BattleInfoRenderer", typeof(BattleInfoRenderer));
            AddChild(prefabs.GetComponentsInChildren<BattleScene>(true)[0], "BattleEffectConfig", typeof(BattleEffectConfig));
            // The battle camera's close view starts at an angle a team (by its flag).
            AddChild(prefabs.GetComponentsInChildren<BattleScene>(true)[0], "BattleCamera", typeof(BattleCamera)).GetComponent<BattleCamera>()
                .CloseViewConfig.InitialAngle = new Vector2[2];
            AddChild(prefabs.GetComponentsInChildren<BattleScene>(true)[0], "BattleReplayer", typeof(BattleReplayer));
            // The battle report's record table lists the battle's personal records, not the team's monsters; its best players'
            // grade shows five stars (named "1" to "5") or a wild monster's grade.
            BattleDetailResultWidget detail = prefabs.GetComponentsInChildren<BattleDetailResultWidget>(true)[0];
            detail.recordTable.tableType = MonsterTable.MonsterTableType.PersonalRecord;
            foreach (BattleDetailResultWidget.BestPlayerGroup best in new[] { detail.bestKiller, detail.mvp, detail.bestAssister })
                AddNamedChildren(best.rating, new[] { "1:UISprite", "2:UISprite", "3:UISprite", "4:UISprite", "5:UISprite", "WildMonsterGrade/Label_Grade:UILabel" });
            AddChild(UICamera.mainCamera, "HUD", typeof(HUDRoot));
            // A helper's item (the battle's helper list, the prepare menu) shows the helper's monster without a promotion badge.
            foreach (HelperCallWidget helpers in prefabs.GetComponentsInChildren<HelperCallWidget>(true))
                helpers.HelperPrefab.GetComponent<BattleHelperWidget>().monsterInfoWidget.promotionGrade = null;
            foreach (BattleHelperWidget helper in prefabs.GetComponentsInChildren<BattleHelperWidget>(true))
                helper.monsterInfoWidget.promotionGrade = null;
            // The formation grid's cells: an anchor a position, named "{x,y}" (7 by 7, a fifth of a unit apart), under the
            // box a dropped icon lands in; the member list beside it; the main tactics' two slots, named after their uid.
            foreach (CombatantListWidget grid in prefabs.GetComponentsInChildren<CombatantListWidget>(true))
            {
                grid.transform.localPosition = new Vector3(0f, -0.6f, 0f);
                BoxCollider box = grid.gameObject.AddComponent<BoxCollider>();
                box.center = new Vector3(0.6f, 0.6f, 0f);
                box.size = new Vector3(1.4f, 1.4f, 1f);
                for (int x = 0; x < 7; x++)
                    for (int y = 0; y < 7; y++)
                    {
                        GameObject anchor = new GameObject("{" + x + "," + y + "}");
                        anchor.transform.parent = grid.Anchors;
                        anchor.transform.localPosition = new Vector3(x * 0.2f, y * 0.2f, 0f);
                    }
            }
            TacticsScene tactics = prefabs.GetComponentsInChildren<TacticsScene>(true)[0];
            tactics.formationGrid.MemberList.transform.localPosition = new Vector3(-1.5f, 0f, 0f);
            Component slots = AddChild(tactics, "TacticsSlots", typeof(UIGrid)).GetComponent<UIGrid>();
            tactics.tacticsSlotWidget = new[] { TacticsSlotWidget.TacticsUids.Main1Uid, TacticsSlotWidget.TacticsUids.Main2Uid }.Select(uid =>
            {
                TacticsSlotWidget slot = AddChild(slots, uid.ToString(), typeof(TacticsSlotWidget)).GetComponent<TacticsSlotWidget>();
                slot.tacticsUid = uid;
                slot.editModes = new[] { TacticsEditModeType.Main };
                return slot;
            }).ToArray();
            // The team info scene's side menu: a checkbox a page (the overview, the team skills, the costumes) whose context
            // shows that page; a list item's tap selects it; the team skills' order, each skill item with its five logos.
            TeamInfoScene teamInfo = prefabs.GetComponentsInChildren<TeamInfoScene>(true)[0];
            GameObject pages = EngineHost.CreateBlank("Pages");
            pages.transform.parent = teamInfo.transform;
            teamInfo.BasicInfoWidget.transform.parent = pages.transform;
            TeamSkillListWidget skills = AddChild(pages.transform, "TeamSkills", typeof(TeamSkillListWidget)).GetComponent<TeamSkillListWidget>();
            CostumeListWidget costumes = AddChild(pages.transform, "Costumes", typeof(CostumeListWidget)).GetComponent<CostumeListWidget>();
            foreach (Component page in new Component[] { teamInfo.BasicInfoWidget, skills, costumes })
            {
                GameObject item = AddChild(teamInfo.menu, page == skills ? "Upgrade" : page == costumes ? "Costume" : "Overview", typeof(UICheckbox));
                MenuContext context = item.AddComponent<MenuContext>();
                context.target = page.gameObject;
                context.root = pages;
            }
            skills.FunctionName = "SelectSkill";
            costumes.FunctionName = "Select";
            skills.Order = (Core.TeamSkillType[])Enum.GetValues(typeof(Core.TeamSkillType)).Cast<Core.TeamSkillType>()
                .Where(t => t > Core.TeamSkillType.None).Distinct().ToArray();
            Fill(skills.UpgradeItemPrefab.GetComponent<TeamSkillWidget>(), "logo", (int)TeamSkillWidget.LogoType.Max);
            // The tactics minimap's cells, both teams' sides: a sprite a position, named "x,y" (14 by 7, from 1).
            foreach (TacticsMinimap minimap in prefabs.GetComponentsInChildren<TacticsMinimap>(true))
                for (int x = 1; x <= 14; x++)
                    for (int y = 1; y <= 7; y++) EngineHost.CreateBlank(x + "," + y, typeof(UISprite)).transform.parent = minimap.anchor.transform;
            // The friend scene's pages in FriendSceneMenuType's order: the friend list (with the mentoring panel below it),
            // adding a friend, inviting one, the recommender code (whose window's prefab holds its script), closed until chosen.
            FriendScene friends = prefabs.GetComponentsInChildren<FriendScene>(true)[0];
            AddChild(friends.friendList, "MentorSystem", typeof(MentorSystemWidget));
            friends.menuContext = new[] { friends.friendList.gameObject, AddChild(friends, "AddFriend", typeof(AddFriendWidget)),
                AddChild(friends, "InviteFriend", typeof(InviteFriendWidget)), AddChild(friends, "Recommend", typeof(RecommendListWidget)) };
            foreach (GameObject page in friends.menuContext.Skip(1)) page.SetActive(false);
            friends.GetComponentsInChildren<RecommendListWidget>(true)[0].recommendWindowPrefab.AddComponent<RecommendWindow>();
            // The guild scene's menu: a checkbox a page (info, members, requesters, gold box, skills), the info first and the
            // only one shown, the requesters' badge on their checkbox; the master sees all, a member all but the requesters, a
            // visitor the info and the members; the guild list hidden. The info page's mark button opens the mark page; the
            // guild list's and the gold box's lines hold their labels, a skill item its four logos.
            GuildScene guild = prefabs.GetComponentsInChildren<GuildScene>(true)[0];
            Dictionary<string, GameObject> guildMenus = new[] { typeof(GuildInfoWidget), typeof(GuildMemberListWidget),
                typeof(GuildMemberRequesterListWidget), typeof(GuildGoldBoxWidget), typeof(GuildSkillListWidget) }.ToDictionary(t => t.Name, t =>
            {
                GameObject item = AddChild(guild.guildMenu, t.Name.Replace("Guild", "").Replace("Widget", ""), typeof(UICheckbox));
                item.GetComponent<UICheckbox>().radioButtonRoot = guild.guildMenu.transform;
                item.GetComponent<UICheckbox>().eventReceiver = item;
                MenuContext context = item.AddComponent<MenuContext>();
                context.target = AddChild(guild.guildMenuContext.transform, t.Name, t);
                context.root = guild.guildMenuContext;
                context.target.SetActive(t == typeof(GuildInfoWidget));
                return item;
            });
            guild.guildListWidget.gameObject.SetActive(false);
            guild.chkInitialMenu = guildMenus["GuildInfoWidget"].GetComponent<UICheckbox>();
            guild.masterMenuItems = guildMenus.Values.ToArray();
            guild.memberMenuItems = guildMenus.Values.Where(m => m.name != "MemberRequesterList").ToArray();
            guild.observerMenuItems = new[] { guildMenus["GuildInfoWidget"], guildMenus["GuildMemberListWidget"] };
            guild.memberRequesterBadge.transform.parent = guildMenus["GuildMemberRequesterListWidget"].transform;
            GuildInfoWidget guildInfo = guildMenus["GuildInfoWidget"].GetComponent<MenuContext>().target.GetComponent<GuildInfoWidget>();
            GameObject marks = EngineHost.CreateBlank("Marks");
            marks.transform.parent = guild.transform;
            GuildChangeMarkWidget changeMark = AddChild(marks.transform, "ChangeMark", typeof(GuildChangeMarkWidget)).GetComponent<GuildChangeMarkWidget>();
            changeMark.gameObject.SetActive(false);
            changeMark.menu = guild.guildMenu.gameObject;
            changeMark.menuContext = guild.guildMenuContext;
            changeMark.FunctionName = "Select";
            changeMark.MessageTarget = changeMark.gameObject;
            guildInfo.changeMarkWidget = changeMark.gameObject;
            MenuContext markButton = AddChild(guildInfo, "Mark", typeof(MenuContext)).GetComponent<MenuContext>();
            markButton.target = changeMark.gameObject;
            markButton.root = marks;
            AddNamedChildren(guild.guildListWidget.keyPrefab, new[] { "Label_Score:UILabel" });
            AddNamedChildren(guild.guildListWidget.contentPrefab, new[] { "Label_GuildName:UILabel", "Label_JoinReqLevel:UILabel",
                "Label_NumMembers:UILabel", "Mark:GuildMarkWidget" });
            GuildGoldBoxRecordTable goldRecords = guildMenus["GuildGoldBoxWidget"].GetComponent<MenuContext>().target.GetComponent<GuildGoldBoxWidget>().recordTable;
            AddNamedChildren(goldRecords.keyPrefab, new[] { "Label_Time:UILabel" });
            AddNamedChildren(goldRecords.contentPrefab, new[] { "Label_Change:UILabel", "Label_TeamName:UILabel" });
            Fill(guildMenus["GuildSkillListWidget"].GetComponent<MenuContext>().target.GetComponent<GuildSkillListWidget>().skillItemPrefab
                .GetComponent<GuildSkillWidget>(), "logo", (int)GuildSkillWidget.LogoType.Max);
            // The draw scene's three cards (their monster's rune equipment filled as the scene's others).
            GotchaScene gotcha = prefabs.GetComponentsInChildren<GotchaScene>(true)[0];
            gotcha.SlotList = Enumerable.Range(0, 3).Select(i => (GotchaSlotWidgetBase)AddChild(gotcha, "Card" + i, typeof(GotchaSlotWidget))
                .GetComponent<GotchaSlotWidget>()).ToArray();
            foreach (KeyValuePair<string, int> a in SceneArrays)
            {
                string[] parts = a.Key.Split('.');
                foreach (Component c in prefabs.GetComponentsInChildren(FindType(parts[0]), true)) Fill(c, parts[1], a.Value);
            }
            // A rune equipment's slots hold the three rune kinds.
            foreach (RuneEquipWidget equip in prefabs.GetComponentsInChildren<RuneEquipWidget>(true))
                for (int i = 0; i < 3; i++) equip.slotsEquip[i].kindType = runeKinds[i];
            // The colosseum's opponents stand in its opponents' panel, the next battle's time in the panel shown without them;
            // its info bar and its store's button.
            ColosseumScene colosseum = prefabs.GetComponentsInChildren<ColosseumScene>(true)[0];
            foreach (ColosseumOpponentWidget opponent in colosseum.opponentsWidget) opponent.transform.parent = colosseum.opponentsRoot.transform;
            colosseum.labelNextBattleTime.transform.parent = colosseum.noOpponentsRoot.transform;
            AddChild(colosseum, "InfoBar", typeof(InfoBar));
            AddChild(colosseum, "ColosseumStore", typeof(SpecialStoreWindowShow)).GetComponent<SpecialStoreWindowShow>().mode = SpecialStoreWindow.Mode.Colosseum;
            // The raid's rankings (of the guild's members, of the guilds) scroll in a panel with its scroll bar.
            RaidMainWidget raid = prefabs.GetComponentsInChildren<RaidMainWidget>(true)[0];
            foreach (Component list in new Component[] { raid.memberRankListWidget, raid.guildRankListWidget })
                AddChild(list, "Panel", typeof(UIDraggablePanel)).GetComponent<UIDraggablePanel>().verticalScrollBar =
                    AddChild(list, "ScrollBar", typeof(UIScrollBar)).GetComponent<UIScrollBar>();
            // The stat graph's six values, in the order of its hexagon's corners.
            string[] statNames = { "meleeatk", "defense", "intelligence", "perception", "agility", "stamina" };
            foreach (MonsterStatGraph graph in prefabs.GetComponentsInChildren<MonsterStatGraph>(true))
                for (int i = 0; i < statNames.Length; i++) graph.GraphValues[i].PropertyName = statNames[i];
            // A monster list's items are checkboxes; the monster list scene's selects its first monster when it shows a
            // page, tells the list of a tap on a monster and sorts by the scene's filter (its only one: no blank in the list's field).
            foreach (MonsterListWidget list in prefabs.GetComponentsInChildren<MonsterListWidget>(true))
                list.Prefab.AddComponent<UICheckbox>();
            MonsterListScene monsterList = prefabs.GetComponentsInChildren<MonsterListScene>(true)[0];
            MonsterListWidget monsters = monsterList.ListWidget;
            UnityEngine.Object.DestroyImmediate(monsters.filter.gameObject);
            monsters.filter = monsterList.FilterWidget;
            monsters.SelectOnCreate = true;
            monsters.FunctionName = "OnSelectedItem";
            monsters.MessageTarget = monsters.gameObject;
            // The blacksmith's equipment slots are checkboxes.
            foreach (CurrentEquipInfoWidget equips in prefabs.GetComponentsInChildren<CurrentEquipInfoWidget>(true))
                foreach (ItemWidget slot in equips.EquipItemSlot) slot.gameObject.AddComponent<UICheckbox>();
            // The skill learn page's slots select their first skill when shown, its list the next level of the skill selected.
            foreach (SkillLearnMainWidget learn in prefabs.GetComponentsInChildren<SkillLearnMainWidget>(true))
            {
                learn.FunctionName = "Select";
                learn.MessageTarget = learn.gameObject;
                learn.SelectOnCreate = true;
                learn.SkillList.FunctionName = "SelectListItem";
                learn.SkillList.MessageTarget = learn.gameObject;
                learn.SkillList.SelectOnCreate = true;
            }
            // A skill's or a craft's description scrolls.
            foreach (Component desc in prefabs.GetComponentsInChildren<SkillDescWidget>(true).Cast<Component>()
                .Concat(prefabs.GetComponentsInChildren<CraftItemDescWidget>(true)))
                desc.gameObject.AddComponent<UIDraggablePanel>().verticalScrollBar = AddChild(desc, "ScrollBar", typeof(UIScrollBar)).GetComponent<UIScrollBar>();
            // The ten draws' slot shows its monsters in the scene's grid, and the last one's race without a promotion badge.
            Gotcha10Scene gotcha10 = prefabs.GetComponentsInChildren<Gotcha10Scene>(true)[0];
            gotcha10.GotchaSlotWidget.GridItemWidgets = gotcha10.GridItemWidgets;
            gotcha10.LastMonsterInfo.promotionGrade = null;
            foreach (KeyValuePair<string, string> v in SceneValues)
            {
                string[] parts = v.Key.Split('.');
                foreach (Component c in prefabs.GetComponentsInChildren(FindType(parts[0]), true)) Member(c, parts[1], v.Value);
            }
            foreach (KeyValuePair<string, string[]> named in SceneChildren)
                foreach (Component c in prefabs.GetComponentsInChildren(FindType(named.Key), true)) AddNamedChildren(c.gameObject, named.Value);
            foreach (string closed in SceneClosed)
                foreach (GameObject held in Held(prefabs, closed)) held.SetActive(false);
            foreach (string label in ScenePanels)
                foreach (GameObject held in Held(prefabs, label))
                {
                    GameObject panel = new GameObject(held.name + "Panel");
                    panel.transform.parent = held.transform.parent;
                    held.transform.parent = panel.transform;
                }
            UnifiedSceneManager manager = new GameObject("UnifiedSceneManager").AddComponent<UnifiedSceneManager>();
            manager.BaseScene = baseScene;
            manager.Scenes = scenes.ToArray();
        }

        // What prefab files under Resources hold beyond blank content: the pool of shared windows and widgets, the
        // dialog's font, the named children and arrays that code looks up, and the battle's projectiles.
        static void PreparePrefabs()
        {
            GameObject pool = (GameObject)Resources.Load("GlobalPrefabPool");
            pool.GetComponent<GlobalPrefabPool>().items = PooledPrefabs.Select(n => new GlobalPrefabPoolItem
                { prefab = (GameObject)Resources.Load("GlobalPrefabPool/" + n), size = 1, parent = pool.transform }).ToArray();
            DialogWidget dialog = ((GameObject)Resources.Load("Ui/_Prefab/Conversation/Dialog_Prefab")).GetComponent<DialogWidget>();
            dialog.LabelTalkText.font = (UIFont)Resources.Load("Ui/Font/Dialog", typeof(UIFont));
            foreach (KeyValuePair<string, string[]> p in PrefabChildren) AddNamedChildren((GameObject)Resources.Load(p.Key), p.Value);
            foreach (KeyValuePair<string, int> a in PrefabArrays)
            {
                string[] parts = a.Key.Split(':', '.');
                Fill(((GameObject)Resources.Load(parts[0])).GetComponent(FindType(parts[1])), parts[2], a.Value);
            }
            // The reward items (of the VIP window, the login reward, the activity panel's sign-in, login and limit-time
            // rewards) show one of their reward icons.
            Fill(((GameObject)Resources.Load("Ui/_Prefab/Vip_Detials_Window")).GetComponent<VipDetailsWindow>().rewardPrefab
                .GetComponent<ActivityRewardWidget>(), "iconRewards", 11);
            Fill(((GameObject)Resources.Load("Ui/_Prefab/Login_Reward/Login_Reward_Prefab")).GetComponent<DailyRewardWindow>().gridItemPrefab
                .GetComponent<DailyRewardItemWidget>(), "iconRewards", 10);
            ActivityPanel activities = ((GameObject)Resources.Load("Ui/_Prefab/Activity/ActivityPanel")).GetComponent<ActivityPanel>();
            Fill(activities.signinItemPrefab.GetComponent<SigninItemWidget>(), "iconRewards", 9);
            Fill(activities.loginActivityPrefab.GetComponent<LoginActivityRewardWidget>().rewardItemPrefab.GetComponent<ActivityRewardWidget>(), "iconRewards", 11);
            Fill(activities.limitTimeActivityPrefab.GetComponent<LimitTimeActivityWidget>().rewardItemPrefab.GetComponent<ActivityRewardWidget>(), "iconRewards", 11);
            // The cash store's product: a panel of a label a product type (in ProductType's order) and a price a currency.
            CashStoreItemWidget product = ((GameObject)Resources.Load("Ui/_Prefab/Shop/GoldCrystalShop_Prefab")).GetComponent<CashStoreWindow>().itemPrefab
                .GetComponent<CashStoreItemWidget>();
            Fill(product, "productDescs", (int)CashStoreItemWidget.ProductType.monthcard + 1);
            Fill(product, "costDescs", 2);
            for (int i = 0; i < product.productDescs.Length; i++) product.productDescs[i].type = (CashStoreItemWidget.ProductType)i;
            product.costDescs[0].type = "cash";
            product.costDescs[1].type = "crystal";
            foreach (Transform desc in product.transform.Cast<Transform>().Where(t => t.name.Contains("Descs")).ToList())
                desc.parent = product.panel.transform;
            GameObject panels = EngineHost.CreateBlank("Panels");
            panels.transform.parent = product.transform;
            product.panel.transform.parent = panels.transform;
            // The special and colosseum stores' slot: a part a content (gold, energy, item, monster, the honor pub) and a price
            // sign a currency, a panel a store mode.
            foreach (string store in new[] { "Ui/_Prefab/Shop/Shop_Prefab", "Ui/_Prefab/Shop/ColosseumShop_Prefab" })
            {
                SpecialStoreItemWidget slot = ((GameObject)Resources.Load(store)).GetComponent<SpecialStoreWindow>().itemPrefab.GetComponent<SpecialStoreItemWidget>();
                string[] contents = { "gold", "energy", "item", "monster", "honorGotcha" }, prices = { "gold", "crystal", "honorPoint", "coloCoin", "survCoin", "guildCoin" };
                Fill(slot, "contentDescs", contents.Length);
                Fill(slot, "priceDescs", prices.Length);
                Fill(slot, "panelDescs", 4);
                for (int i = 0; i < contents.Length; i++) slot.contentDescs[i].contentType = contents[i];
                for (int i = 0; i < prices.Length; i++) slot.priceDescs[i].priceType = prices[i];
            }
            // The message window's prefab, which its Show attaches without asking for the window; its message's font (and the
            // guild notice's).
            foreach (UIInput message in new[] { ((GameObject)Resources.Load("Ui/_Prefab/Mail/MessageWriteWindow_Prefab")).GetComponent<MessageWriteWindow>().InputMessage,
                ((GameObject)Resources.Load("Ui/_Prefab/_Guild/ChangeGuildNoticeWindow")).GetComponent<ChangeGuildNoticeWindow>().inputNotice })
            {
                message.label = AddChild(message, "Label", typeof(UILabel)).GetComponent<UILabel>();
                message.label.font = (UIFont)Resources.Load("Ui/Font/Dialog", typeof(UIFont));
            }
            // The find-friend window's prefab, which its Show attaches without asking for the window; the mentoring window's
            // introduction in the dialog font.
            ((GameObject)Resources.Load("Ui/_Prefab/Friend/FindFriendWindow_Prefab")).GetComponent<FindFriendWindow>();
            UIInput introduction = ((GameObject)Resources.Load("Ui/_Prefab/Friend/MentoringInfoWindow_Prefab")).GetComponent<MentoringInfoWindow>().InputIntroduceMsg;
            introduction.label = AddChild(introduction, "Label", typeof(UILabel)).GetComponent<UILabel>();
            introduction.label.font = (UIFont)Resources.Load("Ui/Font/Dialog", typeof(UIFont));
            // A skill's item (the skill learn page's slots and list) is a checkbox.
            ((GameObject)Resources.Load("GlobalPrefabPool/SkillItemWidget")).AddComponent<UICheckbox>();
            // The tactics' save question (Save, Don't save) shows its text.
            AddChild(((GameObject)Resources.Load("Ui/_Prefab/Formation/Notice_TacticsSave_Prefab")).transform, "Notice_Label", typeof(UILabel))
                .GetComponent<UILabel>().text = "Save the changes to this formation?";
            // The chat window's log shows its lines in a label.
            UITextList chatLog = ((GameObject)Resources.Load("Ui/_Prefab/Chat/Chat_Window_Prefab")).GetComponent<ChatWindow>().TextList;
            chatLog.textLabel = AddChild(chatLog, "Label", typeof(UILabel)).GetComponent<UILabel>();
            // The guild room: the master's place and three others in front of the main camera, and the camp's camera.
            GameObject room = (GameObject)Resources.Load("BackGround/Guild/GuildRoom_001");
            string[] places = { "GuildMaster", "1", "2", "3" };
            for (int i = 0; i < places.Length; i++)
                AddChild(room.transform, places[i], typeof(CampSpawnMarker)).transform.localPosition = new Vector3(i - 1.5f, 0f, 5f);
            AddChild(room.transform, "Camera", typeof(GuildCampCamera));
            // The guild ranking's lists scroll in a panel with its scroll bar.
            UIDraggablePanel rankPanel = AddChild(((GameObject)Resources.Load("Ui/_Prefab/_Guild/GuildRankWindow_Prefab")).transform, "Panel",
                typeof(UIDraggablePanel)).GetComponent<UIDraggablePanel>();
            rankPanel.verticalScrollBar = AddChild(rankPanel, "ScrollBar", typeof(UIScrollBar)).GetComponent<UIScrollBar>();
            // The battle's projectiles (arrows, bullets, bolts): a ProjectileEffect and nothing more, which returns itself
            // to the pool when it lands.
            foreach (BattleResource.KeyType key in Enum.GetValues(typeof(BattleResource.KeyType)).Cast<BattleResource.KeyType>().Where(k =>
                (k >= BattleResource.KeyType.CategoryBoltEffectBegin && k < BattleResource.KeyType.CategoryBoltEffectEnd)
                || (k >= BattleResource.KeyType.CategoryProjectileBegin && k < BattleResource.KeyType.CategoryProjectileEnd)
                || k == BattleResource.KeyType.NewType_AimedShot_Physical_Range || k == BattleResource.KeyType.NewType_DoubleShot_Physical_Range))
                EngineHost.Prefab(BattleResource.Path[(int)key], typeof(ProjectileEffect));
        }

        // Children "path/name:Type" (the path's objects made as needed) under root.
        static void AddNamedChildren(GameObject root, string[] children)
        {
            foreach (string child in children)
            {
                string[] parts = child.Split(':');
                Transform parent = root.transform;
                string[] path = parts[0].Split('/');
                for (int i = 0; i < path.Length - 1; i++)
                {
                    Transform next = parent.Find(path[i]);
                    if (next == null)
                    {
                        next = EngineHost.CreateBlank(path[i]).transform;
                        next.parent = parent;
                    }
                    parent = next;
                }
                EngineHost.CreateBlank(path[path.Length - 1], FindType(parts[1])).transform.parent = parent;
            }
        }

        // The named children that code looks up in a prefab (by name, or all of a type).
        static readonly Dictionary<string, string[]> PrefabChildren = new Dictionary<string, string[]>
        {
            { "GlobalPrefabPool/Notice_SimpleNotice_Prefab", new[] { "Notice_Type:UILabel", "Notice_Label:UILabel", "Button_OK:UIButtonScale" } },
            { "GlobalPrefabPool/Notice_SimpleNoticeLarge_Prefab", new[] { "Notice_Type:UILabel", "Notice_Label:UILabel", "Button_OK:UIButtonScale" } },
            { "GlobalPrefabPool/MessageWindowEx_Prefab", new[] { "Label_Title:UILabel", "Label_Content:UILabel", "IconType:UISprite",
                "MessageWindow_Button_Yes:BoxCollider", "MessageWindow_Button_No:BoxCollider" } },
            { "GlobalPrefabPool/Notice_StarReward_Prefab", new[] { "Notice_Top:UILabel", "Notice_Center:UILabel", "Notice_Bottom:UILabel",
                "Button_OK:UIButtonScale" } },
            { "GlobalPrefabPool/MessageWindow_Prefab", new[] { "Label_Title:UILabel", "Label_Content:UILabel",
                "MessageWindow_Button_Yes:BoxCollider", "MessageWindow_Button_No:BoxCollider" } },
            { "GlobalPrefabPool/SuccessWindow_Prefab", new[] { "Label_Title:UILabel", "Label_Content:UILabel", "Label_Success:UILabel",
                "MessageWindow_Button_Yes:BoxCollider", "MessageWindow_Button_No:BoxCollider" } },
            { "Scene/_Areas/Area_1", new[] { "10:WorldMapPointWidget", "20:WorldMapPointWidget" } },
            { "Scene/_Areas/Area_2", new[] { "10010:WorldMapPointWidget" } },
            { "Scene/_Areas/Area_3", new[] { "100010:WorldMapPointWidget" } },
            { "Ui/_Prefab/PopUpWindow/Facebook_Login_Prefab", new[] { "FaceBook:BoxCollider", "Button:BoxCollider" } },
            { "Camp/Camp_001", new[] { "1:CampSpawnMarker", "2:CampSpawnMarker", "3:CampSpawnMarker", "4:CampSpawnMarker",
                "5:CampSpawnMarker", "6:CampSpawnMarker", "7:CampSpawnMarker", "8:CampSpawnMarker" } },
        };

        // The arrays that the scenes' files fill (Type.field: elements), as many as the code indexes.
        static readonly Dictionary<string, int> SceneArrays = new Dictionary<string, int>
        {
            { "MailScene.menus", (int)MailCategoryType.Max }, { "MailScene.badges", (int)MailCategoryType.Max }, { "AchievementListWidget.category", (int)AchievementCategoryType.Max },
            { "AchievementListWidget.prefabInfoWidget", (int)AchievementInfoWidgetType.GoToBtn + 1 },
            { "FormationGrid.Boards", 2 }, { "MonsterTable.headerPrefab", 1 }, { "MonsterTable.contentPrefab", 1 },
            { "BattleInfoRenderer.targetingLineConfig", 1 }, { "BattleReportScene.music", 2 }, { "HelperCallWidget.ItemList", 1 }, { "RuneEquipWidget.slotsEquip", 3 },
            { "MonsterStatGraph.GraphValues", 6 }, { "Gotcha10Scene.GridItemWidgets", 10 }, { "PageControl.ItemList", 1 },
            { "CurrentEquipInfoWidget.EquipItemSlot", 3 }, { "MonsterTranscendReqInfoWidget.LevelState", 2 },
            { "MonsterRebornReqLevelInfoWidget.LevelState", 2 }, { "MonsterRebornReqLevelInfoWidget.StrengthenState", 2 },
            { "MonsterMixReqLevelInfoWidget.LevelState", 2 }, { "MonsterMixReqLevelInfoWidget.StrengthenState", 2 },
            { "MonsterRebornWidget.States", 5 }, { "IncMaxLevelWidget.attributGos", 6 }, { "IncMaxLevelWidget.attributValues", 6 },
            { "TeamSkillListWidget.Buttons", 4 },
            { "ColosseumScene.opponentsWidget", 3 },
            { "MentorInfoWidget.States", (int)MentorInfoWidget.StateType.Max },
            { "GuildChangeMarkWidget.buttonUnlock", 2 }, { "GuildChangeMarkWidget.buttonChange", 2 }, { "GuildMemberListWidget.buttonChangeRole", 2 },
            { "GuildMemberListWidget.buttonDelete", 2 }, { "GuildMemberListWidget.buttonVisit", 2 }, { "GuildMemberListWidget.buttonMessage", 2 },
            { "GuildMemberRequesterListWidget.buttonAccept", 2 }, { "GuildMemberRequesterListWidget.buttonRefuse", 2 },
            { "GuildMemberRequesterListWidget.buttonVisit", 2 }, { "GuildMemberRequesterListWidget.buttonMessage", 2 },
            { "RaidBossStateWidget.shieldWidgets", 5 }, { "RaidStateWidget.shields", 5 },
        };

        // The arrays that prefab files fill (path:Type.field: elements): a level's three stars, the roulette's six places,
        // the activity panel's tabs.
        static readonly Dictionary<string, int> PrefabArrays = new Dictionary<string, int>
        {
            { "GlobalPrefabPool/LevelWidget:LevelWidget.stars", 3 }, { "Ui/_Prefab/Shop/WishShop_Prefab:DailyRouletteWindow.itemsPosition", 6 },
            { "Ui/_Prefab/Activity/ActivityPanel:ActivityPanel.activityBtns", 5 },
        };

        // The values that the scenes' files set (Type.field: value).
        static readonly Dictionary<string, string> SceneValues = new Dictionary<string, string>
        {
            { "MonsterExpRewardWidget.monsterPerPage", "4" },
        };

        // The named children that code looks up in a scene's objects (Type: "path/name:Type").
        static readonly Dictionary<string, string[]> SceneChildren = new Dictionary<string, string[]>
        {
            { "MonsterTable", new[] { "Data_Key/Grid:UIGrid", "Data_Content/Grid:UIGrid", "Header_Key:MonsterTableSorter" } },
        };

        // The windows of a scene that its file holds closed until the player opens them.
        static readonly string[] SceneClosed = { "TacticsScene.changeInfoWindow", "TacticsScene.personalTacticsLeft", "TacticsScene.personalTacticsRight",
            "ManualWidget.Image", "MonsterCollectionListWidget.RoleFilter", "MonsterCollectionListWidget.MagicAttrFilter" };

        // The labels that sit in a panel of their own, which the code shows and hides through the label's parent.
        static readonly string[] ScenePanels = { "TacticsScene.LabelEditMode" };

        // The objects that a field (Type.field) of the components of that type below root holds.
        static IEnumerable<GameObject> Held(GameObject root, string field)
        {
            string[] parts = field.Split('.');
            foreach (Component c in root.GetComponentsInChildren(FindType(parts[0]), true))
            {
                object held = c.GetType().GetField(parts[1]).GetValue(c);
                yield return held is Component ? ((Component)held).gameObject : (GameObject)held;
            }
        }

        static readonly string[] PooledPrefabs = { "CraftItemResultWindow", "FormationEnemyIcon_Prefab", "FormationIcon_Prefab", "LevelWidget",
            "LineWidget", "MessageWindowEx_Prefab", "MessageWindow_Prefab", "Notice_SimpleNoticeLarge_Prefab", "Notice_SimpleNotice_Prefab",
            "Notice_StarReward_Prefab", "RaidRewardWindow", "RewardWindow", "SkillItemWidget", "SkillLearnResultWindow", "SuccessWindow_Prefab",
            "WaitingConnection_Prefab" };

        static void AddMoveScenes(Component parent, params SceneType[] types)
        {
            foreach (SceneType type in types) AddChild(parent, type.ToString(), typeof(MoveScene)).GetComponent<MoveScene>().sceneType = type;
        }

        static GameObject AddChild(Component parent, string name, Type type)
        {
            GameObject child = EngineHost.CreateBlank(name);
            child.transform.parent = parent.transform;
            child.AddComponent(type);
            return child;
        }

        // Fills the array (or list) field with n elements: components on blank children, or serializable records whose
        // component and GameObject fields are blank children.
        static void Fill(Component owner, string field, int n)
        {
            FieldInfo f = owner.GetType().GetField(field);
            Type type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
            Array a = Array.CreateInstance(type, n);
            for (int i = 0; i < n; i++)
            {
                GameObject child = EngineHost.CreateBlank(field + i);
                child.transform.parent = owner.transform;
                if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                {
                    a.SetValue(type == typeof(GameObject) ? (object)child : child.GetComponent(type), i);
                    continue;
                }
                object record = Activator.CreateInstance(type);
                foreach (FieldInfo g in type.GetFields())
                {
                    if (g.FieldType == typeof(GameObject)) g.SetValue(record, EngineHost.CreateBlank(g.Name));
                    else if (typeof(Component).IsAssignableFrom(g.FieldType)) g.SetValue(record, EngineHost.CreateBlank(g.Name).GetComponent(g.FieldType));
                    else continue;
                    ((GameObject)(g.GetValue(record) is Component ? ((Component)g.GetValue(record)).gameObject : g.GetValue(record))).transform.parent = child.transform;
                }
                a.SetValue(record, i);
            }
            f.SetValue(owner, f.FieldType.IsArray ? a : Activator.CreateInstance(f.FieldType, a));
        }

        static Type FindType(string name)
        {
            foreach (Assembly a in Assemblies)
            {
                Type t = a.GetType(name) ?? a.GetTypes().FirstOrDefault(x => x.Name == name);
                if (t != null) return t;
            }
            throw new ArgumentException("no type " + name);
        }

        // An active component of the type; "Type@name": the one on the object of that name.
        // "Type#n": the n-th (from 0) of a list's items of that type, in the order they were made.
        static Component Active(string what)
        {
            string[] parts = what.Split('@', '#');
            Type type = FindType(parts[0]);
            if (parts.Length == 1) return UnityEngine.Object.FindObjectOfType(type) as Component;
            Component[] found = UnityEngine.Object.FindObjectsOfType(type).Cast<Component>().ToArray();
            if (what.Contains("#")) return found.ElementAtOrDefault(int.Parse(parts[1]));
            return found.FirstOrDefault(c => c.gameObject.name == parts[1]);
        }

        // An active component of the type, or (Type.field) the object that field of the active component holds is active.
        static bool Shown(string what)
        {
            if (what.IndexOf('.') < 0) return Active(what) != null;
            string name;
            Component c;
            try { c = Target(what, out name); }
            catch (InvalidOperationException) { return false; }
            object held = Member(c, name, null);
            GameObject go = held is Component ? ((Component)held).gameObject : held as GameObject;
            return go != null && go.activeInHierarchy;
        }

        static Component Target(string typeName, out string member)
        {
            int dot = typeName.LastIndexOf('.');
            member = typeName.Substring(dot + 1);
            Component c = Active(typeName.Substring(0, dot));
            if (c == null) throw new InvalidOperationException("no active " + typeName.Substring(0, dot));
            return c;
        }

        // What a tap on the button wired to Type.Method does: the method runs on the active component.
        string Call(string target, string args)
        {
            string name;
            Component c = Target(target, out name);
            string[] values = args == null ? new string[0] : args.Split(' ');
            MethodInfo m = null;
            for (int pass = 0; pass < 2 && m == null; pass++)
            {
                if (pass == 1 && values.Length > 1) values = new[] { args };     // one argument with spaces ("@Iron Wolves")
                for (Type t = c.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && (x.GetParameters().Length == values.Length
                            || (values.Length == 0 && x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType == typeof(GameObject))));
            }
            if (m == null) throw new MissingMethodException(c.GetType().Name + "." + name);
            // A tap on a button whose collider is off reaches nothing: the component's own object, or its child named after the
            // handler ("MessageWindow_Button_Yes" for MessageWindow.Yes).
            Collider button = c.GetComponentsInChildren<Collider>(true).FirstOrDefault(b => b.gameObject == c.gameObject || b.name.EndsWith("Button_" + name));
            if (button != null && !button.enabled) return "not called " + target + ": its button's collider is off";
            ParameterInfo[] ps = m.GetParameters();
            object[] a = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++) a[i] = values.Length == 0 ? c.gameObject : Convert(values[i], ps[i].ParameterType);
            try
            {
                object result = m.Invoke(c, a);
                if (result is System.Collections.IEnumerator) ((MonoBehaviour)c).StartCoroutine((System.Collections.IEnumerator)result);
            }
            catch (TargetInvocationException e)
            {
                UnityEngine.Debug.LogException(e.InnerException);
                return "called " + target + ": " + e.InnerException.GetType().Name;
            }
            return "called " + target;
        }

        // Types into a UIInput, ticks a UICheckbox, sets a slider, or sets a plain field of the active component.
        string Set(string target, string value)
        {
            string name;
            Component c = Target(target, out name);
            object held = Member(c, name, null);
            if (held is UIInput) ((UIInput)held).text = value;
            else if (held is UILabel) ((UILabel)held).text = value;
            else if (held is UICheckbox) ((UICheckbox)held).isChecked = bool.Parse(value);
            else if (held is UISlider) ((UISlider)held).sliderValue = Number(value);
            else if (held is MyInput) ((MyInput)held).mStringToEdit = value;
            else Member(c, name, value);
            return "set " + target + " = " + value;
        }

        // Reads a field or property of the component (any visibility), or sets it when value is given.
        static object Member(Component c, string name, string value)
        {
            const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            FieldInfo f = null;
            for (Type t = c.GetType(); f == null && t != null; t = t.BaseType) f = t.GetField(name, Any | BindingFlags.DeclaredOnly);
            PropertyInfo p = f == null ? c.GetType().GetProperty(name, Any) : null;
            if (f == null && p == null) throw new MissingMemberException(c.GetType().Name, name);
            if (value == null) return f != null ? f.GetValue(c) : p.GetValue(c);
            if (f != null) f.SetValue(c, Convert(value, f.FieldType));
            else p.SetValue(c, Convert(value, p.PropertyType));
            return null;
        }

        // "@name" stands for the active GameObject of that name (a list item handed to its list's handler).
        static IEnumerable<Transform> Ancestors(Transform t)
        {
            for (t = t.parent; t != null; t = t.parent) yield return t;
        }

        static object Convert(string value, Type type)
        {
            if (type == typeof(string)) return value;
            if (type == typeof(GameObject))
            {
                // "@name", or "@owner/name": the object of that name below an object named owner; "#n" after it: the n-th; for a
                // component, the one on that object.
                string[] path = value.Substring(1).Split('#')[0].Split('/');
                return UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.name == path[path.Length - 1]
                    && (path.Length == 1 || Ancestors(g.transform).Any(t => t.name == path[0]))).ElementAt(value.Contains("#") ? int.Parse(value.Split('#')[1]) : 0);
            }
            if (typeof(Component).IsAssignableFrom(type)) return ((GameObject)Convert(value, typeof(GameObject))).GetComponent(type);
            if (type.IsEnum) return Enum.Parse(type, value);
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        // The screen: the active scene and every active object that shows a label, with the label texts.
        public string Dump()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.transform.parent == null))
                Dump(go, 0, sb);
            // Alike lines in a row once, with their count.
            List<string> lines = new List<string>();
            int same = 1;
            foreach (string line in sb.ToString().TrimEnd().Split('\n'))
            {
                if (lines.Count > 0 && lines[lines.Count - 1] == line) { same++; continue; }
                if (same > 1) lines[lines.Count - 1] += " (x" + same + ")";
                same = 1;
                lines.Add(line);
            }
            if (same > 1) lines[lines.Count - 1] += " (x" + same + ")";
            return string.Join("\n", lines);
        }

        static void Dump(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.activeInHierarchy) return;
            StringBuilder children = new StringBuilder();
            foreach (Transform child in go.transform) Dump(child.gameObject, depth + 1, children);
            List<string> types = go.GetComponents<MonoBehaviour>().Where(c => c.GetType().Assembly == Assemblies[0]).Select(c => c.GetType().Name).ToList();
            UILabel label = go.GetComponents<UILabel>().FirstOrDefault();
            // The test scenes' input fields and text areas (drawn by OnGUI) show their text too.
            MyInput input = go.GetComponents<MyInput>().FirstOrDefault();
            MyTextArea area = go.GetComponents<MyTextArea>().FirstOrDefault();
            string shown = label != null ? label.text : input != null ? input.mStringToEdit : area != null ? area.mStringToEdit : "";
            bool text = shown.Length > 0;
            if (!text && children.Length == 0 && go.GetComponent<UnifiedSceneBase>() == null) return;
            sb.Append(' ', depth * 2).Append(go.name);
            if (types.Count > 0) sb.Append(" [").Append(string.Join(", ", types)).Append(']');
            if (text) sb.Append(" \"").Append(shown.Replace("\n", "\\n")).Append('"');
            sb.Append('\n').Append(children);
        }
    }

    // Counts the HTTP requests under way (HttpClient's diagnostic events), so frames wait for the server's answer.
    sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        static int pending;
        static bool installed;

        public static void Install()
        {
            if (installed) return;
            installed = true;
            DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
        }

        public static void WaitIdle()
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (Volatile.Read(ref pending) > 0 && sw.ElapsedMilliseconds < 30000) Thread.Sleep(1);
            if (sw.ElapsedMilliseconds > 0) Thread.Sleep(2);
        }

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener") listener.Subscribe(this);
        }

        public void OnNext(KeyValuePair<string, object> e)
        {
            if (e.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref pending);
            else if (e.Key == "System.Net.Http.HttpRequestOut.Stop") Interlocked.Decrement(ref pending);
        }

        public void OnCompleted() { }
        public void OnError(Exception error) { }
    }
}
