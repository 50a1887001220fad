/*
 * Chooses a healer monster's next skill on each think step, trying choices in priority order. A
 * stun leaves the choice untouched, and a cast cancel forces Growl. Otherwise it tries PileBlow,
 * then the sub attack mask, then Growl, and stops at the first that selectSkill accepts.
 */
namespace Core
{
    // 힐러.
    public class Brain_Healer : Brain
    {
        private const int SUB_ATTACK_SKILL_MASK = 20448;   // 보조 공격 스킬 마스크

        public Brain_Healer()
        {
  
		}
  
		protected override void doThink()
		{
			// A default magic attack that is already selected does not block a new choice, so a
			// higher-priority skill can replace it.
			if (_body.hasSelectedSkill() == true && 
				MonsterSkillTypeUtil.isDefaultMagicAtkSkill(_body.getSelectedSkill().getSkillType()) == false)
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
            
            // 힐러 중 하나면 물리 스킬 우선 선택.
            if (selectSkill((int)TM_SkillSetType.PileBlow, false))
			{
				return;
			}
			else if (selectSkill(SUB_ATTACK_SKILL_MASK, false))
			{
				return;
			}
			else if (selectSkill((int)TM_SkillSetType.Growl, false))
			{
				return;
			}
  
		}
  
    }

}
