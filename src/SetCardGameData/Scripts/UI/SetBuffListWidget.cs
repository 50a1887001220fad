/*
 * Lists every set buff in three groups, paged three items at a time. The first group holds buffs
 * for the monsters placed in the tactics, the second buffs for the rest of the team, and the third
 * all remaining buffs, shown disabled. Invalidate builds the lists and gives the total count to
 * the PageControl base. The base then asks CreatePageItem for each visible index and calls
 * OnMovePage, which places separator lines at the group boundaries.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;

public class SetBuffListWidget : PageControl
{
    public GameObject itemPrefab;
    public GameObject[] lines;

    const int itemPerPage = 3;

    /// <summary>
    /// Set buffs returned for the monsters placed in the tactics; always listed first.
    /// </summary>
    private List<MonsterParameter.Result> setBuffSelectable;
    private List<MonsterParameter.Result> setBuffAvailable;

    private MonsterTeamInfo teamInfo;
    private List<MonsterSetBuffInfo> setBuffs = new List<MonsterSetBuffInfo>();

    public void Invalidate(MonsterTeamInfo teamInfo, TeamTacticsInfo tactics)
    {
        setBuffs.Clear();

        OnMovePageCallback = OnMovePage;

        this.teamInfo = teamInfo;

        var monsters = new List<MonsterInfo>();
        tactics.personal.ForEach(c => {
            monsters.Add(teamInfo.findMonster(c.monsterUid));
        });
        setBuffSelectable = BalanceManager.getMonsterParameter().getAvailableSetBuff(monsters);

        setBuffAvailable = BalanceManager.getMonsterParameter().getAvailableSetBuff(teamInfo.monsters);
        // Drops team-wide buffs already in the selectable list, matched by set buff id, so a buff
        // shows only in the first group.
        setBuffAvailable.RemoveAll(c => setBuffSelectable.Exists(pre => pre.setbuf.id == c.setbuf.id));

        foreach (var setbuf in BalanceManager.getMonsterParameter().getAllSetBuff())
        {
            if (setBuffSelectable.Exists(c => c.setbuf.id == setbuf.id))// false setcard
            {
                continue;
            }
            else
            {
                if (setBuffAvailable.Exists(c => c.setbuf.id == setbuf.id))// false setcard
                {
                    continue;
                }
                else
                {
                    // Buffs in neither list form the disabled group.
                    setBuffs.Add(setbuf);
                }
            }
        }

        RefreshPage(setBuffSelectable.Count + setBuffAvailable.Count + setBuffs.Count, itemPerPage, true);
    }

    protected override GameObject CreatePageItem(int listIndex, int itemIndex)
    {
        var go = Instantiate(itemPrefab) as GameObject;
        var item = go.GetComponent<SetBuffListItemWidget>();
        // setcardselectable
        if (itemIndex < setBuffSelectable.Count)
        {
            int setCardIndex = itemIndex;
            var setBuff = setBuffSelectable[setCardIndex].setbuf;
            item.Set(setBuff, teamInfo, SetBuffListItemWidget.State.Selectable);
        }
        // setcardavailable
        else if (itemIndex  < setBuffSelectable.Count + setBuffAvailable.Count)
        {
            var setCardIndex = itemIndex - setBuffSelectable.Count;
            var setBuff = setBuffAvailable[setCardIndex].setbuf;
            item.Set(setBuff, teamInfo, SetBuffListItemWidget.State.Available);
        }
        // normal
        else
        {
            var setCardIndex = itemIndex - (setBuffSelectable.Count + setBuffAvailable.Count);
            var setBuff = setBuffs[setCardIndex];
            item.Set(setBuff, teamInfo, SetBuffListItemWidget.State.Disable);
        }
        
        return go;
    }

    private void OnMovePage(int curPage)
    {
        // Hides every separator first, so only boundaries on the current page stay visible.
        foreach (var go in lines)
        {
            go.SetActive(false);
        }
        ShowLine(setBuffSelectable.Count, curPage);
        ShowLine(setBuffAvailable.Count + setBuffSelectable.Count, curPage);
    }

    /// <summary>
    /// edge is the number of items before a group boundary. Dividing it by itemPerPage gives its
    /// page and slot; e.g. 4 selectable items give page 1, slot 1, so lines[0] shows on that page.
    /// A boundary at slot 0, a page start, gets no line.
    /// </summary>
    private void ShowLine(int edge, int curPage)
    {
        var page = edge / itemPerPage;
        var line = edge % itemPerPage;
        if (curPage != page)
        {
            return;
        }
        if (line == 0)
        {
            return;
        }
        lines[(line - 1)].SetActive(true);
    }
}
