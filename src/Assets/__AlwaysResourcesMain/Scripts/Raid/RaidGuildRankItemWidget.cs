/*
 * One row of a raid guild ranking list. Set shows the rank, the guild name in one of two localized
 * formats depending on whether it is the player's joined guild, the total points and the repulse
 * count ("-" when zero). Select and Unselect toggle the highlight object. IsMyRecord and GuildName
 * read the stored info, so Set must run first.
 */
using UnityEngine;
using Core;

public class RaidGuildRankItemWidget : MonoBehaviour {
	public UILabel labelRank;
	public UILabel labelGuildName;
	public UILabel labelTotalPoint;
	public UILabel labelRepulsed;
	public GameObject selectObject;
	
	RaidGuildRankInfo _info;
	
	public bool IsMyRecord {
		get {
			return _info.guildName == Session.Instance.teamInfo.joinGuildName;
		}
	}
	
	public string GuildName {
		get {
			return _info.guildName;
		}
	}

	public void Set(RaidGuildRankInfo info, int repulseCount, bool isSelected) {
		this._info = info;
		
		this.labelRank.text = info.rank.ToString();
		
		if (info.guildName == Session.Instance.teamInfo.joinGuildName) {
			this.labelGuildName.text = string.Format(Localizer.LT("code.raidguildrankitemwidget.cs.1"), info.guildName);
		} else {
			this.labelGuildName.text = string.Format(Localizer.LT("code.raidguildrankitemwidget.cs.2"), info.guildName);
		}
		this.labelTotalPoint.text = info.totalPoint.ToString();
		
		if (repulseCount == 0) {
			this.labelRepulsed.text = "-";
		} else {
			this.labelRepulsed.text = string.Format(Localizer.LT("code.raidguildrankitemwidget.cs.3"), repulseCount);
		}
	}
	
	public void Select() {
		this.selectObject.SetActive(true);
	}
	
	public void Unselect() {
		this.selectObject.SetActive(false);
	}
}
