/*
 * Pages through a list of battle helpers, lets the player select one, and on confirm fetches that
 * helper's monster or team data and hands it to the caller's callback. Init must run first: it
 * stores the helper type, callback and optional filter, hooks the paging callbacks, and loads the
 * list. The list comes from BattleHelperCache when it already holds data; otherwise it comes from
 * the server, and the sorted result is cached. Selection is reset on each page move, and Confirm
 * does nothing until an item is chosen. Closing deactivates the widget, clears the model viewers
 * and calls the callback, with null when closed without a result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Core;

public class HelperCallWidget : PageControl
{
    /// <summary>
    /// The result handed to the callback holds the chosen helper plus at most one entry: a monster
    /// entry for Monster and Raid helpers, or a team entry for Team helpers.
    /// </summary>
    public class CallbackResult
    {
        public HelperInfo HelperInfo;
        public List<MonsterTeamScheme> TeamHelperList = new List<MonsterTeamScheme>();
        public List<MonsterHelperInfo> MonsterHelperList = new List<MonsterHelperInfo>();
    }

    public delegate void CallbackHandler(CallbackResult result);

    #region NGUI Interface
    
    public UILabel LabelTitle;

    public GameObject HelperPrefab;
    public GameObject ButtonSelect;
    public GameObject ButtonSelectDisable;
    public GameObject AdventurerDescMsg;

    #endregion

    private BattleHelperType _helperType;
    private CallbackHandler _callback;

    /// <summary>
    /// The currently chosen helper widget: null until Select runs, and null again after each page
    /// move.
    /// </summary>
    private BattleHelperWidget _selectedItem;

    /// <summary>
    /// Helpers that passed the filter, in display order; CreatePageItem indexes into this list.
    /// </summary>
    private List<HelperInfo> _helperInfoList = new List<HelperInfo>();

    /// <summary>
    /// Returns true for a helper that must be hidden; when null, no helper is hidden.
    /// </summary>
    private DelegateHelperFilter _helperFilter;

    public void Init(BattleHelperType helperType, CallbackHandler cb, DelegateHelperFilter filter = null)
    {
        _helperType = helperType;
        _callback = cb;
        _helperFilter = filter;

        // The page callbacks are in place before RequestGetHelperList, which on the cached path
        // refreshes the pages within this same call.
        OnBeforeMovePageCallback = OnBeforeMovePage;
        OnMovePageCallback = OnMovePage;

        RequestGetHelperList();

        // Only Raid hides the adventurer description; a type not listed here leaves both the title
        // and the description unchanged.
        switch (helperType)
        {
            case BattleHelperType.Monster:
                LabelTitle.text = Localizer.LT("code.helpercallwidget.cs.1");
                AdventurerDescMsg.SetActive(true);
                break;
            case BattleHelperType.Team:
                LabelTitle.text = Localizer.LT("code.helpercallwidget.cs.2");
                AdventurerDescMsg.SetActive(true);
                break;
            case BattleHelperType.Raid:
                LabelTitle.text = Localizer.LT("code.helpercallwidget.cs.3");
                AdventurerDescMsg.SetActive(false);
                break;
        }
    }

    private void ClearAllModelViewer()
    {
        var widgets = GetComponentsInChildren<BattleHelperWidget>(true);
        foreach (var widget in widgets)
        {
            // Every helper widget, inactive ones included, has its model viewer reset with null,
            // both before closing and before each page turn.
            widget.monsterInfoWidget.Set(null, false);
        }
    }

    public void Close()
    {
        ClearAllModelViewer();
        gameObject.SetActive(false);
        // A null result tells the caller that the window closed without a choice.
        _callback(null);
    }

    private void CloseWithResult(CallbackResult result)
    {
        ClearAllModelViewer();
        gameObject.SetActive(false);
        _callback(result);
    }

    #region Request

    private void RequestGetHelperList()
    {
        // ヘルパーリストのキャッシュから取得
        _helperInfoList.Clear();
        // A cached list is reused without any server request and is passed through the current
        // filter again.
        if (BattleHelperCache.Instance.HelperInfos != null)
        {
            BattleHelperCache.Instance.HelperInfos.ForEach(val =>
            {
                if (!IsFiltered(val))
                {
                    _helperInfoList.Add(val);
                }
            });

            // RefreshPage rebuilds the paging from the filtered count, and CreatePageItem then
            // builds each visible item from this list.
            RefreshPage(_helperInfoList.Count, 4, true);
        }
        else
        {
            // レイド通信
            if (_helperType == BattleHelperType.Raid)
            {
                GameRequestCallback cb = (ResponseType responseType, JsonData response) =>
                {
                    if (responseType == ResponseType.OK)
                    {
                        Logger.Log(response.ToJson(false, true), null);

                        // Each entry of helperInfoList is deserialized and kept only if the filter
                        // does not exclude it.
                        var helperInfoList = response["helperInfoList"];
                        for (var j = 0; j < helperInfoList.Count; ++j)
                        {
                            var helperInfo = Serialize.deserializeFromJson<HelperInfo>(helperInfoList[j]);
                            if (!IsFiltered(helperInfo))
                            {
                                _helperInfoList.Add(helperInfo);
                            }
                        }

                        // Helpers out of cooltime come first. Of two helpers in cooltime, the one
                        // with the smaller lastHelpTime comes first. Otherwise the higher battle
                        // power leads. For example, two helpers out of cooltime with team power
                        // 500 and 800 compare as 800 - 500 = 300 > 0, so the 800 helper is placed
                        // first.
                        _helperInfoList.Sort((a, b) =>
                        {
                            if (!a.isInCoolTime() && b.isInCoolTime()) return -1;
                            if (a.isInCoolTime() && !b.isInCoolTime()) return 1;
                            if (a.isInCoolTime() && b.isInCoolTime())
                            {
                                if (a.lastHelpTime < b.lastHelpTime) return -1;
                                if (a.lastHelpTime > b.lastHelpTime) return 1;
                            }
                            if (_helperType == BattleHelperType.Monster)
                            {
                                return b.avatarBattlePower - a.avatarBattlePower;
                            }
                            else
                            {
                                return b.teamBattlePower - a.teamBattlePower;
                            }
                        });

                        // 結果をキャッシュ
                        BattleHelperCache.Instance.CacheHelperInfos(_helperInfoList);

                        // After the filtered, sorted list is cached, the visible list is rebuilt
                        // from the cache and filtered once more before paging.
                        _helperInfoList.Clear();
                        BattleHelperCache.Instance.HelperInfos.ForEach(val =>
                        {
                            if (!IsFiltered(val))
                            {
                                _helperInfoList.Add(val);
                            }
                        });

                        // ページめくりUI初期化
                        RefreshPage(_helperInfoList.Count, 4, true);

                        return true;
                    }
                    else
                    {
                        // A non-OK response returns false and leaves the list empty, because it
                        // was cleared before the request and the pages are not refreshed.
                        return false;
                    }
                };

                // Raid helpers come from their own request, while other types use GetHelperList
                // below.
                GameClient.Instance.GetRaidHelperList(cb);
            }
            else
            {
                GameRequestCallback cb = (ResponseType responseType, JsonData response) =>
                {
                    if (responseType == ResponseType.OK)
                    {
                        Logger.Log(response.ToJson(false, true), null);

                        var helperInfoList = response["helperInfoList"];
                        for (var j = 0; j < helperInfoList.Count; ++j)
                        {
                            var helperInfo = Serialize.deserializeFromJson<HelperInfo>(helperInfoList[j]);
                            if (!IsFiltered(helperInfo))
                            {
                                _helperInfoList.Add(helperInfo);
                            }
                        }

                        // The order matches the raid branch: out of cooltime first, then the
                        // earlier lastHelpTime, then higher avatar power for Monster or higher
                        // team power for other types. Here the list is paged straight after
                        // caching.
                        _helperInfoList.Sort((a, b) =>
                        {
                            if (!a.isInCoolTime() && b.isInCoolTime()) return -1;
                            if (a.isInCoolTime() && !b.isInCoolTime()) return 1;
                            if (a.isInCoolTime() && b.isInCoolTime())
                            {
                                if (a.lastHelpTime < b.lastHelpTime) return -1;
                                if (a.lastHelpTime > b.lastHelpTime) return 1;
                            }
                            if (_helperType == BattleHelperType.Monster)
                            {
                                return b.avatarBattlePower - a.avatarBattlePower;
                            }
                            else
                            {
                                return b.teamBattlePower - a.teamBattlePower;
                            }
                        });

                        // 結果をキャッシュ
                        BattleHelperCache.Instance.CacheHelperInfos(_helperInfoList);

                        // ページめくりUI初期化
                        RefreshPage(_helperInfoList.Count, 4, true);

                        return true;
                    }
                    else
                    {
                        return false;
                    }
                };

                GameClient.Instance.GetHelperList(cb);
            }
        }
    }

    #endregion

    void Select(GameObject obj)
    {
        _selectedItem = obj.GetComponent<BattleHelperWidget>();
        // A helper whose cooltime indicator is active can be selected, but only the disabled
        // select button is shown for it.
        if (_selectedItem.inCooltime.activeSelf)
        {
            ButtonSelect.SetActive(false);
            ButtonSelectDisable.SetActive(true);
        }
        else
        {
            ButtonSelect.SetActive(true);
            ButtonSelectDisable.SetActive(false);
        }
    }

    // 前のページめくり時にモデルビューワー情報を削除
    private void OnBeforeMovePage(int pageNo)
    {
        ClearAllModelViewer();
    }

    // ページめくり処理
    private void OnMovePage(int pageNo)
    {
        // Turning a page drops the selection, so Confirm does nothing until an item on the new
        // page is picked.
        _selectedItem = null;

        ButtonSelect.SetActive(false);
        ButtonSelectDisable.SetActive(true);
    }

    protected override GameObject CreatePageItem(int listIndex, int itemIndex)
    {
        // itemIndex indexes _helperInfoList directly, and the object is named after it in
        // brackets, such as [5].
        GameObject obj = GameObject.Instantiate(HelperPrefab) as GameObject;

        if (obj == null)
        {
            return null;
        }

        BattleHelperWidget widget = obj.GetComponent<BattleHelperWidget>();
        widget.Set(_helperInfoList[itemIndex], _helperType);
        obj.name = string.Format("[{0}]", itemIndex);
        return obj;
    }

    private bool IsFiltered(HelperInfo helperInfo)
    {
        if (_helperFilter != null)
        {
            return _helperFilter(helperInfo);
        }

        return false;
    }

    #region Selection

    private void Confirm()
    {
        // Confirming with nothing selected does nothing and leaves the window open.
        if (_selectedItem == null)
        {
            return;
        }

        switch (_helperType)
        {
            case BattleHelperType.Monster:
            case BattleHelperType.Raid:
                // Raid uses the same monster request as Monster, with the raid flag set to true.
                GameClient.Instance.GetMonsterInfoForBattle(_selectedItem.HelperInfo.teamName, _selectedItem.HelperInfo.avatar.monsterUid, _helperType == BattleHelperType.Raid, (responseType, response) =>
                {
                    if (responseType == ResponseType.OK)
                    {
                        CallbackResult result = new CallbackResult();
                        result.HelperInfo = _selectedItem.HelperInfo;

                        result.MonsterHelperList.Clear();
                        MonsterInfo monsterInfo = Serialize.deserializeFromJson<MonsterInfo>(response["monsterInfo"]);
                        MonsterHelperInfo monsterHelperInfo = new MonsterHelperInfo();
                        monsterHelperInfo.MonsterInfo = monsterInfo;
                        // The helper monster's tactics start at aggression step 2; its position is
                        // filled in by findEmptyPos below.
                        monsterHelperInfo.Tactics = new MonsterTacticsInfo()
                        {
                            monsterUid = monsterInfo._id,
                            aggressionStep = 2,
                        };

                        if (_helperType == BattleHelperType.Raid)
                        {
                            // A temporary team scheme is built only to look for a free slot: a
                            // battle team made with 60 for Raid, and the main team for Monster.
                            MonsterTeamScheme tmpTeamScheme = Session.Instance.teamInfo.makeForBattle(60, true);
                            if (TeamTacticsUtil.findEmptyPos(tmpTeamScheme.tactics, ref monsterHelperInfo.Tactics.posx, ref monsterHelperInfo.Tactics.posy, null))
                            {
                                // The helper is added only when a free position exists; without
                                // one, the window still closes with a result, but with an empty
                                // monster list.
                                result.MonsterHelperList.Add(monsterHelperInfo);
                            }
                        }
                        else
                        {
                            MonsterTeamScheme tmpTeamScheme = Session.Instance.teamInfo.makeMainTeam(true);
                            if (TeamTacticsUtil.findEmptyPos(tmpTeamScheme.tactics, ref monsterHelperInfo.Tactics.posx, ref monsterHelperInfo.Tactics.posy, null))
                            {
                                result.MonsterHelperList.Add(monsterHelperInfo);
                            }
                        }

                        CloseWithResult(result);

                        return true;
                    }
                    else
                    {
                        return false;
                    }
                });
                break;
            case BattleHelperType.Team:
                GameClient.Instance.GetTeamInfoForBattle(_selectedItem.HelperInfo.teamName, TeamInfoTacticsType.Main, false, (responseType, response) =>
                {
                    if (responseType == ResponseType.OK)
                    {
                        CallbackResult result = new CallbackResult();
                        // The team JSON is turned back into a string and parsed into a scheme. The
                        // first tactics entry, if there is one, becomes the active tactics before
                        // refresh.
                        MonsterTeamScheme mergedTeam = MonsterTeamScheme.create(response["teamInfo"].ToJson(false, true).ToString());
                        if (mergedTeam.tacticsList.Count > 0)
                        {
                            mergedTeam.tactics = mergedTeam.tacticsList[0];
                        }
                        mergedTeam.refresh();
                        result.HelperInfo = _selectedItem.HelperInfo;
                        result.TeamHelperList.Clear();
                        result.TeamHelperList.Add(mergedTeam);
                        CloseWithResult(result);

                        return true;
                    }
                    else
                    {
                        // On failure the window stays open and the callback is not called.
                        return false;
                    }
                });
                break;
        }
    }

    #endregion
}
