using System.Collections.Generic;
using UnityEngine;
using Core;

// 보상을 기다리는 업적이 새로 생기면 알림(AchievementNotifyWidget)을 띄운다
public class AchievementNotifer : MonoBehaviour
{
    const string ResourcePath = "Ui/_Prefab/Achievement/AchievementNotify_Prefab";

    static AchievementNotifer _instance;
    public static AchievementNotifer Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("AchievementNotifer").AddComponent<AchievementNotifer>();
            }
            return _instance;
        }
    }

    // 이미 알린 업적
    List<int> _notifiedIds = new List<int>();

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void Check()
    {
        int newId = -1;
        foreach (AchievementSchema schema in Session.Instance.teamInfo.achievement)
        {
            if (schema.result != AchievementResultType.WaitForComplete || _notifiedIds.Contains(schema.achievementId))
                continue;

            AchievementInfo info = BalanceManager.getAchievementTable().find(schema.achievementId);
            if (info == null || info.hiddenInAll || info.deprecated)
                continue;

            _notifiedIds.Add(schema.achievementId);
            if (newId == -1)
                newId = schema.achievementId;
        }

        if (newId == -1)
            return;

        GameObject go = ResourceManager.LoadByPath(ResourcePath);
        UIUtil.AttachToCamera(go);
        go.GetComponent<AchievementNotifyWidget>().Set(newId);
    }

    // 로그아웃
    public void Destroy()
    {
        Destroy(gameObject);
        _instance = null;
    }
}
