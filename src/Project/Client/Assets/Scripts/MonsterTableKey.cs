/*
 * Fills the key cell of a MonsterTable row from a MonsterInfo: portrait, new and team-leader
 * marks, entry mark, name with strengthen level, level text, grade stars and an optional promotion
 * grade.
 */
using UnityEngine;

public class MonsterTableKey : MonoBehaviour
{
    public MonsterPortraitWidget portrait;

    public UIGrid markGrid;
    public GameObject entryMark;
    public GameObject newMark;
    public GameObject teamLeaderMark;
    public UILabel labelName;
    public UILabel labelLevel;

    public GameObject gradeStars;

    public PromotionGrade promotionGrade;

    private Core.MonsterInfo _monsterInfo;

    public void Load(MonsterTable.MonsterTableType tableType, Core.MonsterInfo info)
    {
        _monsterInfo = info;

        portrait.Set(_monsterInfo.raceType, _monsterInfo.roleType);

        newMark.SetActive(_monsterInfo.isNew);
        markGrid.repositionNow = true;

        // The leader mark shows when the monster's uid matches the session avatar's monster.
        teamLeaderMark.SetActive(Session.Instance.teamInfo.avatar.monsterUid == _monsterInfo._id);
        if (entryMark != null)
        {
            // For General, Injured and Sell tables, the entry mark follows the session team's
            // tactics; for PersonalRecord it is always hidden.
            if (tableType == MonsterTable.MonsterTableType.General ||
                tableType == MonsterTable.MonsterTableType.Injured ||
                tableType == MonsterTable.MonsterTableType.Sell)
            {
                entryMark.SetActive(Session.Instance.teamInfo.isInTactics(_monsterInfo._id));
            }
            else
            {
                entryMark.SetActive(false);
            }
        }
        labelName.text = MonsterDescTool.BuildNameWithStrengthenLevel(info);
        labelLevel.text = "LV." + _monsterInfo.level;

        // The third argument is true only when teamName equals that fixed team name.
        MonsterDescTool.SetGrade(_monsterInfo, gradeStars, _monsterInfo.teamName == "Predefined_WildMobTeam");

        if (promotionGrade != null)
        {
            promotionGrade.Set(_monsterInfo.promotionGrade);
        }
    }
}
