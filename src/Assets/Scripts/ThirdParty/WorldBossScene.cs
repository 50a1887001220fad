/*
 * Holds the latest world-boss state from the server and shows the waiting widget for state 1 and
 * the main widget for any other state. Refresh runs at start and from reward-window close
 * handlers. The widgets are re-shown only when the state changes; otherwise Info is simply
 * replaced, and the running countdowns read the new values.
 */
using UnityEngine;
using LitJson;

public class WorldBossScene : MonoBehaviour
{
	private static WorldBossScene _instance;
	public static WorldBossScene Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = Object.FindObjectOfType(typeof(WorldBossScene)) as WorldBossScene;
			}
			return _instance;
		}
	}

    public WorldBossMainWidget mainWidget;
    public WorldBossWaitingStateWidget waitingStateWidget;

    public WorldBossStateInfo Info { get; private set; }

    private void Start()
    {
        Soundtrack.Resume(false);
        Refresh();
    }

    public void Refresh()
    {
        GameClient.Instance.GetWorldBossInfo(new GameRequestCallback((ResponseType responseType, JsonData response) =>
            {
                if (responseType == ResponseType.OK)
                {
                    Debug.Log(response.ToJson(false, true));
                    WorldBossStateInfo tmpInfo = Serialize.deserializeFromJson<WorldBossStateInfo>(response);

                    // The first reply or a state change triggers a show; Info is assigned before
                    // Show because both widgets read it through Instance.
                    bool needShow = (Info == null || Info.state != tmpInfo.state);
                    if (needShow)
                    {
                        Info = tmpInfo;

                        if (Info.state == 1)
                        {
                            waitingStateWidget.Show();
                            mainWidget.Hide();
                        }
                        else
                        {
                            mainWidget.Show();
                            waitingStateWidget.Hide();  
                        }
                    }
                    else
                    {
                        Info = tmpInfo;
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }));
    }
}
