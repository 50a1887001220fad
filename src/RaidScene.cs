/*
 * Raid main scene. It asks the server for the raid state and shows either the waiting widget or
 * the main raid widget. After load, OnPostLoad hides both widgets until the response arrives, then
 * triggers Refresh and scene events. The deserialized RaidStateInfo stays in _info and is exposed
 * through Info for other raid widgets.
 */
using UnityEngine;
using Core;

/// <summary>
/// 레이드 메인 화면
/// </summary>
public class RaidScene : UnifiedSceneBase
{
	private static RaidScene mInstance;
	//------------------------------
	public RaidMainWidget mainWidget;
	public RaidWaitingStateWidget waitingStateWidget;
	//------------------------------
	private RaidStateInfo _info;
	//------------------------------
	public override SceneType SceneType
	{
		get { return SceneType.Raid; }
	}
	//------------------------------
	public static RaidScene Instance
	{
		// Looks up the scene object on first access and keeps it for later calls.
		get
		{
			if (mInstance == null)
				mInstance = FindObjectOfType(typeof(RaidScene)) as RaidScene;
			return mInstance;
		}
	}
	//------------------------------
	public RaidStateInfo Info
	{
		get { return _info; }
	}
	//------------------------------
	void OnEnable()
	{        
	}
	//------------------------------
	protected override void OnPreLoad()
	{
	}
	//------------------------------
	protected override void OnPostLoad()
	{
		mainWidget.gameObject.SetActive(false);
		waitingStateWidget.gameObject.SetActive(false);

		Soundtrack.Resume(false);

		Refresh();

		GameEventManager.Instance.OnEnterScene(SceneType.Raid);
		GameEventManager.Instance.CheckAndRun();
	}
	//------------------------------
	protected override void OnCurtainOpenAfter()
	{
	}
	//------------------------------
	protected override void OnClose()
	{
        mainWidget.Hide();
	}
	//------------------------------
	public void Refresh()
	{
		// On OK, the response replaces _info. State 1 shows the waiting widget, and any other
		// state shows the main widget. Returning true reports that the response was handled. A
		// non-OK response leaves _info and the widgets as they were.
		GameRequestCallback callback = delegate(ResponseType responseType, LitJson.JsonData response)
		{
			if (responseType == ResponseType.OK)
			{
				_info = Serialize.deserializeFromJson<RaidStateInfo>(response);

				if (_info.state == 1) // 대기중
				{
					waitingStateWidget.Show();
					mainWidget.Hide(false);
				}
				else // 진행중
				{
					mainWidget.Show();
					waitingStateWidget.Hide();
				}
				return true;
			}
			return false;
		};
		GameClient.Instance.GetRaidInfo(callback);
	}
}
