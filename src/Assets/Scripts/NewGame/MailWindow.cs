/*
 * Builds a mail popup that shows the mail's title, an optional message and one row for each reward
 * the mail carries. Show loads the window prefab by path, attaches it to the camera and calls Set.
 * Set fills the labels, builds the reward rows through ShowReward, and only then publishes the
 * window as the static Instance. Accept confirms the mail through MailScene and then closes the
 * window. Close clears Instance and destroys the window's object.
 */
using UnityEngine;
using Core;

public class MailWindow : MonoBehaviour {
	/// <summary>
	/// Assigned at the end of Set and cleared in Close, so it points at the window Set last filled
	/// until that window closes.
	/// </summary>
	static MailWindow instance;
	/// <summary>
	/// Each value is also an index into rewardPrefab, so the prefab order must match this
	/// declaration order.
	/// </summary>
	public enum RewardType
	{
		Gold = 0,
		Crystal,
		HonorPoint,
		Energy,
		Item,
		ItemRare,
		Monster,
		MonsterRare,
		FastPlay,
		FastGold,
		FastMExp,
		FastMDrop,
		ClearCard,
		ColoCoin,
		SurvCoin,
		GuildCoin,
	}
	/// <summary>
	/// One prefab per RewardType, indexed by the enum's value. Types past the array's end are never
	/// checked.
	/// </summary>
	public GameObject[] rewardPrefab;
	public UILabel labelTitle;
	public UILabel labelMessage;
	public UIGrid listReward;
	MailSchema mMail;

	public static MailWindow Instance {
		get {
			return instance;
		}
	}

	public static void Show(MailSchema mail)
	{
		GameObject prefab = ResourceManager.LoadByPath( "Ui/_Prefab/Mail/MailWindow" );
		UIUtil.AttachToCamera(prefab);
		MailWindow com = prefab.GetComponent<MailWindow>();
		com.Set(mail);
	}

	void Set(MailSchema mail)
	{
		mMail = mail;

		labelTitle.text = MailDescTool.BuildTitle(mMail);

		labelMessage.text = string.Empty;
		// Only these four mail types show body text, which starts with a newline. Every other type
		// leaves the message empty.
		if (mMail.mailType == (int)MailDescTool.TYPE.TUTORIAL 
			|| mMail.mailType == (int)MailDescTool.TYPE.INFO 
			|| mMail.mailType == (int)MailDescTool.TYPE.BLACKLIST
			|| mMail.mailType == (int)MailDescTool.TYPE.WARRESULT)
		{
			labelMessage.text = "\n" + MailDescTool.BuildMessage(mMail);
		}
		ShowReward();

		instance = this;
	}

	void ShowReward()
	{
		// Asks the grid to lay out its children again, so the rows added below get arranged.
		listReward.repositionNow = true;
		for (int i=0; i < rewardPrefab.Length; i++)
		{
			// The loop index is the reward type, for example i = 4 is Item and uses
			// rewardPrefab[4].
			RewardType type = (RewardType)i;
			switch (type)
			{
			case RewardType.Gold:
				if (mMail.gold > 0)
				{
					GameObject go = NGUITools.AddChild(listReward.gameObject, rewardPrefab[i]);
					UILabel label = go.GetComponentInChildren<UILabel>();
					label.text = "+" + mMail.gold;
				}
				break;
			case RewardType.Crystal:
				if (mMail.crystal > 0)
				{
					GameObject go = NGUITools.AddChild(listReward.gameObject, rewardPrefab[i]);
					UILabel label = go.GetComponentInChildren<UILabel>();
					label.text = "+" + mMail.crystal;
				}
				break;
			case RewardType.HonorPoint:
				if (mMail.honorPoint > 0)
				{
					GameObject go = NGUITools.AddChild(listReward.gameObject, rewardPrefab[i]);
					UILabel label = go.GetComponentInChildren<UILabel>();
					label.text = "+" + mMail.honorPoint;
				}
				break;
			case RewardType.Energy:
				if (mMail.energy > 0)
				{
					GameObject go = NGUITools.AddChild(listReward.gameObject, rewardPrefab[i]);
					UILabel label = go.GetComponentInChildren<UILabel>();
					label.text = "+" + mMail.energy;
				}
				break;
			case RewardType.FastPlay:
				if (mMail.fastPlay > 0)
				{
					GameObject go = NGUITools.AddChild(listReward.gameObject, rewardPrefab[i]);
					UILabel label = go.GetComponentInChildren<UILabel>();
					label.text = string.Format(Localizer.LT("code.mailwindow.cs.1"), mMail.fastPlay);
				}
				break;
			case RewardType.FastGold:
				if (mMail.fastGold > 0)
				{
					GameObject go = NGUITools.AddChild(listReward.gameObject, rewardPrefab[i]);
					UILabel label = go.GetComponentInChildren<UILabel>();
					// The amount is multiplied by 60*60*1000, so a value of 2 passes 7,200,000,
					// the number of milliseconds in two hours.
					label.text = string.Format("+{0}", TimeUtil.GetRemainTimeString(mMail.fastGold * 60 * 60 * 1000, true));
				}
				break;
			case RewardType.FastMExp:
				if (mMail.fastMExp > 0)
				{
					GameObject go = NGUITools.AddChild(listReward.gameObject, rewardPrefab[i]);
					UILabel label = go.GetComponentInChildren<UILabel>();
					label.text = string.Format("+{0}", TimeUtil.GetRemainTimeString(mMail.fastMExp * 60 * 60 * 1000, true));
				}
				break;
			case RewardType.FastMDrop:
				if (mMail.fastMDrop > 0)
				{
					GameObject go = NGUITools.AddChild(listReward.gameObject, rewardPrefab[i]);
					UILabel label = go.GetComponentInChildren<UILabel>();
					label.text = string.Format("+{0}", TimeUtil.GetRemainTimeString(mMail.fastMDrop * 60 * 60 * 1000, true));
				}
				break;
			case RewardType.Item:
				// -1 means the mail has no item. Treasure items go to the ItemRare row instead, so
				// one item fills at most one of the two rows.
				if (mMail.itemType != -1 
					&& !ItemTypeUtil.isTreasure(mMail.itemType)
					)
				{
					GameObject go = NGUITools.AddChild(listReward.gameObject, rewardPrefab[i]);
					UILabel label = go.GetComponentInChildren<UILabel>();
					label.text = MailDescTool.BuildItemGiftName(mMail);
				}
				break;
			case RewardType.ItemRare:
				if (mMail.itemType != -1 
					&& ItemTypeUtil.isTreasure(mMail.itemType)
					)
				{
					GameObject go = NGUITools.AddChild(listReward.gameObject, rewardPrefab[i]);
					UILabel label = go.GetComponentInChildren<UILabel>();
					label.text = MailDescTool.BuildItemGiftName(mMail);
				}
				break;
			case RewardType.Monster:
				{
					// A grade of -1 means unset, so the grade is taken from the race's balance
					// data. If the race is not found, the grade stays -1 and no row is added.
					int grade = mMail.monsterGrade;
					if (mMail.monsterRaceType != -1  && grade == -1)
					{
						MonsterRaceInfo race = BalanceManager.getMonsterParameter().findRaceInfo(mMail.monsterRaceType);
						if (race != null)
							grade = race.grade;	
					}
					// Grades 0 and 1 count as a plain monster. Higher grades go to MonsterRare,
					// for example unset grade with race grade 2.
					if (grade != -1  && grade <= 1)
					{
						GameObject go = NGUITools.AddChild(listReward.gameObject, rewardPrefab[i]);
						UILabel label = go.GetComponentInChildren<UILabel>();
						label.text = MailDescTool.BuildMonsterGiftName(mMail, true);
					}
				}
				break;
			case RewardType.MonsterRare:
				{
					int grade = mMail.monsterGrade;
					if (mMail.monsterRaceType != -1  && grade == -1)
					{
						MonsterRaceInfo race = BalanceManager.getMonsterParameter().findRaceInfo(mMail.monsterRaceType);
						if (race != null)
							grade = race.grade;	
					}
					if (grade != -1  && grade > 1)
					{
						GameObject go = NGUITools.AddChild(listReward.gameObject, rewardPrefab[i]);
						UILabel label = go.GetComponentInChildren<UILabel>();
						label.text = MailDescTool.BuildMonsterGiftName(mMail, true);
					}
					// This gacha range is checked apart from the fixed monster, so MonsterRare can
					// add two rows. The bounds show one-based, so 0..2 reads as 1..3.
					if (mMail.monsterGotchaGradeMin >= 0
						&& mMail.monsterGotchaGradeMax >= 0)
					{
						GameObject go = NGUITools.AddChild(listReward.gameObject, rewardPrefab[i]);
						UILabel label = go.GetComponentInChildren<UILabel>();
						label.text = string.Format(Localizer.LT("code.mailwindow.cs.2"), mMail.monsterGotchaGradeMin+1, mMail.monsterGotchaGradeMax+1);
					}
				}
				break;
			case RewardType.ClearCard:
				if (mMail.clearCard > 0)
				{
					GameObject go = NGUITools.AddChild(listReward.gameObject, rewardPrefab[i]);
					UILabel label = go.GetComponentInChildren<UILabel>();
					label.text = "+" + mMail.clearCard;
				}
				break;
			case RewardType.ColoCoin:
				if (mMail.coloCoin > 0)
				{
					GameObject go = NGUITools.AddChild(listReward.gameObject, rewardPrefab[i]);
					UILabel label = go.GetComponentInChildren<UILabel>();
					label.text = "+" + mMail.coloCoin;
				}
				break;
			case RewardType.SurvCoin:
				if (mMail.survCoin > 0)
				{
					GameObject go = NGUITools.AddChild(listReward.gameObject, rewardPrefab[i]);
					UILabel label = go.GetComponentInChildren<UILabel>();
					label.text = "+" + mMail.survCoin;
				}
				break;
			case RewardType.GuildCoin:
				if (mMail.guildCoin > 0)
				{
					GameObject go = NGUITools.AddChild(listReward.gameObject, rewardPrefab[i]);
					UILabel label = go.GetComponentInChildren<UILabel>();
					label.text = "+" + mMail.guildCoin;
				}
				break;
			}
		}
	}

	void Accept()
	{
		// true is passed as the second argument, and the window is closed right after the confirm
		// call.
		MailScene.Instance.ConfirmMail(mMail	,true);
		Close();
	}

	public void Close()
	{
		// Cleared before Destroy so Instance stops returning this window once it closes.
		instance = null;
		Destroy(gameObject);
	}
}
