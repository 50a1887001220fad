/*
 * Shows a paged list of monsters as two grids. A key column holds the portrait, name and level,
 * and a content column uses one of several header/content prefab pairs. Data comes either from the
 * session team's monsters, filtered by Filter and ExFilter, or from a battle history's personal
 * records. The full set is kept in _monsterList, and only the current page's slice is built from
 * prefab pools. A key row and its content row share the name made by MakeKey, which is how
 * selection, removal and reindexing find the pair. Load and LoadBattleHistory call Init
 * themselves; sorting reorders the list, reuses rows still on the page and updates each column's
 * sort indicator.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class MonsterTable : MonoBehaviour
{
    #region InnerTypes

    /// <summary>
    /// PersonalRecord makes Load leave the list empty, and it stops a repeated click from opening
    /// the monster info scene.
    /// </summary>
    public enum MonsterTableType { General = 0, Sell = 1, Injured = 2, PersonalRecord = 3 }
    /// <summary>
    /// A true result excludes the monster in Load, which is the opposite sense of Filter.Check.
    /// </summary>
    public delegate bool ExFilterType(Core.MonsterInfo info);

    #endregion

    #region ExposedInInspector

    public GameObject keyPrefab;
    public GameObject[] headerPrefab;
    public GameObject[] contentPrefab;
    public UILabel labelPage;
    /// <summary>
    /// Rows per page. It must be positive, because CalcPage, MovePage and SelectMonster divide by
    /// it.
    /// </summary>
    public int maxItemPerPage = 6;

    public MonsterTableType tableType;
    public bool loadOnCreate = true;

    /// <summary>
    /// When set, this object receives functionName by SendMessage after each selection, with this
    /// table's GameObject as argument.
    /// </summary>
    public GameObject target;
    public string functionName;

    public MonsterTableFilter Filter = null;
    public ExFilterType ExFilter = null;

    /// <summary>
    /// Fired after Select, after Unselect, and when DestroyItem removes the selected row.
    /// </summary>
    [HideInInspector]
    public MonsterTableChangeDelegate OnSelected = null;
    [HideInInspector]
    public MonsterTableChangeDelegate OnSorted = null;

    #endregion

    #region Method

    /// <summary>
    /// Zero-based, and kept within 0.._totalPage by CalcPage and MovePage.
    /// </summary>
    public int CurrentPage
    {
        get;
        private set;
    }

    /// <summary>
    /// Row position on the current page (0..maxItemPerPage-1), not an index into _monsterList; -1
    /// means nothing is selected.
    /// </summary>
    public int SelectedIndex
    {
        get;
        private set;
    }

    public string CurrentSortProperty
    {
        get { return _curSortProperty; }
    }

    public int CurrentSortOrder
    {
        get { return _curSortOrder; }
    }

    /// <summary>
    /// Runs once, guarded by _init. It builds the pools, finds both grids by fixed child paths and
    /// points the Header_Key sorter at grade. Then it either loads data or only builds the header
    /// and page label.
    /// </summary>
    public void Init()
    {
        if (_init)
            return;

        _init = true;

        _keyPool = PrefabPool.Create(keyPrefab, maxItemPerPage * 2);

        _headerPool = new PrefabPool[headerPrefab.Length];
        for (int i = 0; i < headerPrefab.Length; ++i)
        {
            _headerPool[i] = PrefabPool.Create(headerPrefab[i], maxItemPerPage * 2);
        }

        _contentPool = new PrefabPool[contentPrefab.Length];
        for (int i = 0; i < contentPrefab.Length; ++i)
        {
            _contentPool[i] = PrefabPool.Create(contentPrefab[i], maxItemPerPage * 2);
        }

        SelectedIndex = -1;
        _selectedMonster = null;

        // Content type indexes both headerPrefab and contentPrefab, so the two arrays must line
        // up.
        _curContentType = 0;

        // Compare multiplies by this value, so 1 keeps the natural ascending order.
        _curSortOrder = 1;
        _curSortProperty = string.Empty;

        _gridKey = transform.Find("Data_Key/Grid").GetComponent<UIGrid>();
        _gridContent = transform.Find("Data_Content/Grid").GetComponent<UIGrid>();

        // With sorted set, rows are laid out by their MakeKey names when the grids reposition.
        _gridKey.sorted = true;
        _gridContent.sorted = true;

        MonsterTableSorter sorter = transform.Find("Header_Key").GetComponent<MonsterTableSorter>();
        if (sorter != null)
        {
            sorter.onSort = Sort;
            sorter.attribute = "grade";
        }

        if (loadOnCreate)
        {
            ChangeContentType(0);
            Load();
        }
        else
        {
            ChangeContentType(0);
            CalcPage();
            UpdatePageLabel();
        }
    }

    /// <summary>
    /// Rebuilds the list from the session team in session order. CurrentPage is kept, but CalcPage
    /// clamps it when the list shrinks.
    /// </summary>
    public void Load()
    {
        Init();

        SelectedIndex = -1;
        _selectedMonster = null;

        _monsterList.Clear();

        if (tableType != MonsterTableType.PersonalRecord)
        {
            foreach (Core.MonsterInfo info in Session.Instance.teamInfo.monsters)
            {
                if (Filter != null && false == Filter.Check(info))
                    continue;
                if (ExFilter != null && true == ExFilter(info))
                    continue;
                _monsterList.Add(info);
            }
        }

        CalcPage();
        UpdatePageLabel();

        RemoveAllContents();
        Fill();
    }

    /// <summary>
    /// Builds stub MonsterInfo objects from the records of one team and starts again at page 0. The
    /// history is kept so Add and Compare can fall back to record values that a stub lacks. history
    /// must not be null.
    /// </summary>
    public void LoadBattleHistory(int teamFlag, Core.HistoryInfo history)
    {
        Init();

        CurrentPage = 0;

        SelectedIndex = -1;
        _selectedMonster = null;

        _monsterList.Clear();

        if (null != history.personalRecords)
        {
            foreach (Core.PersonalRecordInfo personalRecord in history.personalRecords)
            {
                if (personalRecord.teamFlag != teamFlag)
                    continue;

                var monsterInfo = new Core.MonsterInfo()
                {
                    _id                 = personalRecord.monsterUid,
                    teamName            = personalRecord.teamName, 
                    level               = personalRecord.level, 
                    strengthenLevel     = personalRecord.strengthenLevel, 
                    raceType            = personalRecord.raceType, 
                    roleType            = personalRecord.roleType, 
                    grade               = personalRecord.grade 
                };

                _monsterList.Add(monsterInfo);
            }
        }
        _historyInfo = history;

        CalcPage();
        UpdatePageLabel();

        RemoveAllContents();
        Fill();
    }

    /// <summary>
    /// _totalPage is the index of the last page. Example with 6 per page: 13 items give 13/6=2 and
    /// remainder 1, so pages 0..2. 12 items give 2, minus 1 for remainder 0, so pages 0..1. 0 items
    /// give -1, which is clamped to 0.
    /// </summary>
    void CalcPage()
    {
        _totalPage = _monsterList.Count / maxItemPerPage;
        if ((_monsterList.Count % maxItemPerPage) == 0)
        {
            --_totalPage;
        }

        if (_totalPage < 0)
            _totalPage = 0;

        if (CurrentPage > _totalPage)
            CurrentPage = _totalPage;
    }

    void UpdatePageLabel()
    {
        if (labelPage)
        {
            // Shown one-based, for example "1/3" for page 0 of pages 0..2.
            labelPage.text = (CurrentPage + 1).ToString() + "/" + (_totalPage + 1).ToString();
        }
    }

    /// <summary>
    /// Moving back from the first page wraps around to the last page.
    /// </summary>
    void MovePrevPage()
    {
        int page = CurrentPage - 1;
        if (page < 0)
            page = _totalPage;

        MovePage(page, false);
    }

    /// <summary>
    /// Moving on from the last page wraps around to page 0.
    /// </summary>
    void MoveNextPage()
    {
        int page = CurrentPage + 1;
        if (page > _totalPage)
            page = 0;

        MovePage(page, false);
    }

    public void ChangeContentType(int type)
    {
        // Rows must go back to the pool of the old content type, so this runs before
        // _curContentType changes.
        RemoveAllContents();

        _curContentType = type;

        CreateHeader();
        Fill();
    }

    /// <summary>
    /// Unless force is set, moving to the same page does nothing. A page past the end wraps to 0.
    /// After the refill, the remembered monster is selected again if it lies on the new page.
    /// </summary>
    public void MovePage(int page, bool force)
    {
        if (false == force && CurrentPage == page)
            return;

        CurrentPage = page;
        if (CurrentPage > _totalPage)
            CurrentPage = 0;

        UpdatePageLabel();

        // Clearing first makes the reselect below count as a new selection rather than a second
        // click, which would open the info scene.
        SelectedIndex = -1;
        RemoveAllContents();
        Fill();

        if (_selectedMonster != null)
        {
            int idx = _monsterList.IndexOf(_selectedMonster);
            if (idx != -1)
            {
                int pageIdx = idx / maxItemPerPage;
                if (pageIdx == CurrentPage)
                {
                    int monsterIdx = idx % maxItemPerPage;
                    Select(monsterIdx);
                }
            }
        }
    }

    /// <summary>
    /// A click on the row that is already selected opens the monster info scene. Any other click
    /// moves the highlight on both grids and notifies the listeners.
    /// </summary>
    void Select(int idx)
    {
        UISoundPack.Instance.PlaySound(UISoundType.ClickSubin);

        if (SelectedIndex == idx)
        {
            GoToMercenaryInfo();
            return;
        }

        // OnSelected is silenced during Unselect so listeners hear only one notification, the one
        // after the new selection.
        var delegateBak = OnSelected;
        OnSelected = null;
        Unselect();
        OnSelected = delegateBak;

        SelectedIndex = idx;

        Transform t = _gridKey.transform.FindChild(MakeKey(SelectedIndex));
        Transform t2 = _gridContent.transform.FindChild(MakeKey(SelectedIndex));

        t.GetComponent<MonsterTableItem>().Select();
        t2.GetComponent<MonsterTableItem>().Select();

        // Kept by reference so MovePage can restore the highlight after the page changes.
        _selectedMonster = GetSelectedMonsterInfo();

        if (target)
        {
            target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
        }

        if (OnSelected != null)
        {
            OnSelected();
        }
    }

    /// <summary>
    /// The info must equal an entry of the list under IndexOf. Example with 6 per page: list index
    /// 14 is on page 2, row 2.
    /// </summary>
    public void SelectMonster(Core.MonsterInfo info)
    {
        int idx = _monsterList.IndexOf(info);
        if (idx == -1)
            return;

        int pageIdx = idx / maxItemPerPage;
        if (pageIdx != CurrentPage)
        {
            MovePage(pageIdx, true);
        }

        int monsterIdx = idx % maxItemPerPage;
        Select(monsterIdx);
    }

    /// <summary>
    /// Stores the selected row's uid in the scene parameters, then loads the monster info scene.
    /// </summary>
    void GoToMercenaryInfo()
    {
        if (tableType == MonsterTableType.PersonalRecord)
            return;

        Transform t = _gridKey.transform.FindChild(MakeKey(SelectedIndex));

        if (tableType == MonsterTableType.PersonalRecord)   // 상대방 팀은 열람 금지
            return;

        MonsterInfoSceneParams param = SceneParam.Instance<MonsterInfoSceneParams>();
        param.MonsterUid = t.GetComponent<MonsterTableItem>().monsterUid;

        SceneLoader.Instance.Load(SceneType.MonsterInfo);
    }

    /// <summary>
    /// Does nothing when no row is selected.
    /// </summary>
    public void Unselect()
    {
        if (SelectedIndex == -1)
            return;

        Transform t = _gridKey.transform.FindChild(MakeKey(SelectedIndex));
        Transform t2 = _gridContent.transform.FindChild(MakeKey(SelectedIndex));

        t.GetComponent<MonsterTableItem>().Unselect();
        t2.GetComponent<MonsterTableItem>().Unselect();

        SelectedIndex = -1;
        _selectedMonster = null;

        if (OnSelected != null)
        {
            OnSelected();
        }
    }

    public bool IsSelected()
    {
        return (SelectedIndex != -1);
    }

    /// <summary>
    /// Each loop pools child 0 until none is left, so it relies on Pool taking the object out of
    /// the grid.
    /// </summary>
    void RemoveAllContents()
    {
        SelectedIndex = -1;

        while (_gridKey.transform.childCount > 0)
        {
            _keyPool.Pool(_gridKey.transform.GetChild(0).gameObject);
        }

        while (_gridContent.transform.childCount > 0)
        {
            _contentPool[_curContentType].Pool(_gridContent.transform.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// Example: page 2 with 6 per page and 14 items builds list indices 12..13 as rows 0 and 1.
    /// </summary>
    void Fill()
    {
        int startIdx = CurrentPage * maxItemPerPage;
        int endIdx = startIdx + maxItemPerPage;
        if (endIdx > _monsterList.Count)
            endIdx = _monsterList.Count;

        int toIdx = 0;
        for (int i = startIdx; i < endIdx; ++i)
        {
            Add(toIdx, _monsterList[i]);
            ++toIdx;
        }

        _gridKey.Reposition();
        _gridContent.Reposition();
    }

    /// <summary>
    /// Order 0 means a header click: the same property flips the direction, and a new property
    /// starts descending.
    /// </summary>
    public void Sort(string propertyName = "grade")
    {
        SortByOrder(propertyName, 0);
    }

    public void Resort()
    {
        SortByOrder(_curSortProperty, _curSortOrder);
    }

    /// <summary>
    /// order &gt; 0 or &lt; 0 forces ascending or descending. Example: a first click on "level"
    /// gives -1, and a second gives 1. The visible rows are then brought in line with the new order
    /// without rebuilding the whole page.
    /// </summary>
    public void SortByOrder(string propertyName, int order)
    {
        if (order > 0)
        {
            _curSortOrder = 1;
        }
        else if (order < 0)
        {
            _curSortOrder = -1;
        }
        else if (order == 0)
        {
            if (_curSortProperty == propertyName)
            {
                _curSortOrder = _curSortOrder * -1;
            }
            else
            {
                _curSortOrder = -1;
            }
        }

        // SelectedIndex is a row position that the sort may change, so the uid is captured first.
        string tempSelectedUid = string.Empty;
        if (IsSelected())
        {
            tempSelectedUid = GetSelectedMonsterUid();
        }

        _curSortProperty = propertyName;

        // An empty property, as before any sort, skips sorting but still re-lays out the page.
        if (false == string.IsNullOrEmpty(propertyName))
        {
            _monsterList.Sort(Compare);
        }

        // Rows for monsters that fall off the page are pooled. Rows still on the page are renamed
        // to their new position, and monsters new to the page get fresh rows.
        int startIdx = CurrentPage * maxItemPerPage;
        int endIdx = startIdx + maxItemPerPage;
        if (endIdx > _monsterList.Count)
            endIdx = _monsterList.Count;

        int toIdx = 0;
        for (int i = 0; i < _monsterList.Count; ++i)
        {
            Core.MonsterInfo info = _monsterList[i];
            if (i < startIdx || i >= endIdx)
            {
                if (tempSelectedUid == info._id)
                {
                    SelectedIndex = -1;
                }

                RemoveItem(info._id);
                continue;
            }

            if (RefreshIndex(info._id, toIdx) == false)
            {
                Add(toIdx, info);
            }

            if (tempSelectedUid == info._id)
            {
                SelectedIndex = toIdx;
            }
            ++toIdx;
        }

        // Sets repositionNow so the grids re-lay out on their next update rather than immediately.
        _gridKey.repositionNow = true;
        _gridContent.repositionNow = true;

        Transform transformKey = transform.Find("Header_Key");
        if (transformKey != null)
        {
            MonsterTableColumn column = transformKey.GetComponent<MonsterTableColumn>();
            if (column != null)
            {
                MonsterTableSorter sorter = transformKey.GetComponent<MonsterTableSorter>();
                // Only the column whose sorter attribute matches gets the current order; every
                // other column gets 0.
                column.OnSortOrderChanged(propertyName == sorter.attribute ? _curSortOrder : 0);
            }
        }

        // Each column in the header with a MonsterTableColumn must also have a MonsterTableSorter.
        // _header comes from CreateHeader.
        foreach (Transform header in _header.transform)
        {
            string name = header.name;
            MonsterTableColumn column = header.GetComponent<MonsterTableColumn>();
            if (column != null)
            {
                MonsterTableSorter sorter = header.GetComponent<MonsterTableSorter>();
                column.OnSortOrderChanged(propertyName == sorter.attribute ? _curSortOrder : 0);
            }
        }

        if (OnSorted != null)
        {
            OnSorted();
        }
    }

    /// <summary>
    /// Matches by uid in the key grid and pools the content row at the same child index, so both
    /// grids must keep the same order.
    /// </summary>
    bool RemoveItem(string uid)
    {
        bool removed = false;

        for (int ci = 0; ci < _gridKey.transform.childCount; ++ci)
        {
            GameObject item = _gridKey.transform.GetChild(ci).gameObject;
            if (item.GetComponent<MonsterTableItem>().monsterUid != uid)
                continue;

            _keyPool.Pool(item);

            item = _gridContent.transform.GetChild(ci).gameObject;
            _contentPool[_curContentType].Pool(item);

            removed = true;
            break;
        }

        return removed;
    }

    /// <summary>
    /// Adds a position sync to each object if needed and points each at the other.
    /// </summary>
    void MakePositionSync(GameObject _1, GameObject _2)
    {
        if (_1 == null)
            throw new ArgumentNullException("_1");
        if (_2 == null)
            throw new ArgumentNullException("_2");

        {
            DraggablePanel_PositionSync sync = _1.GetComponent<DraggablePanel_PositionSync>();
            if (sync == null)
            {
                sync = _1.AddComponent<DraggablePanel_PositionSync>();
            }

            sync.SetTarget(_2);
        }

        {
            DraggablePanel_PositionSync sync = _2.GetComponent<DraggablePanel_PositionSync>();
            if (sync == null)
            {
                sync = _2.AddComponent<DraggablePanel_PositionSync>();
            }

            sync.SetTarget(_1);
        }
    }

    /// <summary>
    /// Replaces the header with the prefab for the current content type. Each header child's name
    /// becomes the property its sorter sorts by. Sync components under Data_Content are then
    /// pointed at the header for horizontal sync and at Data_Key otherwise.
    /// </summary>
    private void CreateHeader()
    {
        if (_header)
        {
            // The header is deactivated before Destroy because Unity destroys objects at frame
            // end, and it must vanish at once.
            _header.SetActive(false);
            Destroy(_header);
            _header = null;
        }

        GameObject dataContent = transform.Find("Data_Content").gameObject;

        _header = NGUITools.AddChild(gameObject, headerPrefab[_curContentType]);
        MakePositionSync(_header, dataContent);

        foreach (Transform header in _header.transform)
        {
            string name = header.name;
            MonsterTableSorter sorter = header.GetComponent<MonsterTableSorter>();
            if (sorter == null)
            {
                sorter = header.gameObject.AddComponent<MonsterTableSorter>();
            }
            sorter.onSort = Sort;
            sorter.attribute = name;
        }

        DraggablePanel_PositionSync[] sysnces = dataContent.GetComponentsInChildren<DraggablePanel_PositionSync>();
        foreach (DraggablePanel_PositionSync sync in sysnces)
        {
            if (sync.direction == SyncDirection.Horizontal)
            {
                sync.SetTarget(_header);
            }
            else
            {
                sync.SetTarget(transform.Find("Data_Key").gameObject);
            }
        }
    }

    /// <summary>
    /// Takes a key row and a content row from the pools and names both for position idx. Each
    /// content child is named after a property; its "Label" shows that value, localized and
    /// coloured.
    /// </summary>
    void Add(int idx, Core.MonsterInfo monsterInfo)
    {
        GameObject itemKey = _keyPool.Get();
        itemKey.transform.parent = _gridKey.transform;
        itemKey.transform.localScale = UnityEngine.Vector3.one;
        itemKey.transform.localPosition = UnityEngine.Vector3.zero;

        GameObject itemContent = _contentPool[_curContentType].Get();
        itemContent.transform.parent = _gridContent.transform;
        itemContent.transform.localScale = UnityEngine.Vector3.one;
        itemContent.transform.localPosition = UnityEngine.Vector3.zero;

        itemKey.name = MakeKey(idx);
        itemContent.name = MakeKey(idx);

        itemKey.GetComponent<MonsterTableItem>().monsterUid = monsterInfo._id;
        itemContent.GetComponent<MonsterTableItem>().monsterUid = monsterInfo._id;

        itemKey.GetComponent<MonsterTableItem>().idx = idx;
        itemKey.GetComponent<MonsterTableItem>().onSelect = Select;

        itemContent.GetComponent<MonsterTableItem>().idx = idx;
        itemContent.GetComponent<MonsterTableItem>().onSelect = Select;

        itemKey.GetComponent<MonsterTableKey>().Load(tableType, monsterInfo);

        foreach (Transform child in itemContent.transform)
        {
            string attributeName = child.name;

            object attribute = MonsterDescTool.GetProperty(monsterInfo, attributeName);
            int maxAbility = MonsterDescTool.getMaxAbility(monsterInfo, attributeName);

            // Record values are used only when the monster itself has no such property, as with
            // history stubs.
            if (null != _historyInfo && null == attribute)
            {
                Core.PersonalRecordInfo personalRecord = _historyInfo.findPersonalRecord(monsterInfo._id);
                if (null != personalRecord)
                {
                    attribute = personalRecord.record.getProperty(attributeName);
                    maxAbility = personalRecord.record.getMaxAbility(attributeName);
                }
            }

            if (attribute == null)
                continue;

            var labelTr = child.transform.Find("Label");
            if (!labelTr)
            {
                continue;
            }

            var labelComp = labelTr.GetComponent<UILabel>();
            if (labelComp == null)
                continue;

            // txt
            labelComp.text = StringResourceManager.localize(attribute.ToString(), true);

            // HP columns take their colour from max HP, battlepower from battle power, and others
            // from the value against the max ability.
            switch (attributeName.ToLower())
            {
                case "curhp":
                case "maxhp":
                    {
                        labelComp.color = ColorPack.Instance.GetHpColor(monsterInfo.getMaxHp());
                    }
                    break;

                case "battlepower":
                    {
                        labelComp.color = ColorPack.Instance.GetBattlePowerColor(monsterInfo.getBattlePower());
                    }
                    break;

                default:
                    {
                        labelComp.color = UIUtil.GetGradeColor(attribute, maxAbility, labelComp.color);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// The type of o1 decides how both values are cast. The result is multiplied by _curSortOrder.
    /// Example: grades 3 and 5 with order -1 give -1 * -1 = 1, so grade 5 comes first.
    /// </summary>
    int Compare(Core.MonsterInfo p1, Core.MonsterInfo p2)
    {
        object o1 = MonsterDescTool.GetProperty(p1, _curSortProperty);
        object o2 = MonsterDescTool.GetProperty(p2, _curSortProperty);

        // Record values are used only when both monsters lack the property.
        if (null == o1 && null == o2 && null != _historyInfo)
        {
            Core.PersonalRecordInfo pr1 = _historyInfo.findPersonalRecord(p1._id);
            if (null != pr1)
            {
                o1 = pr1.record.getProperty(_curSortProperty);
            }

            Core.PersonalRecordInfo pr2 = _historyInfo.findPersonalRecord(p2._id);
            if (null != pr2)
            {
                o2 = pr2.record.getProperty(_curSortProperty);
            }
        }

        // When either value is missing, the result is 1, which places p1 after p2.
        if (o1 == null || o2 == null)
            return 1;

        if (o1 is int)
        {
            int i1 = (int)o1;
            int i2 = (int)o2;

            return i1.CompareTo(i2) * _curSortOrder;
        }
        else if (o1 is float)
        {
            float i1 = (float)o1;
            float i2 = (float)o2;

            return i1.CompareTo(i2) * _curSortOrder;
        }
        else if (o1 is string)
        {
            string i1 = o1 as string;
            string i2 = o2 as string;

            return i1.CompareTo(i2) * _curSortOrder;
        }

        return 1;
    }

    /// <summary>
    /// Reads the uid from the key row named for SelectedIndex. It returns an empty string when no
    /// such row exists.
    /// </summary>
    public string GetSelectedMonsterUid()
    {
        Transform t = _gridKey.transform.FindChild(MakeKey(SelectedIndex));
        if (t != null)
        {
            return t.GetComponent<MonsterTableItem>().monsterUid;
        }

        return string.Empty;
    }

    /// <summary>
    /// Finds the monster with the selected uid in the full list.
    /// </summary>
    public Core.MonsterInfo GetSelectedMonsterInfo()
    {
        if (IsSelected() == false)
            return null;

        string uid = GetSelectedMonsterUid();
        foreach (Core.MonsterInfo info in _monsterList)
        {
            if (info._id == uid)
                return info;
        }

        return null;
    }

    /// <summary>
    /// idx is a row position on the current page. The monster is removed from the list, its rows
    /// are pooled and the page is rebuilt, so later monsters move up; CalcPage first pulls
    /// CurrentPage back if the last page emptied.
    /// </summary>
    public void DestroyItem(int idx)
    {
        if (SelectedIndex == idx)
        {
            SelectedIndex = -1;
            _selectedMonster = null;

            if (OnSelected != null)
            {
                OnSelected();
            }
        }

        Transform tKey = _gridKey.transform.FindChild(MakeKey(idx));
        Transform tContent = _gridContent.transform.FindChild(MakeKey(idx));

        string uid = tKey.GetComponent<MonsterTableItem>().monsterUid;
        foreach (Core.MonsterInfo info in _monsterList)
        {
            if (info._id == uid)
            {
                _monsterList.Remove(info);
                break;
            }
        }

        _keyPool.Pool(tKey.gameObject);
        _contentPool[_curContentType].Pool(tContent.gameObject);

        CalcPage();
        UpdatePageLabel();

        MovePage(CurrentPage, true);
    }

    /// <summary>
    /// Renames the pair at the same child index in both grids. It returns false when the uid has no
    /// row on the page, so the caller adds one.
    /// </summary>
    private bool RefreshIndex(string uid, int newIndex)
    {
        for (int ci = 0; ci < _gridKey.transform.childCount; ++ci)
        {
            GameObject item = _gridKey.transform.GetChild(ci).gameObject;
            if (item.GetComponent<MonsterTableItem>().monsterUid != uid)
                continue;

            item.name = MakeKey(newIndex);
            item.GetComponent<MonsterTableItem>().idx = newIndex;

            item = _gridContent.transform.GetChild(ci).gameObject;
            item.name = MakeKey(newIndex);
            item.GetComponent<MonsterTableItem>().idx = newIndex;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Rebuilds the current page from the existing list, without reloading or sorting it.
    /// </summary>
    public void Refresh()
    {
        CalcPage();
        RemoveAllContents();
        Fill();
    }

    /// <summary>
    /// Parameterless form of ChangeContentType for content type 0.
    /// </summary>
    public void ChangeContentType_Basic()
    {
        ChangeContentType(0);
    }

    /// <summary>
    /// Parameterless form of ChangeContentType for content type 1.
    /// </summary>
    public void ChangeContentType_Ability()
    {
        ChangeContentType(1);
    }

    #endregion

    #region Member

    /// <summary>
    /// The header instance for the current content type, created by CreateHeader.
    /// </summary>
    private GameObject _header;

    private UIGrid _gridKey;
    private UIGrid _gridContent;

    /// <summary>
    /// Either 1 or -1 once set, and used as the multiplier in Compare.
    /// </summary>
    private int _curSortOrder;
    private string _curSortProperty;

    private int _curContentType;

    /// <summary>
    /// Every monster across all pages, in display order.
    /// </summary>
    private List<Core.MonsterInfo> _monsterList = new List<Core.MonsterInfo>();

    /// <summary>
    /// Zero-based index of the last page, never below 0.
    /// </summary>
    private int _totalPage;

    /// <summary>
    /// Set only by LoadBattleHistory; Load does not reset it.
    /// </summary>
    Core.HistoryInfo _historyInfo;

    /// <summary>
    /// Survives page changes so MovePage can restore the selection.
    /// </summary>
    private Core.MonsterInfo _selectedMonster;

    private PrefabPool _keyPool;
    private PrefabPool[] _headerPool;
    private PrefabPool[] _contentPool;

    private bool _init;

    #endregion

    #region Functions

    /// <summary>
    /// For example, row 3 gives "MonsterTable_3", the same name on the key row and the content row.
    /// </summary>
    static string MakeKey(int idx)
    {
        return string.Format("MonsterTable_{0}", idx);
    }

    #endregion
}
