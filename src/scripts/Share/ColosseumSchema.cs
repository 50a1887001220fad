using System;
using JsonFx.Json;

using Core;

/** @brief 서버 연동 투기장 정보 */ 
[System.Serializable]
public class ColosseumStateInfo
{
    /// <summary>
    /// 이번주 타입
    /// </summary>
    public string curColosseumUid;

    /**
     * @brief 다음 상대 초기화 시간 (Tick)
     */
    public long nextColosseumResetTime;

    /**
     * @brief 전투초기화 시간 (Tick)
     */
    public long nextBattleCountResetTime;
    
    public int remainBattleCount;

   /**
    * @brief 다음 전투 가능 시간 (Tick)
    */
    public long nextBattleTime;

    public int rank;

    public int score;

	/**
	 * @brief 선택된 그룹 전체 유저수
	 */
	public int totalUser;

	public ColosseumStateInfo()
	{
	}
}

/** @brief 서버 연동 투기장 랭크 정보 */ 
[System.Serializable]
public class ColosseumRankInfo
{
    public string name;

    public int level;

    /**
     * @brief 리더 전투력
     */
    public int power;

    public int score;

    public int grade;

    public int win;

    public int lose;

    /// <summary>
    /// rank is left out of JSON, so set it after loading the list.
    /// </summary>
    [JsonIgnore]
    public int rank;

	public ColosseumRankInfo()
	{
	}
}

/** @brief 서버 연동 투기장 상대팀 정보 */ 
[System.Serializable]
public class ColosseumOpponentInfo
{
    /// <summary>
    /// avatar is created up front, so it is non-null unless the payload replaces it.
    /// </summary>
    public AvatarSchema avatar = new AvatarSchema();

    public string name;

    public int grade;

    public int level;

    /**
     * @brief 리더 전투력
     */
    public int power;

    /// <summary>
    /// aiTeam is excluded from JSON and must be assigned locally before use.
    /// </summary>
    [JsonIgnore]
    public MonsterTeamScheme aiTeam;

	public ColosseumOpponentInfo()
	{
	}
}
