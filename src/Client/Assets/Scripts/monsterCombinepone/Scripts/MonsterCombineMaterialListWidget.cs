/*
 * Shows the materials the chosen recipe needs and runs the combine. SetMixMonsterNeedList, called
 * by the recipe list, stores the recipe, clears earlier picks and rebuilds one entry per required
 * race at its required grade. Clicking an entry opens a SelectMonsterWindow, whose confirmation
 * comes back through SetSelectIndexMonsterInfo. Picks are kept per race type and decide whether
 * CombineBtn or CheckBtn is shown. OnClickCombineBtn sends the picked monster ids to the server
 * and applies the result to the session.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Core;
using LitJson;

public class MonsterCombineMaterialListWidget : PageControl
{
	public GameObject ItemPrefab;
	public GameObject SelectMonsterWindowPrefab;
	public GameObject CombineBtn;
	public GameObject CheckBtn;
    public UILabel CheckBtnText;
	
	private bool _init = false;
	private MonsterCombineMaterialWidget _selectedItem = null;
	private List<MonsterRaceInfo> _raceInfoList;
	private MonsterCombineInfo _curCombineInfo;
	private List<int> _needRacesList = null;
	/// <summary>
	/// Picks are keyed by race type, so two requirements with the same race share one entry.
	/// </summary>
	private Dictionary<int,MonsterInfo> _selectMonsterInfoList = new Dictionary<int, MonsterInfo>();

	public void Show()
	{
		bool prevVisible = _selectedItem != null;
		
		gameObject.SetActive(true);
		Init();
		
		if (prevVisible)
		{
			MonsterCombineMaterialWidget prevItem = _selectedItem;
			_selectedItem = null;
			Select(prevItem.gameObject);
		}
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void SetMixMonsterNeedList(MonsterCombineInfo combineInfo)
	{
		_curCombineInfo = combineInfo;
		// Picks for the previous recipe are dropped before the pages are rebuilt, so every new
		// entry starts unpicked.
		_selectMonsterInfoList.Clear();
		_needRacesList = _curCombineInfo.needRaceIDs;
		Invalidate(true);
		RefreshCombineBtnState();

	}

	public void SetSelectIndexMonsterInfo(int raceType,MonsterInfo info)
	{
		if (_selectMonsterInfoList.ContainsKey(raceType))
		{
			_selectMonsterInfoList[raceType] = info;
		}
		else
		{
			_selectMonsterInfoList.Set(raceType,info);
		}
		// _selectedItem is the entry whose click opened the selection window, so the pick is drawn
		// onto that entry.
		if (_selectedItem != null)
		{
			_selectedItem.SetMonsterInfo(info);
		}
		RefreshCombineBtnState();

	}

	/// <summary>
	/// CombineBtn replaces CheckBtn only when every required race has a non-null pick; needRaceIDs
	/// must already be set by SetMixMonsterNeedList.
	/// </summary>
	private void RefreshCombineBtnState()
	{
		int count = _needRacesList.Count;
		MonsterInfo monsterInfo;
		bool enableBtn = true;
		for(int i = 0; i < count; ++i)
		{
			if(!_selectMonsterInfoList.TryGetValue(_needRacesList[i],out monsterInfo) || monsterInfo == null)
			{
				enableBtn = false;
				break;
			}
		}
		
		if(enableBtn)
		{
			CombineBtn.SetActive(true);
			CheckBtn.SetActive(false);
		}
		else
		{
			CombineBtn.SetActive(false);
			CheckBtn.SetActive(true);
		}
	}
	
	void Select(GameObject obj)
	{
		MonsterCombineMaterialWidget item = obj.GetComponent<MonsterCombineMaterialWidget>();
		_selectedItem = item;
		if (_selectedItem == null)
			return;
		
		SelectMonsterWindow window = UIUtil.AttachToCamera<SelectMonsterWindow>(SelectMonsterWindowPrefab);
		// The entry's race info carries the required grade rather than the race's base grade, so
		// the window searches for that grade.
		window.SetFindRaceInfo(_selectedItem.RaceInfo);
	}

	void Init()
	{
		if (_init)
		{
			Invalidate(true);
			return;
		}
		_init = true;
		
		Invalidate(true);
	}
	
	void Invalidate(bool rebuild = false)
	{
		if(rebuild)
		{
			_raceInfoList = BuildRaceInfoList();
		}

		RefreshPage(_raceInfoList.Count,20);
	}

	protected override GameObject CreatePageItem(int listIndex, int itemIndex)
	{
		MonsterRaceInfo raceInfo = _raceInfoList[itemIndex];
		MonsterInfo monsterInfo = _selectMonsterInfoList.ContainsKey(raceInfo.type)? _selectMonsterInfoList[raceInfo.type] : null;
		GameObject item = Instantiate(ItemPrefab) as GameObject;
		if (item != null)
		{
			MonsterCombineMaterialWidget itemWidget = item.GetComponent<MonsterCombineMaterialWidget>();
			itemWidget.Set(raceInfo);
			itemWidget.SetMonsterInfo(monsterInfo);
			return item;
		}
		return null;
	}
	
	private List<MonsterRaceInfo> BuildRaceInfoList()
	{
		bool enough = true;
		List<MonsterRaceInfo> infoList = new List<MonsterRaceInfo>();
		if (_needRacesList != null)
		{
            
			int length = _needRacesList.Count;
			for (int i = 0; i < length; i++)
			{
				// enough turns false when any requirement has no owned monster of that race and
				// grade; it only decides which localized text CheckBtnText shows.
				if (Session.Instance.teamInfo.findMonstersByRaceTypeAndGrade(_needRacesList[i],_curCombineInfo.needGrades[i]).Count == 0)
				{
					enough = false;
				}

				var raceInfo = Core.BalanceManager.getMonsterParameter().findRaceInfo(_needRacesList[i]);
                if (raceInfo != null)
                {
                    // The required grade is written onto the Clone result rather than onto the
                    // object findRaceInfo returned.
                    MonsterRaceInfo _raceInfo = (MonsterRaceInfo)raceInfo.Clone();
                    _raceInfo.grade = _curCombineInfo.needGrades[i];
                    infoList.Add(_raceInfo);
                }
                else
                {
                    // Unknown race types are logged and skipped, so the page can show fewer
                    // entries than the recipe lists.
                    Debug.LogError("MixedMonster RaceType not exist. RaceType: " + _needRacesList[i]);
                }
			}
		}

        if (enough)
        {
            CheckBtnText.text = Localizer.LT("code.monstercombinemateriallistwidget.cs2");
        }
        else
        {
            CheckBtnText.text = Localizer.LT("code.monstercombinemateriallistwidget.cs1");
        }
		
		return infoList;
	}
	
	private void OnClickCombineBtn()
	{
		List<string> monsterIDs = new List<string>();
		{
			int count = _needRacesList.Count;
			MonsterInfo _monsterInfo;
			
			for(int i = 0; i < count; ++i)
			{
				// Ids are collected in requirement order, and races without a pick are left out.
				if(_selectMonsterInfoList.TryGetValue(_needRacesList[i], out _monsterInfo))
				{
					monsterIDs.Add(_monsterInfo._id);
				}
			}
		}
		
		GameClient.Instance.MixedMonster(_curCombineInfo.targetRaceId, monsterIDs, delegate(ResponseType responseType, JsonData response) {
			if (responseType == ResponseType.OK) {
                // On success the consumed monsters leave the team, the new one is added flagged as
                // new, and the recipe list is rebuilt so its NotCombine markers follow the changed
                // team.
                for (int j = 0; j < monsterIDs.Count; ++j) {
                    Session.Instance.teamInfo.removeMonster(monsterIDs[j]);
                }

				List<AchievementSchema> achievements = Serialize.deserializeListFromJson<AchievementSchema>(response["updateAchievement"].ToJson());
				if (achievements != null)
				{
					Session.Instance.ApplyUpdatedAchievements(achievements);
				}
				
				MonsterInfo newMonster = Serialize.deserializeFromJson<MonsterInfo>(response["newMonster"].ToJson());
				newMonster.isNew = true;
				Session.Instance.teamInfo.addMonster(newMonster);
                Session.Instance.teamInfo.refreshMonster(newMonster._id);
                MonsterCombinationScene.Instance.List.Invalidate(true);

                // Grades of 3 or more are announced in chat, with grade + 1 passed to the message.
                if (newMonster.grade >= 3)
				{
					ChatClient.Instance.Brag(string.Format(Localizer.LT("code.monstermixwidget.cs.5"),Session.Instance.teamInfo._id, newMonster.grade + 1, MonsterDescTool.getName(newMonster)));
				}
				
				int newGold = (int)response["newGold"];
				Session.Instance.teamInfo.gold = (int)newGold;
                InfoBar.Refresh();
				
				int incGold = (int)response["incGold"];
				// The reward windows appear only when the server reports gold gained.
				if (incGold > 0) {
					StartCoroutine(ShowRewardWindow(newMonster, incGold));
				}

				return true;
			} else {
				return false;
			}
		});

		
	}

	/// <summary>
	/// Shows the new monster first and polls each frame until its window's callback clears wait,
	/// then shows the gold reward, so the two windows never overlap.
	/// </summary>
	IEnumerator ShowRewardWindow(MonsterInfo monsterInfo, int incGold)
	{
		bool wait = true;
		
		RewardWindow.Show_Monster(monsterInfo, delegate()
		                                       {
                                                    wait = false;
                                               });

		while(wait)
            yield return null;
		
		RewardWindow.Show_Gold(incGold, null);
	}
}
