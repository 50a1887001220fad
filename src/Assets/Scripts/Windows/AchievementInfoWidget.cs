/*
 * Popup showing an achievement's progress text. A static field points at the last popup that Set
 * was called on, and Close clears it. For CaterpillarKill tasks, MarkStageWithMostMonsterSpawns
 * marks world map stages using the first condition's x value, then moves to the world map, or
 * shows an error notice when no stage was marked. It closes the popup in both cases.
 */
using UnityEngine;
using Core;

public class AchievementInfoWidget : MonoBehaviour
{
    private static AchievementInfoWidget instance;
    public static AchievementInfoWidget Instance { get { return instance; } }

    public GameObject titleForAchievement;
    public GameObject titleForRecommend;
    public UILabel labelDesc;
    public UIScrollBar scrollBar;

    private AchievementSchema _achievement;

    /// <summary>
    /// The achievement flag picks which of the two titles is visible. The description is left empty
    /// when the table has no row for the id.
    /// </summary>
    public void Set(AchievementSchema val, bool achievement = true)
    {
        titleForAchievement.SetActive(achievement);
        titleForRecommend.SetActive(!achievement);

        instance = this;
        _achievement = val;

        AchievementInfo achievementInfo = BalanceManager.getAchievementTable().find(val.achievementId);
        if (achievementInfo == null)
        {
            labelDesc.text = string.Empty;
        }
        else
        {
            labelDesc.text = AchievementDescTool.BuildProgressInfo(achievementInfo, _achievement);
        }
    }

    public void Close()
    {
        instance = null;
        Destroy(gameObject);
    }

    public void Start()
    {
        // Starts the description scrolled to the top each time the popup appears.
        scrollBar.scrollValue = 0;
    }

    private void MarkStageWithMostMonsterSpawns()
    {
        AchievementInfo info = BalanceManager.getAchievementTable().find(_achievement.achievementId);
        if (info == null)
        {
            return;
        }

        // Returns without closing when the task is not CaterpillarKill or has no table row.
        if (info.taskType != (int)AchievementType.CaterpillarKill)
        {
            return;
        }

        SceneParam.Instance<WorldMapSceneParam>().ClearMarkedStages();
        SceneParam.Instance<WorldMapSceneParam>().MarkStage(WorldMapSceneParam.MarkerType.Monster,
            (int)info.condition[0].x);

        // No marked stage means the lookup found nothing, so an error notice is shown and no scene
        // change happens.
        if (SceneParam.Instance<WorldMapSceneParam>().MarkedStageIds.Count == 0)
        {
            NoticeWindow.Show(Localizer.LT("code.achievementinfowidget.cs.1"), NoticeWindow.NoticeType.Error);
        }
        else
        {
            // Goes back to the world map already in the scene history when there is one, and loads
            // a new one otherwise. In both cases the saved cursor index is set to -1.
            if (SceneLoader.Instance.CheckPrevScenes(SceneType.WorldMap))
            {
                SceneLoader.Instance.BackToPrev(SceneType.WorldMap);
            }
            else
            {
                SceneLoader.Instance.Load(SceneType.WorldMap);
            }
            LocalSaveData.WorldMapCursor.LevelIdx = -1;
            LocalSaveData.SaveWorldMapCursor();
        }
        
        Close();
    }
}
