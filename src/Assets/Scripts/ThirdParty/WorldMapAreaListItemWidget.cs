/*
 * Fills one row of the area list from a WorldMapWidget: the number, the name, and either the event
 * status or the clear mark. The optional labels and objects are null-checked, so the same script
 * works with prefabs that lack some of them.
 */
using Core;
using UnityEngine;

public class WorldMapAreaListItemWidget : MonoBehaviour
{
    public UILabel labelAreaId;
    public UILabel labelAreaName;
    public UILabel labelRemainTime;
    public GameObject iconEvent;
    public GameObject iconClear;
    public GameObject battleCountRoot;
    public UILabel labelBattleCount;
    public GameObject locked;
    private WorldMapWidget _area;

    public WorldMapWidget Area { get { return _area; } }

	public void Set(int idx, WorldMapWidget area)
    {
        _area = area;
        if(labelAreaId != null)
        {
            // The index is shown one-based, e.g. 0 shows 1.
            labelAreaId.text = (idx+1).ToString();
        }
		labelAreaName.text = AdventureDescTool.BuildAreaName(_area.AreaId);

        // An area counts as cleared only when lastPoints is set and every stage in it is cleared;
        // a null list stays uncleared, while an empty list counts as cleared.
        bool isCleared = false; 
        if(area.lastPoints != null) {
            isCleared = true;
            foreach(int stage_id in area.lastPoints) {
                if(!Session.Instance.teamInfo.isClearedStage(stage_id)) {
                    isCleared = false;
                    break;
                }
            }
        }

        // 이벤트 지역
        if(area.IsEventArea)
        {
            StageEventManager.EventAreaReturnParam eventresult = StageEventManager.Instance.IsEventAreaOpened(area.AreaId);

            if (labelRemainTime != null)
            {
                // A remaining time of zero or less shows a fixed text; otherwise the localized
                // format gets the remaining time.
                if (eventresult.remainedTime <= 0)
                {
                    labelRemainTime.text = Localizer.LT("code.worldmaparealistitemwidget.cs.1");
                }
                else
                {
                    labelRemainTime.text = string.Format(Localizer.LT("code.worldmaparealistitemwidget.cs.2"), TimeUtil.GetRemainTimeString(eventresult.remainedTime, true));
                }
            }

            // The lock shows while the event is closed, and the battle count shows only while it
            // is open.
            if(locked != null)
                locked.SetActive(!eventresult.isOpened);
            if (battleCountRoot != null)
            {
                battleCountRoot.SetActive(eventresult.isOpened);

                if(eventresult.isOpened)
                {
                    // UnlimitedCode
                    if (eventresult.maxBattleCount == -1)
                    {
                        labelBattleCount.text = Localizer.LT("code.worldmaparealistitemwidget.cs.3");
                    }
                    else
                    {
                        int areaBattleCount = Session.Instance.teamInfo.GetEventAreaBattleCount(eventresult.eventId, area.AreaId);
                        labelBattleCount.text = string.Format(Localizer.LT("code.worldmapscene.cs.1"), eventresult.maxBattleCount - areaBattleCount, eventresult.maxBattleCount);
                    }
                }
            }
            
            // 'Clear' icon on event area doesn't need to be displayed.
            if(iconClear != null)
                iconClear.SetActive(false);
        }
        else if (isCleared)
        {
            // 클리어 된 일반지역
            if (iconClear != null)
                iconClear.SetActive(true);
        }
        else
        {
            // 클리어 안된 일반지역
            if (iconClear != null)
                iconClear.SetActive(false);
        }
    }
}
