/*
 * Serializable mail item with sender, text, guild or raid references, and attached rewards.
 * Rewards cover currencies, fast items with rate and type, an item, a monster, or a gacha grade
 * range. categoryType sorts each mail into General, Gift or Etc by its mailType.
 */
using UnityEngine;

[System.Serializable]
public class MailSchema
{
    public string mailUid;
    public string sender;
    public int mailType;
    public string title;
    public string message;
    public string guildName;
    public int guildMark;

    public int eventType;

    public string raidUid;
    public int raidType;

    public int gold;
    public int crystal;
    public int honorPoint;
    public int energy;
    public int clearCard;
	public int coloCoin;
    public int survCoin;
    public int guildCoin;
	
	public int fastPlay;
    public int fastGold;
    public int fastGoldRate;
    public int fastGoldType;
    public int fastMExp;
    public int fastMExpRate;
    public int fastMExpType;
    public int fastMDrop;
    public int fastMDropRate;
    public int fastMDropType;

	public int itemType;
	public int itemNum;
	
	public int monsterRaceType;
	public int monsterRoleType;
	public int monsterGrade;
	
	public int monsterGotchaGradeMin;
	public int monsterGotchaGradeMax;
	
    public MailSchema()
    {
        // -1 marks no raid type, no item, and no monster or gacha grade.
        raidType = -1;
		itemType = -1;
		monsterRaceType = -1;
		monsterRoleType = -1;
		monsterGrade = -1;
		monsterGotchaGradeMin = -1;
		monsterGotchaGradeMax = -1;
    }
	
	public MailCategoryType categoryType
    {
		get
        {
			// Friend requests, mentor events and guild invites share General with normal mail. Any
			// other value, including ones not in MailType, falls to Etc.
			switch ( (MailType)mailType ) 
            {
                case MailType.Normal:
					return MailCategoryType.General;
                case MailType.Gift:
					return MailCategoryType.Gift;
                case MailType.RequestFriend:
                case MailType.MentorSystemEvent:
                case MailType.InviteToGuild:
					return MailCategoryType.General;
                default:
					return MailCategoryType.Etc;
			}
		}
	}
}
