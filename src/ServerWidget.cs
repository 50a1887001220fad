/*
 * Renders one server entry from a GameServerInfo: its name, an online or offline mark, a colored
 * load label and the new and recommended badges. A null info shows a placeholder name with the
 * offline look.
 */
using UnityEngine;

public class ServerWidget : MonoBehaviour {

	public UILabel labelName;
	
	public GameObject markOnline;
	public GameObject markOffline;
	public UILabel onlineStatus;
	public UISprite newSpr;
	public UISprite recommendSpr;

	private GameServerInfo _serverInfo;

	public GameServerInfo ServerInfo
	{
		get { return _serverInfo; }
	}
	
	public void Set(GameServerInfo info)
	{
		// ServerListWidget's Login reads serverName from this stored info.
		_serverInfo = info;

		if (_serverInfo != null) {
			labelName.text = _serverInfo.serverName;
		} else {
			labelName.text = Localizer.LT("code.serverwidget.cs.1");
		}

		// Only status 1 counts as up; any other status, and a null info, takes the offline branch.
		if (_serverInfo != null && _serverInfo.status == 1) {
			// 서버 우선으로 판정. 서버와 온라인 상태는 독립적이다.
			markOnline.SetActive(true);
			markOffline.SetActive(false);
			
			// Idle, Good and any unknown load value share one color; unknown values also reuse
			// Idle's text.
			switch((ServerOnlineStatus)_serverInfo.onlineStatus) {
			case ServerOnlineStatus.Idle:
				// 원활
				onlineStatus.color = new Color(0.68235296f, 0.83137256f, 0.007843138f);
				onlineStatus.text = Localizer.LT("code.serverwidget.cs.2");
				break;
			case ServerOnlineStatus.Good:
				// 보통
				onlineStatus.color = new Color(0.68235296f, 0.83137256f, 0.007843138f);
				onlineStatus.text = Localizer.LT("code.serverwidget.cs.3");
				break;
			case ServerOnlineStatus.Busy:
				// 혼잡
				onlineStatus.color = new Color(0.7921569f, 0.6745098f, 0.0f);
				onlineStatus.text = Localizer.LT("code.serverwidget.cs.4");
				break;
			case ServerOnlineStatus.Full:
				// 매우 혼잡
				onlineStatus.color = new Color(1.0f, 0.22745098f, 0.0f);
				onlineStatus.text = Localizer.LT("code.serverwidget.cs.5");
				break;
			default:
				onlineStatus.color = new Color(0.68235296f, 0.83137256f, 0.007843138f);
				onlineStatus.text = Localizer.LT("code.serverwidget.cs.2");
				break;
			}
		} else {
			// 서버가 죽어있을 때
			markOffline.SetActive(true);
			markOnline.SetActive(false);
			onlineStatus.color = new Color(0.49803922f, 0.4862745f, 0.4745098f);
			onlineStatus.text = Localizer.LT("code.serverwidget.cs.6");
		}
		

		// Badges change only for non-null info, so a null info leaves them in their previous
		// state.
		if (_serverInfo != null) {
			if (_serverInfo.isNewServer != 0) {
				newSpr.gameObject.SetActive( true );
			} else {
				newSpr.gameObject.SetActive( false );
			}
			
			if (_serverInfo.isRecommend != 0) {
				recommendSpr.gameObject.SetActive( true );
			} else {
				recommendSpr.gameObject.SetActive( false );
			}
		}
	}
}
