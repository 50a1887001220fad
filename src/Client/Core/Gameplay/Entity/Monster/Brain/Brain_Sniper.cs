/*
 * Chooses a sniper monster's next skill on each think step. A default physical attack that is
 * already selected can be replaced. A stun selects Monster_Default, and a cast cancel selects
 * Growl. Otherwise it tries PileBlow, then the sub attack mask, then Growl, and stops at the first
 * selectSkill accepts.
 */
namespace Core
{
    // 저격수.
    public class Brain_Sniper : Brain
    {
        private const int SUB_ATTACK_SKILL_MASK = 20448;   // 보조 공격 스킬 마스크

        public Brain_Sniper()
        {
  
		}
  
		/// <summary>
		/// Any other skill already selected keeps its place until it is finished or unselected.
		/// </summary>
		protected override void doThink()
		{
			if (_body.hasSelectedSkill() == true && 
				MonsterSkillTypeUtil.isDefaultPhysicalAtkSkill(_body.getSelectedSkill().getSkillType()) == false)
			{
				return;
			}

			// 기절했거나, 스턴필드 중.
			if (_body.checkState((int)BM_MonsterStateType.Stun))
			{
				selectSkill((int)TM_SkillSetType.Monster_Default, false);
				return;
			}
			// 시전 취소 상태.
            else if (_body.checkState((int)BM_MonsterStateType.FocusCancel))
            {
                selectSkill((int)TM_SkillSetType.Growl, false);
                return;
            }
            
            // 저격수 중 하나면 물리 스킬 우선 선택.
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
