/*
 * Lists raid helper teams before the battle and lets the player add or swap them.
 * RaidHelperListWidget keeps its own helper list, and Invalidate rebuilds the grid from it: it
 * writes the entries into the battle parameters with free tactics positions and then reloads the
 * world. CallHelper and ChangeHelper hide this widget while the helper selection is open. When it
 * returns, they merge the chosen helpers by team name, show the widget again and rebuild.
 * RaidHelperListItemWidget shows one entry and remembers its list index, which picks the matching
 * call slot.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RaidHelperListItemWidget : MonoBehaviour {
	public UILabel				LabelTeamName;
	public MonsterPortraitWidget	Portrait;
	public GameObject				GradeStars;
	
	int							_index;
	MonsterHelperInfo			_helperInfo;
	
	public int Index { get { return _index; } }
	public string TeamName { get { return _helperInfo.MonsterInfo.teamName; } }
	
	/// <summary>
	/// idx is the entry's position in _helperInfos at rebuild time, and ChangeHelper uses it to
	/// pick a call slot.
	/// </summary>
	public void Set(int idx, MonsterHelperInfo helperInfo) {
		_index = idx; 
		_helperInfo = helperInfo;
		
		LabelTeamName.text = TeamDescTool.BuildTeamName(_helperInfo.MonsterInfo.teamName, true);
		Portrait.Set(_helperInfo.MonsterInfo.raceType, _helperInfo.MonsterInfo.roleType);
		MonsterDescTool.SetGrade(_helperInfo.MonsterInfo,GradeStars,false);		
	}
}


public class RaidHelperListWidget : MonoBehaviour {
	public GameObject			HelperPrefab;
	public UIGrid				HelperList;
	public GameObject[]			HelperCallWidgets;
	public GameObject			HelpMsg;
	
	RaidHelperListItemWidget	_selectedWidget;
	List<RaidHelperListItemWidget>				_helperWidgets		= new List<RaidHelperListItemWidget>();
	List<MonsterHelperInfo>						_helperInfos		= new List<MonsterHelperInfo>();
	
	public void Invalidate() {
		var param = SceneParam.Instance<RaidBattleSceneParam>();
		if (param == null)
			return;
		
		UnityHelper.DestroyAllChilds(HelperList.gameObject);
		_helperWidgets.Clear();
		
		HelperList.repositionNow = true;
		// Re-enables the button message on every call slot; the loop below then deactivates the
		// slot objects that have a helper.
		Array.ForEach(HelperCallWidgets, obj => obj.GetComponent<UIButtonMessage>().enabled = true);

		// Cleared before the loop because the position filter reads this list, so each helper
		// avoids cells taken earlier in the same pass.
		BattleScene.Instance.param.monsterHelperList.Clear();
		var raidTeam = Session.Instance.teamInfo.makeForBattle(60,true);
				
		for ( int i = 0; i < _helperInfos.Count; ++i) {			
			var val = _helperInfos[i];			
			TeamTacticsUtil.
			findEmptyPos( raidTeam.tactics, 
				ref val.Tactics.posx
				, ref val.Tactics.posy
				,(x,y)=> {
					foreach ( var d in BattleScene.Instance.param.monsterHelperList ) 
					{
						if ( d.Tactics.posx == x && d.Tactics.posy == y )
							return false;
					}
					return true;
				});
			BattleScene.Instance.param.monsterHelperList.Add( val );			
			var child = NGUITools.AddChild(HelperList.gameObject, HelperPrefab);
			var helper = child.GetComponent<RaidHelperListItemWidget>();
			helper.Set(i, val);
			
			
			UIUtil.BindButtonMessage(child, gameObject, "ChangeHelper");
			
			if(_helperWidgets.Count < HelperCallWidgets.Length)
				HelperCallWidgets[_helperWidgets.Count].SetActive(false);
			
			_helperWidgets.Add(helper);			
		}
		
		
		BattleScene.Instance.world.reloadWorld();
		HelpMsg.SetActive(_helperInfos.Count < param.RaidInfo.maxNumHelperTeams);
	}
	
	/// <summary>
	/// Clicking the selected entry again clears the selection, and clicking another entry selects
	/// it; a null obj gives no widget and so clears or keeps nothing selected.
	/// </summary>
	void ChangeHelper(GameObject obj)
	{
		var param = SceneParam.Instance<RaidBattleSceneParam>();
		if (param == null)
			return;
			
		var selectedWidget = obj == null ? null : obj.GetComponent<RaidHelperListItemWidget>();
		if(_selectedWidget == selectedWidget)
		{
			_selectedWidget = null;
		}
		else
		{
			_selectedWidget = selectedWidget;
		}
		
		if(_selectedWidget != null)
		{
			// Re-shows the call slot at the selected entry's index.
			HelperCallWidgets[_selectedWidget.Index].SetActive(true);
		}
		
		// Swapping is offered only before the raid starts. If the selection added anything, the
		// existing entry with the selected team name is removed, and the list is always rebuilt
		// afterwards.
		if(_selectedWidget != null && !param.isStarted)
		{
			gameObject.SetActive(false);
			BattlePlayer.Instance.SelectRaidHelper((monsterHelperList) =>
			{				
				gameObject.SetActive(true);
				if(AddHelperInfo(monsterHelperList))
				{
					var info = _helperInfos.Find(val => {
						if(val.MonsterInfo.teamName == _selectedWidget.TeamName)
						{
							return true;
						}
						
						return false;
					});
					
					if(info != null)
					{
						_helperInfos.Remove(info);
					}
				}
				Invalidate();
			}, IsFiltered);	
		}
	}
	
	/// <summary>
	/// Adds helpers only before the raid starts and while the list is below the raid maximum.
	/// </summary>
	void CallHelper(GameObject obj)
	{
		
		var param = SceneParam.Instance<RaidBattleSceneParam>();
		if (param == null)
			return;
		
		if(param.isStarted)
		{
			return;
		}
		
		if(_helperInfos.Count >= param.RaidInfo.maxNumHelperTeams)
		{
			return;
		}
		
		gameObject.SetActive(false);
		BattlePlayer.Instance.SelectRaidHelper((monsterHelperList) =>
		{				
			gameObject.SetActive(true);
			AddHelperInfo(monsterHelperList);
			Invalidate();
		}, IsFiltered);	
	}
	
	/// <summary>
	/// Each incoming helper replaces any entry with the same team name and is appended at the end,
	/// so a re-chosen team moves to last place. Returns false for null or empty input.
	/// </summary>
	bool AddHelperInfo(List<MonsterHelperInfo> monsterHelperList)
	{         
		if(monsterHelperList == null)
			return false;
		
		int addCount = 0;
		monsterHelperList.ForEach( helperInfo => {
			var info = _helperInfos.Find(val => {
				if(val.MonsterInfo.teamName == helperInfo.MonsterInfo.teamName)
				{
					return true;
				}
				
				return false;
			});
			
			if(info != null)
			{
				_helperInfos.Remove(info);
			}
			
			_helperInfos.Add(helperInfo);
			++addCount;	
		});
		
		return addCount > 0;
	}
	
	/// <summary>
	/// Passed to the selection as its filter; returns true for team names already in the list.
	/// </summary>
	bool IsFiltered(HelperInfo helperInfo)
	{
		var info = _helperInfos.Find(val => {
			 
			if(helperInfo.teamName == val.MonsterInfo.teamName)
			{
				return true;
			}
			
			return false;
		});
		
		if(info != null)
		{
			return true;	
		}
		
		return false;
	}
};
