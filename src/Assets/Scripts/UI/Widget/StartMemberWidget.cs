/*
 * Fills a row of member slots from a team's monster list. Each slot gets a race model, name, fixed
 * "LV.1" level, role name, attribute info and grade stars, all taken from the race table. Set
 * stores the team and type for the two read-only properties. Unload clears every slot's model
 * viewer.
 */
using UnityEngine;
using Core;

public class StartMemberWidget : MonoBehaviour
{
	[System.Serializable]
	public class MemberInfoGroup
	{
		public ModelViewer Viewer;
		public UILabel LabelName;
		public UILabel LabelLevel;
		public UILabel LabelRole;
		public MonsterAttrTypeInfoWidget AttrInfo;
		public GameObject GradeStars;
	}

	public MemberInfoGroup[] MemberInfos;
	public GameObject Comment;

	MonsterTeamInfo _teamInfo;

	int _type;
	public int Type { get { return _type; } }

	public MonsterTeamInfo TeamInfo { get { return _teamInfo; } }

	public void Set( int type, MonsterTeamInfo teamInfo )
	{
		_teamInfo = teamInfo;
		_type = type;

		// Slots are filled up to the smaller of MemberInfos.Length and the monster count. With 3
		// slots and 2 monsters, slot 2 keeps whatever it showed before.
		for( int i = 0; i < MemberInfos.Length; i++ )
		{
			if( i >= teamInfo.monsters.Count ) break;

			int leaderRaceType = teamInfo.monsters[ i ].raceType;
			MonsterRaceInfo leaderRaceInfo = BalanceManager.getMonsterParameter().findRaceInfo( leaderRaceType );
			MemberInfos[ i ].Viewer.LoadByRaceType( leaderRaceType, -1 );
			MemberInfos[ i ].LabelName.text = MonsterDescTool.BuildRaceName( leaderRaceType, false );
			// The level is always shown as "LV.1", not taken from the monster.
			MemberInfos[ i ].LabelLevel.text = "LV.1";
			MemberInfos[ i ].LabelRole.text = MonsterDescTool.BuildBattleTypeNameWithRaceType( leaderRaceInfo.type );
			MemberInfos[ i ].AttrInfo.Set( leaderRaceType, leaderRaceInfo.roleType );
			MonsterDescTool.SetGrade( leaderRaceInfo.grade, MemberInfos[ i ].GradeStars );
		}
	}

	public void Unload()
	{
		// Every viewer is cleaned up, including slots that Set did not fill for a short team.
		for( int i = 0; i < MemberInfos.Length; i++ )
		{
			MemberInfos[ i ].Viewer.Cleanup();
		}
	}
}
