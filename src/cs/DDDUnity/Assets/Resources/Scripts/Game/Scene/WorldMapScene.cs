/*
 * Runs the world map scene. After loading, it refreshes stage events and rebuilds the list of
 * selectable areas. It then turns the saved map cursor into a one-time select target and focus
 * target, and shows the first area through a ChangeArea coroutine; that area's callback starts the
 * pre-flow of unlock effects, tutorials and login gift rewards. Every area switch goes through
 * ChangeArea, which tags each request with an incrementing _changeId so that a newer request
 * aborts an older one between its hide and show steps. InvalidateCurrentSelectableAreaIndex keeps
 * the selectable index, the current area type, the three type checkboxes and the event-area timer
 * labels in step with the area being entered. The all-star reward widget is recomputed from
 * cleared stage ranks after each area change and after the level popup closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Core;

public class WorldMapScene : UnifiedSceneBase {
    /// <summary>
    /// Filled lazily by the Instance getter on first access.
    /// </summary>
    static WorldMapScene _instance;

    public LevelSelectWidget levelSelectWidget;
    /// <summary>
    /// Each entry is initialized and hidden once in Init, and OnPostLoad copies them in this order
    /// into _currentSelectableAreas, so this array's order sets prev/next navigation and the
    /// fallback area.
    /// </summary>
    public WorldMapWidget[] areas;
    public UILabel labelAreaName;
    public GameObject guideToTheVictory;

    public GameObject areaListWidget;

    public GameObject RemainTimeRoot;
    public UILabel LabelRemainTime;

    public GameObject RemainBattleCountRoot;
    public UILabel LabelRemainBattleCount;

    public GameObject DungeonClosed;
    public UILabel LabelDungeonSchedule;

    public UICheckbox ChkNormalArea;
    public UICheckbox ChkEliteArea;
    public UICheckbox ChkDungeonArea;

    /// <summary>
    /// Deactivated while the level select popup is shown and reactivated by CloseLevelSelect.
    /// </summary>
    public GameObject[] HideWhenLevelSelectPopup;

    public GameObject AllStarRewardWidget;
    public UISprite GetAllStarRewardBtn;
    public UISlider StarProcess;
    public UISprite StarProSpr;
    public UILabel haveGet;

    public UILabel StarProcessTxt;
    /// <summary>
    /// Sum of the average ranks of the cleared stages in the current area, written by
    /// UpdateAllStarReward and read by GetAllStarReward to decide whether the reward can be
    /// claimed.
    /// </summary>
    public int curAreaTotalStar;
    public GameObject DungeonLockedUI;

    /// <summary>
    /// Area being shown; ChangeArea clears it briefly while switching and keeps the previous area
    /// when the target widget cannot be found.
    /// </summary>
    WorldMapWidget            _currentArea;
    WorldMapPointWidget       _selectedPoint;
    bool                      _init;
    /// <summary>
    /// Token of the latest ChangeArea request; callers pass ++_changeId, and a coroutine that finds
    /// the value changed after awaiting a hide or a show stops without finishing.
    /// </summary>
    int                       _changeId;
    WorldMapWidget.AreaType   _currentAreaType;
    /// <summary>
    /// Set when ShowLevelSelectWidget runs before the curtain opens; OnCurtainOpenAfter consumes it
    /// and retries.
    /// </summary>
    bool                      _reservedShowLevelSelectWidget;

    public UISprite mapTipsSpr;

    /// <summary>
    /// Seconds handed to WorldMapWidget.Show and Hide for animated changes; fast changes pass 0
    /// instead. AreaMoveDuration is also the delay before the dungeon tutorial starts.
    /// </summary>
    public float              AreaMoveDuration = 0.5f;
    public float              AreaShowDuration = 1.0f;
    public float              AreaHideDuration = 0.2f;

    /// <summary>
    /// Index into _currentSelectableAreas last used for each area type, cast from AreaType; -1
    /// means none yet, and the ChangeTo*Area methods return to the stored index.
    /// </summary>
    int[] _lastSelectableAreaIndex = new int[3]; // per AreaType
    /// <summary>
    /// One-shot select and focus targets set by SelectAndMarkStage; ChangeArea consumes each pair
    /// when it reaches the matching area and resets it to -1.
    /// </summary>
    int _initialSelectAreaId = -1;
    int _initialSelectStageId = -1;
    int _initialFocusAreaId = -1;
    int _initialFocusStageId = -1;

    List<WorldMapWidget> _currentSelectableAreas = new List<WorldMapWidget>();
    /// <summary>
    /// Position of the shown area in _currentSelectableAreas, used by MoveToPrevArea and
    /// MoveToNextArea as their starting point.
    /// </summary>
    int _currentSelectableAreaIndex = -1;

    public override SceneType SceneType { get { return SceneType.WorldMap; } }

    public static WorldMapScene Instance {
		get {
			if (_instance != null)
				return _instance;

			// If no WorldMapScene exists this stays null, so the next access searches again.
			_instance = (WorldMapScene) FindObjectOfType(typeof(WorldMapScene));
			return _instance;
		}
	}

    public List<WorldMapWidget> SelectableAreas { get { return _currentSelectableAreas; } }
    public WorldMapWidget.AreaType CurrentAreaType { get { return _currentAreaType; } }
    public WorldMapWidget CurrentArea { get { return _currentArea; } }

    /// <summary>
    /// Guarded by _init so repeated scene loads initialize the widgets only once; hiding every area
    /// here means only ChangeArea's Show makes one visible.
    /// </summary>
    void Init() {
        if (_init) return;
        _init = true;

        for (int i = 0; i < areas.Length; ++i) {
            WorldMapWidget area = areas[i];
            area.Init();
            area.gameObject.SetActive(false);
        }

        ResetSelectableAreaIndex();
    }

    protected override void OnPreLoad() {
        // Runs before the area list is filled in OnPostLoad, so Init only touches the areas array.
        Init();

        GlobalPrefabPool.Instance.Init();

        Soundtrack.Resume(false);
        // Drops any popup request left from an earlier visit so it cannot open on this load.
        _reservedShowLevelSelectWidget = false;

        BattleSceneParam param = SceneParam.Find<BattleSceneParam>();
        if (param != null)
            param.clearHelperInfo();
    }

    /// <summary>
    /// Scene setup waits for the StageEventManager refresh callback because SelectAndMarkStage and
    /// the area labels read event-area openness from it.
    /// </summary>
    protected override void OnPostLoad() {
        // NOTE: StageEventManager는 배틀씬에 들어가지 않아도 Refresh를 호출해줘야 한다.
        StageEventManager.Instance.Refresh(false, delegate() {
            // 다른 씬에 들어갈 수 있게끔 SelectableAreas 초기화
            _currentSelectableAreas.Clear();
            // Rebuilt from scratch on each load so every area in the array is searchable by the
            // Find methods below.
            for (int i = 0; i < areas.Length; ++i) {
                WorldMapWidget area = areas[i];
                _currentSelectableAreas.Add(area);
            }

            // Must run after the list is filled, since its lookups search _currentSelectableAreas.
            SelectAndMarkStage();

            WorldMapSceneParam param = SceneParam.Find<WorldMapSceneParam>();
            if (param != null && param.ShowGuideToTheVictory) {
                // When the guide is locked the flag is cleared and the guide object is left as it
                // is, so the later checks in ShowLevelSelectWidget and the DoPreFlow gate treat
                // the guide as off.
                if (UnlockHelper.IsLocked(UnlockType.TipForWin)) {
                    param.ShowGuideToTheVictory = false;
                }
                else {
                    guideToTheVictory.SetActive(true);
                }
            }
            else {
                guideToTheVictory.SetActive(false);
            }

            // 로드하면서부터 보여주기
            int areaId = 1; // 무조건 1번부터 출력
            // SelectAndMarkStage normally sets the focus area, so the default of 1 applies only
            // when it stayed -1; ChangeArea itself falls back to the first selectable area for an
            // unknown id.
            if (_initialFocusAreaId != -1) {
                areaId = _initialFocusAreaId;
            }

            // fast=true shows the area with zero durations; DoPreFlow is started only when no
            // guide is active.
            StartCoroutine(ChangeArea(areaId, ++_changeId, true, delegate() {
                if (!SceneParam.Find<WorldMapSceneParam>() || !SceneParam.Find<WorldMapSceneParam>().ShowGuideToTheVictory) {
                    StartCoroutine(DoPreFlow());
                }
            }));
        });
    }

    /// <summary>
    /// Completes a level popup request that was deferred because the curtain was still closed.
    /// </summary>
    protected override void OnCurtainOpenAfter() {
        if (_reservedShowLevelSelectWidget) {
            _reservedShowLevelSelectWidget = false;
            ShowLevelSelectWidget();
        }
    }

    protected override void OnClose() {
        // Clears the guide flag and the marked stages so the next visit starts from the saved
        // cursor alone.
        WorldMapSceneParam param = SceneParam.Find<WorldMapSceneParam>();
        if (param != null) {
            param.ShowGuideToTheVictory = false;
            param.ClearMarkedStages();
        }

        if (_selectedPoint != null)
            _selectedPoint.CleanupModel();

        levelSelectWidget.Hide();
    }

    /// <summary>
    /// Validates the saved cursor and sets the initial select and focus targets that ChangeArea
    /// consumes later. For example, a cursor of stage 12, level 2 that cannot be entered first
    /// drops to level -1; if level 0 of stage 12 is also blocked, the stage drops to -1 as well.
    /// Each reset is saved at once.
    /// </summary>
    void SelectAndMarkStage() {
        WorldMapSceneParam param = SceneParam.Instance<WorldMapSceneParam>();
        int stageId = LocalSaveData.WorldMapCursor.StageId;
        int levelIdx = LocalSaveData.WorldMapCursor.LevelIdx;

        // 커서의 스테이지가 입장할 수 있는 상태가 아니면,
        // 첫 번째 난이도로 회귀한다.
        if (stageId != -1 && !Session.Instance.teamInfo.canEnterLevel(stageId, levelIdx)) {
            // Only the level is reset here; the stage survives if its first level is still
            // enterable.
            levelIdx = -1;
            LocalSaveData.WorldMapCursor.LevelIdx = -1;
            LocalSaveData.SaveWorldMapCursor();

            // 그래도 입장할 수 없다면, 스테이지도 처음으로 회귀한다.
            if (!Session.Instance.teamInfo.canEnterLevel(stageId, 0)) {
                stageId = -1;
                LocalSaveData.WorldMapCursor.StageId = -1;
                LocalSaveData.SaveWorldMapCursor();
            }
        }

        // 마지막 선택 스테이지가 이벤트 지역에 속해있고, 오픈되지 않으면,
        // 스테이지를 처음으로 회귀시킨다.
        WorldMapPointWidget lastSelectedPoint = FindPointByStageId(stageId);
        // A stage inside an event area that is now closed cannot stay selected, so both cursor
        // fields are reset and saved.
        if (lastSelectedPoint != null) {
            WorldMapWidget lastSelectedArea = FindAreaByAreaId(lastSelectedPoint.AreaId);
            StageEventManager.EventAreaReturnParam eventAreaParam = StageEventManager.Instance.IsEventAreaOpened(lastSelectedPoint.AreaId);

            if (lastSelectedArea != null && lastSelectedArea.IsEventArea && !eventAreaParam.isOpened) {
                stageId = -1;
                levelIdx = -1;

                LocalSaveData.WorldMapCursor.StageId = -1;
                LocalSaveData.WorldMapCursor.LevelIdx = -1;
                LocalSaveData.SaveWorldMapCursor(); 
            }
        }

        // Without a usable cursor, the first entry of the stage table's map values becomes the
        // stage, at level 0.
        if (lastSelectedPoint == null || stageId == -1) {
            var stageTable = BalanceManager.getStageTable();
            var stageList = stageTable.stageMap.Values.ToList<StageInfo>();
            stageId = stageList[0].stageId;

            levelIdx = 0;
        }

        // stageId에 연결된 포인트 찾기
        lastSelectedPoint = FindPointByStageId(stageId);

        // The selection always follows the cursor stage, while the focus may be moved below to a
        // marked stage.
        _initialSelectAreaId = lastSelectedPoint.AreaId;
        _initialSelectStageId = lastSelectedPoint.StageId;

        // With no marked stages, focus and selection point at the same stage.
        if (param.MarkedStageIds.Count == 0) {
            _initialFocusAreaId = lastSelectedPoint.AreaId;
            _initialFocusStageId = lastSelectedPoint.StageId;
        }

        // A marked stage returned here overrides the focus target, so the camera lands on it
        // instead of the cursor stage.
        int focusStageId = param.GetMarkedStageIdToFocus();
        if (focusStageId != -1) {
            lastSelectedPoint = FindPointByStageId(focusStageId);
            _initialFocusAreaId = lastSelectedPoint.AreaId;
            _initialFocusStageId = lastSelectedPoint.StageId;
        }

        // Pre-sets the index, type and checkboxes for the focus area before ChangeArea shows it.
        if (_initialFocusAreaId != -1) {
            WorldMapWidget area = FindAreaByAreaId(_initialFocusAreaId);
            InvalidateCurrentSelectableAreaIndex(area);
        }
    }

    /// <summary>
    /// Searches _currentSelectableAreas, not the areas array, so it returns null before OnPostLoad
    /// fills the list or when no area matches.
    /// </summary>
    public WorldMapWidget FindAreaByAreaId(int areaId) {
        for (int i = 0; i < _currentSelectableAreas.Count; ++i) {
            if (_currentSelectableAreas[i].AreaId == areaId) {
                return _currentSelectableAreas[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the point from the first area, in list order, whose widget knows the stage; null if
    /// none does.
    /// </summary>
    public WorldMapPointWidget FindPointByStageId(int stageId) {
        for (int i = 0; i < _currentSelectableAreas.Count; ++i) {
            WorldMapPointWidget point = _currentSelectableAreas[i].FindPointByStageId(stageId);
            if (point != null) {
                return point;
            }
        }

        return null;
    }

    /// <summary>
    /// Input is blocked while unlock effects play, first for the shown area and then for the area
    /// of each stage unlock event. The loop re-checks HasStageUnlockEvents before each entry and
    /// stops as soon as it reports none.
    /// </summary>
    IEnumerator DoPreFlow() {
        UIBlocker.Block();
        yield return StartCoroutine(_currentArea.CheckAndShowStageUnlockEffects());

        WorldMapSceneParam param = SceneParam.Find<WorldMapSceneParam>();
        for (int i = 0; i < param.StageUnlockEvents.Count; ++i) {
            if (!param.HasStageUnlockEvents())
                break;

            int stageId = param.StageUnlockEvents[i];
            foreach (WorldMapWidget area in _currentSelectableAreas) {
                WorldMapPointWidget point = area.FindPointByStageId(stageId);
                if (point == null) {
                    continue;
                }
                
                // Sets index and type to the unlock area before the change so the checkboxes match
                // it.
                InvalidateCurrentSelectableAreaIndex(area);
                int areaId = point.AreaId;
                // Awaited so each area is shown and its unlock effects played one after another;
                // showUnlockEvents makes ChangeArea run the effects.
                yield return StartCoroutine(ChangeArea(areaId, ++_changeId, true, null, true));
            }
        }

        // Released only after every unlock change has finished.
        UIBlocker.Unblock();

        // 완료를 못 했거나, 튜토리얼을 켜는 중이면, 플로우를 중지
        if (GameEventManager.Instance.CheckAndRun())
            yield break;

        // 받지 않은 포상이 있다면 플로우
        yield return StartCoroutine(DoRewardsFlow());

        // One-second pause before achievements are checked.
        yield return new WaitForSeconds(1.0f);
        AchievementNotifer.Instance.Check();
    }

    /// <summary>
    /// Sends the login gift request when the client says it should take part, then polls the
    /// wait/stop flags once per frame until the response arrives.
    /// </summary>
    IEnumerator DoRewardsFlow() {
        bool wait = false;
        bool stop = false;

        // 출석 보상 플로우
        if (GameClient.Instance.ShouldParticipateLoginGiftEvent()) {
            wait = true;

            GameRequestCallback callback = delegate(ResponseType responseType, LitJson.JsonData data) {
                if (responseType == ResponseType.OK) {
                    do {
                        if (!data.Contains("noEvent")) {
                            // A response without "noEvent" carries the server tick used to sync
                            // time and any mails sent, which are appended to the team mail list
                            // and re-sorted by time.
                            long curTick = (long) data["curTick"];
                            TimeManager.Instance.SyncTick(curTick);

							List<MailSchema> mails = Serialize.deserializeListFromJson<MailSchema>(data["sentMails"]);
							if (mails != null)
							{
								for (int i = 0; i < mails.Count; ++i)
								{
									Session.Instance.teamInfo.mailList.Add(mails[i]);
								}
								
								Session.Instance.teamInfo.sortMailByTime();
							}
                        }
                    } while(false);

                    // Clearing wait ends the polling loop below.
                    wait = false;
                    return true;
                }

                // Any non-OK response sets stop, which also ends the polling loop.
                stop = true;
                return false;
            };

            GameClient.Instance.ParticipateLoginGiftEvent(callback);
        }

        // When no request was sent, wait stays false and the loop is skipped.
        while (wait && !stop) {
            yield return null;
        }

        // 페이플로우 정지
        if (stop)
            yield break;
    }

    /// <summary>
    /// The previous point is always unselected first, even if the new one is rejected, so passing
    /// null simply clears the selection.
    /// </summary>
    public void Select(WorldMapPointWidget point) {
        if (_selectedPoint) {
            _selectedPoint.Unselect();
            _selectedPoint = null;
        }

        // 유저가 입장할 수 없으면, 선택하지 못한다.
        if (point != null && Session.Instance.teamInfo.canEnterLevel(point.StageId, 0)) {
            _selectedPoint = point;
            _selectedPoint.Select();
            
            ShowLevelSelectWidget();
        }
    }

    /// <summary>
    /// Expects _currentArea to be set. The same area only scrolls to the point. For another area,
    /// the non-animated path switches instantly and moves to the point in the callback; the
    /// animated path positions the target area on the point first and then plays a timed change.
    /// </summary>
    public void Focus(WorldMapPointWidget point, bool anim = false) {
        if (point.AreaId == _currentArea.AreaId) {
            _currentArea.MoveTo(point, anim);
        }
        else {
            int areaId = point.AreaId;
            WorldMapWidget area = FindAreaByAreaId(areaId);
            InvalidateCurrentSelectableAreaIndex(area);
            
            if (!anim) {
                StartCoroutine(ChangeArea(point.AreaId, ++_changeId, true, delegate() {
                    _currentArea.MoveTo(point);
                }));
            }
            else {
                area.MoveTo(point, false);
                StartCoroutine(ChangeArea(point.AreaId, ++_changeId, false, delegate() {
                }));
            }
        }
    }

    /// <summary>
    /// Does nothing when the area is already shown; anim only chooses between an instant and a
    /// timed change.
    /// </summary>
    public void FocusToArea(int areaId, bool anim = false) {
        if (areaId == _currentArea.AreaId) {
            return;
        }
        WorldMapWidget area = FindAreaByAreaId(areaId);
        InvalidateCurrentSelectableAreaIndex(area);
        if (!anim) {
            StartCoroutine(ChangeArea(areaId, ++_changeId, true, delegate() {
            }));
        } else {
            StartCoroutine(ChangeArea(areaId, ++_changeId, false, delegate() {
            }));
        }
    }

    /// <summary>
    /// Deferred while the curtain is closed; OnCurtainOpenAfter calls it again.
    /// </summary>
    public void ShowLevelSelectWidget() {
        if (!_curtainOpened) {
            _reservedShowLevelSelectWidget = true;
            return;
        }

        WorldMapSceneParam param = SceneParam.Find<WorldMapSceneParam>();
        // The popup is suppressed while the guide is showing.
        if (param != null && param.ShowGuideToTheVictory)
            return;

        if (_selectedPoint != null) {
            int levelIdx = -1;

            // The popup opens only when the saved cursor is on this stage with a level index set;
            // CloseLevelSelect resets that index to -1, so the popup stays shut until the index is
            // set again.
            if (LocalSaveData.WorldMapCursor.StageId == _selectedPoint.StageId) {
                levelIdx = LocalSaveData.WorldMapCursor.LevelIdx;
            }

            if (levelIdx != -1) {
                levelSelectWidget.Show(_selectedPoint.AreaId, _selectedPoint.StageId, levelIdx);

                // The point's model is hidden under the popup and restored by CloseLevelSelect.
                _selectedPoint.HideModel();

                foreach (GameObject obj in HideWhenLevelSelectPopup) {
                    obj.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Clears the cursor level, restores the hidden objects and the model, then rebuilds the
    /// all-star widget, which is hidden first and re-enabled by UpdateAllStarReward only for Normal
    /// or Elite areas.
    /// </summary>
    public void CloseLevelSelect() {
        LocalSaveData.WorldMapCursor.LevelIdx = -1;
        LocalSaveData.SaveWorldMapCursor();

        if (_selectedPoint != null)
            _selectedPoint.ShowModel();

        levelSelectWidget.Hide();

        foreach (GameObject obj in HideWhenLevelSelectPopup) {
            obj.SetActive(true);
        }

        AllStarRewardWidget.SetActive(false);
        StartCoroutine(UpdateAllStarReward());
    }

    void OnClickBackButton() {
        // A guide under this scene is destroyed and marked stages are cleared before returning to
        // the previous scene.
        UIGuide guide = GetComponentInChildren<UIGuide>();
        if (guide != null) {
            guide.Destroy();
        }

        if (levelSelectWidget.gameObject.activeSelf) {
            levelSelectWidget.Unload();
        }

        WorldMapSceneParam param = SceneParam.Find<WorldMapSceneParam>();
        if (param != null) {
            param.ClearMarkedStages();
        }

        SceneLoader.Instance.BackToPrev();
    }

    /// <summary>
    /// Walks backward, skipping areas of other types; when it passes the start without a match it
    /// restores the index and does nothing. For types [N, N, E, N] at index 3, index 2 is skipped
    /// and index 1 is chosen.
    /// </summary>
    void MoveToPrevArea() {
        int areaId = _currentSelectableAreas[_currentSelectableAreaIndex].AreaId;
        int origIdx = _currentSelectableAreaIndex;

        while (true) {
            --_currentSelectableAreaIndex;
            if (_currentSelectableAreaIndex < 0) {
                _currentSelectableAreaIndex = origIdx;
                break;
            }

            WorldMapWidget nextArea = _currentSelectableAreas[_currentSelectableAreaIndex];
            if (nextArea.Type != _currentAreaType) {
                continue;
            }

            areaId = _currentSelectableAreas[_currentSelectableAreaIndex].AreaId;
            break;
        }

        if (origIdx == _currentSelectableAreaIndex) {
            return;
        }

        MoveToArea(areaId);
    }

    /// <summary>
    /// Mirror of MoveToPrevArea: walks forward over the same type and stays put at the end of the
    /// list.
    /// </summary>
    void MoveToNextArea() {
        int areaId = _currentSelectableAreas[_currentSelectableAreaIndex].AreaId;
        int origIdx = _currentSelectableAreaIndex;

        while (true) {
            ++_currentSelectableAreaIndex;
            if (_currentSelectableAreaIndex >= _currentSelectableAreas.Count) {
                _currentSelectableAreaIndex = origIdx;
                break;
            }

            WorldMapWidget nextArea = _currentSelectableAreas[_currentSelectableAreaIndex];
            if (nextArea.Type != _currentAreaType) {
                continue;
            }

            areaId = _currentSelectableAreas[_currentSelectableAreaIndex].AreaId;
            break;
        }

        if (origIdx == _currentSelectableAreaIndex) {
            return;
        }

        MoveToArea(areaId);
    }

    /// <summary>
    /// An id of -1 skips the index update, and ChangeArea then falls back to the first selectable
    /// area.
    /// </summary>
    public void MoveToArea(int areaId) {
        if (-1 != areaId) {
            WorldMapWidget area = FindAreaByAreaId(areaId);
            InvalidateCurrentSelectableAreaIndex(area);
        }

        StartCoroutine(ChangeArea(areaId, ++_changeId, false));
    }

    /// <summary>
    /// Returns to the Normal index stored by InvalidateCurrentSelectableAreaIndex when this type
    /// was last left; before any visit it picks the first Normal area in list order.
    /// </summary>
    public void ChangeToNormalArea() {
        DungeonLockedUI.SetActive(false);
        mapTipsSpr.gameObject.SetActive(false);
        int areaIndex = _lastSelectableAreaIndex[(int) WorldMapWidget.AreaType.Normal];

        if (areaIndex == -1) {
            // 전체 지역 탐색
            for (int i = 0; i < _currentSelectableAreas.Count; ++i) {
                WorldMapWidget area = _currentSelectableAreas[i];
                if (area.Type != WorldMapWidget.AreaType.Normal)
                    continue;

                // 현재 선택된 스테이지 중 가장 낮은 지역
                areaIndex = i;
                break;
            }
        }

        WorldMapWidget widget = _currentSelectableAreas[areaIndex];
        MoveToArea(widget.AreaId);
    }

    /// <summary>
    /// Same lookup as ChangeToNormalArea for Elite areas.
    /// </summary>
    public void ChangeToEliteArea() {
        DungeonLockedUI.SetActive(false);
        mapTipsSpr.gameObject.SetActive(false);
        int areaIndex = _lastSelectableAreaIndex[(int) WorldMapWidget.AreaType.Elite];

        if (areaIndex == -1) {
            // 전체 지역 탐색
            for (int i = 0; i < _currentSelectableAreas.Count; ++i) {
                WorldMapWidget area = _currentSelectableAreas[i];
                if (area.Type != WorldMapWidget.AreaType.Elite)
                    continue;

                // 현재 선택된 스테이지 중 가장 낮은 지역
                areaIndex = i;
                break;
            }
        }

        WorldMapWidget widget = _currentSelectableAreas[areaIndex];
        MoveToArea(widget.AreaId);
    }

    /// <summary>
    /// When dungeons are locked only the locked UI is shown and the area is not changed.
    /// </summary>
    public void ChangeToDungeonArea() {
        AllStarRewardWidget.SetActive(false);
        mapTipsSpr.gameObject.SetActive(true);

        if (UnlockHelper.IsLocked(UnlockType.Dungeon)) {
            DungeonLockedUI.SetActive(true);
            return;
        }

        // Same lookup as ChangeToNormalArea for Dungeon areas.
        int areaIndex = _lastSelectableAreaIndex[(int) WorldMapWidget.AreaType.Dungeon];
        if (areaIndex == -1) {
            // 전체 지역 탐색
            for (int i = 0; i < _currentSelectableAreas.Count; ++i) {
                WorldMapWidget area = _currentSelectableAreas[i];
                if (area.Type != WorldMapWidget.AreaType.Dungeon)
                    continue;

                // 현재 선택된 스테이지 중 가장 낮은 지역
                areaIndex = i;
                break;
            }
        }

        WorldMapWidget widget = _currentSelectableAreas[areaIndex];
        MoveToArea(widget.AreaId);

        // 던전 튜토리얼을 완료하지 않았다면 플로우 시작
        if (!GameEventManager.Instance.IsCompletedEvent(9110)) {
            StartCoroutine(DelayedDungeonTutorial());
        }
    }

    IEnumerator DelayedDungeonTutorial() {
        yield return new WaitForSeconds(AreaMoveDuration);

        GameEventManager.Instance.StartEvent(9110);
    }

    /// <summary>
    /// Called once from Init: starts on Normal at index 0 with no remembered index for any type.
    /// </summary>
    void ResetSelectableAreaIndex() {
        _currentSelectableAreaIndex = 0;
        _currentAreaType = WorldMapWidget.AreaType.Normal;

        for (int i = 0; i < _lastSelectableAreaIndex.Length; ++i) {
            _lastSelectableAreaIndex[i] = -1;
        }
        ChkNormalArea.startsChecked = ChkNormalArea.isChecked = true;
        ChkEliteArea.startsChecked = ChkEliteArea.isChecked = false;
        ChkDungeonArea.startsChecked = ChkDungeonArea.isChecked = false;

        RemainTimeRoot.SetActive(false);
        RemainBattleCountRoot.SetActive(false);
    }

    /// <summary>
    /// Stores the current index under the type being left before switching, which is how the
    /// ChangeTo*Area methods return there. For example, leaving Normal index 4 for an Elite area at
    /// index 7 sets the Normal slot to 4, the index to 7 and the type to Elite.
    /// </summary>
    void InvalidateCurrentSelectableAreaIndex(WorldMapWidget area) {
        _lastSelectableAreaIndex[(int)_currentAreaType] = _currentSelectableAreaIndex;
        _currentSelectableAreaIndex = _currentSelectableAreas.IndexOf(area);
        
        _currentAreaType = area.Type;

        if (_currentAreaType == WorldMapWidget.AreaType.Dungeon) {
            mapTipsSpr.gameObject.SetActive(true);
        } else {
            mapTipsSpr.gameObject.SetActive(false);
        }

        // update checkbox
        ChkNormalArea.startsChecked = ChkNormalArea.isChecked = (_currentAreaType == WorldMapWidget.AreaType.Normal);
        ChkEliteArea.startsChecked = ChkEliteArea.isChecked = (_currentAreaType == WorldMapWidget.AreaType.Elite);
        ChkDungeonArea.startsChecked = ChkDungeonArea.isChecked = (_currentAreaType == WorldMapWidget.AreaType.Dungeon);

        // Event Area 시간표시
        StopCoroutine("UpdateEventAreaState");

        if (area.IsEventArea) {
            StageEventManager.EventAreaReturnParam result = StageEventManager.Instance.IsEventAreaOpened(area.AreaId);

            if (result.isOpened) {
                RemainTimeRoot.SetActive(true);
                RemainBattleCountRoot.SetActive(true);
                DungeonClosed.SetActive(false);

                LabelRemainTime.text = TimeUtil.GetRemainTimeString(result.remainedTime);

                // A maximum of -1 gets a separate label; otherwise the label shows remaining of
                // maximum, for example a maximum of 5 with 2 used shows 3 and 5.
                if (result.maxBattleCount == -1) {
                    LabelRemainBattleCount.text = Localizer.LT("code.worldmapscene.cs.2");
                } else {
                    int userBattleCount = Session.Instance.teamInfo.GetEventAreaBattleCount(result.eventId, area.AreaId);
                    LabelRemainBattleCount.text = string.Format(Localizer.LT("code.worldmapscene.cs.1"), (result.maxBattleCount - userBattleCount), result.maxBattleCount);
                }

                // 활성화된 상태이면 Coroutine 업데이트
                StartCoroutine("UpdateEventAreaState");
            } else {
                RemainTimeRoot.SetActive(false);
                RemainBattleCountRoot.SetActive(false);
                DungeonClosed.SetActive(true);
            
                // A closed event area shows its schedule as a weekday line and a start-hours line.
                DungeonScheduleSchema schedule = StageEventManager.Instance.FindDungeonSchedule(area.AreaId);

                if (schedule != null) {
                    bool first = true;
                    string weekDayString = string.Empty;

                    if (ServiceEventWeekDayUtil.hasWeekDay(schedule.weekDay, 127)) {
                        weekDayString = Localizer.LT("WeekDay_All");
                    } else {
                        // Visits days 1 through 6 and then 0, testing bit 1<<day of the schedule
                        // mask; iteration 6 gives day 0, so day 0 is listed last.
                        for (int iterWeekDay = 0; iterWeekDay < 7; ++iterWeekDay) {
                            // Core에서는 0~6으로 일정관리. LabelText는 1~7
                            int day = (iterWeekDay + 1) % 7;

                            if (ServiceEventWeekDayUtil.hasWeekDay(schedule.weekDay, (1 << day))) {
                                if (!first) {
                                    weekDayString += ", ";
                                }

                                weekDayString += Localizer.LT("WeekDay_" + day);
                                first = false;
                            }
                        }
                    }

                    string hours = string.Empty;
                    // Steps by two, so only even-index entries are listed; with four entries,
                    // entries 0 and 2 are shown.
                    for (int n = 0; n < schedule.hourlyPlans.Count; n += 2) {
                        if (n > 0) {
                            hours += ", ";
                        }
                        hours += string.Format(Localizer.LT("code.worldmapscene.cs.3"), schedule.hourlyPlans[n]);
                    }

                    string daySchedule = string.Format(Localizer.LT("code.worldmapscene.cs.4"), hours);
                    LabelDungeonSchedule.text = string.Format("{0}\n{1}", weekDayString, daySchedule);
                }
                else {
                    LabelDungeonSchedule.text = string.Empty;
                }
            }
        }
        else {
            RemainTimeRoot.SetActive(false);
            RemainBattleCountRoot.SetActive(false);
            DungeonClosed.SetActive(false);
        }
    }

    /// <summary>
    /// Refreshes the remaining time every second while the event area is open. Once it closes, the
    /// list and popup are closed, the points refreshed and unselected, and the area re-validated;
    /// that call stops this coroutine by name and, with the area closed, shows the schedule instead
    /// of restarting the timer.
    /// </summary>
    private IEnumerator UpdateEventAreaState() {
        while (true) {
            yield return new WaitForSeconds(1.0f);

            StageEventManager.EventAreaReturnParam result = StageEventManager.Instance.IsEventAreaOpened(CurrentArea.AreaId);

            if (result.isOpened) {
                LabelRemainTime.text = TimeUtil.GetRemainTimeString(result.remainedTime);
            }
            else {
                // 종료되면 Event Area 닫고 선택 해제
                HideAreaList();
                CloseLevelSelect();

                foreach (WorldMapPointWidget point in CurrentArea.Points) {
                    point.Invalidate();
                    point.Unselect();
                }

                InvalidateCurrentSelectableAreaIndex(CurrentArea);
            }
        }
    }

    public delegate void ChangeAreaCallback();
    /// <summary>
    /// Records the change id, hides the previous area and shows the next one, then refreshes the
    /// star reward, applies the one-shot select and focus targets, optionally plays unlock effects
    /// and finally runs the callback. When the target is already shown, hide and show are skipped
    /// but the remaining steps still run.
    /// </summary>
    IEnumerator ChangeArea(int areaId, int changeId, bool fast, ChangeAreaCallback callback = null, bool showUnlockEvents = false) {
        _changeId = changeId;

        int idx = _currentSelectableAreas.FindIndex(delegate(WorldMapWidget w) {
            return w.AreaId == areaId;
        });
        
        // An unknown id falls back to the first selectable area.
        if (idx == -1) {
            areaId = _currentSelectableAreas[0].AreaId;
        }

        WorldMapWidget prevArea = _currentArea;
        WorldMapWidget nextArea = FindAreaByAreaId(areaId);

        if (nextArea != prevArea) {
            _currentArea = null; // make sure the "current area" changed as soon as possible to see responses immediately

            if (prevArea != null) {
                // Cancels any show still running on the old area before it is hidden.
                prevArea.CancelShow();
            }

            _currentArea = nextArea;
            if (nextArea == null) {
                _currentArea = prevArea;
            }

            string areaName = AdventureDescTool.BuildAreaName(areaId);
            if (nextArea != null) {
                if (nextArea.IsEventArea) {
                    labelAreaName.text = "[DD0000]" + areaName + "[-]";
                }
                else if (nextArea.IsSpecialArea) {
                    labelAreaName.text = "[4FD20B]" + areaName + "[-]";                    
                }
                else {
					labelAreaName.text = areaName;
                }
            }
            else {
                labelAreaName.text = areaName;
            }

            if (prevArea != null) {
                // The area is hidden at once on fast changes, otherwise over AreaHideDuration.
                yield return StartCoroutine(prevArea.Hide(fast ? 0.0f : AreaHideDuration));
            }

            AllStarRewardWidget.SetActive(false);

            // A newer request started while hiding; this one stops so the newer one decides what
            // is shown. For example, if request 5 is hiding when request 6 starts, request 5 stops
            // here.
            if (_changeId != changeId) {
                yield break;
            }

            if (_currentArea != null) {
                yield return StartCoroutine(_currentArea.Show(fast ? 0.0f : AreaMoveDuration, fast ? 0.0f : AreaShowDuration));
            }

			if (_changeId != changeId) {
				yield break;
			}
		}

        yield return StartCoroutine(UpdateAllStarReward());

        // Selection is applied before focus, and each pair is cleared so it runs only on the first
        // arrival.
        if (_initialSelectAreaId == areaId) {
            Select(FindPointByStageId(_initialSelectStageId));
            _initialSelectAreaId = -1;
            _initialSelectStageId = -1;
        }

        if (_initialFocusAreaId == areaId) {
            Focus(FindPointByStageId(_initialFocusStageId));
            _initialFocusAreaId = -1;
            _initialFocusStageId = -1;
        }

        if (showUnlockEvents) {
            yield return StartCoroutine(_currentArea.CheckAndShowStageUnlockEffects());
        }

        if (callback != null) {
            callback();
        }
    }

    /// <summary>
    /// Only Normal and Elite areas show the widget. For example, cleared stages with average ranks
    /// 3, 2 and 3 sum to 8; with a required count of 9 the slider shows about 0.89, the text reads
    /// 8/9 and the button stays gray. The slider value is capped at 1.
    /// </summary>
    private IEnumerator UpdateAllStarReward() {
        if (_currentArea != null && (_currentAreaType == WorldMapWidget.AreaType.Normal || _currentAreaType == WorldMapWidget.AreaType.Elite)) {
            curAreaTotalStar = 0;
            var rewardInfo = Session.Instance.teamInfo.GetStageReward(_currentArea.AreaId);
            if (rewardInfo != null) {
                AllStarRewardWidget.SetActive(true);

                for (int i = 0; i < _currentArea.Points.Count; i++) {
                    WorldMapPointWidget point = _currentArea.Points[i];
                    if (Session.Instance.teamInfo.isClearedStage(point.StageId)) {                        
                        var stage = Session.Instance.teamInfo.findStage(point.StageId);
                        curAreaTotalStar += stage.getAverageRank();
                    }
                }

                haveGet.gameObject.SetActive(false);

                // Enough stars: the glowing button means claimable, and the gray button with the
                // received label means already claimed.
                if (curAreaTotalStar >= rewardInfo.starCount) {
                    StarProSpr.spriteName = "Common_Exp_Wakeup";
                    if (!rewardInfo.isReceived) {
                        GetAllStarRewardBtn.spriteName = "Glow_Crystal2";
                    }
                    else {
                        haveGet.gameObject.SetActive(true);
                        GetAllStarRewardBtn.spriteName = "Gray_Crystal2";
                    }
                }
                else {
                    StarProSpr.spriteName = "Common_Exp";
                    GetAllStarRewardBtn.spriteName = "Gray_Crystal2";
                }

                StarProcess.sliderValue = Mathf.Min(1, (float)curAreaTotalStar / rewardInfo.starCount);

                StarProcessTxt.text = curAreaTotalStar.ToString() + "/" + rewardInfo.starCount.ToString();
                StarProcessTxt.transform.localScale = new Vector3(26, 26, 0);
                StarProcess.enabled = false;
            }
            else {
                AllStarRewardWidget.SetActive(false);
            }
        }
        else {
            AllStarRewardWidget.SetActive(false);
        }
        // Yields one frame so callers can await it as a coroutine.
        yield return null;
    }

    /// <summary>
    /// Toggles the list and always hides the map tip sprite.
    /// </summary>
    public void ShowAreaList() {
        if (areaListWidget.activeSelf) {
            areaListWidget.SetActive(false);
        }
        else {
            areaListWidget.SetActive(true);
        }

        mapTipsSpr.gameObject.SetActive(false);
    }

    public void HideAreaList() {
        areaListWidget.SetActive(false);
    }

    /// <summary>
    /// Sets the menu in the training center parameters before loading so that scene opens on it.
    /// </summary>
    private void MoveToBlackSmith() {
        TrainingCenterSceneParams param = SceneParam.Instance<TrainingCenterSceneParams>();
        param.MenuType = TrainingCenterMenuType.BlackSmith;
        SceneLoader.Instance.Load(SceneType.TrainingCenter);
    }

    private void MoveToSkillLearn() {
        TrainingCenterSceneParams param = SceneParam.Instance<TrainingCenterSceneParams>();
        param.MenuType = TrainingCenterMenuType.SkillLearn;
        SceneLoader.Instance.Load(SceneType.TrainingCenter);
    }

    private void MoveToTrainingCenter() {
        TrainingCenterSceneParams param = SceneParam.Instance<TrainingCenterSceneParams>();
        param.MenuType = TrainingCenterMenuType.OldStrengthen;
        SceneLoader.Instance.Load(SceneType.TrainingCenter);
    }

    /// <summary>
    /// Three cases: too few stars shows a notice with the required count, the crystal amount and
    /// the current count; an already received reward shows an error notice; otherwise a claim
    /// request is sent. On OK it updates the reward state, gold and crystal when present, refreshes
    /// the info bar and shows a confirmation.
    /// </summary>
    private void GetAllStarReward() {
        Debug.Log("OnMouseClickGetAllStarBtn");
        if (CurrentArea != null) {
            var rewardInfo = Session.Instance.teamInfo.GetStageReward(CurrentArea.AreaId);
            if (rewardInfo != null) {

                if (curAreaTotalStar < rewardInfo.starCount) {
                    string title = string.Format(Localizer.LT("code.worldmapsecne.cs.1"), rewardInfo.starCount);
                    string content = string.Format("+{0}", rewardInfo.crystal);
                    string bottomText = string.Format(Localizer.LT("code.worldmapsecne.cs.2"), curAreaTotalStar);
                    NoticeWindow.Show(title, content, bottomText, NoticeWindow.NoticeType.Info);
                }
                else if (rewardInfo.isReceived) {
					NoticeWindow.ShowEx("满星奖励", "奖励已领取", NoticeWindow.NoticeType.Error);
				}
                else {
                    GameClient.Instance.CompleteStageReward(CurrentArea.AreaId, delegate(ResponseType responseType, LitJson.JsonData data) {
                        if (responseType == ResponseType.OK) {
                            int stageId = (int)data["stageId"];
                            bool isReceive = (bool)data["isReceived"];

                            Session.Instance.teamInfo.UpdateStageReward(stageId, isReceive);
                            // Reruns the widget update so the button switches to its received
                            // look.
                            StartCoroutine(UpdateAllStarReward());

                            if (data.Contains("newGold")) {
                                int newGold = (int)data["newGold"];
                                Session.Instance.teamInfo.gold = newGold;
                            }
                            if (data.Contains("newCrystal")) {
                                int newCrystal = (int)data["newCrystal"];
                                Session.Instance.teamInfo.crystal = newCrystal;
                            }
                            InfoBar.Refresh();

                            UIBlocker.Block();
                            string title = string.Format(Localizer.LT("code.worldmapsecne.cs.1"), rewardInfo.starCount);
                            string content = string.Format("+{0}", rewardInfo.crystal);
                            string bottomText = Localizer.LT("code.worldmapsecne.cs.3");
                            NoticeWindow.Show(title, content, bottomText, NoticeWindow.NoticeType.Info);
                            UIBlocker.Unblock();
                            return true;
                        }
                        return false;
                    });
                }
            }
        }
    }

    /// <summary>
    /// Logs only; no state changes.
    /// </summary>
    void OnMouseOverGetAllStarBtn() {
        Debug.Log("OnMouseOverGetAllStarBtn");
    }

    void OnMouseOutGetAllStarBtn() {
        Debug.Log("OnMouseOutGetAllStarBtn");
	}
}
