using UnityEngine;
using Core;
using System.Collections.Generic;

/// <summary>
/// 몬스터 보상 정보의 자동으로 페이지를 계산해서 표시한다.
/// </summary>
public class MonsterRewardResultListWidget : PageControl
{
	public GameObject prefabWidget;
	public GameObject pageRoot;
	
	private List<MonsterRewardInfoWidget> _createdWidgets = new List<MonsterRewardInfoWidget>();
	
	private List<MonsterRewardInfo> _rewardInfos;

	public class MonsterRewardInfo
	{
		public PersonalRecordInfo PersonalRecordInfo;
		public Core.Reward.ExpInfo ExpInfo;
	}

	public void Invalidate()
	{
		var param = SceneParam.Find<BattleReportSceneParams>();
		if (param == null || param.rewardInfo == null) return;
		
		var infos = new List<MonsterRewardInfo>();

		for(var i = 0; i < param.rewardInfo.monsterExps.Count; ++i) {
			var expInfo = param.rewardInfo.monsterExps[i];
			var info = new MonsterRewardInfo() {
				PersonalRecordInfo = param.historyInfo.findPersonalRecord(expInfo.monsterUid),
				ExpInfo = expInfo
			};
			infos.Add(info);
		}

		// Same order as MonsterExpRewardWidget: score descending, then ordinal uid.
		infos.Sort(
			(MonsterRewardInfo a, MonsterRewardInfo b) => {
				if(a.PersonalRecordInfo.record.score > b.PersonalRecordInfo.record.score) return -1;
				if(a.PersonalRecordInfo.record.score < b.PersonalRecordInfo.record.score) return +1;

				return string.Compare(a.PersonalRecordInfo.monsterUid, b.PersonalRecordInfo.monsterUid,
					System.StringComparison.Ordinal);
			}
		);

		_rewardInfos = infos;

		OnBeforeMovePageCallback = OnBeforeMovePage;
		
		// Nine items per page. The 9 in the pageRoot check below must match it.
		RefreshPage(_rewardInfos.Count, 9, true);
		
		// 페이지가 넘어가는 상황에서는 보여주고
		if(_rewardInfos.Count > 9) {
			pageRoot.SetActive(true);
		}
		// 페이지 넘어가지 않는 상황에서는 숨긴다.
		else {
			pageRoot.SetActive(false);
		}
	}
	
	private void OnEnable()
	{
		var param = SceneParam.Find<BattleReportSceneParams>();
		if(!param) return;

		// 처음 RewardScreen을 띄운 것인지 확인 (바로 뒤로가기등으로 다시 호출이 생길수 있내
		if(!_firstUpdate) 
			return;
		_firstUpdate = false;		
		
		switch(param.battleRank) {
		case 1:
			RoanSoundPack.Instance.PlayVoice(RoanSoundPack.VoiceType.GetBattleRank1);			
			break;

		case 2:
			RoanSoundPack.Instance.PlayVoice(RoanSoundPack.VoiceType.GetBattleRank2);
			break;

		case 3:
			RoanSoundPack.Instance.PlayVoice(RoanSoundPack.VoiceType.GetBattleRank3);
			break;
		}
		
		var gameEvent = Session.Instance.teamInfo.findGameEvent(5);
	
		// Event 5 starts only while it is not completed and at least one listed monster died. The
		// break keeps it to one start.
		if(gameEvent == null || gameEvent.completed == false) {
			for(int i = 0; i < _rewardInfos.Count; ++i) {
				if(_rewardInfos [i].PersonalRecordInfo.dead) {
					GameEventManager.Instance.StartEvent(5);		// Drag to Revive

					break;
				}
			}
		}
	}
	
	private bool _firstUpdate = true;

	/// <summary>
	/// 새로운 페이지를 보여주기전에 호출된다. 
	/// 이전페이지에 표시하고 있는 컨텐츠를 정리하는 코드를 삽입하면 된다.
	/// </summary>
	/// <param name="pageNo">
	/// A <see cref="System.Int32"/>
	/// </param>
	private void OnBeforeMovePage(int pageNo)
	{
		// Releases each model viewer created by CreatePageItem before the page changes, then
		// forgets those widgets.
		foreach(var widget in _createdWidgets) {
			widget.MonsterInfoWidget.modelViewer.Cleanup();
		}
		
		_createdWidgets.Clear();
	}

	/// <summary>
	/// Create the page item.
	/// </summary>
	/// <param name="listIndex">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <returns>
	/// A <see cref="GameObject"/>
	/// </returns>
	protected override GameObject CreatePageItem(int listIndex, int itemIndex)
	{
		var rewardInfo = _rewardInfos[itemIndex];
		var widget = Object.Instantiate(prefabWidget.gameObject) as GameObject;
		
		widget.name = string.Format("[{0}]", itemIndex);
		
		// Start delay grows with listIndex: 0.5 s at 0, 0.8 s at 3.
		widget.GetComponent<MonsterRewardInfoWidget>().Load(rewardInfo.ExpInfo, rewardInfo.PersonalRecordInfo, 0.5f + 0.1f * listIndex);
		_createdWidgets.Add(widget.GetComponent<MonsterRewardInfoWidget>());
		
		return widget;
	}
}
