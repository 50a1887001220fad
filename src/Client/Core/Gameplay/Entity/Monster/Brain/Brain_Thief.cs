namespace Core
{
    // 도둑
    public class Brain_Thief : Brain
	{
		private const int ATTACK_SKILL_MASK = 20472;   // 공격 스킬 마스크

		public Brain_Thief()
		{
  
		}

		// 근접 딜러처럼: 기절이면 기본 스킬, 시전 취소면 포효, 아니면 공격 스킬.
		protected override void doThink()
		{
            if (_body.hasSelectedSkill())
            {
                return;
            }

            // The branches are exclusive, so only one selectSkill call happens per think even
            // without early returns.
            if (_body.checkState((int)BM_MonsterStateType.Stun))
            {
                selectSkill((int)TM_SkillSetType.Monster_Default, false);
            }
            else if (_body.checkState((int)BM_MonsterStateType.FocusCancel))
            {
                selectSkill((int)TM_SkillSetType.Growl, false);
            }
            else
            {
                selectSkill(ATTACK_SKILL_MASK, false);
            }
		}
  
    }

}
