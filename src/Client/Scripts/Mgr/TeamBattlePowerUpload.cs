/*
 * Recomputes battle power for each tactics entry of the session team that contains any given
 * monster, and sends all results in one UpdateBattlePower call. The ExpInfo overload forwards only
 * monsters that levelled up. When tactics 99 is among those recomputed, a leader monster is sent
 * as well. Nothing is sent when no tactics entry matched.
 */
using System.Collections;
using System.Collections.Generic;
using Core;

/**
 * @brief 팀전투력 갱신
 */
public class TeamBattlePowerUploader
{
	public static void CheckAndUpload(string monsterid)
	{
		CheckAndUploadInternal ( new string[]{monsterid} );
	}

	public static void CheckAndUpload(List<Core.Reward.ExpInfo> list)
	{
		// An early return when no monster levelled up avoids an empty upload.
		List<Core.Reward.ExpInfo> 	resultList = list.FindAll( c => c.isLevelUp );
		if( resultList.Count == 0 )
			return ;

		List<string> tmpList = new List<string>();
		foreach( Core.Reward.ExpInfo each in resultList )
			tmpList.Add( each.monsterUid );

		CheckAndUploadInternal(tmpList);
	}

	public static void CheckAndUploadInternal(IEnumerable<string> monsterids)
	{
		MonsterTeamScheme teamInfo = Session.Instance.teamInfo;
		MonsterInfo leader = null;

		bool applyLeader = false;

		Dictionary<int,int> newPower = new Dictionary<int, int>();

		foreach ( string monsterid in monsterids)
			foreach ( TeamTacticsInfo tactics in teamInfo.tacticsList )
			{
				if ( tactics.find(monsterid) == null )
					continue;

				// A tactics entry shared by several of the given monsters is computed only once.
				if ( newPower.ContainsKey ( tactics.tacticsUid ) ) //  이미 있으면 계산할 필요 없다.
					continue;

				newPower.Add ( tactics.tacticsUid ,
				               tactics.getBattlePower(teamInfo) );

				if ( tactics.tacticsUid == 99 ) 
					applyLeader = true;
			}

		if ( newPower.Count == 0 ) // 계산한게 없다.
			return ;

		if ( applyLeader ) // 개인 스쿼드 적용중이면 리더 찾아서 보내주자.
		{
			// This entry was seen in the loop above, because applyLeader is set only when it
			// matched.
			TeamTacticsInfo personalTactics = teamInfo.tacticsList.Find( c => c.tacticsUid == 99 );
			MonsterTacticsInfo leaderInfo = personalTactics.personal.Find ( c => c.isLeader );
			if ( leaderInfo != null )
			{
				leader = teamInfo.findMonster( leaderInfo.monsterUid );
			}
			else // 리더가 없다. (스쿼드 변경 이전)
			{
				//리더 찾아보자.
				foreach( var each in personalTactics.personal )
				{
					MonsterInfo candi = teamInfo.findMonster( each.monsterUid );
					// The fallback leader is the highest grade, then the highest level. For
					// example, grade 3 level 12 beats grade 3 level 10. On equal grade and level,
					// the earlier member is kept.
					if ( leader == null || candi.grade > leader.grade || ( candi.grade == leader.grade && candi.level > leader.level ) )
						leader = candi;
				}
			}
		}

		GameClient.Instance.UpdateBattlePower ( newPower ,
			leader,
		                                       (ResponseType responseType, LitJson.JsonData data) =>
		{
			// The callback reports success only for ResponseType.OK.
			if ( responseType == ResponseType.OK )
			{
				return true;
			}
			return false;
		});	
	} // end of function CheckAndUploadInternal
}
