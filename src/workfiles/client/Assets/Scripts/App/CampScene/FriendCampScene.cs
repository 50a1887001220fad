using UnityEngine;
using LitJson;

// 친구(다른 팀)의 야영지를 방문하는 씬
public class FriendCampScene : UnifiedSceneBase
{
	public UILabel labelTeamName;

	public override SceneType SceneType { get { return SceneType.FriendCamp; } }

	protected override void OnPreLoad()
	{
		FriendCampSceneParam param = SceneParam.Instance<FriendCampSceneParam>();
		labelTeamName.text = param.TeamName;

		GameClient.Instance.GetTeamInfoForBattle(param.TeamName, param.TacticsType, true, delegate(ResponseType responseType, JsonData data) {
			if (responseType != ResponseType.OK)
				return false;

			MonsterTeamScheme teamScheme = MonsterTeamScheme.create(data["teamInfo"].ToJson(false, true));
			CampManager.Instance.LoadTeamInfo(teamScheme, false);
			return true;
		});
	}

	protected override void OnPostLoad()
	{
	}

	protected override void OnClose()
	{
		CampManager.Instance.Unload();
	}

	void BackToPrev()
	{
		SceneParam.Destroy(SceneParam.Find<FriendCampSceneParam>());
		SceneLoader.Instance.BackToPrev();
	}
}
