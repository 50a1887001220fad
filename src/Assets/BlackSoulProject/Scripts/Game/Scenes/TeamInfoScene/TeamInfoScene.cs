/*
 * Hosts the team info screen: it opens the side menu on the requested tab and, when leaving, saves
 * an avatar the player changed before going back.
 */
using UnityEngine;

public class TeamInfoScene : UnifiedSceneBase
{
    public enum MenuType
    {
        Overview,
        Upgrade,
        Costume,
    }
    public SideMenuWidget menu;
    public TeamBasicInfoWidget BasicInfoWidget;

    private static TeamInfoScene _instance;
    /// <summary>
    /// Looked up lazily with FindObjectOfType and cached; it stays null if no such scene object
    /// exists.
    /// </summary>
    public static TeamInfoScene Instance {
        get {
            if(_instance != null)
                return _instance;

            _instance = FindObjectOfType(typeof(TeamInfoScene)) as TeamInfoScene;
            return _instance;
        }
    }
    public override SceneType SceneType { get { return global::SceneType.TeamInfo; } }

    protected override void OnPreLoad()
    {
    }
    /// <summary>
    /// Uses the DefaultMenuType of a TeamInfoSceneParam if one is present; otherwise it selects
    /// index 0, the Overview entry.
    /// </summary>
    protected override void OnPostLoad()
    {
        var param = SceneParam.Find<TeamInfoSceneParam>();
        if(menu != null) {
            if(param != null) {
                menu.Select((int)param.DefaultMenuType);
            } else {
                menu.Select(0);
            }
        }
    }
    /// <summary>
    /// Hides the basic info widget before calling its Destroy, so its next OnEnable starts with a
    /// forced reload.
    /// </summary>
    protected override void OnClose()
    {
        this.BasicInfoWidget.gameObject.SetActive(false);
        this.BasicInfoWidget.Destroy();
    }

    public void BackToPrev()
    {
        if(SceneParam.Find<TeamInfoSceneParam>() != null) {
            SceneParam.Destroy(SceneParam.Find<TeamInfoSceneParam>());
        }

        // The server is called only when a different avatar was chosen. On a non-OK response the
        // handler returns before leaving, so the scene stays open; on OK it stores the returned
        // avatar schema and then navigates back.
        if(BasicInfoWidget.LastSelectAvatar != null && BasicInfoWidget.LastSelectAvatar._id != Session.Instance.teamInfo.avatar.monsterUid) {
            GameClient.Instance.SetAvatar(BasicInfoWidget.LastSelectAvatar._id, (responseType, response) => {
                if(responseType != ResponseType.OK)
                    return false;

                UISoundPack.Instance.PlaySound(UISoundType.SetTacticsLeader);

                Session.Instance.teamInfo.avatar = Serialize.deserializeFromJson<AvatarSchema>(response["avatar"]);
                SceneLoader.Instance.BackToPrev();
                return true;
            });
        } else {
            SceneLoader.Instance.BackToPrev();
        }
    }
}
