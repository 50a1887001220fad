using UnityEngine;
using Core;

// DropContextWindow 의 한 줄: 아이템/몬스터가 나오는 스테이지.
public class DropGuideItem : MonoBehaviour
{
    public UILabel labelStageName;

    public void Set(StageInfo stageInfo, DropItemType dropType, int typeID)
    {
        labelStageName.text = AdventureDescTool.BuildStageName(stageInfo.stageId);
    }
}
