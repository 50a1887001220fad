/*
 * Lists team members that are not placed in the current tactics, twelve per page, with their
 * formation icons reused. getMembers filters and orders the members, and MovePage shows one slice.
 * Every icon stays in the base class's AttachedIcons; MovePage only moves icons between the grid
 * and a hidden pool root. Icons are newly taken from GlobalPrefabPool only when the local pool
 * runs dry. They are handed back to it by Clear, which a full Invalidate calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class MemberListWidget : TacticsListWidgetBase
{
    public UIGrid List;

    public UILabel LabelPageNo;

    /// <summary>
    /// Zero-based page index, kept between 0 and totalPage inclusive.
    /// </summary>
    public int curPage { get; private set; }
    public int totalPage{ get; private set; }

    private Core.MonsterTeamInfo _teamInfo;
    private Core.TeamTacticsInfo _tactics;
    private GameObject _iconPoolRoot;
    private List<FormationGridIcon> _iconPool = new List<FormationGridIcon>();

    /// <summary>
    /// Page size: page 2 (zero-based) shows members 24 to 35.
    /// </summary>
    private const int MaxIconPerPage = 12;

    public void load(Core.MonsterTeamInfo teamScheme, Core.TeamTacticsInfo tactics)
    {
        _teamInfo = teamScheme;
        _tactics = tactics;
        Invalidate(true);
    }

    /// <summary>
    /// A full invalidate returns every icon to the global pool first. A partial one reuses icons
    /// and then plays the put animation on the icon of the formation grid's last moved monster.
    /// </summary>
    public override void Invalidate(bool all = false)
    {
        if(all) {
            Clear();
            totalPage = UIUtil.CalcTotalPage(getMembers().Count, MaxIconPerPage);
            MovePage(curPage);
        } else {
            totalPage = UIUtil.CalcTotalPage(getMembers().Count, MaxIconPerPage);
            MovePage(curPage);

            foreach(var i in AttachedIcons) {
                if(TacticsScene.Instance.formationGrid.IsLastMovedMonster(i.monsterInfo))
                    i.PlayPutAnimation();
            }
        }
    }

    /// <summary>
    /// Steps back one page; going below 0 wraps to the last page, totalPage.
    /// </summary>
    void MovePrevPage()
    {
        --curPage;
        if(curPage < 0)
            curPage = totalPage;

        MovePage(curPage);
    }

    /// <summary>
    /// Steps forward one page; going past totalPage wraps to page 0.
    /// </summary>
    void MoveNextPage()
    {
        ++curPage;
        if(curPage > totalPage)
            curPage = 0;

        MovePage(curPage);
    }

    /// <summary>
    /// The page number is clamped to 0..totalPage, and the label shows it one-based: with totalPage
    /// 2, page 0 reads "1/3". All icons are pooled, one icon is reused or created per member in the
    /// page's slice, and leftover pooled icons are hidden.
    /// </summary>
    public void MovePage(int pageNo)
    {
        if(totalPage == 0) {
            pageNo = 0;
        } else {
            pageNo = Mathf.Clamp(pageNo, 0, totalPage);
        }

        PoolAllIcons();

        curPage = pageNo;
        LabelPageNo.text = (curPage + 1) + "/" + (totalPage + 1);
        int startIndex = curPage * MaxIconPerPage;
        int endIndex = startIndex + MaxIconPerPage;

        List<Core.MonsterInfo> listMembers = getMembers();

        if(endIndex > listMembers.Count)
            endIndex = listMembers.Count;

        for(int i = startIndex; i < endIndex; ++i) {
            CreateIcon(listMembers[i]);
        }

        HideRemainedIcons();

        List.repositionNow = true;
    }

    /// <summary>
    /// A reused icon is still attached and only gets new data. A fresh one from GlobalPrefabPool is
    /// attached, which runs OnAttachIcon.
    /// </summary>
    FormationGridIcon CreateIcon(Core.MonsterInfo monsterInfo)
    {
        FormationGridIcon icon = PopPooledIcon();
        if(icon == null) {
            var iconGo = GlobalPrefabPool.Instance.Get("FormationIcon_Prefab");
            icon = iconGo.GetComponent<FormationGridIcon>();
            icon.Init(monsterInfo);
            AttachIcon(icon);
        } else {
            icon.Init(monsterInfo);
        }
        return icon;
    }

    /// <summary>
    /// Skips members whose race info is missing or marked isOffering, and members that _tactics
    /// already holds. The rest are split into original, new and other members, each group sorted by
    /// the grid's current info type and joined in that order.
    /// </summary>
    List<Core.MonsterInfo> getMembers()
    {
        var members = new List<Core.MonsterInfo>();
        var originalMembers = new List<Core.MonsterInfo>();
        var addedMembers = new List<Core.MonsterInfo>();
        if(_teamInfo != null) {
            foreach(var i in _teamInfo.monsters) {
                var raceInfo = Core.BalanceManager.getMonsterParameter().findRaceInfo(i.raceType);
                if(raceInfo == null || raceInfo.isOffering) //데려오면 안됨
                    continue;

                var findResult = _tactics.find(i._id);
                if(findResult == null) {
                    if(TacticsScene.Instance.formationGrid.IsOriginalMember(i)) {
                        originalMembers.Add(i);
                    } else if(TacticsScene.Instance.formationGrid.IsNewMember(i)) {
                        addedMembers.Add(i);
                    } else {
                        members.Add(i);
                    }
                }
            }
        }
        TacticsScene.Instance.formationGrid.SortMonsterListByCurrentInfoType(originalMembers);
        TacticsScene.Instance.formationGrid.SortMonsterListByCurrentInfoType(addedMembers);
        TacticsScene.Instance.formationGrid.SortMonsterListByCurrentInfoType(members);

        originalMembers.AddRange(addedMembers);
        originalMembers.AddRange(members);
        return originalMembers;
    }

    /// <summary>
    /// Only icons parented under the grid are searched, so pooled icons are skipped.
    /// MonsterRoleType.None matches the first icon found.
    /// </summary>
    public FormationGridIcon findIconByRole(Core.MonsterRoleType role)
    {
        foreach(Transform child in List.transform) {
            var icon = child.GetComponent<FormationGridIcon>();
            if(icon == null)
                continue;

            if(role == Core.MonsterRoleType.None)
                return icon;

            if(icon.monsterInfo.roleType == (int)role)
                return icon;
        }

        return null;
    }

    /// <summary>
    /// MonsterBattleType.MaxCount acts as a wildcard and returns the first grid icon.
    /// </summary>
    public FormationGridIcon findIconByBattleType(Core.MonsterBattleType battleType)
    {
        foreach(Transform child in List.transform) {
            var icon = child.GetComponent<FormationGridIcon>();
            if(icon == null)
                continue;

            if(battleType == Core.MonsterBattleType.MaxCount)
                return icon;

            if(icon.monsterInfo.getBattleType() == (int)battleType)
                return icon;
        }

        return null;
    }

    /// <summary>
    /// Creates the pool root under this widget on first use. The Contains check keeps an icon from
    /// entering _iconPool twice.
    /// </summary>
    public void PoolAllIcons()
    {
        if(_iconPoolRoot == null) {
            _iconPoolRoot = new GameObject("IconPoolRoot");
            _iconPoolRoot.transform.parent = transform;
            _iconPoolRoot.transform.localPosition = Vector3.zero;
            _iconPoolRoot.transform.localScale = Vector3.one;
            _iconPoolRoot.SetActive(true);
        }

        foreach(var i in AttachedIcons) {
            if(!_iconPool.Contains(i)) {
                _iconPool.Add(i);
                i.transform.parent = _iconPoolRoot.transform;
            }
        }
    }

    public void HideRemainedIcons()
    {
        foreach(var i in _iconPool) {
            if(i.gameObject.activeSelf)
                i.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Takes the last pooled icon, moves it back under the grid and reactivates it.
    /// </summary>
    public FormationGridIcon PopPooledIcon()
    {
        if(_iconPool.Count == 0)
            return null;

        var icon = _iconPool[_iconPool.Count - 1];
        _iconPool.Remove(icon);
        icon.transform.parent = List.transform;
        icon.ResetAnimation();

        if(!icon.gameObject.activeSelf)
            icon.gameObject.SetActive(true);

        return icon;
    }

    public void Clear()
    {
        // Works on a copy because DetachIcon removes entries from AttachedIcons during the loop.
        var icons = new List<FormationGridIcon>(AttachedIcons);
        foreach(var i in icons) {
            DetachIcon(i);
            GlobalPrefabPool.Instance.Pool(i.gameObject);
        }

        _iconPool.Clear();
    }

    public void UpdateInfo(FormationInfoType type)
    {
        foreach(var i in AttachedIcons) {
            i.UpdateInfo(type);
        }
    }

    /// <summary>
    /// Attaching a non-helper icon to this list removes its monster from the formation grid's
    /// teamTacticsInfo.
    /// </summary>
    protected override void OnAttachIcon(FormationGridIcon icon, Cell cell)
    {
        icon.transform.parent = List.transform;
        icon.transform.localScale = Vector3.one;
        icon.transform.localPosition = new Vector3(0f, 0f, -200f);
        icon.ResetAnimation();

        if(!icon.isHelper)
        {
            TacticsScene.Instance.formationGrid.teamTacticsInfo.remove(icon.monsterInfo._id);
        }
        icon.InvalidateWaveInfos();
    }

    /// <summary>
    /// Removing the icon from _iconPool keeps the pool limited to attached icons.
    /// </summary>
    protected override void OnDetachIcon(FormationGridIcon icon)
    {
        _iconPool.Remove(icon);
        icon.transform.parent = null;
    }
}
