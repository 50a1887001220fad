/*
 * Builds the server picker. Init recreates one ServerWidget for each entry in ServerList. It also
 * fills the separate prevServer widget with the last used server, falling back to the first server
 * in the list. Every widget shares serverRoot as its radio root and reports clicks to
 * SelectServer, which records the choice that Login then passes on by name.
 */
using UnityEngine;

public class ServerListWidget : MonoBehaviour {

	public GameObject serverWidgetPrefab;
	public Transform serverRoot;
	public UIGrid serverLIst;

	public ServerWidget prevServer;

	private ServerWidget _selected;

	public void Init()
	{
		UnityHelper.DestroyAllChilds( serverLIst.gameObject );

		foreach (GameServerInfo server in ServerList.Instance.List) {
			GameObject serverWidgetObj = NGUITools.AddChild( serverLIst.gameObject, serverWidgetPrefab );
			UIDragPanelContents contents = serverWidgetObj.AddComponent<UIDragPanelContents>();
			contents.draggablePanel = serverLIst.GetComponent<UIDraggablePanel>();

			ServerWidget widget = serverWidgetObj.GetComponent<ServerWidget>();
			SetupWidget(widget, server);
		}

		GameServerInfo lastInfo = ServerList.Instance.GetServerInfo( LocalSaveData.LastServerName );
		// With no saved match and an empty list, prevServer shows the null placeholder and nothing
		// is selected, so Login shows an error.
		if (lastInfo == null && ServerList.Instance.List.Count > 0) {
			lastInfo = ServerList.Instance.List[0];
		}
		SetupWidget( prevServer, lastInfo );
		if (lastInfo != null) {
			// prevServer starts checked, so it is both the shown and the stored selection until
			// another server is clicked.
			prevServer.GetComponent<UICheckbox>().startsChecked = true;
			prevServer.GetComponent<UICheckbox>().isChecked = true;
			_selected = prevServer;
		} else {
			_selected = null;
		}

		serverLIst.repositionNow = true;
	}

	void SetupWidget(ServerWidget widget, GameServerInfo serverInfo)
	{
		GameObject serverWidgetObj = widget.gameObject;
		widget.Set(serverInfo);

		// Add버튼이벤트 처리
		UIButtonMessage message = serverWidgetObj.AddComponent<UIButtonMessage>();
		message.target = gameObject;
		message.functionName = "SelectServer";

		// Root 지정
		UICheckbox checkBox = serverWidgetObj.GetComponent<UICheckbox>();
		// The shared radio root makes checking one server uncheck the others.
		checkBox.radioButtonRoot = serverRoot;

		// Scale
		serverWidgetObj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
	}

	void SelectServer(GameObject obj)
	{
		ServerWidget serverWidget = obj.GetComponent<ServerWidget>();

		_selected = serverWidget;
	}

	void Login()
	{
		if (_selected == null) {
			NoticeWindow.Show( Localizer.LT("code.serverlistwidget.cs.1"), NoticeWindow.NoticeType.Error );
		} else {
			LoginScene.Instance.GuiSelectServer(_selected.ServerInfo.serverName);
		}
	}
}
