/*
 * Lets the player choose a team name and create the team. Start shows the allowed name length from
 * the balance settings, loads the word-filter name lists once, and fills in a random name built
 * from family, middle and last parts. CreateTeam rejects names the filter matches and otherwise
 * sends the request. On success it resets the saved world map cursor, passes the name to the
 * callback given to Show, and hides the widget.
 */
using System.Text;
using Core;
using UnityEngine;

public class CreateTeamNameWidget : MonoBehaviour
{
    public delegate void CloseCallbackType(string teamName);

    public UILabel labelTeamNameLength;
    public UIInput inputTeamName;
    private int _teamType;
    private CloseCallbackType _callback;

    private void Start()
    {
        this.labelTeamNameLength.text = string.Format(Localizer.LT("code.createteamnamewidget.cs.2"),
            BalanceManager.getTeamParameter().minTeamNameLength, BalanceManager.getTeamParameter().maxTeamNameLength);

        // The flag is set only when both lists load, so a failed load is tried again by the next
        // Start.
        if (WordFilter.Instance.userNameLoaded == false && WordFilter.Instance.LoadUserNames() &&
            WordFilter.Instance.LoadNickNameRepx())
        {
            WordFilter.Instance.userNameLoaded = true;
        }

        this.RandomTeamName();
    }

    public void Show(int teamType, CloseCallbackType callback)
    {
        this._teamType = teamType;
        this._callback = callback;
        this.gameObject.SetActive(true);
    }

    private void RandomTeamName()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(WordFilter.Instance.GetRandomFamilyName());
        sb.Append(WordFilter.Instance.GetRandomMiddleName());
        sb.Append(WordFilter.Instance.GetRandomLastName());
        this.inputTeamName.text = sb.ToString();
    }

    private void CreateTeam()
    {
        string teamName = this.inputTeamName.text;
        
        if (WordFilter.Instance.IsNickNameMatch(teamName) == true)
        {
            NoticeWindow.Show(Localizer.LT("code.createteamnamewidget.cs.3"), NoticeWindow.NoticeType.Error);
            return;
        }

        GameRequestCallback callback = (responseType, data) =>
        {
            if (responseType == ResponseType.OK)
            {
                LocalSaveData.WorldMapCursor.StageId = 10;
                LocalSaveData.WorldMapCursor.LevelIdx = 0;
                LocalSaveData.SaveWorldMapCursor();

                // _callback comes from Show, so Show must have run before a create request
                // succeeds.
                this._callback(teamName);
                this.Close();
                return true;
            }
            return false;
        };
        GameClient.Instance.CreateTeam(teamName, this._teamType, callback);
    }

    private void Close()
    {
        this.gameObject.SetActive(false);
    }
}
