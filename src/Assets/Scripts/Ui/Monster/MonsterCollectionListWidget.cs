/*
 * Lists collectable monster races in a paged view, narrowed by a role filter, a magic attribute
 * filter and a mastered checkbox, and fills the info, detail, skill and item panels for the tapped
 * entry. Show activates the object and runs Init, which on first use rebuilds the list and resets
 * both filters without a second rebuild. BuildRaceInfoList alone decides list contents: Invalidate
 * stores its result for paging, while the filter setters and CanShowMastered first run it on a
 * candidate filter and refuse any choice that would empty the list. Show also asks the server for
 * achievement updates and applies them to the session.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Core;

public class MonsterCollectionListWidget : PageControl, MonsterCollectionFilterWidget.FilterTarget {
    public GameObject ItemPrefab;
    public MonsterInfoWidget MonsterInfo;
    public MonsterDetailInfoWidget MonsterDetailInfo;
    public SkillEquipWidget SkillEquip;
    public ItemEquipWidget ItemEquip;
    public UILabel LabelCollectCount;
    public UILabel LabelAchievementRate;
    public MonsterCollectionFilterWidget RoleFilter;
    public MonsterCollectionFilterWidget MagicAttrFilter;
    public UILabel LabelRoleFilter;
    public UILabel LabelAttrFilter;
    public UICheckbox ChkAll;
    public UICheckbox ChkSetBuff;
    public UICheckbox ChkMastered;

    /// <summary>
    /// Set by the first Init only; later Init calls skip the filter reset but still rebuild.
    /// </summary>
    private bool _init = false;
    /// <summary>
    /// Entry whose monster the side panels show; it is kept while hidden so Show can select it
    /// again.
    /// </summary>
    private MonsterCollectionItemWidget _selectedItem = null;
    /// <summary>
    /// List from the last Invalidate(true); CreatePageItem indexes into it and the labels count it.
    /// </summary>
    private List<MonsterRaceInfo> _raceInfoList = new List<MonsterRaceInfo>();
    private bool _maxLevelAchievedFilter = false;
    /// <summary>
    /// A value of -1 in either filter field means that property is not filtered.
    /// </summary>
    private int _battleTypeFilter = -1;
    private int _magicAttrFilter = -1;

    void Init()
    {
        // Repeat calls keep the chosen filters and just rebuild the list from current data.
        if(_init)
        {
            Invalidate(true);
            return;
        }

        _init = true;

        // The rebuild runs first with the field values of -1, so the setters below pass invalidate
        // false; each still trial-builds the list and sets its label.
        Invalidate(true);
        SetBattleTypeFilter(-1, false);
        SetMagicAttrFileter(-1, false);
        _maxLevelAchievedFilter = false;

        // The mastered checkbox is given CanShowMastered as its canStateChange check.
        ChkMastered.canStateChange = CanShowMastered;
    }

    public void Show() {
        // Remember whether an entry was selected before Init rebuilds the list.
        bool selectedItem = _selectedItem != null;

        gameObject.SetActive(true);

        Init();

        if(selectedItem) {
            MonsterCollectionItemWidget prevItem = _selectedItem;
            // Clearing the field first defeats the same-item check in Select, so the panels are
            // refilled from the previous entry.
            _selectedItem = null;
            Select(prevItem.gameObject);
        }

        // The callback returns true only for an OK response; an OK without an updateAchievement
        // key changes nothing.
        GameClient.Instance.UpdateMonsterCollectionsAchievements(delegate(ResponseType responseType, LitJson.JsonData response) {
            if(responseType == ResponseType.OK) {
                if(response.Contains("updateAchievement")) {
                    LitJson.JsonData json = response["updateAchievement"];
                    List<Core.AchievementSchema> updatedList = Serialize.deserializeListFromJson<AchievementSchema>(json.ToJson(false, true));
                    Session.Instance.ApplyUpdatedAchievements(updatedList);
                }
                return true;
            }
            else {
                return false;
            }
        });

    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns true when the types differ, which makes the caller skip that race.
    /// </summary>
    bool FilterByBattleType(MonsterBattleType filter, MonsterBattleType battleType)
    {
        if (filter != battleType)
            return true;
        return false;
    }


    /// <summary>
    /// Walks every race in the balance table and keeps the collectable, non-offering ones that pass
    /// each active filter. collectCount counts kept races the team has collected, or every kept
    /// race when the mastered filter is on, so in that mode the labels read n/n and 100%.
    /// </summary>
    List<MonsterRaceInfo> BuildRaceInfoList(bool maxLevelAchievedFilter, int battleTypeFilter, int magicAttrFilter, out int collectCount) {
        List<MonsterRaceInfo> raceInfoList = new List<MonsterRaceInfo>();

        collectCount = 0;

        foreach(MonsterRaceInfo raceInfo in BalanceManager.getMonsterParameter().raceInfoMap.Values) {
            if(!raceInfo.collectable || raceInfo.isOffering)
                continue;

            // The mastered filter keeps only races for which findMaxLevel returns null.
            if(maxLevelAchievedFilter) {
                AchievementInfo info = BalanceManager.getAchievementTable().findMaxLevel(raceInfo.type);
                if(info != null)
                    continue;
            }

            if(battleTypeFilter != -1 && FilterByBattleType((MonsterBattleType)battleTypeFilter, (MonsterBattleType)raceInfo.battleType))
                continue;

            // A race is dropped unless Global.isFlagSet reports the filter value within its
            // magicAttrType.
            if(magicAttrFilter != -1 && !Global.isFlagSet(raceInfo.magicAttrType, magicAttrFilter))
                continue;

            if(Session.Instance.teamInfo.isCollectedMonster(raceInfo.type) || maxLevelAchievedFilter)
                ++collectCount;

            raceInfoList.Add(raceInfo);
        }

        // With a role or attribute filter, order is by grade alone; with neither, by group type
        // and then grade. List.Sort is unstable, so races with equal keys have no fixed order.
        if(battleTypeFilter != -1 || magicAttrFilter != -1) {
            raceInfoList.Sort(delegate(MonsterRaceInfo a, MonsterRaceInfo b) {
                if(a.grade < b.grade)
                    return -1;
                else if(a.grade > b.grade)
                    return 1;
                else
                    return 0;
            });
        }
        else {
            raceInfoList.Sort(delegate(MonsterRaceInfo a, MonsterRaceInfo b) {
                int aGroupType = MonsterRaceTypeUtil.getGroupType(a.type);
                int bGroupType = MonsterRaceTypeUtil.getGroupType(b.type);
                if (aGroupType < bGroupType)
                    return -1;
                else if (aGroupType > bGroupType)
                    return 1;
                if(a.grade < b.grade)
                    return -1;
                else if (a.grade > b.grade)
                    return 1;
                else
                    return 0;
            });
        }

        return raceInfoList;
    }

    /// <summary>
    /// Only rebuild true recomputes the list and the labels; otherwise the stored list is paged
    /// again as is.
    /// </summary>
    void Invalidate(bool rebuild = false) {
        if(rebuild) {
            int collectCount;
            _raceInfoList = BuildRaceInfoList(_maxLevelAchievedFilter, _battleTypeFilter, _magicAttrFilter, out collectCount);
            if(_raceInfoList.Count > 0) {
                LabelCollectCount.text = string.Format("{0}/{1}", collectCount, _raceInfoList.Count);
                // The rate is truncated, not rounded: 1 collected of 3 gives 33.33 and shows 33%.
                // The Count check keeps an empty list from being divided by.
                LabelAchievementRate.text = string.Format("{0}%", (int)(collectCount / (float)_raceInfoList.Count * 100));
            }
            else {
                LabelCollectCount.text = string.Format("{0}/{1}", 0, 0);
                LabelAchievementRate.text = string.Format("0%");
            }
        }

        RefreshPage(_raceInfoList.Count, 20, true);
    }

    protected override GameObject CreatePageItem(int listIndex, int itemIndex) {
        // itemIndex refers to the list stored by the last rebuild.
        MonsterRaceInfo raceInfo = _raceInfoList[itemIndex];

        GameObject item = Instantiate(ItemPrefab) as GameObject;
        // The as cast gives null when Instantiate returns no GameObject, and then no item is made.
        if(item != null) {
            MonsterCollectionItemWidget itemWidget = item.GetComponent<MonsterCollectionItemWidget>();
            itemWidget.Set(raceInfo);
            return item;
        }
        return null;
    }

    void Select(GameObject obj) {
        // A missing component also counts as a change: it clears the selection and leaves the
        // panels as they were.
        MonsterCollectionItemWidget itemWidget = obj.GetComponent<MonsterCollectionItemWidget>();
        if(_selectedItem == itemWidget)
            return;

        _selectedItem = itemWidget;

        if(_selectedItem == null)
            return;

        MonsterInfo.Set(_selectedItem.MonsterInfo, false);
        MonsterDetailInfo.Refresh(_selectedItem.MonsterInfo);

        SkillEquip.Set(_selectedItem.MonsterInfo);
        ItemEquip.Set(_selectedItem.MonsterInfo);

        MonsterInfo.modelViewer.PlayAnimation(AnimationStateType.Attack, true);

        // Clamping runs in a coroutine so it can wait a frame.
        StartCoroutine(RestrictWithinBounds());
    }

    private System.Collections.IEnumerator RestrictWithinBounds()
    {
        // Wait one frame so the detail content set in Select is in place before the panel is
        // clamped.
        yield return null;

        UIDraggablePanel draggablePanel = MonsterDetailInfo.GetComponentInChildren<UIDraggablePanel>();
        if (draggablePanel != null)
        {
            draggablePanel.RestrictWithinBounds(false);
        }
    }

    void ShowRoleFilterWidget()
    {
        // The filter widget gets this list as its target and the current value to preselect.
        RoleFilter.Show(this, _battleTypeFilter);
    }

    void ShowMagicAttrFilterWidget()
    {
        MagicAttrFilter.Show(this, _magicAttrFilter);
    }

    public void SetBattleTypeFilter(int newFilter, bool invalidate = true)
    {
        int outCellectCount;
         // Trial build with the new role and the other current filters; its result is used only
         // for the empty check.
         List<MonsterRaceInfo> filteredList = BuildRaceInfoList(_maxLevelAchievedFilter, newFilter, _magicAttrFilter, out outCellectCount);

         // An empty result shows an error and keeps the previous filter, list and label.
         if (filteredList.Count <= 0)
         {
             //리스트가 검색되지 않았다
             NoticeWindow.Show(Localizer.LT("code.monstercollectionlistwidget.cs.18"), NoticeWindow.NoticeType.Error);
             return;
         }

         _battleTypeFilter = newFilter;

         if (invalidate)
         {
             Invalidate(true);
         }

         // The label updates even when invalidate is false, as during Init.
         LabelRoleFilter.text = MonsterDescTool.BuildBattleTypeName(_battleTypeFilter);
    }

    public void SetMagicAttrFileter(int magicAttrType, bool invalidate = true)
    {
        int outCellectCount;
        // Same trial-then-commit steps as SetBattleTypeFilter, applied to the attribute filter.
        List<MonsterRaceInfo> filteredList = BuildRaceInfoList(_maxLevelAchievedFilter, _battleTypeFilter, magicAttrType, out outCellectCount);
         
         if (filteredList.Count <= 0)
         {
             NoticeWindow.Show(Localizer.LT("code.monstercollectionlistwidget.cs.18"), NoticeWindow.NoticeType.Error);
             return;
         }
        
         _magicAttrFilter = magicAttrType;

         if (invalidate)
         {
             Invalidate(true);
         }
        
         LabelAttrFilter.text = MonsterDescTool.BuildMagicAttrFilterName(magicAttrType);
    }

    bool CanShowMastered()
    {
        int outCellectCount;
        // Tests the mastered filter against the current role and attribute filters without
        // changing any state.
        List<MonsterRaceInfo> filteredList = BuildRaceInfoList(true, _battleTypeFilter, _magicAttrFilter, out outCellectCount);

        if (filteredList.Count <= 0)
        {
            return false;
        }

        return true;
    }

    void ShowMastered(bool isChecked)
    {
        // The empty-list check lives in CanShowMastered, which Init sets as the checkbox's
        // canStateChange.
        _maxLevelAchievedFilter = isChecked;

        Invalidate(true);
    }

    void ShowMasteredWarning()
    {
        // Shows the error only when the mastered filter would leave the list empty.
        if(!CanShowMastered())
        {
            NoticeWindow.Show(Localizer.LT("code.monstercollectionlistwidget.cs.17"), NoticeWindow.NoticeType.Error);
        }
    }
}
