namespace Core
{
	// 몬스터 특수 속성 (MonsterRaceInfo.specialAttrType)
	public enum MonsterSpecialAttrType
	{
		Normal = 0,
	}
}
