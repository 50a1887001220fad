/*
 * Shows the exp each monster gained from the battle, sorted by battle score, one page of
 * MonsterRewardInfoWidget rows at a time. Load pairs each exp entry with its personal record,
 * sorts them, computes the page count and builds the first page. Go starts the rows, and Advance
 * waits until every row reports Done before raising its own Done. Page moves are refused until
 * then and rebuild the page with rows already finished.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Core;
using static Core.Reward;
using System.Linq;

public class MonsterExpRewardWidget : MonoBehaviour
{
	private class MonsterRewardInfo
	{
		public PersonalRecordInfo PersonalRecordInfo;
		public ExpInfo ExpInfo;
	}

	public UIGrid grid;
	public GameObject monsterInfoPrefab;
	
	public int monsterPerPage;
	
	private bool _loaded;
	
	private int _currentPage = 0;
	private int _totalPage = 0;
	
	private List<MonsterRewardInfo> _monsterRewardInfos;
	
	public bool Done { get; set; }

	public void Load()
	{
		_loaded = true;
		
		var param = SceneParam.Find<BattleReportSceneParams>();
		if(param == null) return;
		
		var infos = new List<MonsterRewardInfo>();
		
		if(param.rewardInfo.monsterExps != null) {
			for(var i = 0; i < param.rewardInfo.monsterExps.Count; ++i) {
				var expInfo = param.rewardInfo.monsterExps[i];
				var info = new MonsterRewardInfo() {
					PersonalRecordInfo = param.historyInfo.findPersonalRecord(expInfo.monsterUid),
					ExpInfo = expInfo
				};
				infos.Add(info);
			}

			// Highest score first; equal scores fall back to ordinal monster uid order.
			infos.Sort(
				(MonsterRewardInfo a, MonsterRewardInfo b) => {
					if(a.PersonalRecordInfo.record.score > b.PersonalRecordInfo.record.score) return -1;
					if(a.PersonalRecordInfo.record.score < b.PersonalRecordInfo.record.score) return +1;

					return string.Compare(a.PersonalRecordInfo.monsterUid, b.PersonalRecordInfo.monsterUid,
						System.StringComparison.Ordinal);
				}
			);
		}
		
		_monsterRewardInfos = infos;
		
		// Ceiling division: 10 monsters at 4 per page give 2 + 1 = 3 pages.
		_totalPage = _monsterRewardInfos.Count / monsterPerPage + (_monsterRewardInfos.Count % monsterPerPage > 0 ? 1 : 0);
		_currentPage = 0;
		
		RefreshPage();
	}
	
	public void Go(bool skip)
	{
		StartCoroutine(Advance(skip));
		
		if(grid != null) {
			var widgets = grid.GetComponentsInChildren<MonsterRewardInfoWidget>();
			foreach(var widget in widgets) {
				widget.Go(skip);
			}
		}
	}
	
	private IEnumerator Advance(bool skip)
	{
		while(_loaded == false) yield return null;

		if(grid != null) {
			var widgets = grid.GetComponentsInChildren<MonsterRewardInfoWidget>();
			
			bool stop = false;
			do
			{
				stop = true;
				
				foreach(var widget in widgets) {
					if(widget.Done == false) {
						stop = false;
						
						yield return null;
						break;
					}
				}
			}
			while(stop == false);
		}
		
		yield return new WaitForSeconds(0.3f);
		
		Done = true;
	}
	
	private void RefreshPage(bool skip = false)
	{
		UnityHelper.DestroyAllChilds(grid.gameObject);
		
		int startIndex = _currentPage * monsterPerPage;
		
		// Indices past the end of the list are skipped, so the last page may hold fewer rows.
		for(int i = startIndex, n = startIndex + monsterPerPage; i < n; ++i) {
			
			if(i < 0 || i >= _monsterRewardInfos.Count)
				continue;
			
			var rewardInfo = _monsterRewardInfos[i];
			
			var obj = Instantiate(monsterInfoPrefab) as GameObject;
			obj.transform.parent = grid.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localRotation = Quaternion.identity;
			obj.transform.localScale = Vector3.one;
			
			var widget = obj.GetComponent<MonsterRewardInfoWidget>();
			widget.Load(rewardInfo.ExpInfo, rewardInfo.PersonalRecordInfo, 0f);
			
			if(skip) {
				widget.Go(true);
			}
		}
		
		grid.repositionNow = true;
	}
	
	private void MoveNextPage()
	{
		if(Done == false) return;
		if(_totalPage == 1) return;
		
		_currentPage++;
		// Paging wraps around: forward from the last page returns to page 0, and MovePrevPage goes
		// from page 0 to the last.
		if(_currentPage >= _totalPage) 
			_currentPage = 0;
		
		RefreshPage(true);
	}
	
	private void MovePrevPage()
	{
		if(Done == false) return;
		if(_totalPage == 1) return;
		
		_currentPage--;
		if(_currentPage < 0)
			_currentPage = _totalPage - 1;
		
		RefreshPage(true);
	}
}
