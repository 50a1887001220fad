/*
 * Builds the guild's skill list, five per page, and lets a guild master upgrade the selected skill
 * with guild gold. On enable it rebuilds the list from the skills in GuildInfo and separately
 * fetches the gold box to show the current gold. MovePage creates one GuildSkillWidget per skill
 * on the page and routes clicks to SelectSkill. SelectSkill fills the detail panel and shows the
 * upgrade button only below the skill's max level. A successful upgrade stores the new gold and
 * level, then redraws the selected widget and panel.
 */
using Core;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildSkillListWidget : MonoBehaviour
{
	private const int _itemCountPerPage = 5;

	private readonly List<GuildSkillSchema> _skillList = new List<GuildSkillSchema>();

	public GameObject skillItemPrefab;

	public GameObject buttonUpgrade;

	public GameObject buttonNoUpgrade;

	public UILabel labelPageNo;

	public UIGrid skillList;

	public GameObject notSelected;

	public GameObject selected;

	public UILabel labelSkillName;

	public UILabel labelSkillDesc;

	public UILabel labelPrice;

	public GuildSkillLevelUpPopup levelUpPopup;

	public UILabel labelGold;

	/// <summary>
	/// -1 means no page is drawn, so the next MovePage call always draws.
	/// </summary>
	private int _currentPage = -1;

	/// <summary>
	/// Zero-based index of the last page, not a page count.
	/// </summary>
	private int _totalPage;

	private GuildSkillWidget _selectedSkill;

	private void OnEnable()
	{
		this.Refresh();
		GameRequestCallback callback = delegate(ResponseType responseType, JsonData response)
		{
			if (responseType == ResponseType.OK)
			{
				GuildGoldBoxSchema guildGoldBoxSchema = Serialize.deserializeFromJson<GuildGoldBoxSchema>(response["goldBox"]);
				// Stores the gold box on the shared guild info; a later upgrade overwrites its
				// gold.
				GuildScene.Instance.GuildInfo.goldBox = guildGoldBoxSchema;
				this.labelGold.text = GuildScene.Instance.GuildInfo.goldBox.gold.ToString();
				return true;
			}
			return false;
		};
		GameClient.Instance.GetGuildGoldBoxInfo(callback);
	}

	private void Refresh()
	{
		if (GuildScene.Instance.GuildInfo == null)
		{
			return;
		}
		// Resetting to -1 stops MovePage(0) below from returning early when page 0 was already
		// shown.
		this._currentPage = -1;
		this._skillList.Clear();
		// Lists, in enum order, every enum value except None for which findSkill returns a skill.
		GuildSkillType[] array = (GuildSkillType[])Enum.GetValues(typeof(GuildSkillType));
		GuildSkillType[] array2 = array;
		for (int i = 0; i < array2.Length; i++)
		{
			GuildSkillType guildSkillType = array2[i];
			if (guildSkillType != GuildSkillType.None)
			{
				GuildSkillSchema guildSkillSchema = GuildScene.Instance.GuildInfo.findSkill((int)guildSkillType);
				if (guildSkillSchema != null)
				{
					this._skillList.Add(guildSkillSchema);
				}
			}
		}
		// Last page index: 10 skills give 10/5 = 2, then 1 since 10 divides evenly, so pages 0 and
		// 1. Seven skills give 1, and no skills give -1, raised to 0.
		this._totalPage = this._skillList.Count / 5;
		if (this._skillList.Count % 5 == 0)
		{
			this._totalPage--;
		}
		if (this._totalPage < 0)
		{
			this._totalPage = 0;
		}
		this.MovePage(0);
	}

	private void MovePrevPage()
	{
		int page = this._currentPage - 1;
		if (page < 0)
		{
			page = this._totalPage;
		}
		this.MovePage(page);
	}

	private void MoveNextPage()
	{
		int page = this._currentPage + 1;
		if (page > this._totalPage)
		{
			page = 0;
		}
		this.MovePage(page);
	}

	private void MovePage(int page)
	{
		// Moving to the page already shown does nothing, so with a single page the previous and
		// next buttons leave the list untouched.
		if (this._currentPage == page)
		{
			return;
		}
		UnityHelper.DestroyAllChilds(this.skillList.gameObject);
		this.SelectSkill(null);
		// No skill is selected after a page change, so the upgrade button starts hidden.
		this.buttonUpgrade.SetActive(false);
		this.buttonNoUpgrade.SetActive(true);
		this._currentPage = page;
		this.labelPageNo.text = string.Concat(new object[]
		{
			this._currentPage + 1,
			"/",
			this._totalPage + 1
		});
		int num = this._currentPage * 5;
		int num2 = num + 5;
		if (num2 > this._skillList.Count)
		{
			num2 = this._skillList.Count;
		}
		for (int i = num; i < num2; i++)
		{
			GameObject gameObject = NGUITools.AddChild(this.skillList.gameObject, this.skillItemPrefab);
			gameObject.GetComponent<UICheckbox>().radioButtonRoot = this.skillList.transform;
			gameObject.GetComponent<UIButtonMessage>().target = base.gameObject;
			gameObject.GetComponent<UIButtonMessage>().functionName = "SelectSkill";
			GuildSkillWidget component = gameObject.GetComponent<GuildSkillWidget>();
			component.Set(this._skillList[i], this);
		}
		// Set after the children are added so the grid lays them out.
		this.skillList.repositionNow = true;
	}

	private void SelectSkill(GameObject obj)
	{
		if (obj == null)
		{
			this._selectedSkill = null;
		}
		else
		{
			this._selectedSkill = obj.GetComponent<GuildSkillWidget>();
		}
		if (this._selectedSkill != null)
		{
			this.notSelected.SetActive(false);
			this.selected.SetActive(true);
			GuildSkillInfo guildSkillInfo = BalanceManager.getTeamParameter().findGuildSkill(this._selectedSkill.Skill.skillType);
			// The price shown is for the next level, so a skill at level 2 shows
			// getUpgradeGold(3). At max level only the buttons change.
			if (this._selectedSkill.Skill.level < guildSkillInfo.maxLevel)
			{
				this.labelSkillName.text = GuildDescTool.buildSkillName((GuildSkillType)this._selectedSkill.Skill.skillType);
				this.labelSkillDesc.text = GuildDescTool.buildSkillDesc((GuildSkillType)this._selectedSkill.Skill.skillType);
				this.labelPrice.text = string.Format("-{0}", guildSkillInfo.getUpgradeGold(this._selectedSkill.Skill.level + 1));
				this.buttonUpgrade.SetActive(true);
				this.buttonNoUpgrade.SetActive(false);
			}
			else
			{
				this.buttonUpgrade.SetActive(false);
				this.buttonNoUpgrade.SetActive(true);
			}
		}
		else
		{
			this.notSelected.SetActive(true);
			this.selected.SetActive(false);
		}
	}

	private void Upgrade()
	{
		// Unity's object test is false when nothing is selected or the widget was destroyed.
		if (!this._selectedSkill)
		{
			return;
		}
		if (GuildScene.Instance.GuildRoleType != GuildRoleType.Master)
		{
			NoticeWindow.Show(Localizer.LT("code.guildskilllistwidget.cs.1"), NoticeWindow.NoticeType.Error);
			return;
		}
		string arg = GuildDescTool.buildSkillName((GuildSkillType)this._selectedSkill.Skill.skillType);
		string text = string.Format(Localizer.LT("code.guildskilllistwidget.cs.2"), arg);
		MessageWindow.Show(text, delegate(MessageWindowResultType result)
		{
			if (result == MessageWindowResultType.Ok)
			{
				GameRequestCallback callback = delegate(ResponseType responseType, JsonData response)
				{
					if (responseType == ResponseType.OK)
					{
						UISoundPack.Instance.PlaySound(UISoundType.TeamUpgrade, false, 0, 0f);
						// Passes 0.1 and the upgrade sound's length to SetMusicVolumeRate.
						SoundPlayer.Instance.SetMusicVolumeRate(0.1f, UISoundPack.Instance.GetLength(UISoundType.TeamUpgrade));
						// The server's gold after the upgrade replaces the local value.
						int gold = (int)response["newGold"];
						GuildScene.Instance.GuildInfo.goldBox.gold = gold;
						GuildSkillSchema guildSkillSchema = GuildScene.Instance.GuildInfo.findSkill(this._selectedSkill.Skill.skillType);
						if (guildSkillSchema != null)
						{
							guildSkillSchema.level++;
						}
						// Invalidate must run before OnUpgradeDone because it hides lvUpEffect,
						// which OnUpgradeDone then shows. SelectSkill in between recomputes the
						// price, or hides the upgrade button once the max level is reached.
						this._selectedSkill.Invalidate();
						this.SelectSkill(this._selectedSkill.gameObject);
						this._selectedSkill.OnUpgradeDone();
						return true;
					}
					return false;
				};
				GameClient.Instance.GuildUpgradeSkill(this._selectedSkill.Skill.skillType, callback);
			}
		});
	}
}
