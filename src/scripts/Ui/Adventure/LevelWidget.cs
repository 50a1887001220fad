using UnityEngine;
using Core;

// 레벨 선택창의 레벨 하나
public class LevelWidget : MonoBehaviour
{
    public UILabel labelName;
    public GameObject selected;         // 선택 표시
    public GameObject locked;           // 잠김 표시
    public GameObject effect;           // 새로 열린 레벨 연출
    public GameObject[] stars;          // 레벨 평가

    public int Index { get; set; }
    public StageInfo StageInfo { get; private set; }
    public LevelInfo LevelInfo { get; private set; }
    public bool IsLocked { get; private set; }

    public void Load(StageInfo stageInfo, LevelInfo levelInfo)
    {
        this.StageInfo = stageInfo;
        this.LevelInfo = levelInfo;
        this.IsLocked = !Session.Instance.teamInfo.canEnterLevel(stageInfo.stageId, levelInfo.levelIdx);
        this.selected.SetActive(false);
        this.effect.SetActive(false);
    }

    // 목록 배치가 끝난 뒤 상태 표시
    public void PostLoad()
    {
        this.locked.SetActive(this.IsLocked);

        int rank = 0;
        StageSchema stage = Session.Instance.teamInfo.findStage(this.StageInfo.stageId);
        if (stage != null && this.LevelInfo.levelIdx < stage.ranks.Count)
        {
            rank = stage.ranks[this.LevelInfo.levelIdx];
        }
        for (int i = 0; i < this.stars.Length; ++i)
        {
            this.stars[i].SetActive(i < rank);
        }
    }

    public void Select()
    {
        this.selected.SetActive(true);
    }

    public void Unselect()
    {
        this.selected.SetActive(false);
    }

    public void PlayEffect()
    {
        this.effect.SetActive(true);
    }

    // 풀에 돌려주기 전에
    public void Clear()
    {
        this.effect.SetActive(false);
        this.StageInfo = null;
        this.LevelInfo = null;
    }
}
