/*
 * Shows achievements and daily quests as pages of items, split into four tabs. Show picks a tab
 * from the scene parameter or from the team's state. Invalidate then sets the checkboxes and
 * badges and loads the matching list into _achievements, which CreatePageItem indexes when the
 * paging base asks for items. Clicks reach ShowInfo, CompleteAchievement or HandleDailyQuest
 * through UIButtonMessage. A claim calls the server, applies the rewards to Session, shows them,
 * and then rebuilds the current tab. A coroutine counts down to the daily quest expiration and
 * asks for a refresh once it has passed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Core;

public partial class AchievementListWidget : PageControl
{
    /// <summary>
    /// Items per page. Used for RefreshPage and for the page number in
    /// ShowAndGetNameByAchievementId, e.g. index 9 / 4 = page 2.
    /// </summary>
    const int ItemCount = 4;

    public GameObject[] widgets;
    /// <summary>
    /// Indexed by AchievementCategoryType cast to int. The array has Max slots, so Max itself maps
    /// to no checkbox.
    /// </summary>
    public UICheckbox[] category = new UICheckbox[(int)AchievementCategoryType.Max];

    public AchievementCategoryType CategoryType { get; private set; }

    private List<AchievementSchema> _achievements = new List<AchievementSchema>();
    private List<AchievementSchema> _dailyQuests = new List<AchievementSchema>();

    public GameObject itemPrefab;

    public GameObject categoryRoot;
    public GameObject[] prefabInfoWidget;

    public GameObject empty;

    public GameObject exclamationMark_DailyQuest;
    public GameObject exclamationMark_WaitForComplete;

    public GameObject timeRemind;
    public UILabel labelRemainTime;

    public GameObject lockUI;

    public void Show()
    {
        foreach (GameObject go in widgets)
        {
            go.SetActive(true);
        }
        categoryRoot.SetActive(true);

        AchievementSceneParam sceneParam = SceneParam.Instance<AchievementSceneParam>();
        AchievementCategoryType type = sceneParam == null ? AchievementCategoryType.Max : sceneParam.category;
        // Resets the requested tab after reading it, so a later Show with no new request falls
        // back to the default choice.
        sceneParam.category = AchievementCategoryType.Max;

        switch (type)
        {
            case AchievementCategoryType.Completed:
                SelectMenu_Completed();
                break;
            case AchievementCategoryType.WaitForComplete:
                SelectMenu_WaitForComplete();
                break;
            case AchievementCategoryType.InProgress:
                SelectMenu_InProgress();
                break;
            case AchievementCategoryType.DailyQuest:
                SelectMenu_DailyQuest();
                break;
            // With no tab requested, Show prefers achievements waiting to be claimed. Otherwise it
            // opens daily quests if they are unlocked, and in-progress achievements if not.
            default:
                int waitForCompleteAchievementCount = Session.Instance.teamInfo.getWaitForCompleteAchievementCount();
                if (waitForCompleteAchievementCount > 0)
                {
                    SelectMenu_WaitForComplete();
                }
                else
                {
                    if (!UnlockHelper.IsLocked(UnlockType.DailyQuest))
                    {
                        SelectMenu_DailyQuest();
                    }
                    else
                    {
                        SelectMenu_InProgress();
                    }
                }
                break;
        }

        // Asks the server for fresh daily quests on every Show. The _refreshing flag drops the
        // call if one is already in flight.
        RefreshDailyQuest();
        // Updates the countdown label once a second for as long as the coroutine runs.
        StartCoroutine(UpdateRemainTime());
    }

    public void Hide()
    {
        foreach (GameObject go in widgets)
        {
            go.SetActive(false);
        }
        empty.SetActive(false);
        categoryRoot.SetActive(false);
    }

    void SelectMenu_InProgress()
    {
        Invalidate(AchievementCategoryType.InProgress);
        timeRemind.SetActive(false);
    }

    void SelectMenu_WaitForComplete()
    {
        Invalidate(AchievementCategoryType.WaitForComplete);
        timeRemind.SetActive(false);
    }

    void SelectMenu_Completed()
    {
        Invalidate(AchievementCategoryType.Completed);
        timeRemind.SetActive(false);
    }

    void SelectMenu_DailyQuest()
    {
        Invalidate(AchievementCategoryType.DailyQuest);
        timeRemind.SetActive(true);
    }

    void Invalidate(AchievementCategoryType categoryType)
    {
        // CategoryType records the selected tab, and CompleteAchievement and CompleteDailyQuest
        // later pass it back here to rebuild the same tab.
        CategoryType = categoryType;

        // Both badges are cleared first and then turned on again only for tabs that are not
        // selected and have pending items, so the selected tab never shows its own badge.
        exclamationMark_WaitForComplete.SetActive(false);
        exclamationMark_DailyQuest.SetActive(false);

        for (int i = 0; i < category.Length; i++)
        {
            if (i == (int)categoryType)
            {
                category[i].isChecked = true;
            }
            else
            {
                if (i == (int)AchievementCategoryType.WaitForComplete)
                {
                    int waitForCompleteCount = Session.Instance.teamInfo.getWaitForCompleteAchievementCount();
                    if (waitForCompleteCount > 0)
                    {
                        exclamationMark_WaitForComplete.SetActive(true);
                    }
                }

                if (i == (int)AchievementCategoryType.DailyQuest)
                {
                    int waitForCompleteCount = Session.Instance.teamInfo.getWaitForCompleteDailyQuestCount();
                    if (waitForCompleteCount > 0)
                    {
                        exclamationMark_DailyQuest.SetActive(true);
                    }
                }

                category[i].isChecked = false;
            }
        }

        // lockUI is hidden by default and shown only when the daily quest tab is selected while
        // that feature is locked.
        bool islock = UnlockHelper.IsLocked(UnlockType.DailyQuest);
        lockUI.SetActive(false);

        switch (categoryType)
        {
            case AchievementCategoryType.Completed:
                Load_Completed();
                break;
            case AchievementCategoryType.InProgress:
                Load_InProgress();
                break;
            case AchievementCategoryType.WaitForComplete:
                Load_WaitForComplete();
                break;
            case AchievementCategoryType.DailyQuest:
                lockUI.SetActive(islock);
                if (islock)
                {
                    // When locked, the list is emptied without loading. _listType is still set so
                    // the empty-state check below can tell this case apart.
                    _listType = AchievementCategoryType.DailyQuest;
                    _achievements.Clear();
                }
                else
                {
                    Load_DailyQuest();
                }
                break;
        }

        // With no items, the page widgets are hidden. The empty placeholder shows in every case
        // except the locked daily quest tab, where lockUI covers that space.
        if (_achievements.Count == 0)
        {
            foreach (GameObject widget in widgets)
            {
                widget.SetActive(false);
            }

            if (_listType != AchievementCategoryType.DailyQuest || !islock)
            {
                empty.SetActive(true);
            }
            else
            {
                empty.SetActive(false);
            }
        }
        else
        {
            foreach (GameObject widget in widgets)
            {
                widget.SetActive(true);
            }

            empty.SetActive(false);
        }
    }

    public static bool wait = false;

    /// <summary>
    /// Which list _achievements currently holds. CreatePageItem uses it to choose how an item is
    /// shown, and RefreshDailyQuest uses it to decide whether to reload.
    /// </summary>
    private AchievementCategoryType _listType;

    /// <summary>
    /// Built from the balance table rather than the session. It skips rows that are hidden,
    /// deprecated, above the team's level, daily quests, or blocked by a prerequisite. A row with
    /// no session record gets a new schema that carries only the id. A row with a record is kept
    /// only while its progress is below 1.
    /// </summary>
    void Load_InProgress()
    {
        _listType = AchievementCategoryType.InProgress;
        _achievements.Clear();

        foreach (AchievementInfo info in BalanceManager.getAchievementTable().infoMap.Values)
        {
            if (info.hiddenInAll)
                continue;
            if (info.hiddenInProgress)
                continue;
            if (info.deprecated)
                continue;
            if (info.requireTeamLevel > Session.Instance.teamInfo.level)
                continue;
            if (AchievementId.IsDailyQuest(info.id))
                continue;
            if (info.requireCompleteAId != 0)
            {
                AchievementSchema requireCompleteAchievement = Session.Instance.teamInfo.findAchievement(info.requireCompleteAId);
                // A prerequisite counts as met when it is either Completed or WaitForComplete.
                if (requireCompleteAchievement == null || (requireCompleteAchievement.result != ((int)AchievementProgress.Completed) && requireCompleteAchievement.result != ((int)AchievementProgress.WaitForComplete)))
                    continue;
            }

            AchievementSchema findAchievement = Session.Instance.teamInfo.findAchievement(info.id);
            if (findAchievement == null)
            {
                _achievements.Add(new AchievementSchema()
                {
                    achievementId = info.id,
                });
            }
            else if (findAchievement.getProgress() < 1)
            {
                _achievements.Add(findAchievement);
            }
        }

        RefreshPage(_achievements.Count, ItemCount, true);
    }

    /// <summary>
    /// Walks the session's records and keeps only results equal to WaitForComplete. Here a
    /// prerequisite must be fully Completed, which is stricter than in Load_InProgress. Records
    /// missing from the table are skipped.
    /// </summary>
    void Load_WaitForComplete()
    {
        _listType = AchievementCategoryType.WaitForComplete;
        _achievements.Clear();

        foreach (AchievementSchema st in Session.Instance.teamInfo.achievement)
        {
            AchievementInfo info = BalanceManager.getAchievementTable().find(st.achievementId);
            if (info == null || info.hiddenInAll || info.deprecated)
                continue;
            if (info.requireCompleteAId != 0)
            {
                AchievementSchema requireCompleteAchievement = Session.Instance.teamInfo.findAchievement(info.requireCompleteAId);
                if (requireCompleteAchievement == null || requireCompleteAchievement.result != (int)AchievementProgress.Completed)
                    continue;
            }
            if (st.result != ((int)AchievementProgress.WaitForComplete))
                continue;
            _achievements.Add(st);
        }

        RefreshPage(_achievements.Count, ItemCount, true);
    }

    /// <summary>
    /// Keeps every session record for which IsCompleted is true, with no table filtering.
    /// </summary>
    void Load_Completed()
    {
        _listType = AchievementCategoryType.Completed;
        _achievements.Clear();

        foreach (AchievementSchema st in Session.Instance.teamInfo.achievement)
        {
            if (!st.IsCompleted())
                continue;
            _achievements.Add(st);
        }

        RefreshPage(_achievements.Count, ItemCount, true);
    }

    /// <summary>
    /// Copies the session's daily quests and sorts them by ascending priority, so claimable ones
    /// come first, then those nearest to done, and completed ones last.
    /// </summary>
    void Load_DailyQuest()
    {
        _listType = AchievementCategoryType.DailyQuest;
        _achievements.Clear();

        foreach (AchievementSchema st in Session.Instance.teamInfo.dailyQuest)
        {
            _achievements.Add(st);
        }

        Func<AchievementSchema, float> GetPriority = (AchievementSchema achievement) =>
        {
            if (achievement.result == (int)AchievementProgress.Completed)
                return int.MaxValue;
            if (achievement.result == (int)AchievementProgress.WaitForComplete)
                return -1;

            // Percent remaining, truncated. For example, progress 0.25 gives 100 - 25 = 75 and
            // progress 0.999 gives 100 - 99 = 1, so smaller values, which sort first, are closer
            // to done.
            float ret = 100 - (int)(achievement.getProgress() * 100);

            var info = BalanceManager.getAchievementTable().find(achievement.achievementId);
            // Adds 0.5 for taskType 500, so at the same percent (75 vs 75.5) such a quest sorts
            // after the others but before the next whole percent.
            if (info != null && info.taskType == 500)
                ret += 0.5f;

            return ret;
        };

        // List.Sort is not stable, so quests with equal priority may come out in any order.
        _achievements.Sort((AchievementSchema l, AchievementSchema r) =>
        {
            float priorityLeft = GetPriority(l);
            float priorityRight = GetPriority(r);
            return priorityLeft.CompareTo(priorityRight);
        });

        RefreshPage(_achievements.Count, ItemCount, true);
    }

    /// <summary>
    /// itemIndex indexes _achievements directly and listIndex is not used. Each item gets a
    /// UIButtonMessage aimed at this GameObject, so a click calls the named method here with the
    /// item's GameObject.
    /// </summary>
    protected override GameObject CreatePageItem(int listIndex, int itemIndex)
    {
        AchievementSchema schema = _achievements[itemIndex];

        GameObject go = Instantiate(itemPrefab) as GameObject;
        AchievementWidget widget = go.GetComponent<AchievementWidget>();

        switch (_listType)
        {
            case AchievementCategoryType.InProgress:
                widget.SetInProgress(schema);
                UIButtonMessage msgInProgress = go.AddComponent<UIButtonMessage>();
                msgInProgress.functionName = "ShowInfo";
                msgInProgress.target = gameObject;
                break;
            case AchievementCategoryType.WaitForComplete:
                widget.SetWaitForComplete(schema);
                UIButtonMessage msgWaitForComplete = go.AddComponent<UIButtonMessage>();
                msgWaitForComplete.functionName = "CompleteAchievement";
                msgWaitForComplete.target = gameObject;
                break;
            case AchievementCategoryType.Completed:
                widget.SetCompleted(schema);
                UIButtonMessage msgCompleted = go.AddComponent<UIButtonMessage>();
                msgCompleted.functionName = "ShowInfo";
                msgCompleted.target = gameObject;
                break;
            // Daily quests show the state matching their result, and every click goes to
            // HandleDailyQuest, which decides between claiming and showing info.
            case AchievementCategoryType.DailyQuest:
                widget.isDailyQuest = true;
                if (schema.result == (int)AchievementProgress.Completed)
                {
                    widget.SetCompleted(schema);
                }
                else if (schema.result == (int)AchievementProgress.WaitForComplete)
                {
                    widget.SetWaitForComplete(schema);
                }
                else
                {
                    widget.SetInProgress(schema);
                }
                UIButtonMessage msgDailyQuest = go.AddComponent<UIButtonMessage>();
                msgDailyQuest.functionName = "HandleDailyQuest";
                msgDailyQuest.target = gameObject;
                break;
        }
        return go;
    }

    public delegate void DoCompleteAchievementCallbackDelegate();

    /// <summary>
    /// Returns without showing anything when the table has no row for the id. CaterpillarKill tasks
    /// get the info prefab with a go-to button, and all others get the normal one.
    /// </summary>
    void ShowInfo(GameObject obj)
    {
        AchievementWidget widget = obj.GetComponent<AchievementWidget>();
        AchievementSchema info = widget.Achievement;
        AchievementInfo achievementInfo = BalanceManager.getAchievementTable().find(info.achievementId);
        if(achievementInfo == null)
        {
            return;
        }

        if(achievementInfo.taskType == (int)AchievementType.CaterpillarKill)
        {
            GameObject goInfo = Instantiate(prefabInfoWidget[(int)AchievementInfoWidgetType.GoToBtn]) as GameObject;
            if(goInfo != null)
            {
                AchievementInfoWidget info1 = goInfo.GetComponent<AchievementInfoWidget>();
                info1.Set(info);
                UIUtil.AttachToCamera(goInfo);
            }
        }
        else
        {
            GameObject goInfo = Instantiate(prefabInfoWidget[(int)AchievementInfoWidgetType.Normal]) as GameObject;
            if (goInfo != null)
            {
                AchievementInfoWidget info2 = goInfo.GetComponent<AchievementInfoWidget>();
                info2.Set(info);
                UIUtil.AttachToCamera(goInfo);
            }
        }
    }

    /// <summary>
    /// After the server accepts the claim and the rewards have been shown, the local record is
    /// marked Completed, dropped from the list, and the tab is rebuilt so the list and badges
    /// update.
    /// </summary>
    void CompleteAchievement(GameObject obj)
    {
        AchievementWidget widget = obj.GetComponent<AchievementWidget>();
        AchievementSchema info = widget.Achievement;
        DoCompleteAchievement(this, info.achievementId, true, delegate
        {
            info.result = (int)AchievementProgress.Completed;
            _achievements.Remove(info);

            Invalidate(CategoryType);
        });
    }

    /// <summary>
    /// Static so that other screens can claim an achievement. On a response other than OK, the
    /// handler returns false and callback never runs.
    /// </summary>
    public static void DoCompleteAchievement(MonoBehaviour caller, int achievementId, bool showReward, DoCompleteAchievementCallbackDelegate callback)
    {
        GameClient.Instance.CompleteAchievement(achievementId, (ResponseType responseType, LitJson.JsonData response) =>
        {
            if (responseType != ResponseType.OK)
                return false;

            // The reward sequence runs as a coroutine on caller, so it stops if caller's
            // GameObject is disabled or destroyed.
            caller.StartCoroutine(DoCompleteAchievementRewardSequence(achievementId, showReward, response, callback));
            return true;
        });
    }

    // 보상을 세션에 반영하고, 늘어난 만큼을 보상창으로 차례로 보여준 뒤 callback
    static IEnumerator DoCompleteAchievementRewardSequence(int achievementId, bool showReward, LitJson.JsonData response, DoCompleteAchievementCallbackDelegate callback)
    {
        var team = Session.Instance.teamInfo;
        RewardWindow.RewardsInfo rewards = new RewardWindow.RewardsInfo();
        // Rewards are worked out as differences: the values before are subtracted and the values
        // after are added. For example, gold 100 before and 150 after shows +50.
        rewards.gold = -team.gold;
        rewards.crystal = -team.crystal;
        rewards.honorPoint = -team.honorPoint;
        rewards.energy = -team.curEnergy;
        Session.Instance.ApplyGiftRewardFromJson(response);
        rewards.gold += team.gold;
        rewards.crystal += team.crystal;
        rewards.honorPoint += team.honorPoint;
        rewards.energy += team.curEnergy;

        // Items and monsters are taken from the response separately, because the before and after
        // difference covers only the four currencies.
        if (response.Contains("addedItem"))
        {
            ItemSchema item = Serialize.deserializeFromJson<ItemSchema>(response["addedItem"].ToJson(false, true));
            rewards.items = Session.Instance.applyItemRewards(new List<ItemSchema>() { item });
        }
        if (response.Contains("addedMonster"))
        {
            MonsterInfo monster = Serialize.deserializeFromJson<MonsterInfo>(response["addedMonster"].ToJson(false, true));
            monster.isNew = true;
            team.addMonster(monster, true);
            team.refreshMonster(monster._id);
            rewards.monsters = new List<MonsterInfo>() { monster };
        }
        InfoBar.Refresh();

        if (showReward)
        {
            IEnumerator show = RewardWindow.StartShowReward(rewards);
            // Steps the reward window's enumerator by hand and passes on each value it yields, so
            // this coroutine waits exactly as long as the window does before calling callback.
            while (show.MoveNext())
                yield return show.Current;
        }

        if (callback != null)
            callback();
    }

    void HandleDailyQuest(GameObject obj)
    {
        AchievementWidget widget = obj.GetComponent<AchievementWidget>();
        AchievementSchema info = widget.Achievement;
        // A claimable quest is claimed on click, and any other state opens the info popup.
        if (info.result == (int)AchievementProgress.WaitForComplete)
        {
            CompleteDailyQuest(obj);
        }
        else
        {
            ShowInfo(obj);
        }
    }

    /// <summary>
    /// Same flow as CompleteAchievement, but it uses the daily quest request and always shows the
    /// reward window.
    /// </summary>
    void CompleteDailyQuest(GameObject obj)
    {
        AchievementWidget widget = obj.GetComponent<AchievementWidget>();
        AchievementSchema info = widget.Achievement;
        GameClient.Instance.CompleteDailyQuest(info.achievementId, (ResponseType responseType, LitJson.JsonData response) =>
        {
            if (responseType != ResponseType.OK)
                return false;

            StartCoroutine(DoCompleteAchievementRewardSequence(info.achievementId, true, response, delegate
            {
                info.result = (int)AchievementProgress.Completed;
                _achievements.Remove(info);
                Invalidate(CategoryType);
            }));
            return true;
        });
    }

    private class DailyQuestCachedData
    {
        /// <summary>
        /// Starts far in the past, so until the first server answer sets it the countdown treats
        /// daily quests as expired and keeps asking for a refresh.
        /// </summary>
        public long expiration = -99999;
    }

    DailyQuestCachedData _dailyQuestCachedData = new DailyQuestCachedData();
    /// <summary>
    /// Stops overlapping refresh requests. It is cleared on any response, so a failed request can
    /// be retried on the next tick.
    /// </summary>
    bool _refreshing = false;
    void RefreshDailyQuest()
    {
        if (_refreshing)
        {
            return;
        }
        _refreshing = true;
        GameClient.Instance.RefreshDailyQuest((ResponseType responseType, LitJson.JsonData data) =>
        {
            _refreshing = false;
            if (responseType == ResponseType.OK)
            {
                if (data.Contains("dailyQuest"))
                {
                    List<AchievementSchema> dailyQuests = Serialize.deserializeListFromJson<AchievementSchema>(data["dailyQuest"]);
                    Session.Instance.SetDailyQuest(dailyQuests);
                }

                // Stored whether or not the answer included "dailyQuest", and UpdateRemainTime
                // counts down to it.
                _dailyQuestCachedData.expiration = (long)data["expiration"];

                // Reloads the list only when the daily quest tab is being shown, so other tabs are
                // left untouched.
                if (_listType == AchievementCategoryType.DailyQuest)
                {
                    Load_DailyQuest();
                }
                return true;
            }
            return false;
        });
    }

    /// <summary>
    /// Loops every second for as long as the coroutine runs. Once expiration has passed, it shows
    /// the expired text and asks for a refresh each tick until a new expiration arrives, with
    /// _refreshing keeping it to one request at a time.
    /// </summary>
    IEnumerator UpdateRemainTime()
    {
        while (true)
        {
            long diff = _dailyQuestCachedData.expiration - TimeUtil.GetCurrentServerTick();
            if (diff < 0)
            {
                labelRemainTime.text = Localizer.LT("code.achievementlistwidget.cs.1");

                RefreshDailyQuest();
            }
            else
            {
                labelRemainTime.text = string.Format(Localizer.LT("code.achievementlistwidget.cs.2"), TimeUtil.GetRemainTimeString(diff, false));
            }
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Returns null when the id is not in the list currently shown. Otherwise it first moves to the
    /// page holding it.
    /// </summary>
    public string ShowAndGetNameByAchievementId(int achievementId)
    {
        int index = _achievements.FindIndex((AchievementSchema a) => { return a.achievementId == achievementId; });
        if (index == -1)
            return null;

        MovePage(index / ItemCount);
        // The format uses only argument {1}, so the result depends only on the id. For example, id
        // 1203 gives "Achievement_1203".
        return string.Format("Achievement_{1}", index, achievementId);
    }
}
