/*
 * Lists team skills as pages of upgrade items, shows the selected skill's description and upgrade
 * cost, and sends upgrade requests. Init builds the skill list once and pages it, and
 * CreatePageItem binds each item to a schema through Order. SelectSkill switches the description
 * and the single visible action button. Upgrade confirms, calls the server, applies the returned
 * gold and crystal, raises the level and reselects the skill.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using Core;

public class TeamSkillListWidget : PageControl
{
	public GameObject UpgradeItemPrefab;
	public SelectDescWidget SelectDesc;
	public UILabel LabelCompleteCostGold;
	public UILabel LabelCompleteCostCrystal;
	public GameObject[] Buttons;
	public TeamSkillLevelUpPopup LevelUpPopup;

	/// <summary>
	/// Maps a page item index to the skill type shown at that position; CreatePageItem indexes it
	/// with itemIndex.
	/// </summary>
	public TeamSkillType[] Order;

	/// <summary>
	/// Each value is also an index into Buttons, so Buttons needs at least four entries.
	/// </summary>
	private enum ButtonType
	{
		NotSelected			= 0,
		UpgradeWithGold			= 1,
		UpgradeWithCrystal		= 2,
		CannotUpgrade			= 3,
	}

	private TeamSkillWidget _selectedSkill = null;
	private bool _init = false;

	private List<TeamSkillSchema> _skillList = new List<TeamSkillSchema>();

	private void Init()
	{
		if (_init)
		{
			return;
		}
		_init = true;
		OnMovePageCallback = OnMovePage;

		// Only the skill types in this array are added to the list, here just Managing, so the
		// list holds one entry.
		TeamSkillType[] ignore = new TeamSkillType[]
		{
			TeamSkillType.Managing,
		};


		foreach (TeamSkillType skillType in ignore)
		{
			if (skillType == TeamSkillType.None)
			{
				continue;
			}
			TeamSkillSchema typeSchema = Session.Instance.teamInfo.findSkill((int)skillType);
			_skillList.Add(typeSchema);
		}

		RefreshPage(_skillList.Count, 5,true);
	}

	private void OnEnable()
	{
		Init();

		// The initial selection is cleared after use, so re-enabling the widget does not select it
		// again.
		TeamInfoSceneParam param = SceneParam.Find<TeamInfoSceneParam>();
		if (param != null && param.InitialTeamSkillSelection != TeamSkillType.None)
		{
			SelectSkillButton(param.InitialTeamSkillSelection);
			param.InitialTeamSkillSelection = TeamSkillType.None;
		}
	}

	protected override GameObject CreatePageItem(int listIndex, int itemIndex)
	{
		GameObject item = Instantiate(UpgradeItemPrefab) as GameObject;
		if (item == null)
		{
			return null;
		}

		TeamSkillSchema type = null;
		for (int n = 0; n < _skillList.Count; n++)
		{
			if (_skillList[n].skillType == (int)Order[itemIndex])
			{
				type = _skillList[n];
				break;
			}
		}

		TeamSkillWidget widget = item.GetComponent<TeamSkillWidget>();
		widget.Set((TeamSkillSchema)type, this);
		widget.name = itemIndex.ToString();

		return item;
	}

	private void SelectSkill(GameObject obj)
	{
		_selectedSkill = (obj == null) ? null : obj.GetComponent<TeamSkillWidget>();


		ButtonType index = ButtonType.NotSelected;

		if (_selectedSkill == null)
		{
			SelectDesc.Unselect();
			Buttons[0].SetActive(true);
		}
		else
		{			
			TeamSkillInfo info = BalanceManager.getTeamParameter().findTeamSkill(_selectedSkill.Skill.skillType);

			// Below max level, the description shows the current and next capacity; only Managing
			// and Storage compute these, and other skills pass 0 and 0.
			if (_selectedSkill.Skill.level < info.maxLevel)
			{
				int currentLevel = 0, nextLevel = 0;
				if (_selectedSkill.Skill.skillType == (int)TeamSkillType.Managing)
				{
					currentLevel = Session.Instance.teamInfo.getMaxNumMonsters();
					nextLevel = currentLevel + BalanceManager.getTeamParameter().incMaxNumMonstersPerManagingLevel;
				}
				else if (_selectedSkill.Skill.skillType == (int)TeamSkillType.Storage)
				{
					currentLevel = Session.Instance.teamInfo.getMaxNumItems();
					nextLevel = currentLevel + BalanceManager.getTeamParameter().incMaxNumItemsPerStorageLevel;
				}
				SelectDesc.Select(TeamDescTool.BuildSkillName((TeamSkillType)_selectedSkill.Skill.skillType),
				                  TeamDescTool.BuildSkillDesc((TeamSkillType)_selectedSkill.Skill.skillType, currentLevel, nextLevel),
				                  null);


				// Costs are those of the next level, e.g. a skill at level 3 shows the level 4
				// gold and crystal costs.
				int gold = info.getUpgradeGold(_selectedSkill.Skill.level + 1);
				int crystal = info.getUpgradeCrystal(_selectedSkill.Skill.level + 1);
				LabelCompleteCostGold.text = string.Format("-{0}", gold);
				LabelCompleteCostCrystal.text = string.Format("-{0}", crystal);

				index = ButtonType.NotSelected;
				if (gold > 0 )
				{
					index = ButtonType.UpgradeWithGold;
				}
				// Crystal is checked last, so when both costs are positive the crystal button
				// wins; when both are 0 the NotSelected button stays.
				if (crystal > 0)
				{
					index = ButtonType.UpgradeWithCrystal;
				}
			}
			else
			{
				index = ButtonType.CannotUpgrade;
				SelectDesc.Select(TeamDescTool.BuildSkillName((TeamSkillType)_selectedSkill.Skill.skillType),
				                  StringResourceManager.localize("TeamSkillDesc_MaxLevel"),
				                  null);
			}
		}

		for (ButtonType n = ButtonType.NotSelected; n <= ButtonType.CannotUpgrade; n++)
		{
			Buttons[(int)n].SetActive(n == index);
		}
	}

	private void Upgrade()
	{
		if (!_selectedSkill)
		{
			return;
		}

		string skillName = TeamDescTool.BuildSkillName((TeamSkillType)_selectedSkill.Skill.skillType);
		string message = string.Format(Localizer.LT("code.teamskilllistwidget.cs.1"), skillName);
		MessageWindow.Show(message, delegate(MessageWindowResultType result)
		{
			// The request is sent only when the dialog returns the enum's zero value.
			if (result == 0)
			{
				GameClient.Instance.UpgradeTeamSkill(_selectedSkill.Skill.skillType, delegate(ResponseType responseType, JsonData response)
				{
					if (responseType != ResponseType.OK)
					{
						return false;
					}

					UISoundPack.Instance.PlaySound(UISoundType.TeamUpgrade);
					SoundPlayer.Instance.SetMusicVolumeRate(0.1f,
					                                        UISoundPack.Instance.GetLength(UISoundType.TeamUpgrade));

					// Gold and crystal come from the server response rather than from the locally
					// shown costs.
					int newGold = (int)response["newGold"];
					int newCrystal = (int)response["newCrystal"];
					Session.Instance.teamInfo.gold = newGold;
					Session.Instance.teamInfo.crystal = newCrystal;
					InfoBar.Refresh();
					
					TeamSkillSchema skillSchema = Session.Instance.teamInfo.findSkill(_selectedSkill.Skill.skillType);
					// The level is raised before reselecting, so SelectSkill reads the next
					// level's costs and max-level state.
					skillSchema.level++;
					_selectedSkill.Invalidate();

					SelectSkill(_selectedSkill.gameObject);

					// Runs after Invalidate, which hides lvUpEffect, so the level-up label stays
					// visible.
					_selectedSkill.OnUpgradeDone();

					return true;
				});
			}
			
		});
	}

	private void OnMovePage(int pageNo)
	{
		// Changing page clears the selection and shows the NotSelected button.
		SelectSkill(null);
	}

	public void SelectSkillButton(TeamSkillType teamSkillType)
	{
		// Checks the matching widget's checkbox and unchecks the rest; if no widget matches, every
		// checkbox is cleared and the current selection is kept.
		TeamSkillWidget[] widget = GetComponentsInChildren<TeamSkillWidget>();
		foreach (TeamSkillWidget skill in widget)
		{
			UICheckbox checkButton = skill.GetComponent<UICheckbox>();

			if (skill.Skill.skillType == (int)teamSkillType)
			{
				if (checkButton != null)
				{
					checkButton.isChecked = true;
				}
				
				SelectSkill(skill.gameObject);
			}
			else
			{
				if (checkButton != null)
				{
					checkButton.isChecked = false;
				}
			}
		}
	}
}
