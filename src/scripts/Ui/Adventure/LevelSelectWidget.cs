/// <summary>
/// Shows one stage's levels on the world map, lets the player pick a level, and starts either a
/// battle or a run of clear-card sweeps for that stage. Show records the area and stage, then a
/// coroutine waits for the opening scale tween, builds pooled level and line widgets from the stage
/// table and reselects the requested level. Each selection runs InvalidateState, which refreshes
/// the start buttons, energy cost, reward icons and battle-count panel. Two per-second loops keep
/// shared state current: one tracks the stage event timer and revision so the event id sent with
/// battles and sweeps stays current, and the other waits for the server's battle-count reset time.
/// Battles and sweeps both pass the static CheckSpace check first, and sweeps send one server
/// request at a time, merging every response into one reward report that is shown at the end.
/// </summary>
public class LevelSelectWidget : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Area the stage was opened from; RefreshEventInfo uses it for the event lookup and
    /// RequestUseClearCard uses it to find the world map area.
    /// </summary>
    private int _areaId;

    /// <summary>
    /// Stage whose levels are listed; nearly every lookup in this class (stage table, team
    /// progress, battle counts, events) is keyed by it.
    /// </summary>
    private int _stageId;

    public UILabel labelMapName;

    public UnityEngine.Transform levelListAnchor;

    public UIGrid levelList;

    public UIGrid lineList;

    public UnityEngine.GameObject buttonStart;

    public UnityEngine.GameObject buttonNoAction;

    public UnityEngine.GameObject clearCardMenuRoot;

    public UILabel clearCardNum;

    /// <summary>
    /// Label of the multi-sweep button; UpdateClearCardNum fills it with the count from
    /// GetCurrentAutoClearCardNum, so it can read less than 10.
    /// </summary>
    public UILabel clearCardLabel10;

    public UILabel costEnergy;

    public UIGrid rewardGrid;

    public UnityEngine.GameObject rewardPrefab;

    public SelectDescWidget rewardDesc;

    public UnityEngine.GameObject battleCountRoot;

    /// <summary>
    /// Shown while battles remain; battleCountResetBtn is shown instead when the remaining count
    /// reaches 0.
    /// </summary>
    public UnityEngine.GameObject battleCountExists;

    public UnityEngine.GameObject battleCountResetBtn;

    public UILabel battleCountNum;

    public UseClearCardRewardWidget useClearCardRewardWidget;

    /// <summary>
    /// Level widgets taken from GlobalPrefabPool for the current stage; Unload returns them to the
    /// pool, so each entry is owned here only until then.
    /// </summary>
    private System.Collections.Generic.List<LevelWidget> _levelWidgets = new System.Collections.Generic.List<LevelWidget>();

    /// <summary>
    /// Currently selected level, or null; InvalidateState, the reward grid and GoToBattle all read
    /// it, and null disables the start button.
    /// </summary>
    private LevelWidget _selectedLevel;

    /// <summary>
    /// Id of the stage event running for this stage, or empty; it is passed to the battle scene and
    /// to each clear-card request.
    /// </summary>
    private string _currentEventId = string.Empty;

    /// <summary>
    /// Local tick at which the event's remaining time was read; UpdateStageEventState measures
    /// elapsed time from here.
    /// </summary>
    private long _initialEventTime;

    /// <summary>
    /// Event time left when it was read, in ticks; 0 means no timed event is being watched.
    /// </summary>
    private long _remainedEventTime;

    /// <summary>
    /// Last StageEventManager revision seen; a different value makes the event loop refresh event
    /// info.
    /// </summary>
    private int _lastEventBonusRefreshRevisionId = -1;

    /// <summary>
    /// Server tick of the next battle-count reset, or -1 while unknown; InvalidateBattleCount
    /// starts the countdown only when it is not -1.
    /// </summary>
    private long _nextBattleCountRefreshTime = -1L;

    /// <summary>
    /// Action that CheckSpace runs once storage is not full or the player chooses to go on anyway.
    /// </summary>
    public delegate void CheckSpaceCallback();

    public int StageId
    {
        get
        {
            return this._stageId;
        }
    }

    /// <summary>
    /// Opens the widget for a stage and selects levelIdx once the levels are built; the selection
    /// and level build happen a frame or more later in Show_Internal.
    /// </summary>
    public void Show(int areaId, int stageId, int levelIdx)
    {
        this._areaId = areaId;
        this._stageId = stageId;
        base.gameObject.SetActive(true);
        // Clearing the selection first unselects the old level and puts the buttons into their
        // disabled state before the old widgets are pooled.
        this.SelectLevel(null);
        this.Unload();
        this.ResetDrag();
        this.labelMapName.text = AdventureDescTool.BuildStageName(stageId);
        this._levelWidgets.Clear();
        // This menu state lasts only until a level is selected, because InvalidateState then
        // applies the stricter cleared-stage and rank rules.
        if (Core.StageID.IsDungeonStage(stageId))
        {
            this.clearCardMenuRoot.SetActive(false);
        }
        else
        {
            this.clearCardMenuRoot.SetActive(true);
            this.UpdateClearCardNum();
        }

        // Forget the previous stage's reset time so no countdown starts until DoRefreshBattleCount
        // supplies a new one.
        this._nextBattleCountRefreshTime = -1L;
        this.InvalidateBattleCount();
        base.StartCoroutine(this.Show_Internal(levelIdx));
        // Both coroutines run while the object is active; Hide deactivates it, and Unity stops
        // coroutines on deactivation.
        base.StartCoroutine(this.UpdateStageEventState());
        this.RefreshEventInfo();
        // Elite stages ask the server for their current remaining battle count and next reset
        // time.
        if (Core.StageID.IsEliteStage(this._stageId))
        {
            this.DoRefreshBattleCount();
        }

        GameEventManager.Instance.CheckAndRun();
    }

    /// <summary>
    /// Builds the level row after the open animation and selects levelIdx, blocking UI input for
    /// the whole run; Unblock runs only if the coroutine reaches its end.
    /// </summary>
    private System.Collections.IEnumerator Show_Internal(int levelIdx)
    {
        UIBlocker.Block();
        // Waiting one frame lets the TweenScale started by activation become enabled before its
        // state is checked.
        yield return null;
        TweenScale tween = base.GetComponent<TweenScale>();
        if (tween != null)
        {
            while (tween.enabled)
            {
                yield return null;
            }
        }
        
        Core.StageInfo stageInfo = Core.BalanceManager.getStageTable().findStage(this._stageId);
        UnityEngine.Transform parent = this.levelList.transform;
        // One widget per level in table order, so _levelWidgets[i] matches stageInfo.levels[i].
        System.Collections.Generic.List<Core.LevelInfo>.Enumerator enumerator = stageInfo.levels.GetEnumerator();
        
        while (enumerator.MoveNext())
        {
            Core.LevelInfo level = enumerator.Current;
            LevelWidget widget = this.CreateLevel(stageInfo, level, parent, null);
            this._levelWidgets.Add(widget);
        }
        
        this.levelList.Reposition();
        // Shifts the anchor left by 100 units for each level after the first, e.g. 5 levels give x
        // = -400; the grid spacing is set elsewhere.
        this.levelListAnchor.localPosition = new UnityEngine.Vector3((float)(-(float)((stageInfo.levels.Count - 1) * 100)), 0f, 0f);
        // Lines are built only after the levels exist, since BuildLine counts the level grid's
        // children.
        this.BuildLine();
        int num = 0;
        while (num < this._levelWidgets.Count)
        {
            LevelWidget widget = this._levelWidgets[num];
            widget.PostLoad();
            // If no level has this index, _selectedLevel stays null and nothing is selected.
            if (widget.LevelInfo.levelIdx == levelIdx)
            {
                this._selectedLevel = widget;
            }

            num++;
        }

        
        if (this._selectedLevel != null)
        {
            // The unlock effect plays only when the scene param reports an unlock event for this
            // stage and level.
            if (SceneParam.Instance<WorldMapSceneParam>().CheckLevelUnlockEvent(this._stageId, this._selectedLevel.LevelInfo.levelIdx, true))
            {
                this._selectedLevel.PlayEffect();
            }

            // _selectedLevel already points at this widget, so SelectLevel unselects it and then
            // selects it again, running the full state refresh.
            this.SelectLevel(this._selectedLevel.gameObject);
        }
        
        UIBlocker.Unblock();
    }

    /// <summary>
    /// Closes the widget: pools the level and line widgets, hides the clear-card reward popup, and
    /// deactivates this object, which also stops its coroutines.
    /// </summary>
    public void Hide()
    {
        this.Unload();
        useClearCardRewardWidget.gameObject.SetActive(false);
        base.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns all pooled children and clears reward description state; Show calls it before
    /// rebuilding, and the battle start callback calls it on scene change.
    /// </summary>
    public void Unload()
    {
        for (int i = 0; i < this._levelWidgets.Count; i++)
        {
            this._levelWidgets[i].Clear();
            GlobalPrefabPool.Instance.Pool(this._levelWidgets[i].gameObject);
        }

        this._levelWidgets.Clear();
        // The loop ends only if pooling removes the child from lineList, since childCount must
        // drop on each pass.
        while (this.lineList.transform.childCount > 0)
        {
            GlobalPrefabPool.Instance.Pool(this.lineList.transform.GetChild(0).gameObject);
        }

        if (this.rewardDesc != null)
        {
            this.rewardDesc.Unselect();
        }
    }

    private void ResetDrag()
    {
    }

    /// <summary>
    /// Takes a LevelWidget from the pool and sets its label, name and click routing; the shown
    /// number is 1-based, e.g. levelIdx 0 gives "1" and the name "Level_1".
    /// </summary>
    private LevelWidget CreateLevel(Core.StageInfo stageInfo, Core.LevelInfo levelInfo, UnityEngine.Transform parent, UIDraggablePanel draggblePanel)
    {
        Core.StageSchema stage = Session.Instance.teamInfo.findStage(this._stageId);
        string text = string.Format("{0}", levelInfo.levelIdx + 1);
        UnityEngine.GameObject gameObject = GlobalPrefabPool.Instance.Get("LevelWidget");
        gameObject.transform.parent = parent;
        gameObject.transform.localPosition = UnityEngine.Vector3.zero;
        gameObject.transform.localScale = UnityEngine.Vector3.one;
        gameObject.name = string.Format("Level_{0}", text);
        UIButtonMessage uIButtonMessage = gameObject.GetComponent<UIButtonMessage>();
        // Pooled objects may already carry a UIButtonMessage from earlier use, so one is added
        // only when missing.
        if (!uIButtonMessage)
        {
            uIButtonMessage = gameObject.AddComponent<UIButtonMessage>();
        }

        // Clicks are sent by name to this widget's SelectLevel with the clicked object as
        // argument, which is why SelectLevel takes a GameObject.
        uIButtonMessage.target = base.gameObject;
        uIButtonMessage.functionName = "SelectLevel";
        LevelWidget levelWidget = gameObject.GetComponent<LevelWidget>();
        levelWidget.Index = levelInfo.levelIdx;
        levelWidget.labelName.text = text;
        // Load runs before PostLoad, which Show_Internal calls only after all levels and lines
        // exist.
        levelWidget.Load(stageInfo, levelInfo);
        return levelWidget;
    }

    /// <summary>
    /// Adds one connecting line per gap between levels, e.g. 4 levels give 3 lines; with one level
    /// or none, nothing is added.
    /// </summary>
    private void BuildLine()
    {
        if (this.levelList.transform.childCount <= 1)
        {
            return;
        }

        for (int i = 0; i < this.levelList.transform.childCount - 1; i++)
        {
            UnityEngine.GameObject gameObject = GlobalPrefabPool.Instance.Get("LineWidget");
            gameObject.transform.parent = this.lineList.transform;
            gameObject.transform.localPosition = UnityEngine.Vector3.zero;
            gameObject.transform.localScale = UnityEngine.Vector3.one;
        }

        this.lineList.repositionNow = true;
    }

    /// <summary>
    /// Switches the selection to the widget on obj, or clears it when obj is null, then refreshes
    /// the dependent UI.
    /// </summary>
    private void SelectLevel(UnityEngine.GameObject obj)
    {
        if (this._selectedLevel != null)
        {
            this._selectedLevel.Unselect();
        }

        this._selectedLevel = ((!(obj == null)) ? obj.GetComponent<LevelWidget>() : null);
        // Elite stages never show the per-level highlight, but the level is still selected for
        // cost, rewards and the start button.
        if (this._selectedLevel != null && !Core.StageID.IsEliteStage(this._stageId))
        {
            this._selectedLevel.Select();
        }

        this.InvalidateState();
        // The map cursor is saved only for levels the team can enter, so reopening later lands on
        // a playable level.
        if (this._selectedLevel != null && Session.Instance.teamInfo.canEnterLevel(this._stageId, this._selectedLevel.LevelInfo.levelIdx))
        {
            LocalSaveData.WorldMapCursor.LevelIdx = this._selectedLevel.LevelInfo.levelIdx;
            LocalSaveData.SaveWorldMapCursor();
        }
    }

    /// <summary>
    /// Recomputes every panel that depends on the stage and selected level; SelectLevel calls it on
    /// each change.
    /// </summary>
    private void InvalidateState()
    {
        this.levelList.gameObject.SetActive(true);
        this.levelList.repositionNow = true;
        this.lineList.gameObject.SetActive(true);
        this.lineList.repositionNow = true;
        // A missing or locked level shows the inert button in place of Start.
        if (this._selectedLevel == null || this._selectedLevel.IsLocked)
        {
            this.buttonStart.SetActive(false);
            this.buttonNoAction.SetActive(true);
        }
        else
        {
            this.buttonStart.SetActive(true);
            this.buttonNoAction.SetActive(false);
        }

        // The clear-card menu is shown only for a cleared, non-dungeon stage whose average rank is
        // 3 or more; e.g. an average rank of 2 hides it.
        bool flag = !Session.Instance.teamInfo.isClearedStage(this._stageId);
        bool flag2 = false;
        Core.StageSchema stageSchema = Session.Instance.teamInfo.findStage(this._stageId);
        if (stageSchema != null && stageSchema.getAverageRank() < 3)
        {
            flag2 = true;
        }

        if (flag || flag2 || Core.StageID.IsDungeonStage(this._stageId))
        {
            this.clearCardMenuRoot.SetActive(false);
        }
        else
        {
            this.clearCardMenuRoot.SetActive(true);
        }

        // 999 is shown when no level is selected or the stage or level is not in the table.
        int num = 999;
        Core.StageInfo stageInfo = Core.BalanceManager.getStageTable().findStage(this._stageId);
        if (stageInfo != null && this._selectedLevel != null)
        {
            // Indexing by levelIdx assumes a level's index equals its position in the stage
            // table's level list.
            Core.LevelInfo levelInfo = stageInfo.levels[this._selectedLevel.LevelInfo.levelIdx];
            if (levelInfo != null)
            {
                num = levelInfo.decEnergyAmount;
            }
        }

        this.costEnergy.text = num.ToString();
        this.InvalidateStageReward();
        this.InvalidateBattleCount();
    }

    /// <summary>
    /// Rebuilds the reward icons for the selected level: existing children are destroyed, then one
    /// icon per monster reward and per item reward is instantiated after sorting.
    /// </summary>
    private void InvalidateStageReward()
    {
        UnityHelper.DestroyAllChilds(this.rewardGrid.gameObject);
        if (this._selectedLevel == null)
        {
            return;
        }

        Core.StageInfo stageInfo = Core.BalanceManager.getStageTable().findStage(this._stageId);
        if (stageInfo == null)
        {
            return;
        }

		Core.LevelInfo levelInfo = stageInfo.levels[this._selectedLevel.LevelInfo.levelIdx];
        if (levelInfo == null)
        {
            return;
        }

        // Monster rewards are added to the grid before item rewards, each group in the order left
        // by Sort.
        RewardSet rewardSet = new RewardSet();
		rewardSet.Append(levelInfo.reward.monsters);
		rewardSet.Append(levelInfo.reward.items);
        rewardSet.Sort();
        // The grid's parent holds the scroll panel; each icon gets UIDragPanelContents pointing to
        // it so drags on icons scroll the list.
        UIDraggablePanel componentInParent = this.rewardGrid.transform.parent.GetComponent<UIDraggablePanel>();
        foreach (Core.MonsterUnitInfo current in rewardSet.monsterRewards)
        {
            UnityEngine.GameObject gameObject = UnityEngine.Object.Instantiate(this.rewardPrefab) as UnityEngine.GameObject;
            gameObject.transform.parent = this.rewardGrid.transform;
            gameObject.transform.localScale = UnityEngine.Vector3.one;
            gameObject.transform.localPosition = UnityEngine.Vector3.zero;
            UIDragPanelContents uIDragPanelContents = gameObject.AddComponent<UIDragPanelContents>();
            uIDragPanelContents.draggablePanel = componentInParent;
            // Sharing one radio root makes the reward checkboxes a single-choice group, which
            // ShowRewardDesc relies on to find the one picked icon.
            gameObject.GetComponent<UICheckbox>().radioButtonRoot = this.rewardGrid.transform;
            Core.ItemSchema itemSchema = new Core.ItemSchema();
            itemSchema.itemUid = string.Empty;
            // Monster rewards are shown as item icons whose type is the race type plus 500000;
            // ShowRewardDesc subtracts the same offset to get the race back.
            itemSchema.itemType = 500000 + current.raceType;
            itemSchema.randSeed = -1;
            // With numItems 0 and the amount label hidden, the icon shows only the kind of reward,
            // not a quantity.
            itemSchema.numItems = 0;
            ItemWidget component = gameObject.GetComponent<ItemWidget>();
            component.SetItem(itemSchema, true);
            component.labelAmount.gameObject.SetActive(false);
            UIButtonMessage uIButtonMessage = gameObject.AddComponent<UIButtonMessage>();
            uIButtonMessage.target = base.gameObject;
            // Clicking an icon toggles its checkbox and then asks this widget to show the
            // description of the checked icon.
            uIButtonMessage.functionName = "ShowRewardDesc";
        }

        foreach (Core.ItemRewardInfo current2 in rewardSet.itemRewards)
        {
            UnityEngine.GameObject gameObject2 = UnityEngine.Object.Instantiate(this.rewardPrefab) as UnityEngine.GameObject;
            gameObject2.transform.parent = this.rewardGrid.transform;
            gameObject2.transform.localScale = UnityEngine.Vector3.one;
            gameObject2.transform.localPosition = UnityEngine.Vector3.zero;
            UIDragPanelContents uIDragPanelContents2 = gameObject2.AddComponent<UIDragPanelContents>();
            uIDragPanelContents2.draggablePanel = componentInParent;
            gameObject2.GetComponent<UICheckbox>().radioButtonRoot = this.rewardGrid.transform;
            Core.ItemSchema itemSchema2 = new Core.ItemSchema();
            itemSchema2.itemUid = string.Empty;
            itemSchema2.itemType = current2.itemType;
            itemSchema2.randSeed = -1;
            itemSchema2.numItems = 0;
            ItemWidget component2 = gameObject2.GetComponent<ItemWidget>();
            component2.SetItem(itemSchema2, true);
            component2.labelAmount.gameObject.SetActive(false);
            UIButtonMessage uIButtonMessage2 = gameObject2.AddComponent<UIButtonMessage>();
            uIButtonMessage2.target = base.gameObject;
            uIButtonMessage2.functionName = "ShowRewardDesc";
        }

        // Scroll position is reset after the new icons are added so the list starts at its
        // beginning.
        componentInParent.ResetPosition();
        this.rewardGrid.repositionNow = true;
    }

    /// <summary>
    /// Shows the stage's remaining battle count: -1 hides the panel, a positive count shows
    /// "remain/max", and 0 shows the reset button.
    /// </summary>
    private void InvalidateBattleCount()
    {
        // Stopping first keeps at most one countdown running; the string form matches the
        // string-based StartCoroutine below.
        base.StopCoroutine("StartRefreshBattleCount");
        int remainBattleCount = Session.Instance.teamInfo.getRemainBattleCount(this._stageId);
        if (remainBattleCount == -1)
        {
            this.battleCountRoot.SetActive(false);
        }
        else
        {
            this.battleCountRoot.SetActive(true);
            int maxBattleCount = Session.Instance.teamInfo.getMaxBattleCount(this._stageId);
            if (remainBattleCount > 0)
            {
                this.battleCountExists.SetActive(true);
                this.battleCountResetBtn.SetActive(false);
                this.battleCountNum.text = string.Format(Localizer.LT("code.levelselectwidget.cs.6"), remainBattleCount, maxBattleCount);
                // The countdown runs only after a server reset time is known and battles remain.
                if (this._nextBattleCountRefreshTime != -1L)
                {
                    base.StartCoroutine("StartRefreshBattleCount");
                }
            }
            else
            {
                this.battleCountExists.SetActive(false);
                this.battleCountResetBtn.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Warns when the monster list or inventory is full before entering battle; with neither full,
    /// callback runs at once.
    /// </summary>
    public static void CheckSpace(LevelSelectWidget.CheckSpaceCallback callback)
    {
        bool flag = Session.Instance.teamInfo.isFullNumMonsters();
        bool flag2 = Session.Instance.teamInfo.isFullNumItems();
        string message = string.Empty;
        if (flag)
        {
            // A full monster list takes priority over a full inventory in the message shown.
            message = "Msg_FullMonsterWarning";
        }
        else if (flag2)
        {
            message = "Msg_FullInventoryWarning2";
        }

        if (!string.IsNullOrEmpty(message))
        {
            DialogWidget dialogWidget = DialogWidget.Show();
            dialogWidget.Begin(StringResourceManager.localize(message, false), delegate(DialogResult result)
            {
                // Yes with full monsters opens the team info scene on the upgrade menu, skipping
                // the callback; Yes with a full inventory or Ignore runs the callback, and any
                // other result does nothing.
                if (result == DialogResult.Yes)
                {
                    if (flag)
                    {
                        // The param instance is created and filled before the scene load begins.
                        TeamInfoSceneParam teamInfoSceneParam = SceneParam.NewInstance<TeamInfoSceneParam>();
                        teamInfoSceneParam.DefaultMenuType = TeamInfoScene.MenuType.Upgrade;
                        teamInfoSceneParam.InitialTeamSkillSelection = Core.TeamSkillType.Managing;
                        SceneLoader.Instance.Load(SceneType.TeamInfo, null);
                    }
                    else
                    {
                        callback();
                    }
                }
                else if (result == DialogResult.Ignore)
                {
                    callback();
                }
            }, null);
        }
        else
        {
            callback(); 
        }
    }
    
    /// <summary>
    /// Entry for starting a battle on the selected level; nothing happens without a selection, and
    /// the space check runs before GoToBattle.
    /// </summary>
    private void StartBattle()
    {
        if (this._selectedLevel == null)
        {
            return;
        }

        LevelSelectWidget.CheckSpace(delegate
        {
            GoToBattle();
        });
    }

    /// <summary>
    /// Returns false and shows an error only when the stage has a battle limit and no battles left;
    /// -1 means no limit and passes.
    /// </summary>
    public static bool CheckOverMaxStageBattleCount(int stageId)
    {
        int remainBattleCount = Session.Instance.teamInfo.getRemainBattleCount(stageId);
        if (remainBattleCount != -1 && remainBattleCount == 0)
        {
            NoticeWindow.Show(Localizer.LT("Error_Adventure_OverMaxBattleCount"), NoticeWindow.NoticeType.Error);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Non-event areas always pass; an event area fails when it is closed or its battle count has
    /// reached a cap other than -1, e.g. 5 of 5 used fails.
    /// </summary>
    public static bool CheckOverMaxAreaBattleCount(int areaId, bool isEventArea)
    {
        if (isEventArea)
        {
            StageEventManager.EventAreaReturnParam eventAreaReturnParam = StageEventManager.Instance.IsEventAreaOpened(areaId);
            if (eventAreaReturnParam.isOpened)
            {
                if (eventAreaReturnParam.maxBattleCount != -1)
                {
                    int eventAreaBattleCount = Session.Instance.teamInfo.GetEventAreaBattleCount(eventAreaReturnParam.eventId, areaId);
                    if (eventAreaBattleCount >= eventAreaReturnParam.maxBattleCount)
                    {
                        NoticeWindow.Show(Localizer.LT("Error_Adventure_OverMaxBattleCount"), NoticeWindow.NoticeType.Error);
                        return false;
                    }
                }
            }
            else
            {
                NoticeWindow.Show(Localizer.LT("code.levelselectwidget.cs.7"), NoticeWindow.NoticeType.Error);
                return false;
            }
        }

        return true;
    }


    // 실제 레벨 이동
    private void GoToBattle()
    {
        if (this._selectedLevel == null)
        {
            return;
        }

        if (!LevelSelectWidget.CheckOverMaxStageBattleCount(this._stageId)) // 스테이지 전투 제한
        {
            return;
        }
        
        bool isEventArea = false;
        int areaId = 0;
        // When the stage has no map point or area, isEventArea stays false and areaId stays 0 in
        // the battle param.
        WorldMapPointWidget worldMapPointWidget = WorldMapScene.Instance.FindPointByStageId(this._selectedLevel.StageInfo.stageId);
        if (worldMapPointWidget != null)
        {
            WorldMapWidget worldMapWidget = WorldMapScene.Instance.FindAreaByAreaId(worldMapPointWidget.AreaId);
            if (worldMapWidget != null)
            {
                isEventArea = worldMapWidget.IsEventArea;
                areaId = worldMapWidget.AreaId;
                if (!LevelSelectWidget.CheckOverMaxAreaBattleCount(areaId, isEventArea)) // 이벤트 에어리어 전투 제한
                {
                    return;
                }
            }
        }

        WorldMapSceneParam worldMapSceneParam = SceneParam.Find<WorldMapSceneParam>();
        if (worldMapSceneParam != null)
        {
            // Marked stages on the world map are cleared before leaving for battle.
            worldMapSceneParam.ClearMarkedStages();
        }

        UISoundPack.Instance.PlaySound(UISoundType.AdventureAccept, false, 0, 0f);
        
        // 전투씬으로 이동
        AdventureBattleSceneParam adventureBattleSceneParam = SceneParam.NewInstance<AdventureBattleSceneParam>();
        adventureBattleSceneParam.IsEventArea = isEventArea;
        adventureBattleSceneParam.AreaId = areaId;
        adventureBattleSceneParam.StageId = this._selectedLevel.StageInfo.stageId;
        adventureBattleSceneParam.LevelIdx = this._selectedLevel.LevelInfo.levelIdx;
        adventureBattleSceneParam.StageEventId = this._currentEventId; // 이벤트 종류
        // The callback unloads the level widgets back to the pool once the battle seed has been
        // obtained.
        GameClient.Instance.GetBattleRandSeedAndGoToBattleScene(adventureBattleSceneParam, delegate
        {
            this.Unload();
        });
    }

    /// <summary>
    /// Every second checks whether the event's remaining time has run out or the event manager's
    /// revision changed, and reloads event info if so.
    /// </summary>
    private System.Collections.IEnumerator UpdateStageEventState()
    {
        while (true)
        {
            yield return new UnityEngine.WaitForSeconds(1f);
            bool invalidate = false;
            if (this._remainedEventTime > 0L)
            {
                // Local ticks are used here, matching the GetCurrentTick reading in
                // RefreshEventInfo; e.g. remained 600 and elapsed 600 triggers the refresh.
                long elapsedTime = TimeUtil.GetCurrentTick() - this._initialEventTime;
                long remainedTime = this._remainedEventTime - elapsedTime;
                if (remainedTime <= 0L)
                {
                    invalidate = true;
                    // Zeroing stops further timeout checks until RefreshEventInfo finds a new
                    // timed event.
                    this._remainedEventTime = 0L;
                }
            }

            if (StageEventManager.Instance.RefreshRevisionId != this._lastEventBonusRefreshRevisionId)
            {
                invalidate = true;
                this._lastEventBonusRefreshRevisionId = StageEventManager.Instance.RefreshRevisionId;
            }

            if (!invalidate)
            {
                continue;
            }

            this.RefreshEventInfo();
        }
    }

    /// <summary>
    /// Loads the stage event for this stage and area, clearing the previous event first, so with no
    /// event or no time left the id stays empty.
    /// </summary>
    private void RefreshEventInfo()
    {
        this._initialEventTime = 0L;
        this._remainedEventTime = 0L;
        this._currentEventId = string.Empty;
        long num;
        ServiceEventScheduleSchema stageEventInfoByStageId = StageEventManager.Instance.GetStageEventInfoByStageId(this._stageId, out num, this._areaId);
        if (stageEventInfoByStageId != null && num > 0L)
        {
            this._initialEventTime = TimeUtil.GetCurrentTick();
            this._remainedEventTime = num;
            this._currentEventId = stageEventInfoByStageId._id;
        }

        // Recording the revision here keeps the event loop from refreshing again for the same
        // revision.
        this._lastEventBonusRefreshRevisionId = StageEventManager.Instance.RefreshRevisionId;
    }

    /// <summary>
    /// Per-card energy cost is the last level's cost in the stage table; 0 when the stage is
    /// missing.
    /// </summary>
    private int GetEnergyCostForClearCard()
    {
        Core.StageInfo stageInfo = Core.BalanceManager.getStageTable().findStage(this._stageId);
        if (stageInfo == null)
        {
            return 0;
        }

        // The stage's level list must be non-empty here, since an empty list gives index -1.
        Core.LevelInfo levelInfo = stageInfo.levels[stageInfo.levels.Count - 1];
        int decEnergyAmount = levelInfo.decEnergyAmount;
        return decEnergyAmount;
    }

    /// <summary>
    /// Count used by the multi-sweep button: owned clear cards clamped to 1..10, then capped by
    /// remaining battles; e.g. 25 cards with 3 battles left gives 3, 0 cards gives 1, and 0 battles
    /// left gives 0.
    /// </summary>
    private int GetCurrentAutoClearCardNum()
    {
        int num = Session.Instance.teamInfo.clearCard;
        if (num > 10)
        {
            num = 10;
        }

        if (num < 1)
        {
            num = 1;
        }

        int remainBattleCount = Session.Instance.teamInfo.getRemainBattleCount(this._stageId);
        // A remaining count of -1 means no limit, so the card-based count is kept.
        if (remainBattleCount > 0 && num > remainBattleCount)
        {
            num = remainBattleCount;
        }
        else if (remainBattleCount == 0)
        {
            num = 0;
        }

        return num;
    }

    /// <summary>
    /// Sends count sweep requests one after another, waiting for each response, applying it to the
    /// session and merging it into one report; nothing runs when the area is not found.
    /// </summary>
    private System.Collections.IEnumerator RequestUseClearCard(int count)
    {
        WorldMapWidget eventArea = WorldMapScene.Instance.FindAreaByAreaId(this._areaId);
        if (eventArea != null)
        {
            UIBlocker.Block();
            Core.UseClearCardReport combinedReport = new Core.UseClearCardReport();
            // The JSON round trip gives the report its own copy of the team info as it was before
            // any sweep.
            combinedReport.teamInfo = Serialize.deserializeFromJson<MonsterTeamScheme>(Serialize.serializeToJson(Session.Instance.teamInfo));
            System.Collections.Generic.List<string> combinedDescList = new System.Collections.Generic.List<string>();
            UnityEngine.GameObject progressWindow = ProgressWindow.ShowExclusive(string.Empty);
            // Multi-sweep is flagged to the server when more than one card is used, even when
            // every request is sent one at a time.
            bool isAutoClear = count > 1;
            int battleIdx = 0;
            while (battleIdx < count)
            {
                bool isDone = false;
                bool applyFailed = false;
                string progressTextWithPrefix = Localizer.LT("code.levelselectwidget.cs.13");
                if (count > 1)
                {
                    progressTextWithPrefix += string.Format(" [{0}/{1}]", battleIdx + 1, count);
                }

                ProgressWindow.SetMessage(progressWindow, progressTextWithPrefix);
                // The response callback sets isDone or applyFailed, which the wait loop below
                // polls each frame so requests never overlap.
                GameClient.Instance.UseClearCard(eventArea.IsEventArea, this._areaId, this._stageId, this._currentEventId, isAutoClear, delegate(ResponseType responseType, LitJson.JsonData response)
                {
                    bool result;
                    if (responseType != ResponseType.OK)
                    {
                        applyFailed = true;
                        result = false;
                    }
                    else
                    {
                        int randSeed = (int)response["randSeed"];
                        long curTick = (long)response["curTick"];
                        // Each response carries the server tick, energy, remaining battles and
                        // clear cards, which replace the local values before rewards are applied.
                        TimeManager.Instance.SyncTick(curTick);
                        int newRemainBattleCount = (int)response["newRemainBattleCount"];
                        Core.StageSchema stageSchema = Session.Instance.teamInfo.findStage(this._stageId);
                        if (stageSchema != null)
                        {
                            stageSchema.remainBattleCount = newRemainBattleCount;
                        }

                        int curEnergy = (int)response["curEnergy"];
                        long lastUseEnergyTime = (long)response["lastUseEnergyTime"];
                        Session.Instance.teamInfo.curEnergy = curEnergy;
                        Session.Instance.teamInfo.lastUseEnergyTime = lastUseEnergyTime;
                        int newClearCard = (int)response["newClearCard"];
                        Session.Instance.teamInfo.clearCard = newClearCard;
                        this.UpdateClearCardNum();
                        this.InvalidateBattleCount();
                        Core.Reward.RewardInfo rewardInfo = new Core.Reward.RewardInfo();
                        System.Collections.Generic.List<MonsterReward> monsterRewards = new System.Collections.Generic.List<MonsterReward>();
                        System.Collections.Generic.List<Core.ItemSchema> addedItems = new System.Collections.Generic.List<Core.ItemSchema>();
                        System.Collections.Generic.List<int> addedUnlocks = null;
                        // Reward sections are optional; missing ones stay empty, and unlocks stay
                        // null and add nothing.
                        if (response.Contains("rewardInfo"))
                        {
                            rewardInfo = Serialize.deserializeFromJson<Core.Reward.RewardInfo>(response["rewardInfo"]);
                        }

                        if (response.Contains("monsterRewards"))
                        {
                            monsterRewards = MonsterReward.CreateList(response["monsterRewards"]);
                        }
                        
                        if (response.Contains("addedItems"))
                        {
                            addedItems = Serialize.deserializeListFromJson<Core.ItemSchema>(response["addedItems"]);
                        }

                        if (response.Contains("unlocks"))
                        {
                            addedUnlocks = Serialize.deserializeListFromJson<int>(response["unlocks"]);
                        }

                        if (addedUnlocks != null)
                        {
                            foreach (int id in addedUnlocks)
                            {
                                Session.Instance.teamInfo.unlock.Add(id);
                            }
                        }

                        System.Collections.Generic.List<string> monsterGainDescList = new System.Collections.Generic.List<string>();
                        Session.Instance.applyBattleReward(rewardInfo);
                        Session.Instance.applyMonsterRewards(randSeed, monsterRewards, monsterGainDescList);
                        System.Collections.Generic.List<Core.ItemSchema> gainedItems = Session.Instance.applyItemRewards(addedItems);
                        // The first sweep's reward becomes the base of the combined report; later
                        // sweeps are merged into it.
                        if (battleIdx == 0)
                        {
                            combinedDescList = monsterGainDescList;
                            combinedReport.rewardInfo = rewardInfo;
                            if (gainedItems == null)
                            {
                                gainedItems = new System.Collections.Generic.List<Core.ItemSchema>();
                            }
                            combinedReport.rewardInfo.items = gainedItems;
                        }
                        else
                        {
                            Core.Reward.RewardInfo rewardInfoItemTarget = combinedReport.rewardInfo;
                            combinedDescList.InsertRange(combinedDescList.Count, monsterGainDescList);
                            if (gainedItems != null)
                            {
                                foreach (Core.ItemSchema itemSchema in gainedItems)
                                {
                                    // Items merge by itemType: a type already listed gets its
                                    // count increased, e.g. 2 then 3 of one type give 5; a new
                                    // type is appended.
                                    bool foundSameItemReward = false;
                                    foreach (Core.ItemSchema itemSchema2 in rewardInfoItemTarget.items)
                                    {
                                        if (itemSchema2.itemType == itemSchema.itemType)
                                        {
                                            itemSchema2.numItems += itemSchema.numItems;
                                            foundSameItemReward = true;
                                            break;
                                        }
                                    }

                                    if (!foundSameItemReward)
                                    {
                                        rewardInfoItemTarget.items.Add(itemSchema);
                                    }
                                }
                            }

                            // Level and exp take the latest sweep's values, gained exp and
                            // currencies add up, and level-up stays true once any sweep levelled
                            // up.
                            rewardInfoItemTarget.teamExp.newLevel = rewardInfo.teamExp.newLevel;
                            rewardInfoItemTarget.teamExp.newExp = rewardInfo.teamExp.newExp;
                            rewardInfoItemTarget.teamExp.gainExp += rewardInfo.teamExp.gainExp;
                            if (rewardInfo.teamExp.isLevelUp)
                            {
                                rewardInfoItemTarget.teamExp.isLevelUp = true;
                            }

                            rewardInfoItemTarget.gold += rewardInfo.gold;
                            rewardInfoItemTarget.crystal += rewardInfo.crystal;
                            rewardInfoItemTarget.honorPoint += rewardInfo.honorPoint;
                        }

                        // The last successful sweep closes the progress window and shows the
                        // combined rewards.
                        if (battleIdx == count - 1)
                        {
                            this.EndUseClearCard(combinedReport, combinedDescList, progressWindow, true);
                        }

                        isDone = true;
                        result = true;
                    }

                    return result;
                });
                while (!isDone && !applyFailed)
                {
                    yield return null;
                }

                if (applyFailed)
                {
                    // On failure the rewards gathered so far are shown only if at least one sweep
                    // succeeded, e.g. failing on the second of three shows the first one's
                    // rewards.
                    this.EndUseClearCard(combinedReport, combinedDescList, progressWindow, battleIdx > 0);
                    break;
                }

                battleIdx++;
            }
        }

        yield break;
    }
    
    // 소탕을 마친다: 받은 보상이 있으면 보이고, 막았던 화면을 푼다.
    private void EndUseClearCard(Core.UseClearCardReport combinedReport, System.Collections.Generic.List<string> combinedDescList, UnityEngine.GameObject progressWindow, bool showReward)
    {
        if (showReward)
        {
            // The reward popup replaces this widget, and its close callback reactivates this
            // widget.
            this.useClearCardRewardWidget.gameObject.SetActive(true);
            this.useClearCardRewardWidget.Load(combinedReport, combinedDescList, delegate
            {
                base.gameObject.SetActive(true);
            });
            base.gameObject.SetActive(false);
        }

        // Unblock pairs with the Block at the start of RequestUseClearCard, and the info bar picks
        // up the new energy and currency values.
        UIBlocker.Unblock();
        InfoBar.Refresh();
        ProgressWindow.HideExclusive(progressWindow);
    }

    /// <summary>
    /// Checks VIP level, multi-sweep support, energy and clear cards, then storage space and a
    /// confirmation before starting the sweep coroutine.
    /// </summary>
    private void UseClearCard(int count)
    {
        if (Session.Instance.teamInfo.vipLevel == 0)
        {
            NoticeWindow.Show(Localizer.LT("code.levelselectwidget.cs.51"), NoticeWindow.NoticeType.Error);
            return;
        }

        if (count > 1) // 10회
        {
            VipDetialsInfo vipDetialsInfo = VipDetialsData.Instance.FindCurVipDetialsInfo();
            if (vipDetialsInfo == null || vipDetialsInfo.useClearCardTenTimes == 0)
            {
                NoticeWindow.Show(Localizer.LT("Error_NotSupportClearStage"), NoticeWindow.NoticeType.Error);
                return;
            }
        }

        // Energy needed is the per-card cost times count, e.g. a cost of 6 for 10 sweeps needs 60.
        int energy = this.GetEnergyCostForClearCard() * count;
        if (Session.Instance.teamInfo.curEnergy < energy)
        {
            GameClient.Instance.ForceHandleSpecifiedError("NotEnoughEnergy", null);
            return;
        }

        if (Session.Instance.teamInfo.clearCard < count)
        {
            string alertMessage = Localizer.LT("code.levelselectwidget.cs.10");
            NoticeWindow.Show(alertMessage, NoticeWindow.NoticeType.Error);
            return;
        }

        LevelSelectWidget.CheckSpace(delegate
        {
            string msg = Localizer.LT("code.levelselectwidget.cs.8");
            MessageWindow.Show(msg, delegate(MessageWindowResultType result)
            {
                if (result == MessageWindowResultType.OK)
                {
                    base.StartCoroutine(this.RequestUseClearCard(count));
                }
            });
        });
    }

    /// <summary>
    /// Single sweep; blocked when no battles remain, while stages without a limit (-1) pass.
    /// </summary>
    private void UseClearCard1()
    {
        int remainBattleCount = Session.Instance.teamInfo.getRemainBattleCount(this._stageId);
        if (remainBattleCount == 0)
        {
            NoticeWindow.Show(Localizer.LT("code.levelselectwidget.cs.52"), NoticeWindow.NoticeType.Error);
            return;
        }

        this.UseClearCard(1);
    }

    /// <summary>
    /// Multi-sweep using the count from GetCurrentAutoClearCardNum, so it can be fewer than 10.
    /// </summary>
    private void UseClearCard10()
    {
        int remainBattleCount = Session.Instance.teamInfo.getRemainBattleCount(this._stageId);
        if (remainBattleCount == 0)
        {
            NoticeWindow.Show(Localizer.LT("code.levelselectwidget.cs.52"), NoticeWindow.NoticeType.Error);
            return;
        }

        this.UseClearCard(this.GetCurrentAutoClearCardNum());
    }

    /// <summary>
    /// Asks the server for the stage's remaining battles and next reset time without paying;
    /// InvalidateBattleCount then starts or skips the countdown.
    /// </summary>
    private void DoRefreshBattleCount()
    {
        GameClient.Instance.RefreshBattleCount(this._stageId, false, delegate(ResponseType responseType, LitJson.JsonData data)
        {
            bool result;
            if (responseType == ResponseType.OK)
            {
                long nextBattleCountResetTime = (long)data["nextBattleCountResetTime"];
                int remainBattleCount = (int)data["remainBattleCount"];
                this._nextBattleCountRefreshTime = nextBattleCountResetTime;
                Core.StageSchema stageSchema = Session.Instance.teamInfo.findStage(this._stageId);
                stageSchema.remainBattleCount = remainBattleCount;
                this.InvalidateBattleCount();
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        });
    }

    /// <summary>
    /// Confirms the crystal price and asks the server to reset the battle count with payment, then
    /// updates counts, crystals and the info bar from the response.
    /// </summary>
    private void BuyBattleCount()
    {
        string message = string.Format(Localizer.LT("code.levelselectwidget.cs.14"), Core.BalanceManager.getStageTable().eliteStageResetPrice);
        MessageWindow.Show(message, delegate(MessageWindowResultType result)
        {
            if (result == MessageWindowResultType.OK)
            {
                GameClient.Instance.RefreshBattleCount(this._stageId, true, delegate(ResponseType responseType, LitJson.JsonData data)
                {
                    bool result2;
                    if (responseType == ResponseType.OK)
                    {
                        long nextBattleCountResetTime = (long)data["nextBattleCountResetTime"];
                        int remainBattleCount = (int)data["remainBattleCount"];
                        this._nextBattleCountRefreshTime = nextBattleCountResetTime;
                        Core.StageSchema stageSchema = Session.Instance.teamInfo.findStage(this._stageId);
                        stageSchema.remainBattleCount = remainBattleCount;
                        this.InvalidateBattleCount();
                        this.UpdateClearCardNum();
                        int newCrystal = (int)data["newCrystal"];
                        Session.Instance.teamInfo.crystal = newCrystal;
                        InfoBar.Refresh();
                        NoticeWindow.Show(Localizer.LT("code.levelselectwidget.cs.15"), NoticeWindow.NoticeType.Info);
                        result2 = true;
                    }
                    else
                    {
                        result2 = false;
                    }

                    return result2;
                });
            }
        });
    }

    /// <summary>
    /// Polls each second until the server clock reaches the stored reset time, then refreshes once
    /// and ends; the next refresh result can start a new countdown.
    /// </summary>
    private System.Collections.IEnumerator StartRefreshBattleCount()
    {
        while (true)
        {
            // Server ticks are compared here because the reset time comes from the server
            // response.
            if (TimeUtil.GetCurrentServerTick() >= this._nextBattleCountRefreshTime)
            {
                this.DoRefreshBattleCount();
                break;
            }

            yield return new UnityEngine.WaitForSeconds(1f);
        }

        yield break;
    }

    /// <summary>
    /// Shows the description of the checked reward icon, or hides it when none is checked.
    /// </summary>
    private void ShowRewardDesc()
    {
        Core.ItemSchema itemSchema = null;
        UICheckbox[] componentsInChildren = this.rewardGrid.GetComponentsInChildren<UICheckbox>();
        UICheckbox[] array = componentsInChildren;
        for (int i = 0; i < array.Length; i++)
        {
            UICheckbox uICheckbox = array[i];
            if (uICheckbox.isChecked)
            {
                itemSchema = uICheckbox.GetComponent<ItemWidget>().ItemInfo;
                break;
            }
        }

        if (itemSchema != null)
        {
            if (Core.ItemTypeUtil.isMonsterItem(itemSchema.itemType))
            {
                // Undoes the 500000 offset used in InvalidateStageReward to get the race back.
                int num = itemSchema.itemType - 500000;
                Core.MonsterRaceInfo monsterRaceInfo = Core.BalanceManager.getMonsterParameter().findRaceInfo(num);
                string iconText;
                // Wild mobs get a fixed label in place of a role name.
                if (Core.MonsterRaceTypeUtil.IsWildMob(num))
                {
                    iconText = Localizer.LT("code.mgmonsterinfo.cs.2");
                }
                else
                {
                    iconText = MonsterDescTool.BuildRoleName(monsterRaceInfo.roleType);
                }

                this.rewardDesc.Select(MonsterDescTool.BuildRaceName(num, false), iconText, null, UIAnchor.Side.Center, null);
            }
            else
            {
                this.rewardDesc.Select(ItemDescTool.BuildName(itemSchema.itemType, itemSchema.itemLevel, true), ItemDescTool.BuildDesc(itemSchema.randSeed, itemSchema.itemType, itemSchema.itemLevel, null), null, UIAnchor.Side.Center, null);
            }
        }
        else
        {
            this.rewardDesc.Unselect();
        }
    }

    /// <summary>
    /// Unchecks every reward icon and hides the description panel.
    /// </summary>
    private void HideRewardDesc()
    {
        UICheckbox[] componentsInChildren = this.rewardGrid.GetComponentsInChildren<UICheckbox>();
        UICheckbox[] array = componentsInChildren;
        for (int i = 0; i < array.Length; i++)
        {
            UICheckbox uICheckbox = array[i];
            uICheckbox.isChecked = false;
        }

        this.rewardDesc.Unselect();
    }

    /// <summary>
    /// Updates the owned clear-card count and the multi-sweep label; called after sweeps and
    /// battle-count changes, since both affect the shown numbers.
    /// </summary>
    private void UpdateClearCardNum()
    {
        this.clearCardNum.text = Session.Instance.teamInfo.clearCard.ToString();
        this.clearCardLabel10.text = string.Format(Localizer.LT("code.levelselectwidget.cs.12"), this.GetCurrentAutoClearCardNum());
    }
}
