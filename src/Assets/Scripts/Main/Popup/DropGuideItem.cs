using UnityEngine;
using Core;

// DropContextWindow 의 한 줄: 아이템/몬스터가 나오는 스테이지.
public class DropGuideItem : MonoBehaviour
{
    public UILabel labelStageName;

    private StageInfo _stageInfo;
    private DropItemType _dropType;
    private int _typeID;

    public void Set(StageInfo stageInfo, DropItemType dropType, int typeID)
    {
        _stageInfo = stageInfo;
        _dropType = dropType;
        _typeID = typeID;
        labelStageName.text = AdventureDescTool.BuildStageName(stageInfo.stageId);
    }

    // A tap marks the stage on the world map and goes there (as ItemContextWindow.MarkStage does).
    void OnClick()
    {
        DropContextWindow.Instance.Close();
        WorldMapSceneParam.MarkerType markerType = (_dropType == DropItemType.MONSTER) ? WorldMapSceneParam.MarkerType.Monster : WorldMapSceneParam.MarkerType.Item;
        SceneParam.Instance<WorldMapSceneParam>().MarkStage(_stageInfo.stageId, markerType, _typeID);
        if (SceneLoader.Instance.CheckPrevScenes(SceneType.WorldMap)) {
            SceneLoader.Instance.BackToPrev(SceneType.WorldMap);
        }
        else {
            SceneLoader.Instance.Load(SceneType.WorldMap);
        }
    }
}
