/*
 * Popup for choosing one owned monster to fill a combine material. SetFindRaceInfo lists every
 * team monster of the given race and grade, sorted with the first one preselected; when none is
 * owned it shows a single locked placeholder. Confirming a locked row shows an error. Otherwise
 * the consume alert is asked, and on agreement the monster goes to the material list under the
 * race type. The window closes after every confirm click and clears the static instance set in
 * Start.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;

public class SelectMonsterWindow : MonoBehaviour 
{
	public GameObject itemPrefab;
	public UIGrid monsterList;

    private static SelectMonsterWindow instance;
    public static SelectMonsterWindow Instance
    {
        get { return instance; }
    }

	private int _currentRaceType;
	private int _curGrade;
	private List<MonsterInfo> _curMonsters;
	private SelectMonsterItem _selectItem = null;

	void Start () 
	{
        instance = this;
	}

    public void SetFindRaceInfo(MonsterRaceInfo raceInfo)
    {
        _currentRaceType = raceInfo.type;
		_curGrade = raceInfo.grade;
		RefreshGridList();
    }

	private void RefreshGridList()
	{
		UnityHelper.DestroyAllChilds(monsterList.gameObject);
		monsterList.repositionNow = true;

		_curMonsters = Session.Instance.teamInfo.findMonstersByRaceTypeAndGrade(_currentRaceType,_curGrade);
		// Sorts ascending by grade, then by level: (grade 3, Lv 10), (grade 3, Lv 5), (grade 2, Lv
		// 20) becomes grade 2 Lv 20, grade 3 Lv 5, grade 3 Lv 10.
		_curMonsters.Sort(delegate(MonsterInfo a, MonsterInfo b)
		                  {
			if (a.grade < b.grade)
			{
				return -1;
			}
			else if (a.grade == b.grade)
			{
				if (a.level < b.level)
				{
					return -1;
				}
				else if (a.level == b.level)
				{
					return 0;
				}
				else
				{
					return 1;
				}
			}
			else
			{
				return 1;
			}
		});

		int itemCount = _curMonsters.Count;

		if (_curMonsters.Count > 0)
		{
			for(int i = 0; i < itemCount; ++i)
			{
				MonsterInfo info = _curMonsters[i];
				SelectMonsterItem item = NGUITools.AddChild(monsterList.gameObject, itemPrefab).GetComponent<SelectMonsterItem>();
				// Sharing the grid as radio root makes the rows one exclusive group, and each
				// click is sent to Select on this window.
				item.GetComponent<UICheckbox>().radioButtonRoot = monsterList.transform;
				item.GetComponent<UIButtonMessage>().target = this.gameObject;
				item.GetComponent<UIButtonMessage>().functionName = "Select";
				item.Set(info,false);
				if (i == 0)
				{
					_selectItem = item;
				}
			}
		}
		else
		{
			MonsterRaceInfo _raceInfo = BalanceManager.getMonsterParameter().findRaceInfo(_currentRaceType);
			int _maxLevel = BalanceManager.getMonsterParameter().getMaxMonsterLevel(_raceInfo.grade);
			// The placeholder is generated for the race and given the race's max level and the
			// requested grade; marking it locked makes confirming refuse it.
			MonsterInfo virtuallyInfo = Sandbox.generatorMonsterEx(-1,_raceInfo.type, 1, 0,-1);
			virtuallyInfo.maxLevel = _maxLevel;
			virtuallyInfo.grade = _curGrade;
			SelectMonsterItem item = NGUITools.AddChild(monsterList.gameObject, itemPrefab).GetComponent<SelectMonsterItem>();
			item.GetComponent<UICheckbox>().radioButtonRoot = monsterList.transform;
			item.GetComponent<UIButtonMessage>().target = this.gameObject;
			item.GetComponent<UIButtonMessage>().functionName = "Select";
			item.Set(virtuallyInfo,true);
			_selectItem = item;
		}
	}

	void Select(GameObject obj)
	{
		if (obj == null)
		{
			_selectItem = null;
		}
		else
		{
			_selectItem = obj.GetComponent<SelectMonsterItem>();
		}
	}

	void OnClickSureButton()
	{
		if (_selectItem != null)
		{
			if (_selectItem.IsLocked)
			{
				NoticeWindow.Show(Localizer.LT("code.SelectMonsterWindow.cs1"), NoticeWindow.NoticeType.Error);
			}
			else
			{
	            MonsterInfo monsterInfo = _selectItem.MonsterInfo;
	            var text = Localizer.LT("code.monsterevolutionwidget.cs.10");
	            MonsterConsumeAlert.AskConsume(InfoBar.VisibleInfoBar, monsterInfo, text, delegate(bool result) {
					if (result) {
						MonsterCombinationScene.Instance.MaterialList.SetSelectIndexMonsterInfo(_currentRaceType,monsterInfo);
					}
				});
			}
		}
		
		// Close runs for every confirm click, even when nothing is selected or the row is locked.
		Close();
	}

	public void Close()
	{
        instance = null;
		Destroy(gameObject);
	}
}
