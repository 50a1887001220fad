/*
 * Extension methods on TeamTacticsInfo: a localized name chosen by tactics uid, a search for a
 * free cell on the 7 by 7 grid, and whether unit cost must be checked.
 */
using Core;

public static class TeamTacticsUtil
{
	public delegate bool DelegateEmptyPosChecker(int x, int y);

	public static string getName(this TeamTacticsInfo info)
	{
		switch(info.tacticsUid)
		{
			case 99:
				return Localizer.LT("code.protocol.cs.1"); // 개인
			case 50:
				return Localizer.LT("code.protocol.cs.2"); // 툼
			case 60:
				return Localizer.LT("code.protocol.cs.5"); // 경쟁
			default:
				return string.Format(Localizer.LT("code.protocol.cs.3"), info.tacticsUid);// "스쿼드 {0}번"
		}
	}

	public static bool findEmptyPos(this TeamTacticsInfo info, ref int outX, ref int outY , DelegateEmptyPosChecker checker = null )
	{
		// Scans columns from x 6 down to 0 and, within each, rows y 0 to 6. The first free cell is
		// the one with the highest x, then the lowest y. When false is returned, outX and outY are
		// left unchanged.
		for(int x=6 ;x >= 0 ;--x )
		{
			for(int y=0;y < 7; ++y)
			{
				if ( info.find( x, y ) != null )
					continue;

				if ( checker != null ) // 유연 체크 필요하다 (보스전 경쟁전)
					if ( !checker ( x , y ) )
						continue;

				outX = x;
				outY = y;
				return true;
			}
		}

		return false;
	}

	public static bool shouldCheckCost( this TeamTacticsInfo info )
	{
		// Tactics 50 and 60 never check cost. For tactics -1, cost is skipped only while the
		// current battle scene is a Raid or Survival battle. All other cases return true.
		if ( info.tacticsUid == 60 || info.tacticsUid == 50 )
			return false;

		if ( info.tacticsUid == -1 )
		{
			BattleSceneParam param = SceneParam.Find<BattleSceneParam>();

			//BossBattle
			if ( param != null && param.battleType == BattleType.Raid )
				return false;

			if ( param != null && param.battleType == BattleType.Survival )
				return false;
		}
		

		return true;
	}
}
