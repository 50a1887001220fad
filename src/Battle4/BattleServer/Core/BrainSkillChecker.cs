namespace Core {
    // 브레인이 스킬을 고를 때, 쓸 수 있는 상황이고 대상이 있는 스킬만 통과시킨다.
    public class BrainSkillChecker : SkillManager.SkillSelectChecker
    {
        public Brain brain;

        public bool canSelectSkill(Skill skill) {
            if (brain.checkSelectSkill(skill) == false) {
                return false;
            }
            return brain.updateSkillTarget(skill) != null;
        }
    }
}
