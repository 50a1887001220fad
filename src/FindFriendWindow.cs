/*
 * Pop-up window that looks up one team by name. Show creates the window from a prefab, and Start
 * fills in the allowed name length and registers the window as the current instance. Find sends
 * the lookup and closes the window at once. The reply goes straight to FriendScene, so the
 * callback never touches the destroyed window.
 */
using UnityEngine;
using LitJson;

/**
 * @brief 이름을 입력받아서 해당 이름과 테이블 숫자 설정을 검사하는 윈도우
 */
public class FindFriendWindow : MonoBehaviour
{
	#region interfaces

	public UILabel labelTeamNameLength;
	public UIInput inputTeamName;

	#endregion
	
    private static FindFriendWindow instance;
	private static GameRequestCallback findFriendInfoCallback;

	public static FindFriendWindow Instance
	{
		get { return instance; }
	}

    public static void Show()
    {
        var prefab = ResourceManager.LoadByPath("Ui/_Prefab/Friend/FindFriendWindow_Prefab");
        UIUtil.AttachToCamera(prefab);
    }

    void Start()
    {
        // The localized text receives the minimum and maximum team-name lengths from the balance
        // table as its two format arguments.
        labelTeamNameLength.text = string.Format(Localizer.LT("code.findfriendwindow.cs.1"), Core.BalanceManager.getTeamParameter().minTeamNameLength, Core.BalanceManager.getTeamParameter().maxTeamNameLength);
		instance = this;
    }

    void Find()
    {
		var teamname = inputTeamName.text;
		var foundCallback = new GameRequestCallback((ResponseType responseType, JsonData response) =>
		{
			switch (responseType)
            {
            case ResponseType.OK:
                {
                    FriendScene.Instance.OnFindFriendCompleted(Serialize.deserializeFromJson<FriendSchema>(response["friendInfo"]));
                    return true;
                }
            // These errors mean no match was found, so the scene gets null and can report that.
            // Any other response type returns false.
            case ResponseType.BadRequest:
            case ResponseType.ServerError:
                FriendScene.Instance.OnFindFriendCompleted(null);
                return true;
            default:
                return false;
            }
		});

		GameClient.Instance.FindFriendInfo(teamname, foundCallback);
        this.Close();
    }

    public void Close()
    {
		// Clearing the static reference stops Instance from pointing at a destroyed window.
		instance = null;
        GameObject.Destroy(this.gameObject);
    }
}
