/*
 * Fills one row of a guild ranking with rank, score and name. The name uses a different localized
 * format when it matches the guild the player's team has joined.
 */
using UnityEngine;

public class GuildRankItem : MonoBehaviour
{
	public UILabel LabelRank;
	public UILabel LabelGuildName;
	public UILabel LabelScore;
		
	public void Set(GuildRankInfo rankInfo)
	{	
		LabelRank.text = rankInfo.rank.ToString();
		LabelScore.text = rankInfo.score.ToString();

        if (rankInfo.guildName == Session.Instance.teamInfo.joinGuildName)
        {
            LabelGuildName.text = string.Format(Localizer.LT("code.guildrankitem.cs.1"), rankInfo.guildName);
        }
        else
        {
            LabelGuildName.text = string.Format(Localizer.LT("code.guildrankitem.cs.2"), rankInfo.guildName);
        }
	}
}
