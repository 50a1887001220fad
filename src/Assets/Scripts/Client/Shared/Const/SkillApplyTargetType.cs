namespace Core
{
    ///<summary>
    ///적을 대상으로 하는 스킬의 적용 대상 타입 (SkillHeaderInfo.applyTargetType 값).
    ///</summary>
    public static class SkillApplyTargetType
    {
        public const int SingleEnemy = (int)MonsterSkillApplyTargetType.SingleTarget;              //단일 적.
        public const int SplashEnemy = (int)MonsterSkillApplyTargetType.MultiTargetInCircleOfDest; //대상지 주변의 적.
        public const int AreaEnemy = (int)MonsterSkillApplyTargetType.MultiTargetInCircleOfSelf;   //시전자 주변의 적.
        public const int RowEnemy = (int)MonsterSkillApplyTargetType.MultiTargetInBoxOfSelf;       //시전자 기준 가로줄의 적.
        public const int ColEnemy = (int)MonsterSkillApplyTargetType.MultiTargetInBoxOfDest;       //대상지 기준 세로줄의 적.
        public const int AllEnemy = (int)MonsterSkillApplyTargetType.AllTarget;                    //모든 적.
    }
}
