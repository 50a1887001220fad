namespace Core
{
    // 마법 딜러.
    public class Brain_Wizard : Brain
    {
        private const int ATTACK_SKILL_MASK = 20472;   // 공격 스킬 마스크

        public Brain_Wizard()
        {
  
		}
  
		/// <summary>
		/// Unlike the melee brain, a stunned wizard selects nothing, not even Monster_Default.
		/// </summary>
		protected override void doThink()
		{
			if (_body.hasSelectedSkill() == true)
			{
				return;
			}

            // 기절했거나, 스턴필드 중.
            if (_body.checkState((int)BM_MonsterStateType.Stun))
            {
                return;
            }
            // 시전 취소 상태.
            else if (_body.checkState((int)BM_MonsterStateType.FocusCancel))
			{
                selectSkill((int)TM_SkillSetType.Growl, false);
                return;
			}
            
            // 공격 스킬 중 하나 선택.
			selectSkill(ATTACK_SKILL_MASK, false);

		}
  
    }

}
