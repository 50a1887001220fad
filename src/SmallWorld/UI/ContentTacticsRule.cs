namespace Core
{
	// 컨텐츠별로 쓰는 전술
	public class ContentTacticsRule
	{
		// 컨텐츠별 전술 UID
		public static class Type
		{
			public const int Adventure = TeamTacticsInfo.Main1Uid;
			public const int StoryAdventure = TeamTacticsInfo.Main2Uid;
			public const int Survival = TeamTacticsInfo.SurvivalUid;
			public const int Colosseum = TeamTacticsInfo.ColosseumAtkUid;
			public const int EvilColosseum = TeamTacticsInfo.ColosseumDefUid;
		}
	}
}
