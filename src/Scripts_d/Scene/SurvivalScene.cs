/*
 * Holds the survival lobby state. Refresh fetches it from the server, stores it as Info, shows the
 * closed-state widget when the state is Close or the open-state widget otherwise, and hides the
 * other. The widgets read Info through the lazily found static Instance and call Refresh when
 * their timers run out or a reward is claimed.
 */
using Core;
using UnityEngine;

public class SurvivalScene : UnifiedSceneBase {

	private static SurvivalScene _instance;
	public static SurvivalScene Instance {
		get {
			if (_instance == null) {
				_instance = (SurvivalScene)FindObjectOfType(typeof(SurvivalScene));
			}
			return _instance;
		}
	}

	public SurvivalOpenStateWidget OpenStateWidget;
	public SurvivalCloseStateWidget CloseStateWidget;
	
	private SurvivalStateInfo _info;
	public SurvivalStateInfo Info {
		get {
			return _info;
		}
	}

	public override SceneType SceneType {
		get {
			return SceneType.Survival;
		}
	}

	protected override void OnPreLoad() {
	}

	protected override void OnPostLoad() {
		// Both widgets start hidden so that neither shows before the first server response
		// arrives.
		OpenStateWidget.gameObject.SetActive(false);
		CloseStateWidget.gameObject.SetActive(false);
		
		Soundtrack.Resume();
		Refresh();
		
		GameEventManager.Instance.OnEnterScene(SceneType.Survival);
		GameEventManager.Instance.CheckAndRun();
	}

	protected override void OnClose() {
		OpenStateWidget.Hide();
		CloseStateWidget.Hide();
	}

	public void Refresh() {
		GameClient.Instance.GetSurvivalInfo(
			new GameRequestCallback(
			(ResponseType responseType, LitJson.JsonData response) => {
			if (responseType == ResponseType.OK) {
				_info = Serialize.deserializeFromJson<SurvivalStateInfo>(response);

				if (_info.state == SurvivalStateInfo.State.Close) {
					CloseStateWidget.Show();
					OpenStateWidget.Hide();
				} else {
					OpenStateWidget.Show();
					CloseStateWidget.Hide();
				}
				
				return true;
			}
			
			return false;
		}));
	}

}
