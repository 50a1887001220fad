/*
 * Achievement popup that plays the success sound on start, shows the name built from an id, and on
 * click opens the achievement scene and destroys itself.
 */
using UnityEngine;

public class AchievementNotifyWidget : MonoBehaviour
{
    public UILabel labelName;

    void Start()
    {
        UISoundPack.Instance.PlaySound(UISoundType.AchievementSuccess);
    }

    public void Set(int id)
    {
        labelName.text = AchievementDescTool.BuildName(id);
    }

    void OnClick()
    {
        SceneLoader.Instance.Load(SceneType.Achievement);
        Destroy(gameObject);
    }
}
